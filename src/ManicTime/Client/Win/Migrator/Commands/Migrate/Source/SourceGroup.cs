namespace ManicTime.Client.Win.Migrator.Commands.Migrate.Source {
    /// <summary>
    /// Immutable snapshot of a group. The icon arrays are stored by reference, so changing their
    /// contents shows through every copy. FolderId null means no folder.
    /// </summary>
    public class SourceGroup {
        private readonly int _groupId;
        private readonly string _displayName;
        private readonly int _color;
        private readonly byte[] _icon16;
        private readonly byte[] _icon32;
        private readonly int? _folderId;
        private readonly string _textData;
        private readonly string _key;
        private readonly bool _deleteWhenNotUsed;
        private readonly bool _skipColor;

        public SourceGroup(int groupId, string displayName, int color, byte[] icon16, byte[] icon32, int? folderId, string textData, string key, bool deleteWhenNotUsed, bool skipColor) {
            _groupId = groupId;
            _displayName = displayName;
            _color = color;
            _icon16 = icon16;
            _icon32 = icon32;
            _folderId = folderId;
            _textData = textData;
            _key = key;
            _deleteWhenNotUsed = deleteWhenNotUsed;
            _skipColor = skipColor;
        }

        public int GroupId => _groupId;

        public string DisplayName => _displayName;

        public int Color => _color;

        public byte[] Icon16 => _icon16;

        public byte[] Icon32 => _icon32;

        public int? FolderId => _folderId;

        public string TextData => _textData;

        public string Key => _key;

        public bool DeleteWhenNotUsed => _deleteWhenNotUsed;

        public bool SkipColor => _skipColor;

        /// <summary>
        /// Returns a new instance identical except that FolderId is null. This instance is left
        /// untouched, and the icon arrays are shared with the copy.
        /// </summary>
        public SourceGroup WithoutFolder() => new SourceGroup(_groupId, _displayName, _color, _icon16, _icon32, null, _textData, _key, _deleteWhenNotUsed, _skipColor);
    }
}

namespace ManicTime.Client.Win.Migrator.Commands.Migrate.Source {
    /// <summary>
    /// Immutable snapshot of one folder row. Key and DisplayName may be null, because the
    /// constructor accepts them without checks.
    /// </summary>
    public class SourceFolder {
        private readonly int _folderId;
        private readonly string _displayName;
        private readonly int _color;
        private readonly string _key;

        public SourceFolder(int folderId, string displayName, int color, string key) {
            _folderId = folderId;
            _displayName = displayName;
            _color = color;
            _key = key;
        }

        public int FolderId => _folderId;

        public string DisplayName => _displayName;

        public int Color => _color;

        public string Key => _key;
    }
}

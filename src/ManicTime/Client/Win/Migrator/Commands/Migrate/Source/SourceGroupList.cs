namespace ManicTime.Client.Win.Migrator.Commands.Migrate.Source {
    /// <summary>
    /// Immutable apart from GroupIds, whose array is stored and returned by reference. Color null
    /// means no color was stored.
    /// </summary>
    public class SourceGroupList {
        private readonly int _groupListId;
        private readonly bool _deleteWhenNotUsed;
        private readonly int? _color;
        private readonly int[] _groupIds;

        public int GroupListId => _groupListId;

        public bool DeleteWhenNotUsed => _deleteWhenNotUsed;

        public int? Color => _color;

        public int[] GroupIds => _groupIds;

        public SourceGroupList(int groupListId, bool deleteWhenNotUsed, int? color, int[] groupIds) {
            _groupListId = groupListId;
            _deleteWhenNotUsed = deleteWhenNotUsed;
            _color = color;
            _groupIds = groupIds;
        }
    }
}

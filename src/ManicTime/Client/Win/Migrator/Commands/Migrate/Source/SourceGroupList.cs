/*
 * Holds a group list from the source data: its id, optional color, member group ids, name, key and
 * delete-when-unused flag. Only the id, name and key can change after construction.
 */
namespace ManicTime.Client.Win.Migrator.Commands.Migrate.Source {
    public class SourceGroupList {
        private int _groupListId;
        private readonly bool _deleteWhenNotUsed;
        private readonly int? _color;
        /// <summary>
        /// Stays null when the parameterless constructor is used. Otherwise it holds the array the
        /// caller passed in.
        /// </summary>
        private readonly int[] _groupIds;

        public int GroupListId { get => _groupListId; set => _groupListId = value; }

        public bool DeleteWhenNotUsed => _deleteWhenNotUsed;

        public int? Color => _color;

        public int[] GroupIds => _groupIds;

        public string Name { get; set; }

        public string GroupListKey { get; set; }

        public SourceGroupList() {
        }

        public SourceGroupList(int groupListId, bool deleteWhenNotUsed, int? color, int[] groupIds) {
            _groupListId = groupListId;
            _deleteWhenNotUsed = deleteWhenNotUsed;
            _color = color;
            _groupIds = groupIds;
        }
    }
}

/*
 * Holds one folder taken from the source data: its id, display name, color and key, whether it has
 * a statistics offset, and its custom fields.
 */
using System.Collections.Generic;

namespace ManicTime.Client.Win.Migrator.Commands.Migrate.Source {
    public class SourceFolder {
        private int _folderId;
        private string _displayName;
        /// <summary>
        /// Only the four-argument constructor sets this, so a parameterless instance keeps color 0
        /// for good.
        /// </summary>
        private readonly int _color;
        private string _key;

        public SourceFolder() {
        }

        public SourceFolder(int folderId, string displayName, int color, string key) {
            _folderId = folderId;
            _displayName = displayName;
            _color = color;
            _key = key;
        }

        public int FolderId { get => _folderId; set => _folderId = value; }

        public string DisplayName { get => _displayName; set => _displayName = value; }

        public int Color => _color;

        public string Key { get => _key; set => _key = value; }

        public bool HasStatisticsOffset { get; set; }

        /// <summary>
        /// The list is created with the folder and can't be replaced, so callers add to it.
        /// </summary>
        public List<SourceFolderCustomField> FolderCustomFields { get; } = new List<SourceFolderCustomField>();
    }
}

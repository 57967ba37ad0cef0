/*
 * Holds one group from the source data. It can be built from a Group row or from a full set of
 * values, and WithoutFolder derives a copy detached from its folder. Most fields are read-only, so
 * only the id, display name and key can change after construction.
 */
using System;

namespace ManicTime.Client.Win.Migrator.Commands.Migrate.Source {
    public class SourceGroup {
        private int _groupId;
        private string _displayName;
        private readonly int _color;
        private readonly byte[] _icon16;
        private readonly byte[] _icon32;
        /// <summary>
        /// The Group-row constructor always gives a value here. The full constructor may pass null,
        /// and WithoutFolder always does.
        /// </summary>
        private int? _folderId;
        private readonly string _textData;
        private string _key;
        private readonly bool _deleteWhenNotUsed;
        private readonly bool _skipColor;

        public SourceGroup() {
        }

        /// <summary>
        /// From a [Group] row: the group's Guid becomes its Key. The times, the external component
        /// values, the type and the version are not kept.
        /// </summary>
        public SourceGroup(int groupId, int folderId, string displayName, Guid? guid, DateTime? startTime, DateTime? endTime, string externalComponentId, string externalComponentInfo, int? type, int? version) {
            // Color, icons, text data and both flags are left at their defaults: 0, null and
            // false.
            _groupId = groupId;
            _folderId = folderId;
            _displayName = displayName;
            // A null Guid leaves Key null.
            _key = guid?.ToString();
        }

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

        public int GroupId { get => _groupId; set => _groupId = value; }

        public string DisplayName { get => _displayName; set => _displayName = value; }

        public int Color => _color;

        public byte[] Icon16 => _icon16;

        public byte[] Icon32 => _icon32;

        public int? FolderId => _folderId;

        public string TextData => _textData;

        public string Key { get => _key; set => _key = value; }

        public bool DeleteWhenNotUsed => _deleteWhenNotUsed;

        public bool SkipColor => _skipColor;

        /// <summary>
        /// Returns a new group and leaves this one unchanged. The icon arrays are passed by
        /// reference, so the copy shares them with the original.
        /// </summary>
        public SourceGroup WithoutFolder() => new SourceGroup(_groupId, _displayName, _color, _icon16, _icon32, null, _textData, _key, _deleteWhenNotUsed, _skipColor);
    }
}

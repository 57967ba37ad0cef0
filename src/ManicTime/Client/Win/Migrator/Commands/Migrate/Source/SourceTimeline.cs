/*
 * Holds one timeline read from the source data. The constructor fills its type, display and source
 * settings, which are then fixed. The id, display name and the extra details (parent, kind, app
 * key, origin, size and last change time) can be set afterwards.
 */
using System;

namespace ManicTime.Client.Win.Migrator.Commands.Migrate.Source {
    public class SourceTimeline {
        private int _timelineId;
        private readonly string _typeName;
        /// <summary>
        /// Both DisplayName and Key read this field, so renaming a timeline also changes its key.
        /// </summary>
        private string _displayName;
        private readonly int _displayOrder;
        private readonly string _genericTypeName;
        private readonly string _sourceTypeName;
        private readonly string _sourceAddress;
        private readonly int _updateInterval;
        private readonly string _textData;

        public int TimelineId { get => _timelineId; set => _timelineId = value; }

        public string TypeName => _typeName;

        public string DisplayName { get => _displayName; set => _displayName = value; }

        public int DisplayOrder => _displayOrder;

        public string GenericTypeName => _genericTypeName;

        public string SourceTypeName => _sourceTypeName;

        public string SourceAddress => _sourceAddress;

        public int UpdateInterval => _updateInterval;

        public string TextData => _textData;

        /// <summary>
        /// The timeline's key: the Name of its Timeline row.
        /// </summary>
        public string Key => _displayName;

        /// <summary>
        /// None of the properties from here down are set by either constructor; they keep their
        /// defaults until assigned.
        /// </summary>
        public int? ParentId { get; set; }

        public string Kind { get; set; }

        public string AppKey { get; set; }

        public string UploadedFrom { get; set; }

        public long Size { get; set; }

        public DateTime LastChangeDateUtc { get; set; }

        /// <summary>
        /// Leaves every read-only field at its default, so those values stay 0 or null.
        /// </summary>
        public SourceTimeline() {
        }

        public SourceTimeline(int timelineId, string typeName, string displayName, int displayOrder, string genericTypeName, string sourceTypeName, string sourceAddress, int updateInterval, string textData) {
            _timelineId = timelineId;
            _typeName = typeName;
            _displayName = displayName;
            _displayOrder = displayOrder;
            _genericTypeName = genericTypeName;
            _sourceTypeName = sourceTypeName;
            _sourceAddress = sourceAddress;
            _updateInterval = updateInterval;
            _textData = textData;
        }
    }
}

/*
 * Holds one activity read from the source data: identity, display name, optional group and
 * group-list ids, time span and raw text data. The constructor fixes everything except the id and
 * the settable properties, which stay open for later assignment.
 */
using System;

namespace ManicTime.Client.Win.Migrator.Commands.Migrate.Source
{
    public class SourceActivity
    {
        /// <summary>
        /// The id is the only field that is not readonly, so ActivityId can be reassigned after
        /// construction.
        /// </summary>
        private int _activityId;
        private readonly string _displayName;
        private readonly int? _groupId;
        private readonly int? _groupListId;
        private readonly DateTimeOffset _startTime;
        private readonly DateTimeOffset _endTime;
        private readonly string _textData;

        public int ActivityId { get => _activityId; set => _activityId = value; }

        public string DisplayName => _displayName;

        public int? GroupId => _groupId;

        public int? GroupListId => _groupListId;

        public DateTimeOffset StartTime => _startTime;

        public DateTimeOffset EndTime => _endTime;

        public string TextData => _textData;

        /// <summary>
        /// The key, folder and change properties are set by neither constructor, so they stay at
        /// their defaults until assigned.
        /// </summary>
        public DateTimeKeyValue StartTimeKey { get; set; }

        public DateTimeKeyValue EndTimeKey { get; set; }

        public int FolderId { get; set; }

        public int ChangeDataId { get; set; }

        public int ChangeType { get; set; }

        /// <summary>
        /// Every field keeps its default: null strings and group ids, zero id, and
        /// DateTimeOffset.MinValue for both times.
        /// </summary>
        public SourceActivity()
        {
        }

        public SourceActivity(
            int activityId,
            string displayName,
            int? groupId,
            int? groupListId,
            DateTimeOffset startTime,
            DateTimeOffset endTime,
            string textData)
        {
            _activityId = activityId;
            _displayName = displayName;
            _groupId = groupId;
            _groupListId = groupListId;
            _startTime = startTime;
            _endTime = endTime;
            _textData = textData;
        }
    }
}

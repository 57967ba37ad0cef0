using ManicTime.Client.Win.Migrator.Commands.Migrate.Source;
using ManicTime.Client.Win.Migrator.Commands.Migrate.Target.Core;
using System;
using System.Collections.Generic;

namespace ManicTime.Client.Win.Migrator.Commands.Migrate
{
    /// <summary>
    /// Holds source-to-target id mappings built up during migration; both maps start empty.
    /// </summary>
    public class MigrationInfo
    {
        public MigrationInfo()
        {
            timelineMap = new Dictionary<int, ViewTimeline>();
            serverIdMap = new Dictionary<int, string>();
        }

        /// <summary>
        /// Map of source server id to target server id.
        /// </summary>
        public Dictionary<int, string> SourceServerIdToServerUriMap
        {
            get
            {
                return serverIdMap;
            }
        }

        /// <summary>
        /// Null when no primary source server has been set.
        /// </summary>
        public int? PrimarySourceServerId
        {
            get;
            private set;
        }

        /// <summary>
        /// Map of source timeline id to target viewable timeline.
        /// </summary>
        public Dictionary<int, ViewTimeline> SourceTimelineIdToTargetTimelineMap
        {
            get
            {
                return timelineMap;
            }
        }

        /// <summary>
        /// Accepts null to clear the primary server.
        /// </summary>
        public void SetPrimaryServer(int? primarySourceServerId)
        {
            PrimarySourceServerId = primarySourceServerId;
        }

        /// <summary>
        /// Null until the server settings step records the last evaluated server id.
        /// </summary>
        public int? ServerSettingsLastEvaluatedId
        {
            get;
            private set;
        }

        public void SetServerSettingsLastEvaluatedId(int? serverSettingsLastEvaluatedId)
        {
            ServerSettingsLastEvaluatedId = serverSettingsLastEvaluatedId;
        }

        /// <summary>
        /// The command line carries nothing for the migration info, so both maps start empty.
        /// </summary>
        public static MigrationInfo CreateFromArguments()
        {
            return new MigrationInfo();
        }

        /// <summary>
        /// Each source timeline with its storage timeline, in the order they were created.
        /// </summary>
        public List<Tuple<SourceTimeline, Shared.Storage.Timelines.Timeline>> Timelines { get; } = new List<Tuple<SourceTimeline, Shared.Storage.Timelines.Timeline>>();

        private readonly Dictionary<int, string> serverIdMap;
        private readonly Dictionary<int, ViewTimeline> timelineMap;
    }
}

/*
 * Plain property bag of Moves plugin values: credential, data, sub-timeline display name and tag;
 * it has no logic.
 */
using System;

namespace ManicTime.Client.Win.Migrator.Commands.Migrate.Source.Plugins.Moves
{
    [Serializable]
    public class MovesTextData
    {
        public string Credential { get; set; }
        public string MovesData { get; set; }
        public string SubTimelineDisplayName { get; set; }
        public string Tag { get; set; }
    }
}

using System;

namespace ManicTime.Client.Win.Migrator.Commands.Migrate.Source.Plugins.AutoTagTimeline
{
    /// <summary>
    /// The nullable values are null when the text data does not hold them.
    /// </summary>
    [Serializable]
    public class AutoTagTimelineTextData
    {
        public string SpecialColor { get; set; }
        public string MatchName { get; set; }
        public string MatchAddress { get; set; }
        public int? Priority { get; set; }
        public bool? MatchAnyKeyWords { get; set; }
        public bool? MatchAllKeyWords { get; set; }
        public bool? MatchExactPhrase { get; set; }
        public bool? MatchStartOfName { get; set; }
        public bool? MatchCase { get; set; }
    }
}

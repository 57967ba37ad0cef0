using System;
using System.Collections.Generic;

namespace ManicTime.Client.Win.Migrator.Commands.Migrate.Source.ActiveTag
{
    /// <summary>
    /// The LastTimerDurationsData setting: remembered timer durations by key, in stored order.
    /// </summary>
    public class SourceLastTimerDurations
    {
        public List<KeyValuePair<string, TimeSpan>> DurationList { get; set; }
    }
}

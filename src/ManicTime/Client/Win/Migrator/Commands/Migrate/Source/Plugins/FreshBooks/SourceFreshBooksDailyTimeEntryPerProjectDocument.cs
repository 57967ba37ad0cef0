using System;
using System.Collections.Generic;
using System.Globalization;

namespace ManicTime.Client.Win.Migrator.Commands.Migrate.Source.Plugins.FreshBooks
{
    public class SourceFreshBooksDailyTimeEntryPerProjectDocument
    {
        public SourceFreshBooksDailyTimeEntryPerProjectDocument()
        {
        }

        /// <summary>
        /// From a daily entry row: the date becomes the first index; the duration is not kept.
        /// </summary>
        public SourceFreshBooksDailyTimeEntryPerProjectDocument(DateTime date, double dailyDurationSpentOnTimeEntriesAssignedToProject)
        {
            Index1 = date.ToString(CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Ids of time entries this plugin created, kept per day and project.
        /// </summary>
        public string[] PluginOwnedTimeEntryIds { get; set; }
        public string Index1 { get; set; }
        public string Index2 { get; set; }
        public Dictionary<string, string[]> UploadedForDaysTimeEntryIds { get; set; }
    }
}

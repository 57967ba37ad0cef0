/*
 * Timesheet filter settings from the source: included tags, their display mode, and excluded tags.
 */
namespace ManicTime.Client.Win.Migrator.Commands.Migrate.Source.Timesheets
{
    public class SourceTimeSheetFilterSettings
    {
        public string FilteringTags { get; set; }
        public int FilteringTagsDisplayMode { get; set; }
        public string ExcludedTags { get; set; }
    }
}

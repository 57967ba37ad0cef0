/*
 * Plain record of a saved timesheet: its date range, totals, columns, timeline selection and
 * rounding views, filter text, naming, identity, display options and notes.
 */
using Oblatix.ManicTime.Shared.TimeSheet;

namespace ManicTime.Client.Win.Migrator.Commands.Migrate.Source.Timesheets
{
    public class SourceTimeSheet
    {
        /// <summary>
        /// Date range, columns and round views have no initializer, so they stay null until set.
        /// </summary>
        public SourceDateRangeViewSave DateRangeViewSave { get; set; }
        public TotalType TotalByViewSave { get; set; }
        public SourceColumnsViewSave ColumnsViewSave { get; set; }
        /// <summary>
        /// Initialized to an empty selection whose timeline list is an empty array, so a new
        /// timesheet has no null here until something assigns one.
        /// </summary>
        public SourceTimelineSelectViewSave TimelineSelectViewSave { get; set; } = new SourceTimelineSelectViewSave();
        public SourceRoundViewSave RoundViewSave { get; set; }
        public string Filter { get; set; }
        public bool UseTimeFormat { get; set; }
        public string Name { get; set; }
        public string NameTranslationKey { get; set; }
        public int Id { get; set; }
        public string Identity { get; set; }
        public int GridBelowSelectedRecordsMode { get; set; }
        /// <summary>
        /// A timesheet saved without view or filter settings gets empty ones.
        /// </summary>
        public SourceTimeSheetViewSettings ViewSettings { get; set; } = new SourceTimeSheetViewSettings();
        public SourceTimeSheetFilterSettings FilterSettings { get; set; } = new SourceTimeSheetFilterSettings();
        public bool ShowAllRecords { get; set; }
        public int DisplayOrder { get; set; }
        public string Notes { get; set; }
    }
}

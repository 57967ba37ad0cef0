/*
 * Carries one timesheet's saved settings as plain settable properties, with no logic or checks.
 * The property names, including the TimelineRaports spelling, appear in stored documents, so
 * renaming one changes what is written.
 */
namespace Shared.Storage.Timesheets
{
    public class Timesheet
    {
        public string Name { get; set; }
        public int DisplayOrder { get; set; }
        public string Notes { get; set; }
        public int InitialSearchRange { get; set; }
        /// <summary>
        /// Range length and offset are strings, such as "-7" and "0" in the imported Weekly
        /// timesheet, while InitialSearchRange is a number.
        /// </summary>
        public string InitialRangeLength { get; set; }
        public string InitialRangeOffset { get; set; }
        public int GridBelowSelectedRecordsMode { get; set; }
        public int AppManagerTreeMode { get; set; }
        public int GridShowingDetailsMode { get; set; }
        public string GridDetailOptions { get; set; }
        public string TimelineRaports { get; set; }
        public string SearchText { get; set; }
        public string FilteringTags { get; set; }
        public int FilteringTagsDisplayMode { get; set; }
        public string ExcludedTags { get; set; }
        public bool IsFilteringResults { get; set; }
        public bool IgnoreTimeBar { get; set; }
    }
}

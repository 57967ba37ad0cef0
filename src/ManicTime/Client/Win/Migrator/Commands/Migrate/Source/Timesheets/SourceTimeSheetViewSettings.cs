/*
 * Timesheet view settings; GridDetailOptions starts as an empty array, so it is non-null unless
 * assigned null.
 */
namespace ManicTime.Client.Win.Migrator.Commands.Migrate.Source.Timesheets
{
    public class SourceTimeSheetViewSettings
    {
        public int AppManagerTreeMode { get; set; }
        public int GridShowingDetailsMode { get; set; }
        public int[] GridDetailOptions { get; set; } = new int[0];
    }
}

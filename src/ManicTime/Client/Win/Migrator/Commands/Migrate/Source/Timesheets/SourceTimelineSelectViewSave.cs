/*
 * Holds selected timeline strings, starting as an empty array rather than null.
 */
namespace ManicTime.Client.Win.Migrator.Commands.Migrate.Source.Timesheets
{
    public class SourceTimelineSelectViewSave
    {
        public string[] SelectedTimelines { get; set; } = new string[0];
    }
}

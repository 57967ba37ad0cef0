namespace ManicTime.Client.Win.Migrator.Commands.Migrate.Source.ActiveTag
{
    /// <summary>
    /// The focus-session work and break tags; either may be null.
    /// </summary>
    public class SourceLastPomodoroTag
    {
        public SourceTagNoteCombination WorkTag { get; set; }
        public SourceTagNoteCombination BreakTag { get; set; }
    }
}

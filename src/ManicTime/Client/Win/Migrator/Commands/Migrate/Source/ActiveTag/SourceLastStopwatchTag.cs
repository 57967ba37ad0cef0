namespace ManicTime.Client.Win.Migrator.Commands.Migrate.Source.ActiveTag
{
    /// <summary>
    /// The LastStopwatchTagJSONData setting.
    /// </summary>
    public class SourceLastStopwatchTag : SourceTagNoteCombination
    {
    }
}

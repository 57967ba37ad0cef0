namespace ManicTime.Client.Win.Migrator.Commands.Migrate.Source.Plugins.FreshBooks
{
    /// <summary>
    /// Carried over as stored; no member is read during migration.
    /// </summary>
    public class FreshBooksProjectDto
    {
    }
}

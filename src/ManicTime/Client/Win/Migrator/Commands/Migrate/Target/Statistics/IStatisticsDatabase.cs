/*
 * An interface with no members; it names a type but gives callers nothing to call.
 */
namespace ManicTime.Client.Win.Migrator.Commands.Migrate.Target.Statistics
{
    public interface IStatisticsDatabase
    {
    }
}

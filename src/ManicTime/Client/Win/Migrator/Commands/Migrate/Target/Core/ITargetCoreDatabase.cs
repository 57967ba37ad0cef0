/*
 * An empty interface that declares no members for implementers to provide.
 */
namespace ManicTime.Client.Win.Migrator.Commands.Migrate.Target.Core
{
    public interface ITargetCoreDatabase
    {
    }
}

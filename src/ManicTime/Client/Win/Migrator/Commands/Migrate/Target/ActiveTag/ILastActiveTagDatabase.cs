/*
 * An empty interface: implementing it requires no members at all.
 */
namespace ManicTime.Client.Win.Migrator.Commands.Migrate.Target.ActiveTag
{
    public interface ILastActiveTagDatabase
    {
    }
}

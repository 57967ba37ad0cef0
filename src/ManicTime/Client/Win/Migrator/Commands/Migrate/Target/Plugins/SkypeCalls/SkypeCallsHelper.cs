/*
 * Supplies a fixed change log schema name for Skype call timelines and reports success.
 */
namespace ManicTime.Client.Win.Migrator.Commands.Migrate.Target.Plugins.SkypeCalls {
public static class SkypeCallsHelper
{
  public static bool MigrateTargetValues(out string schemaName)
  {
    schemaName = "ManicTimeSkypeCallsSchema";
    return true;
  }
}
}

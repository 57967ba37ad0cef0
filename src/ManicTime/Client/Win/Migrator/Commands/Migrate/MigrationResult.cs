/*
 * Holds a process-wide static flag recording whether the migration completed.
 */
namespace ManicTime.Client.Win.Migrator.Commands.Migrate
{
    public static class MigrationResult
    {
        public static bool Completed
        {
            get;
            set;
        }
    }
}

using System;

namespace ManicTime.Client.Win.Migrator.Commands.Migrate
{
    /// <summary>
    /// Thrown when the source lacks data the core timelines need, so the migration stops.
    /// </summary>
    public class CoreMigratorException : Exception
    {
        public CoreMigratorException(string message) : base(message)
        {
        }
    }
}

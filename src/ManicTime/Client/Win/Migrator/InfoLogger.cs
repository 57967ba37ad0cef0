/*
 * Forwards informational messages to the file logger's static Info method.
 */
using FileLogger;

namespace ManicTime.Client.Win.Migrator
{
    public static class InfoLogger
    {
        public static void Info(string message)
        {
            Logger.Info(message);
        }
    }
}

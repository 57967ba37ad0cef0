using System;
using System.Threading;
using System.Threading.Tasks;
using FileLogger;
using ManicTime.Client.Win.Migrator.CommandLineParsing;
using ManicTime.Client.Win.Migrator.Infrastructure;
using Oblatix.ManicTime.Shared.AppSettings;
using Oblatix.ManicTime.Shared.StartupServices;

namespace ManicTime.Client.Win.Migrator
{
    internal partial class Program
    {
        /// <summary>
        /// Builds the container from the command line and runs the application controller. A
        /// cancelled run (Ctrl+C) ends with exit code 1 instead of an unhandled exception.
        /// </summary>
        private static async Task<int> InnerMainAsync(string[] args, CancellationToken cancellationToken)
        {
            try
            {
                var commandLine = CommandLineParser.Parse(args);
                var serviceLocator = new ApplicationConfigurator()
                    .WithAssembly(typeof(Program).Assembly)
                    .WithInstance(commandLine)
                    .WithInstance(new MigratorSettingsSource(commandLine.Settings), typeof(MemorySettingsSource), typeof(IDynamicSettingsSourceUpdater))
                    .WithInstance(new StartupServiceRegistry(), typeof(IStartupServiceRegistry), typeof(StartupServiceRegistry))
                    .Configure();
                return await serviceLocator.Resolve<IApplicationController>().RunAsync(cancellationToken).ConfigureAwait(false);
            }
            catch (OperationCanceledException)
            {
                Log.Debug("Cancelled");
                return 1;
            }
            finally
            {
                // The run is over (finished, failed or cancelled), so Main logs the exit code.
                _exit = true;
            }
        }

        private static class AppStats
        {
            public static void PingMainThread(Func<TimeSpan> elapsed)
            {
                Log.Debug(string.Format("Main thread ran for {0}", elapsed()));
            }
        }

        /// <summary>
        /// The program's own entries in the log file.
        /// </summary>
        private static class Log
        {
            private static readonly Logger logger = Logger.ForAssembly(typeof(Program));

            public static void Debug(string message)
            {
                logger.Debug("{0}", message);
            }

            public static void Error(string template, params object[] args)
            {
                logger.Write("ERROR", template + " " + string.Join(", ", args));
            }

            public static void Flush()
            {
                // Each entry is appended to the file as it is written; nothing is buffered.
            }
        }
    }
}

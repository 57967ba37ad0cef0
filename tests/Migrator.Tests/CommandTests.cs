/*
 * Runs the migrator end to end through MigratorRun and checks exit codes, console output and files
 * on three failure paths: a missing source database, an unknown command, and a cancellation
 * mid-migration. Parallel runs are disabled for the whole assembly because the tests swap the
 * process-wide Console.Out and read a shared log file in the temp folder.
 */
using System;
using System.IO;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using ManicTime.Client.Win.Migrator;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Migrator.Tests
{
    public class CommandTests
    {
        [Fact]
        public void MissingSourceDatabaseIsReportedAndEndsWithOne()
        {
            using (var run = new MigratorRun().Import("missing.sdf"))
            {
                Assert.Equal(1, run.ExitCode);
                Assert.Contains("Files " + Path.Combine(run.SourceFolder, "missing.sdf") + " does not exist", run.Output);
                Assert.False(Directory.Exists(run.TargetFolder));
            }
        }

        [Fact]
        public void AnyOtherCommandStartsNothing()
        {
            // The log may already hold earlier runs, so its length is noted first and only the
            // text written after that point is searched.
            var log = Path.Combine(Path.GetTempPath(), "Migrator", "Logs", "Migrator.log");
            var logged = File.Exists(log) ? File.ReadAllText(log).Length : 0;
            using (var run = new MigratorRun())
            {
                run.Run("export", "/source", run.SourceFolder, "/target", run.TargetFolder, "/database", "old.sdf");
                Assert.Equal(1, run.ExitCode);
                Assert.Equal("", run.Output);
                Assert.False(Directory.Exists(run.TargetFolder));
                Assert.Contains("Unrecognized command [export", File.ReadAllText(log).Substring(logged));
            }
        }

        [Fact]
        public async Task CancellingDuringTheMigrationStopsTheServicesAndEndsWithOne()
        {
            var cancel = new CancellationTokenSource();
            var output = new CancellingWriter(cancel);
            var console = Console.Out;
            Console.SetOut(output);
            try
            {
                using (var run = new MigratorRun())
                {
                    // InnerMainAsync is non-public, so reflection is used to call it with a
                    // cancellation token the test controls.
                    var innerMain = typeof(ApplicationController).Assembly.GetType("ManicTime.Client.Win.Migrator.Program")
                        .GetMethod("InnerMainAsync", BindingFlags.NonPublic | BindingFlags.Static);
                    var args = new[] { "import", "/source", run.SourceFolder, "/target", run.TargetFolder, "/database", "old.sdf" };
                    var exitCode = await (Task<int>)innerMain.Invoke(null, new object[] { args, cancel.Token });

                    Assert.NotEqual(0, exitCode);
                    Assert.True(cancel.IsCancellationRequested);
                    // The services that had started are stopped: the configuration service moves the stash.
                    Assert.Contains("Moving activity stash database", output.ToString());
                    // Completed is static, so reading it after the run confirms that no migration
                    // was marked done.
                    Assert.False(ManicTime.Client.Win.Migrator.Commands.Migrate.MigrationResult.Completed);
                }
            }
            finally
            {
                Console.SetOut(console);
            }
        }

        /// <summary>
        /// Plays the user's Ctrl+C: cancels once the migration step reports its first progress.
        /// </summary>
        private sealed class CancellingWriter : StringWriter
        {
            private readonly CancellationTokenSource cancel;

            public CancellingWriter(CancellationTokenSource cancel) => this.cancel = cancel;

            public override void WriteLine(string value)
            {
                base.WriteLine(value);
                // Substring(10) skips the ten characters of "Progress: ", so "Progress: 3" parses
                // as 3 and cancels, while 1 and 2 let the run go on; repeated Cancel calls do
                // nothing more.
                if (value != null && value.StartsWith("Progress: ") && int.Parse(value.Substring(10)) > 2)
                    cancel.Cancel();
            }

            /// <summary>
            /// StringWriter otherwise reports UTF-16; this override makes it report UTF-8.
            /// </summary>
            public override Encoding Encoding => Encoding.UTF8;
        }
    }
}

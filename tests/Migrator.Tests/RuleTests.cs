using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using ManicTime.Client.Win.Migrator.Commands;
using ManicTime.Client.Win.Migrator.Commands.Migrate;
using ManicTime.Client.Win.Migrator.Commands.Migrate.Source;
using ManicTime.Client.Win.Migrator.Infrastructure;
using Shared.Storage.Timelines.ChangeLogs;
using Xunit;

namespace Migrator.Tests
{
    public class RuleTests
    {
        [Fact]
        public void ProgressSumsTheSharesAndPrintsOnlyChanges()
        {
            var console = Console.Out;
            var output = new StringWriter();
            Console.SetOut(output);
            try
            {
                var progress = new ProgressReport();
                var copy = progress.GetReporter(200, 40);
                var rest = progress.GetReporter(10, 60);
                copy(50);
                copy(50);
                rest(20);
                copy(-5);
                Assert.Equal(new[] { "Progress: 10", "Progress: 70", "Progress: 60" }, output.ToString().Trim().Split(new[] { Environment.NewLine }, StringSplitOptions.None));
            }
            finally
            {
                Console.SetOut(console);
            }
        }

        [Fact]
        public void ArgumentsMatchTheirKeyIgnoringCaseAndNeedAValidValue()
        {
            string value = null;
            Assert.True(CommandArgumentHelper.TryParse("/SOURCE", "a", "/source", v => true, v => value = v));
            Assert.Equal("a", value);
            Assert.False(CommandArgumentHelper.TryParse("/source", null, "/source", v => true, v => value = v));
            Assert.False(CommandArgumentHelper.TryParse("/source", "b", "/source", v => false, v => value = v));
            Assert.False(CommandArgumentHelper.TryParse("/target", "b", "/source", v => true, v => value = v));
            Assert.Equal("a", value);
        }

        [Fact]
        public void ProtectedPasswordsComeBackOnlyForTheirOwnData()
        {
            var protector = new DpapiStringProtector();
            Assert.Equal("secret", protector.Unprotect(protector.Protect("secret")));
            Assert.Null(protector.UnprotectOrNull(Convert.ToBase64String(new byte[64])));
        }

        [Fact]
        public void ConfiguratorTakesEachAssemblyOnceAndBuildsOnce()
        {
            var configurator = new ApplicationConfigurator().WithAssembly(typeof(RuleTests).Assembly);
            Assert.Throws<InvalidOperationException>(() => configurator.WithAssembly(typeof(RuleTests).Assembly));
            configurator.Configure();
            Assert.Throws<InvalidOperationException>(() => configurator.Configure());
        }

        [Fact]
        public void AFolderIsMigratedOnce()
        {
            var tryMigrateFolder = typeof(MigrationStartupService).GetMethod("TryMigrateFolder", BindingFlags.NonPublic | BindingFlags.Static);
            var folderIds = new Dictionary<int, int>();
            var sourceFolders = new Dictionary<int, SourceFolder> { { 10, new SourceFolder(10, "Files", 0, "File") } };
            var changes = new List<Change>();
            var args = new object[] { "device", 10, folderIds, sourceFolders, changes, null, 0 };

            Assert.True((bool)tryMigrateFolder.Invoke(null, args));
            Assert.True((bool)tryMigrateFolder.Invoke(null, args));
            Assert.Single(changes);
            Assert.Equal(changes[0].EntityId, folderIds[10]);
            Assert.Equal(1, args[6]);

            // A folder the reader did not return and no earlier batch mapped is not migrated.
            args[1] = 11;
            Assert.False((bool)tryMigrateFolder.Invoke(null, args));
        }

        [Fact]
        public void MissingOptionalDataIsSkipped()
        {
            using (var run = new MigratorRun())
            {
                run.Scalar(run.SourceDatabase, "delete from CollectorSetting where SettingKey <> 'TargetJSONSettings'; delete from QUICK_BOOKS_CONNECTION_SETTINGS");
                run.Import();
                Assert.True(run.ExitCode == 0, run.Output);
                Assert.Equal(0L, run.Count("select count(*) from Documents where Collection in ('LastActiveTagController', 'LastStopwatchTag', 'LastTimerDurations', 'LastPomodoroTag', 'RecentSearches', 'QuickBooksSettings')"));
                Assert.Equal(0L, run.Count("select count(*) from Settings where Key = 'PinnedTags'"));
            }
        }
    }
}

using System;
using Xunit;

namespace Migrator.Tests
{
    /// <summary>
    /// One import of the sample source database; each test checks what one job left behind.
    /// </summary>
    public class ImportTests : IClassFixture<ImportTests.Imported>
    {
        public sealed class Imported : IDisposable
        {
            public MigratorRun Run { get; } = new MigratorRun().Import();
            public void Dispose() => Run.Dispose();
        }

        private readonly MigratorRun run;

        public ImportTests(Imported imported)
        {
            run = imported.Run;
            Assert.True(run.ExitCode == 0, run.Output);
        }

        [Fact]
        public void CopiesTheOldDatabaseIntoTheWorkingCopyWithProgress()
        {
            Assert.Contains("Progress: ", run.Output);
            Assert.Equal(3L, run.Scalar(System.IO.Path.Combine(run.TargetFolder, "old.tmp.db"), "select count(*) from Timeline"));
        }

        [Fact]
        public void CarriesOverTheOldSettings()
        {
            Assert.Equal("en", run.Scalar(run.TargetDatabase, "select Value from SourceSettings where Key = 'Language'"));
            Assert.Equal(2L, run.Count("select count(*) from SourceSettings"));
        }

        [Fact]
        public void MigratesTimelinesAndTheirChanges()
        {
            Assert.Equal(3L, run.Count("select count(*) from Timelines"));
            Assert.Equal(3L, run.Count("select count(*) from Documents where Collection = 'ViewTimeline'"));
            // Computer usage: the four state groups and the activity; documents: both folders, the group, the empty group list and the activity.
            Assert.Equal(5L, run.Count("select count(*) from ChangeLog2_Content"));
            Assert.Equal(5L, run.Count("select count(*) from ChangeLog3_Content"));
            // Applications: the folder, both groups and their group list once each, then the two activities.
            Assert.Equal(6L, run.Count("select count(*) from ChangeLog1_Content"));
            Assert.Equal("Folder Group Group GroupList", run.Scalar(run.TargetDatabase, "select group_concat(EntityType, ' ') from (select EntityType from EntityKeyIndex where ChangeLogName = 'ChangeLog1' order by EntityId)"));
            // The activity values: source name, new group (3) and group list (4) ids, text data (stored in a comment) with the related activity's new id (5).
            Assert.Equal(1L, run.Count("select count(*) from ChangeLog1_Content where cast(Content as text) like '%\"Name\":\"Report - Word\",%\"GroupId\":3,\"GroupListId\":4,\"Path\":\"report.docx\",\"RelatedActivityId\":5}%'"));
        }

        [Fact]
        public void MigratesTimesheets()
        {
            Assert.Equal(2L, run.Count("select count(*) from Documents where Collection = 'Timesheet' and (Body like '%\"Name\":\"Weekly\"%' or Body like '%\"Name\":\"Monthly\"%')"));
            // Range, search text and the timeline reports of the migrated timelines (9, and the name no timeline has, are dropped).
            var weekly = (string)run.Scalar(run.TargetDatabase, "select Body from Documents where Collection = 'Timesheet' and Body like '%\"Name\":\"Weekly\"%'");
            Assert.Contains("\"InitialSearchRange\":1,\"InitialRangeLength\":\"-7\",\"InitialRangeOffset\":\"0\"", weekly);
            Assert.Contains("\"TimelineRaports\":\"<timeline-prefix>1\",\"SearchText\":\"report\"", weekly);
            Assert.Equal(1L, run.Count("select count(*) from Documents where Collection = 'Timesheet' and Body like '%\"TimelineRaports\":\"<timeline-prefix>3|<timeline-prefix>Applications<timeline-separator>Documents\",\"SearchText\":\"invoice\"%'"));
        }

        [Fact]
        public void MigratesTheActiveTagState()
        {
            Assert.Equal(4L, run.Count("select count(*) from Documents where Collection in ('LastActiveTagController', 'LastStopwatchTag', 'LastTimerDurations', 'LastPomodoroTag')"));
            Assert.Contains("\"Focus\"", (string)run.Scalar(run.TargetDatabase, "select Body from Documents where Collection = 'LastPomodoroTag'"));
        }

        [Fact]
        public void MigratesStatisticsGroups()
        {
            Assert.Equal(2L, run.Count("select count(*) from Documents where Collection = 'StatisticsGroups'"));
            // Each group carries the statistics of its union key: two for Daily, one (hidden) for Weekly.
            var daily = (string)run.Scalar(run.TargetDatabase, "select Body from Documents where Collection = 'StatisticsGroups' and Body like '%\"Name\":\"Daily\"%'");
            Assert.Equal(2, daily.Split(new[] { "\"IsVisible\":true" }, StringSplitOptions.None).Length - 1);
            Assert.Equal(1L, run.Count("select count(*) from Documents where Collection = 'StatisticsGroups' and Body like '%\"Name\":\"Weekly\"%\"IsVisible\":false}]}'"));
        }

        [Fact]
        public void MigratesTagSourcesAndTheirCaches()
        {
            Assert.Equal(3L, run.Count("select count(*) from Documents where Key in ('Server tags', 'CSV tags', 'Project tags')"));
            Assert.Equal(2L, run.Count("select count(*) from Documents where Collection = 'TagCombinationListDto' and Body like '%TagCombinations\":[{%'"));
            // Each cache is stored under its own tag source's new id; the first source has no cache.
            Assert.Equal(2L, run.Count("select count(*) from Documents c join Documents s on s.Id = c.Id and s.Collection <> c.Collection " +
                "where c.Collection = 'TagCombinationListDto' and ((s.Key = 'CSV tags' and c.Body like '%Imported%') or (s.Key = 'Project tags' and c.Body like '%from csv%'))"));
        }

        [Fact]
        public void MigratesSettings()
        {
            Assert.Equal(5L, run.Count("select count(*) from Settings where Key in ('TagShortcuts', 'PinnedTags', 'Server/GoogleCalendarReproductionId', 'Server/RescueTimeLastEvaluatedId', 'CoreMigrator/SourceChangeLogLastEvaluatedId')"));
            Assert.Equal("[{\"Tags\":[\"Client A\",\"Project X\"],\"Notes\":\"client work\",\"Key\":\"C\"},{\"Tags\":[\"Internal\"],\"Notes\":null,\"Key\":\"I\"}]",
                run.Scalar(run.TargetDatabase, "select Value from Settings where Key = 'TagShortcuts'"));
            Assert.Equal(1L, run.Count("select count(*) from Documents where Collection = 'QuickBooksSettings' and Body like '%\"EmployeeName\":\"Alice\"%'"));
            // The search whose timeline was not migrated is dropped.
            var searches = (string)run.Scalar(run.TargetDatabase, "select Body from Documents where Collection = 'RecentSearches'");
            Assert.Contains("report", searches);
            Assert.DoesNotContain("gone", searches);
        }

        [Fact]
        public void FinishesByMovingTheStashAndKeepingTheSource()
        {
            Assert.EndsWith("Migration finished", run.Output.Trim());
            Assert.True(System.IO.File.Exists(System.IO.Path.Combine(run.SourceFolder, "ActivityStash.db")));
            Assert.True(System.IO.File.Exists(run.SourceDatabase));
        }
    }
}

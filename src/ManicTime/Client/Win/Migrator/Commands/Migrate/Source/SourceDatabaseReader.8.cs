using ManicTime.Client.Win.Migrator.Commands.Migrate.Source.Statistics;
using ManicTime.Client.Win.Migrator.Commands.Migrate.Source.TagShortcuts;
using ManicTime.Client.Win.Migrator.Commands.Migrate.Source.Timesheets;
using Newtonsoft.Json;
using Shared.Storage.Helpers;
using System;
using System.Collections.Generic;
using System.Threading;

namespace ManicTime.Client.Win.Migrator.Commands.Migrate.Source
{
    public partial class SourceDatabaseReader
    {
        public IEnumerable<SourceDbStatisticsGroup> GetStatistics(CancellationToken cancellationToken)
        {
            // Because this is an iterator, nothing here runs until the first MoveNext; the token
            // is checked then, before any scope or connection is opened.
            cancellationToken.ThrowIfCancellationRequested();
            // The scope and connection stay open for as long as the caller enumerates, and are
            // disposed only when enumeration completes or the enumerator is disposed.
            using (DisposableFactory.Create(StatisticsScopeName, null))
            using (var connection = CreateConnection(cancellationToken))
            {
                foreach (var row in SqlCeHelper.ExecuteReader(connection, GetStatisticsCommands))
                {
                    // Cancellation is checked once per statistics row, so a cancelled enumeration
                    // stops before yielding the next group rather than finishing the result set.
                    cancellationToken.ThrowIfCancellationRequested();
                    yield return new SourceDbStatisticsGroup
                    {
                        Id = row[0].ToInt32(),
                        DataFile = Convert.ToString(row[1], null),
                        Type = row[2].ToInt32(),
                        StatisticsState = row[3].ToInt32(),
                        StatisticsStateChange = row[4].ToDateTime(),
                        IsArchive = row[5].ToInt32(),
                        HasChanges = row[6].ToInt32(),
                        UpdateStart = row[7].ToDateTime()
                    };
                }
            }
        }

        public IEnumerable<SourceTimeSheet> GetTimeSheets(CancellationToken cancellationToken)
        {
            cancellationToken.ThrowIfCancellationRequested();
            using (DisposableFactory.Create(TimeSheetsScopeName, null))
            using (var connection = CreateConnection(cancellationToken))
            {
                foreach (var row in SqlCeHelper.ExecuteReader(connection, GetTimeSheetsCommands))
                {
                    // Each row holds one timesheet serialized as JSON in its first column; there
                    // is no per-row cancellation check here, only the one before reading.
                    var sourceTimeSheetData = JsonConvert.DeserializeObject<SourceTimeSheet>(
                        Convert.ToString(row[0], null), JsonSettingsProvider.Settings);
                    yield return sourceTimeSheetData;
                }
            }
        }

        public IEnumerable<SourceTagShortcut> GetTagShortcuts(CancellationToken cancellationToken)
        {
            cancellationToken.ThrowIfCancellationRequested();
            using (DisposableFactory.Create(TagShortcutsScopeName, null))
            using (var connection = CreateConnection(cancellationToken))
            {
                foreach (var row in SqlCeHelper.ExecuteReader(connection, GetTagShortcutsCommands))
                {
                    // Each row's first column is deserialized into one tag shortcut with the same
                    // JSON settings used for timesheets.
                    var tagShortcut = JsonConvert.DeserializeObject<SourceTagShortcut>(
                        Convert.ToString(row[0], null), JsonSettingsProvider.Settings);
                    yield return tagShortcut;
                }
            }
        }
    }
}

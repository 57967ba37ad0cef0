/*
 * Streams timesheets and tag shortcuts out of the source database, turning each row's single JSON
 * column into an object with shared serializer settings. Both methods follow the same pattern:
 * check cancellation, open a named scope and a connection, then yield one object per row. As
 * iterators, they do no work until enumeration begins, and the scope and connection stay open
 * until the caller finishes or disposes the enumerator.
 */
using ManicTime.Client.Win.Migrator.Commands.Migrate.Source.Statistics;
using ManicTime.Client.Win.Migrator.Commands.Migrate.Source.TagShortcuts;
using ManicTime.Client.Win.Migrator.Commands.Migrate.Source.Timesheets;
using Newtonsoft.Json;
using Shared.Storage.Helpers;
using System;
using System.Collections.Generic;
using System.Threading;
using Oblatix.ManicTime.Shared.Database;

namespace ManicTime.Client.Win.Migrator.Commands.Migrate.Source
{
    public partial class SourceDatabaseReader
    {
        // Each query returns one JSON column per row: a whole timesheet or tag shortcut.
        private const string TimeSheetsScopeName = nameof(GetTimeSheets);
        private const string GetTimeSheetsCommands = "SELECT Data FROM 'Timesheet'";
        private const string TagShortcutsScopeName = nameof(GetTagShortcuts);
        private const string GetTagShortcutsCommands = "SELECT Data FROM 'TagShortcut'";

        public IEnumerable<SourceTimeSheet> GetTimeSheets(CancellationToken cancellationToken)
        {
            // Being inside an iterator, this check runs on the first MoveNext rather than when the
            // method is called.
            cancellationToken.ThrowIfCancellationRequested();
            using (DisposableFactory.Create(TimeSheetsScopeName, null))
            using (var connection = OpenConnection(cancellationToken))
            {
                foreach (var row in connection.ExecuteQuery(GetTimeSheetsCommands))
                {
                    // Column 0 is the Data column selected by the query.
                    var sourceTimeSheetData = JsonConvert.DeserializeObject<SourceTimeSheet>(
                        Convert.ToString(row[0], null), JsonSettingsProvider.Settings);
                    yield return sourceTimeSheetData;
                }
            }
        }

        public IEnumerable<SourceTagShortcut> GetTagShortcuts(CancellationToken cancellationToken)
        {
            cancellationToken.ThrowIfCancellationRequested();
            // The scope is opened before the connection, so it is disposed after the connection
            // closes.
            using (DisposableFactory.Create(TagShortcutsScopeName, null))
            using (var connection = OpenConnection(cancellationToken))
            {
                foreach (var row in connection.ExecuteQuery(GetTagShortcutsCommands))
                {
                    var tagShortcut = JsonConvert.DeserializeObject<SourceTagShortcut>(
                        Convert.ToString(row[0], null), JsonSettingsProvider.Settings);
                    yield return tagShortcut;
                }
            }
        }
    }
}

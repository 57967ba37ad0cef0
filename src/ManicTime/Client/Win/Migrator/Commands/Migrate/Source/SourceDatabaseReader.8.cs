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
        // The timesheet query text is not known here; its name stands in for it, so no job
        // runs through GetTimeSheets (the timesheets job reads GetTimesheets).
        private const string TimeSheetsScopeName = nameof(GetTimeSheets);
        private const string GetTimeSheetsCommands = nameof(GetTimeSheetsCommands);

        public IEnumerable<SourceTimeSheet> GetTimeSheets(CancellationToken cancellationToken)
        {
            cancellationToken.ThrowIfCancellationRequested();
            using (DisposableFactory.Create(TimeSheetsScopeName, null))
            using (var connection = OpenConnection(cancellationToken))
            {
                foreach (var row in connection.ExecuteQuery(GetTimeSheetsCommands))
                {
                    // Each row holds one timesheet serialized as JSON in its first column; there
                    // is no per-row cancellation check here, only the one before reading.
                    var sourceTimeSheetData = JsonConvert.DeserializeObject<SourceTimeSheet>(
                        Convert.ToString(row[0], null), JsonSettingsProvider.Settings);
                    yield return sourceTimeSheetData;
                }
            }
        }
    }
}

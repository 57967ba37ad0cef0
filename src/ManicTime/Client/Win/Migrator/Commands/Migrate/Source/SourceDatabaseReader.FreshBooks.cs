/*
 * Reads FreshBooks plugin documents from the source database's Document table and streams each
 * matching row out as a SourceFreshBooksDailyTimeEntryPerProjectDocument. Both selected columns
 * are parsed as JSON.
 */
using Oblatix.ManicTime.Shared.Storage;
using ManicTime.Client.Win.Migrator.Commands.Migrate.Source.Plugins.FreshBooks;
using Newtonsoft.Json;
using System.Collections.Generic;
using System.Threading;

namespace ManicTime.Client.Win.Migrator.Commands.Migrate.Source {
    public partial class SourceDatabaseReader {
        /// <summary>
        /// Because this is an iterator, nothing runs until the caller starts enumerating. The
        /// connection then stays open until enumeration ends or is disposed, and the token is only
        /// passed when opening it.
        /// </summary>
        public IEnumerable<SourceFreshBooksDailyTimeEntryPerProjectDocument> ReadFreshBooksDailyTimeEntryPerProjectDocument(CancellationToken cancellationToken) {
            using (var connection = OpenConnection(cancellationToken)) {
                // The trailing % makes LIKE match every DataType that begins with
                // Plugin.FreshBooks. The first column is parsed as a string array, and the second
                // as a map from string keys to string arrays.
                foreach (var row in new SqlCeDataSource(connection).Execute(@"SELECT d.DataType, d.Data FROM dbo.Document d WHERE d.DataType LIKE 'Plugin.FreshBooks%'")) {
                    yield return new SourceFreshBooksDailyTimeEntryPerProjectDocument {
                        PluginOwnedTimeEntryIds = JsonConvert.DeserializeObject<string[]>((string)row[0]),
                        UploadedForDaysTimeEntryIds = JsonConvert.DeserializeObject<Dictionary<string, string[]>>((string)row[1])
                    };
                }
            }
        }
    }
}

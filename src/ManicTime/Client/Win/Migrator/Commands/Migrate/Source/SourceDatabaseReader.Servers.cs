/*
 * Streams the server-related tables of the source database out as objects: the servers, the server
 * documents and the links between timelines and server documents. Each method is a lazy iterator.
 * When enumeration starts, it registers with InterruptMonitor, checks the cancellation token and
 * opens its own connection. It then yields one object per row, and the connection stays open until
 * enumeration finishes or the enumerator is disposed.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using Oblatix.ManicTime.Shared.Database;
using ManicTime.Client.Win.Migrator.Commands.Migrate.Source.Server;
using ManicTime.Client.Win.Migrator.Commands.Migrate.Source.Storage;
using Newtonsoft.Json;

namespace ManicTime.Client.Win.Migrator.Commands.Migrate.Source
{
    public partial class SourceDatabaseReader
    {
        /// <summary>
        /// Nothing here runs when the method is called, only when the result is enumerated, so the
        /// cancellation check and the connection happen on the first MoveNext.
        /// </summary>
        public IEnumerable<SourceServer> GetServers(CancellationToken cancellationToken = default(CancellationToken))
        {
            using (InterruptMonitor.Start(nameof(GetServers), null))
            {
                // Cancellation is checked here before connecting and then handed to
                // OpenConnection; the row loop does not check it again.
                cancellationToken.ThrowIfCancellationRequested();
                using (var connection = this.OpenConnection(cancellationToken))
                using (var rows = connection.ExecuteQuery(@"SELECT
	[serverId], [jsonProperties], [observerId], [uri], [fileSystemName], [databaseTimeStamp], [approveServerTagsType], [isCurrentServer]
FROM
	[tblServerV11]").GetEnumerator())
                {
                    while (rows.MoveNext())
                    {
                        // Columns are read by position in the SELECT list, so reordering or adding
                        // columns in the query means changing these indexes too.
                        var row = rows.Current;
                        // The approval setting is cast from a stored number; a number with no
                        // matching ApproveServerTagsType member still casts without error.
                        yield return new SourceServer
                        {
                            ServerId = RowValueReader.ReadNumber(row[0]),
                            JsonProperties = RowValueReader.ReadStringOrNull(row[1]),
                            Uri = RowValueReader.ReadStringOrNull(row[3]),
                            FileSystemName = RowValueReader.ReadStringOrNull(row[4]),
                            IsCurrentServer = RowValueReader.ReadBooleanOrNull(row[7]),
                            ApproveServerTagsType = (ApproveServerTagsType)RowValueReader.ReadNumber(row[6])
                        };
                    }
                }
            }
        }

        public IEnumerable<SourceServerDocument> GetServerDocuments(CancellationToken cancellationToken = default(CancellationToken))
        {
            using (InterruptMonitor.Start(nameof(GetServerDocuments), null))
            {
                cancellationToken.ThrowIfCancellationRequested();
                using (var connection = this.OpenConnection(cancellationToken))
                using (var rows = connection.ExecuteQuery(@"SELECT
	[serverDocumentId], [documentHash], [jsonProperties]
FROM
	[tblServerDocumentV11]").GetEnumerator())
                {
                    while (rows.MoveNext())
                    {
                        var row = rows.Current;
                        // Most fields come from the JSON column, which is read with ReadString
                        // rather than ReadStringOrNull, and deserialized with the shared
                        // JsonSettingsProvider settings.
                        var document = JsonConvert.DeserializeObject<SourceServerDocument>(RowValueReader.ReadString(row[2]), JsonSettingsProvider.Settings);
                        // The row's id column is assigned after deserialization, so it replaces
                        // any id the JSON carried.
                        document.ServerDocumentId = RowValueReader.ReadNumber(row[0]);
                        yield return document;
                    }
                }
            }
        }

        public IEnumerable<SourceTimelineShare> GetTimelineShares(CancellationToken cancellationToken = default(CancellationToken))
        {
            using (InterruptMonitor.Start(nameof(GetTimelineShares), null))
            {
                cancellationToken.ThrowIfCancellationRequested();
                using (var connection = this.OpenConnection(cancellationToken))
                using (var rows = connection.ExecuteQuery(@"SELECT
	[serverId], [serverDocumentId], [timelineId], [jsonProperties], [timelineKey]
FROM
	[tblTimelineHasServerDocumentV11]").GetEnumerator())
                {
                    while (rows.MoveNext())
                    {
                        var row = rows.Current;
                        // Each row ties one timeline to one server document on one server; the
                        // JSON properties and the timeline key may come back null.
                        yield return new SourceTimelineShare
                        {
                            ServerId = RowValueReader.ReadNumber(row[0]),
                            ServerDocumentId = RowValueReader.ReadNumber(row[1]),
                            TimelineId = RowValueReader.ReadNumber(row[2]),
                            JsonProperties = RowValueReader.ReadStringOrNull(row[3]),
                            TimelineKey = RowValueReader.ReadStringOrNull(row[4]),
                        };
                    }
                }
            }
        }
    }
}

/*
 * Reads groups and folders from the source database as lazily enumerated sequences for the
 * migrator. Each method opens a TimeSourceRead scope and a connection, builds one SQL query with
 * an IN list from its arguments, and maps each returned row into a SourceGroup or SourceFolder.
 * Because every method is an iterator, nothing runs, not even the first cancellation check or
 * opening the connection, until the caller starts enumerating. The connection stays open while the
 * caller consumes rows and is disposed when enumeration ends.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlServerCe;
using System.Linq;
using System.Threading;
using Oblatix.ManicTime.Shared.Database;
using ManicTime.Client.Win.Migrator.Commands.Migrate.Source.Plugins.GoogleCalendar;
using ManicTime.Client.Win.Migrator.Commands.Migrate.Target;
using ManicTime.Client.Win.Migrator.Commands.Migrate.Target.Core;
using ManicTime.Client.Win.Migrator.Infrastructure;

namespace ManicTime.Client.Win.Migrator.Commands.Migrate.Source
{
    public partial class SourceDatabaseReader
    {
        public IEnumerable<SourceGroup> ReadGroupsByKeys(string[] groupKeys, CancellationToken cancellationToken)
        {
            // The scope from TimeSourceRead stays open until enumeration finishes or the enumerator
            // is disposed, because the iterator keeps it alive across each yield.
            using (ApplicationConfigurator.TimeSourceRead())
            {
                // Cancellation is checked before the connection is opened, so a cancelled token
                // costs no database work.
                cancellationToken.ThrowIfCancellationRequested();
                using (var connection = OpenConnection(cancellationToken))
                {
                    // Each key is wrapped in single quotes with inner quotes doubled, so a key a'b
                    // becomes 'a''b' and cannot end the literal early.
                    var groupKeysText = string.Join(",", groupKeys.Select(i => $"'{i?.Replace("'", "''")}'"));
                    var query = string.Format(
                        "select Id, FolderId, Name, Guid, StartTime, EndTime, ExternalComponentId, ExternalComponentInfo, Type, Version from [Group] where Guid in ({0})",
                        groupKeysText);
                    // Columns are read by position, so the select list order must match the
                    // constructor arguments. Id and FolderId use hard casts and need non-null
                    // values, while the other columns use as, which turns DBNull into null.
                    foreach (var values in connection.ExecuteQuery(query))
                    {
                        // Checking the token on each row lets a long read stop between rows, and
                        // the exception still disposes the connection and the scope through the
                        // using blocks.
                        cancellationToken.ThrowIfCancellationRequested();
                        yield return new SourceGroup(
                            (int) values[0],
                            (int) values[1],
                            values[2] as string,
                            values[3] as Guid?,
                            values[4] as DateTime?,
                            values[5] as DateTime?,
                            values[6] as string,
                            values[7] as string,
                            values[8] as int?,
                            values[9] as int?
                            );
                    }
                }
            }
        }
        
        
        
        /// <summary>
        /// Works like ReadGroupsByKeys but selects by integer Id and returns only rows whose Type
        /// is 0.
        /// </summary>
        public IEnumerable<SourceGroup> ReadGroupsWithStatements(int[] groupIds, CancellationToken cancellationToken)
        {
            using (ApplicationConfigurator.TimeSourceRead())
            {
                cancellationToken.ThrowIfCancellationRequested();
                using (var connection = OpenConnection(cancellationToken))
                {
                    // Integer ids need no quoting, so an input of 3 and 7 produces "Id IN ( 3,7)".
                    var query = string.Format(
                        "select Id, FolderId, Name, Guid, StartTime, EndTime, ExternalComponentId, ExternalComponentInfo, Type, Version from [Group] where type= 0 AND Id IN ( {0})",
                        string.Join(",", groupIds));
                    foreach (var values in connection.ExecuteQuery(query))
                    {
                        cancellationToken.ThrowIfCancellationRequested();
                        yield return new SourceGroup(
                            (int) values[0],
                            (int) values[1],
                            values[2] as string,
                            values[3] as Guid?,
                            values[4] as DateTime?,
                            values[5] as DateTime?,
                            values[6] as string,
                            values[7] as string,
                            values[8] as int?,
                            values[9] as int?
                            );
                    }
                }
            }
        }




        /// <summary>
        /// Returns folders whose ComponentType equals one of the given strings.
        /// </summary>
        public IEnumerable<SourceFolder> ReadFolders(CancellationToken cancellationToken, string[] folderPaths)
        {
            using (ApplicationConfigurator.TimeSourceRead())
            {
                cancellationToken.ThrowIfCancellationRequested();
                using (var connection = OpenConnection(cancellationToken))
                {
                    // Uses the same quoting and quote doubling as the group key list.
                    var folderTypesText = string.Join(",", folderPaths.Select(i => $"'{i?.Replace("'", "''")}'"));
                    var query = string.Format(
                        "select Id, [Name], ComponentId, ComponentType from Folder where ComponentType in ({0})",
                        folderTypesText);
                    foreach (var values in connection.ExecuteQuery(query))
                    {
                        cancellationToken.ThrowIfCancellationRequested();
                        // Column 2 is hard cast to int and must not be null, while Name and
                        // ComponentType may be null.
                        yield return new SourceFolder(
                            (int) values[0],
                            values[1] as string,
                            (int) values[2],
                            values[3] as string
                            );
                    }
                }
            }
        }
    }
}

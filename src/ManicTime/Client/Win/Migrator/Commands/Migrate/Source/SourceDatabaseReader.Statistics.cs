/*
 * Reads per-group and top-level statistics from the source database as lazily enumerated sequences
 * for the migration. Each reader opens its own connection, runs one fixed query, and converts each
 * row into a statistics object. Because the methods are iterators, nothing runs until the caller
 * starts enumerating. The scope and the connection stay open until enumeration finishes or the
 * enumerator is disposed.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using Oblatix.ManicTime.Shared.Database;
using ManicTime.Client.Win.Migrator.Commands.Migrate.Source.Statistics;

namespace ManicTime.Client.Win.Migrator.Commands.Migrate.Source;

public partial class SourceDatabaseReader
{
    /// <summary>
    /// Yields one item per GroupStatistics row, with a LastModified value derived from that group's
    /// day.
    /// </summary>
    private IEnumerable<SourceDbGroupStatistics> ReadGroupStatistics(
            CancellationToken cancellationToken)
    {
        // In an iterator this check runs on the first MoveNext, not when the method is called.
        cancellationToken.ThrowIfCancellationRequested();

        using var scope =
            DisposableFactory.Create("ReadStatistics", null);

        var connection = this
                        .OpenConnection(cancellationToken);

        // Disposal is tied to the iterator, so abandoning enumeration early still closes the
        // connection.
        using var connectionDisposer =
            connection;

        // Each day window is shifted by StretchyTimeDayOffset seconds converted to a fraction of a
        // day. For example, 14400 seconds becomes 0.1667, so a day runs from 04:00 to 04:00 the
        // next day. The trailing dot forces non-integer division. A group with no matching Day row
        // gets 0.
        const string query =
            "SELECT " +
            	"GS.GroupId, " +
            	"CASE WHEN Day.Date IS NULL THEN 0 " +
            	"ELSE (SELECT MAX(LastModificationUniversalTime) FROM Activity WHERE LocalStartTime >= Day.Date + (SELECT Seconds FROM StretchyTimeDayOffset) / 86400. AND LocalStartTime < Day.Date + 1 + (SELECT Seconds FROM StretchyTimeDayOffset) / 86400.) " +
            	"END AS LastModified, " +
            	"CASE WHEN Day.Date IS NULL THEN 0 " +
            	"ELSE (SELECT COUNT(*) FROM Activity WHERE LocalStartTime >= Day.Date + (SELECT Seconds FROM StretchyTimeDayOffset) / 86400. AND LocalStartTime < Day.Date + 1 + (SELECT Seconds FROM StretchyTimeDayOffset) / 86400.) " +
            	"END AS Count " +
            "FROM " +
            	"GroupStatistics GS " +
            		"LEFT OUTER JOIN Day ON (Day.ID = GS.DayID) ";

        foreach (var gs in
            SqlCeExtensions
                .ExecuteQuery(
                    connection,
                    query,
                    Array.Empty<KeyValuePair<string, object>>()))
        {
            // Checked per row so cancellation can stop a long read partway through.
            cancellationToken.ThrowIfCancellationRequested();

            yield return
                new()
                {
                    GroupId = 
                        ValueReader.Read(gs[0]),
                    LastModified =
                        JsonTextSource.Read(gs[1], null)
                };
        }
    }

    /// <summary>
    /// Yields one item per TopStatistics row, with the same lazy open-and-dispose pattern as the
    /// group reader.
    /// </summary>
    private IEnumerable<SourceDbTopStatistics> ReadTopStatistics(
            CancellationToken cancellationToken)
    {
        cancellationToken.ThrowIfCancellationRequested();

        using var scope =
            DisposableFactory.Create("ReadStatistics", null);

        var connection = this
            .OpenConnection(cancellationToken);

        using var connectionDisposer =
            connection;

        const string query =
            @"SELECT TS.GroupID, TS.TextDataHash, TS.LastModified, TS.MergedRecordID, TS.WithTextData, TS.ExecutableName FROM TopStatistics TS";

        // The row indexes 0 to 3 match the first four columns in the SELECT.
        foreach (var row in
            SqlCeExtensions
                .ExecuteQuery(
                    connection,
                    query,
                    Array.Empty<KeyValuePair<string, object>>()))
        {
            cancellationToken.ThrowIfCancellationRequested();

            yield return
                new()
                {
                    GroupId = 
                        ValueReader.Read(row[0]),
                    TextDataHash = 
                        ValueReader.Read(row[1]),
                    LastModified = 
                        JsonTextSource.Read(row[2], null),
                    MergedRecordId = 
                        DateTimeConverter.FromValue(row[3])
                };
        }
    }
}

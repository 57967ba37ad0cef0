/*
 * Lazily reads legacy statistics data from a SQL Server Compact source database, one sequence of
 * group description rows and one of a plugin's target rows. Each reader wraps its work in a
 * profiler scope named after the method and opens its own connection. It checks cancellation
 * before the query and again before each row. Since both methods are iterators, none of this runs
 * until the caller starts enumerating, and the connection stays open until enumeration ends or the
 * enumerator is disposed.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlServerCe;
using System.Threading;
using Oblatix.ManicTime.Shared.Database;
using ManicTime.Client.Win.Migrator.Commands.Migrate.Source.Statistics;
using ManicTime.Client.Win.Migrator.Infrastructure;
using Shared.Storage;
using Shared.Storage.Sqlite;
using Shared.Storage.Sqlite.DataProfilers;

namespace ManicTime.Client.Win.Migrator.Commands.Migrate.Source
{
	public partial class SourceDatabaseReader
	{
		/// <summary>
		/// Returns at most 1000 rows, sorted by group name and then creation time, with ids as
		/// tie-breakers so the order is repeatable. The left joins keep descriptions that have no
		/// plugin or group row. A description with several plugin rows yields one item per joined
		/// row.
		/// </summary>
		public IEnumerable<SourceDbGroupStatisticsGroup> LegacyGetStatisticsGroups(CancellationToken cancellationToken)
		{
			// Because of yield, this throws from the first MoveNext call, not when the method is
			// called.
			cancellationToken.ThrowIfCancellationRequested();

			using (DataProfiler.Profile(nameof(LegacyGetStatisticsGroups), null))
			{
				using (var connection = OpenConnection(cancellationToken))
				{
					foreach (var row in connection.ExecuteQuery(@"
SELECT TOP 1000
	group_description.group_description_id [description_id],
	group_description.text [description_text],
	group_description.created [description_created],
	plugin_group_description.data [description_data],
	group_description.group_id [group_id],
	gr.name [group_name],
	gr.capitalized_name [group_capitalized_name],
	gr.image_key [group_image_key],
	gr.key_name [group_key_name]
FROM
	group_description
		LEFT OUTER JOIN plugin_group_description ON plugin_group_description.group_description_id = group_description.group_description_id
		LEFT OUTER JOIN [group] gr ON gr.group_id = group_description.group_id
ORDER BY
	gr.name ASC, description_created ASC,
	group_description.group_description_id,
	plugin_group_description.plugin_group_description_id
"))
					{
						// Checked per row, so a long read can stop between items; the using blocks
						// then dispose the connection and the profiler scope.
						cancellationToken.ThrowIfCancellationRequested();

						yield return new SourceDbGroupStatisticsGroup
						{
							DescriptionId = Convert.ToInt64(row[0]),
							GroupId = Convert.ToInt32(row[4]),
							Created = Convert.ToDateTime(row[2]),
							Modified = Convert.ToDateTime(row[3])
						};
					}
				}
			}
		}

		/// <summary>
		/// Lazy like the groups reader. Only the given plugin's rows flagged as targets are read.
		/// </summary>
		public IEnumerable<SourceDbStatistics> LegacyGetStatisticsForTarget(long pluginId, CancellationToken cancellationToken)
		{
			cancellationToken.ThrowIfCancellationRequested();

			using (DataProfiler.Profile(nameof(LegacyGetStatisticsForTarget), null))
			{
				// The connection belongs to this enumeration and closes when the caller finishes
				// or disposes the enumerator.
				using (var connection = OpenConnection(cancellationToken))
				{
					// pluginId is bound to @plugin_id through the key/value pair, and is_target =
					// 1 keeps only target rows.
					foreach (var row in connection.ExecuteQuery(@"
SELECT
	plugin_group_description.plugin_group_description_id [plugin_group_description_id],
	plugin_group_description.enabled [enabled],
	plugin_group_description.anchor_id [anchor_id],
	plugin_group_description.anchor_data [anchor_data],
	plugin_group_description.position [position],
	plugin_group_description.group_description_id [group_description_id],
	plugin_group_description.plugin_parameters [params],
	plugin_group_description.total_columns [total_columns],
	plugin_group_description.column_index [column_index]
FROM
	plugin_group_description
WHERE
	plugin_group_description.plugin_id = @plugin_id AND
	plugin_group_description.is_target = 1
", new KeyValuePair<string, object>("plugin_id", pluginId)))
					{
						cancellationToken.ThrowIfCancellationRequested();

						// PluginId is taken from the argument, which matches every returned row
						// because of the WHERE filter. A database NULL in anchor_data or
						// plugin_parameters becomes an empty string here, while a NULL id or
						// enabled value makes Convert throw InvalidCastException.
						yield return new SourceDbStatistics
						{
							PluginGroupDescriptionId = Convert.ToInt64(row[0]),
							AnchorData = Convert.ToString(row[3], null),
							GroupDescriptionId = Convert.ToInt64(row[5]),
							Enabled = Convert.ToBoolean(row[1]),
							PluginParameters = Convert.ToString(row[6], null),
							PluginId = pluginId,
							Created = Convert.ToDateTime(row[6])
						};
					}
				}
			}
		}
	}
}

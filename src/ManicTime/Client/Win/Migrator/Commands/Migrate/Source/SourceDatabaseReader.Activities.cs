using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading;
using Oblatix.ManicTime.Shared.Database;
using ManicTime.Client.Win.Migrator.Infrastructure;

namespace ManicTime.Client.Win.Migrator.Commands.Migrate.Source
{
	public partial class SourceDatabaseReader
	{
		/// <summary>
		/// Nothing runs until enumeration starts, and the connection stays open until enumeration
		/// ends or the enumerator is disposed.
		/// </summary>
		public IEnumerable<SourceGroupList> ReadGroupLists(
			int[] ids,
			CancellationToken token = default
			)
		{
			using (var connection = OpenConnection(token))
			{
				token.ThrowIfCancellationRequested();

				var whereGroups = $"G.GroupId IN({string.Join(",", ids)})";

				// Group rows are read fully into a dictionary before the group list rows are
				// streamed, so each group list can look up its group ids.
				var groupIdsByGroupListId = connection.ExecuteQuery(
					SourceQueries.ReadGroupIdsByGroupListId(
						whereGroups: whereGroups))
					.Select(row => new { groupListId = Convert.ToInt32(row[0]), groupId = Convert.ToInt32(row[1]) })
					.GroupBy(row => row.groupListId)
					.ToDictionary(k => k.Key, v => v.Select(row => row.groupId).ToArray());

				token.ThrowIfCancellationRequested();

				foreach (var row in connection.ExecuteQuery(
					SourceQueries.ReadGroupLists(whereGroups: whereGroups)))
				{
					token.ThrowIfCancellationRequested();

					// A list with no group rows has no key in groupIdsByGroupListId and gets an empty array.
					yield return new SourceGroupList(
						Convert.ToInt32(row[0]),
						Convert.ToBoolean(row[1]),
						row[2] is DBNull ? (int?)null : Convert.ToInt32(row[2]),
						groupIdsByGroupListId.TryGetValue(Convert.ToInt32(row[0]), out var groupIds) ? groupIds : Array.Empty<int>());
				}
			}
		}

		public IEnumerable<SourceActivity> ReadActivities(
			int timelineId,
			CancellationToken token = default
			)
		{
			var sql = SourceQueries.ReadActivitiesForTimeline(groupWhere:
				$"G.GroupId = {timelineId}");

			using (var connection = OpenConnection(token))
			{
				token.ThrowIfCancellationRequested();

				foreach (var row in connection.ExecuteQuery(sql))
				{
					token.ThrowIfCancellationRequested();

					// Start and end are read as times, and kept as stored, with their index, for
					// the activity change.
					yield return new SourceActivity(
						Convert.ToInt32(row[0]),
						Convert.ToString(row[1], null),
						row[2] is DBNull ? (int?)null : Convert.ToInt32(row[2]),
						row[3] is DBNull ? (int?)null : Convert.ToInt32(row[3]),
						DateTimeOffset.Parse(Convert.ToString(row[4], null), CultureInfo.InvariantCulture),
						DateTimeOffset.Parse(Convert.ToString(row[6], null), CultureInfo.InvariantCulture),
						Convert.ToString(row[8], null))
					{
						StartTimeKey = new DateTimeKeyValue { ZonedDateTime = Convert.ToString(row[4], null), Index = Convert.ToInt32(row[5]) },
						EndTimeKey = new DateTimeKeyValue { ZonedDateTime = Convert.ToString(row[6], null), Index = Convert.ToInt32(row[7]) }
					};
				}
			}
		}
	}
}

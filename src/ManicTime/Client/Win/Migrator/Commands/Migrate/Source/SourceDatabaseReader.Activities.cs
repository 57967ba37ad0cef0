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

				// Tag rows are read fully into a dictionary before the group rows are streamed, so
				// each group can look up its tag ids.
				var groupedTags = connection.ExecuteQuery(
					SourceQueries.ReadGroupTagIdsByGroupId(
						whereGroups: whereGroups))
					.Select(get => new { groupId = Convert.ToInt32(get[0]), tagId = Convert.ToInt32(get[1]) })
					.GroupBy(get => get.groupId)
					.ToDictionary(k => k.Key, v => v.Select(get => get.tagId).ToArray());

				token.ThrowIfCancellationRequested();

				foreach (var countGet in connection.ExecuteQuery(
					SourceQueries.ReadGroups(whereGroups: whereGroups)))
				{
					token.ThrowIfCancellationRequested();

					// A group with no tag rows has no key in groupedTags and gets an empty tag list.
					yield return new SourceGroupList(
						Convert.ToInt32(countGet[0]),
						Convert.ToBoolean(countGet[1]),
						countGet[2] is DBNull ? (int?)null : Convert.ToInt32(countGet[2]),
						groupedTags.TryGetValue(Convert.ToInt32(countGet[0]), out var tagIds) ? tagIds : Array.Empty<int>());
				}
			}
		}

		public IEnumerable<SourceActivity> ReadActivities(
			int activityCount,
			CancellationToken token = default
			)
		{
			var sql = SourceQueries.ReadActivityForGroups(groupWhere:
				$"G.GroupId = {activityCount}");

			using (var connection = OpenConnection(token))
			{
				token.ThrowIfCancellationRequested();

				foreach (var countGet in connection.ExecuteQuery(sql))
				{
					token.ThrowIfCancellationRequested();

					// Start and end are read as times, and kept as stored, with their index, for
					// the activity change.
					yield return new SourceActivity(
						Convert.ToInt32(countGet[0]),
						Convert.ToString(countGet[1], null),
						countGet[2] is DBNull ? (int?)null : Convert.ToInt32(countGet[2]),
						countGet[3] is DBNull ? (int?)null : Convert.ToInt32(countGet[3]),
						DateTimeOffset.Parse(Convert.ToString(countGet[4], null), CultureInfo.InvariantCulture),
						DateTimeOffset.Parse(Convert.ToString(countGet[6], null), CultureInfo.InvariantCulture),
						Convert.ToString(countGet[8], null))
					{
						StartTimeKey = new DateTimeKeyValue { ZonedDateTime = Convert.ToString(countGet[4], null), Index = Convert.ToInt32(countGet[5]) },
						EndTimeKey = new DateTimeKeyValue { ZonedDateTime = Convert.ToString(countGet[6], null), Index = Convert.ToInt32(countGet[7]) }
					};
				}
			}
		}
	}
}

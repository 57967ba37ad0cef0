using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using ManicTime.Client.Win.Migrator.Infrastructure;

namespace ManicTime.Client.Win.Migrator.Commands.Migrate.Source
{
	public partial class SourceDatabaseReader
	{
		/// <summary>
		/// Nothing runs until enumeration starts, and the connection stays open until enumeration
		/// ends or the enumerator is disposed.
		/// </summary>
		public IEnumerable<SourceGroupList> GetGroups(
			int[] ids,
			CancellationToken token = default
			)
		{
			using (var connection = connectSqlCe(token))
			{
				token.ThrowIfCancellationRequested();

				var whereGroups = $"G.GroupId IN({string.Join(",", ids)})";

				// Tag rows are read fully into a dictionary before the group rows are streamed, so
				// each group can look up its tag ids.
				var groupedTags = connection.ExecuteRows(
					SourceQueries.ReadGroupTagIdsByGroupId(
						whereGroups: whereGroups))
					.Select(get => new { groupId = Convert.ToInt32(get[0]), tagId = Convert.ToInt32(get[1]) })
					.GroupBy(get => get.groupId)
					.ToDictionary(k => k.Key, v => v.Select(get => get.tagId).ToArray());

				token.ThrowIfCancellationRequested();

				foreach (var countGet in connection.ExecuteRows(
					SourceQueries.ReadGroups(whereGroups: whereGroups)))
				{
					token.ThrowIfCancellationRequested();

					// A group with no tag rows has no key in groupedTags, so this lookup throws
					// KeyNotFoundException instead of yielding an empty tag list.
					yield return new SourceGroupList(
						Convert.ToInt32(countGet[0]),
						Convert.ToBoolean(countGet[1]),
						Convert.ToDateTime(countGet[2]),
						groupedTags[Convert.ToInt32(countGet[0])]);
				}
			}
		}

		public IEnumerable<SourceActivity> GetActivities(
			int activityCount,
			CancellationToken token = default
			)
		{
			var sql = SourceQueries.ReadActivityForGroups(groupWhere:
				$"G.GroupId = {activityCount}");

			using (var connection = connectSqlCe(token))
			{
				token.ThrowIfCancellationRequested();

				foreach (var countGet in connection.ExecuteRows(sql))
				{
					token.ThrowIfCancellationRequested();

					// Each duration is the difference of two column values, for example 10:30
					// minus 10:00 gives 30 minutes.
					yield return new SourceActivity(
						Convert.ToInt32(countGet[0]),
						Convert.ToString(countGet[1], null),
						Convert.ToDateTime(countGet[2]),
						Convert.ToDateTime(countGet[3]),
						Convert.ToDateTime(countGet[4]) - Convert.ToDateTime(countGet[5]),
						Convert.ToDateTime(countGet[6]) - Convert.ToDateTime(countGet[7]),
						Convert.ToString(countGet[8], null));
				}
			}
		}
	}
}

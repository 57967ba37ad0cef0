/*
 * Reads a SQL Server Compact source database and turns its rows and stored JSON settings into
 * Source* objects that the migration consumes. The connection string is built once in the
 * constructor. Every public method opens its own connection through OpenConnection and disposes it
 * when it is done. Collection methods are lazy iterators: no query runs until the caller starts
 * enumerating, and the connection stays open until enumeration ends or the enumerator is disposed.
 * Single-value methods read one CollectorSetting row and deserialize its JSON with
 * Newtonsoft.Json, returning null when no value comes back.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlServerCe;
using System.Linq;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Threading;
using Oblatix.ManicTime.Shared.Database;
using Oblatix.ManicTime.Shared.Extensions;
using Oblatix.ManicTime.Shared.Platform.Security;
using ManicTime.Client.Win.Migrator.Commands.Migrate.Source.ActiveTag;
using ManicTime.Client.Win.Migrator.Commands.Migrate.Source.PinnedTags;
using ManicTime.Client.Win.Migrator.Commands.Migrate.Source.Statistics;
using ManicTime.Client.Win.Migrator.Commands.Migrate.Source.Timesheets;
using ManicTime.Client.Win.Migrator.Commands.Migrate.Source.TagShortcuts;
using ManicTime.Client.Win.Migrator.Commands.Migrate.Target.Core;
using Newtonsoft.Json;
using IsolationLevel = System.Data.IsolationLevel;

namespace ManicTime.Client.Win.Migrator.Commands.Migrate.Source
{
	public partial class SourceDatabaseReader
	{
		/// <summary>
		/// Built once and reused by every query, so each method works against the same file and
		/// password.
		/// </summary>
		private readonly string connectionString;
		public SourceDatabaseReader(string databasePath, string databasePassword)
		{
			// A null or empty password leaves the Password part blank; any other password is
			// passed through WithHashAsPrefix before it goes into the connection string.
			connectionString = $"Data Source={databasePath};Password={(string.IsNullOrEmpty(databasePassword) ? string.Empty : databasePassword.WithHashAsPrefix(DataObfuscation.ObfuscationPassword))}";
		}

		/// <summary>
		/// Returns null when the CollectorSetting lookup yields no value, so callers must handle a
		/// missing settings row.
		/// </summary>
		public SourceDatabaseSettings GetDatabaseSettings(CancellationToken cancellationToken)
		{
			const string sql = "SELECT TOP(1) ValueString from 'CollectorSetting' WHERE Business = 0 AND SettingKey = 'TargetJSONSettings'";
			using (var connection = OpenConnection(cancellationToken))
			{
				cancellationToken.ThrowIfCancellationRequested();
				// The query takes no parameters, so an empty array is passed instead of null.
				var settingsJson = connection.ExecuteScalar<string>(sql, Array.Empty<KeyValuePair<string, object>>());
				return settingsJson == null ? null : JsonConvert.DeserializeObject<SourceDatabaseSettings>(settingsJson);
			}
		}

		/// <summary>
		/// Streams one SourceTimeline per Timeline row in whatever order the database returns.
		/// Because this is an iterator, the token is checked again before each row is built.
		/// </summary>
		public IEnumerable<SourceTimeline> GetTimelines(CancellationToken cancellationToken)
		{
			const string sql = "SELECT Id, Name from 'Timeline'";
			using (var connection = OpenConnection(cancellationToken))
				foreach (var reader in connection.Select(cancellationToken, sql, Array.Empty<KeyValuePair<string, object>>()))
				{
					cancellationToken.ThrowIfCancellationRequested();
					var source = new SourceTimeline
					{
						TimelineId = reader.Read<int>("Id"),
						DisplayName = reader.Read<string>("Name")
					};
					yield return source;
				}
		}

		/// <summary>
		/// Loads every FolderCustomField row up front, then streams the folders of one timeline
		/// with their custom fields attached by FolderId.
		/// </summary>
		public IEnumerable<SourceFolder> GetFolders(int timelineId, CancellationToken cancellationToken)
		{
			FolderCustomFields[] fields;
			const string sqlFields = "SELECT Id, FolderId, Name, Value, Checksum, StatisticsOffsetMilliseconds FROM 'FolderCustomField'";
			// The custom-field query is copied into an array inside its own using block, so this
			// connection closes before the folder query opens a second one. The direct byte[] cast
			// requires a non-null Checksum in each row.
			using (var connection = OpenConnection(cancellationToken))
				fields = connection.Select(cancellationToken, sqlFields, Array.Empty<KeyValuePair<string, object>>())
					.Select(reader => new FolderCustomFields()
					{
						Id = reader.Read<long>("Id"),
						FolderId = reader.Read<int>("FolderId"),
						Name = reader.Read<string>("Name"),
						Value = reader.Read<string>("Value"),
						Checksum = (byte[])reader["Checksum"],
						StatisticsOffsetMilliseconds = reader.Read<long?>("StatisticsOffsetMilliseconds")
					}).ToArray();

			// The timeline id is sent as a named parameter rather than spliced into the SQL text.
			const string sql = "SELECT Id, Name, FolderKey, HasStatisticsOffset from 'Folder' WHERE TimelineId = @TimelineId";
			using (var connection = OpenConnection(cancellationToken))
				foreach (var reader in connection.Select(cancellationToken, sql, new KeyValuePair<string, object>("TimelineId", timelineId)))
				{
					cancellationToken.ThrowIfCancellationRequested();
					var source = new SourceFolder
					{
						FolderId = reader.Read<int>("Id"),
						DisplayName = reader.Read<string>("Name"),
						Key = reader.Read<string>("FolderKey"),
						HasStatisticsOffset = reader.Read<bool>("HasStatisticsOffset")
					};
					// Each folder scans the whole field array. For example, with 3 folders and 50
					// fields this makes 150 comparisons, and a folder with no matching FolderId
					// gets an empty FolderCustomFields collection.
					foreach (var extendedField in fields.Where(x => x.FolderId == source.FolderId))
					{
						source.FolderCustomFields.Add(new SourceFolderCustomField()
						{
							Id = extendedField.Id,
							FolderId = extendedField.FolderId,
							Name = extendedField.Name,
							Value = extendedField.Value,
							Checksum = extendedField.Checksum,
							StatisticsOffsetMilliseconds = extendedField.StatisticsOffsetMilliseconds

						});
					}
					yield return source;
				}
		}


		/// <summary>
		/// Same shape as the timeline overload, but it selects folders by explicit ids. Every
		/// custom field is loaded, even those of folders that are not requested.
		/// </summary>
		public IEnumerable<SourceFolder> GetFolders(int[] folderIds, CancellationToken cancellationToken)
		{
           
            FolderCustomFields[] fields;
            const string sqlFields = "SELECT Id, FolderId, Name, Value, Checksum, StatisticsOffsetMilliseconds FROM 'FolderCustomField'";
            using (var connection = OpenConnection(cancellationToken))
                fields = connection.Select(cancellationToken, sqlFields, Array.Empty<KeyValuePair<string, object>>())
                    .Select(reader => new FolderCustomFields()
                    {
                        Id = reader.Read<long>("Id"),
                        FolderId = reader.Read<int>("FolderId"),
                        Name = reader.Read<string>("Name"),
                        Value = reader.Read<string>("Value"),
                        Checksum = (byte[])reader["Checksum"],
                        StatisticsOffsetMilliseconds = reader.Read<long?>("StatisticsOffsetMilliseconds")
                    }).ToArray();

            // An empty id list ends the sequence before the folder query runs. Because of lazy
            // execution, the custom-field query above has still run by this point.
            if (folderIds.Length == 0)
                yield break;
            // The ids are written straight into an IN list as integer text. For example, {4, 9}
            // becomes "WHERE Id in (4,9)". Int formatting can only yield digits and a minus sign.
            var sql = $"SELECT Id, Name, FolderKey, HasStatisticsOffset from 'Folder' WHERE Id in ({string.Join(",", folderIds.Select(c => c.ToString()))})";
            using (var connection = OpenConnection(cancellationToken))
				foreach (var reader in connection.Select(cancellationToken, sql, Array.Empty<KeyValuePair<string, object>>()))
				{
					cancellationToken.ThrowIfCancellationRequested();
					var source = new SourceFolder
					{
						FolderId = reader.Read<int>("Id"),
						DisplayName = reader.Read<string>("Name"),
						Key = reader.Read<string>("FolderKey"),
						HasStatisticsOffset = reader.Read<bool>("HasStatisticsOffset")
					};
					foreach (var extendedField in fields.Where(x => x.FolderId == source.FolderId))
					{
						source.FolderCustomFields.Add(new SourceFolderCustomField()
						{
							Id = extendedField.Id,
							FolderId = extendedField.FolderId,
							Name = extendedField.Name,
							Value = extendedField.Value,
							Checksum = extendedField.Checksum,
							StatisticsOffsetMilliseconds = extendedField.StatisticsOffsetMilliseconds

						});
					}
					yield return source;
				}
		}

		/// <summary>
		/// Selects folders by their FolderKey. Unlike the other overloads, its field query leaves
		/// out StatisticsOffsetMilliseconds, so fields returned here keep that property at its
		/// default.
		/// </summary>
		public IEnumerable<SourceFolder> GetFolders(string[] folderKeys, CancellationToken cancellationToken)
		{
			FolderCustomFields[] fields;
			// This column list must stay in step with the reader mapping below, because reading a
			// column that is not selected would fail.
			const string sqlFields = "SELECT Id, FolderId, Name, Value, Checksum FROM 'FolderCustomField'";
			using (var connection = OpenConnection(cancellationToken))
				fields = connection.Select(cancellationToken, sqlFields, Array.Empty<KeyValuePair<string, object>>())
					.Select(reader => new FolderCustomFields()
					{
						Id = reader.Read<long>("Id"),
						FolderId = reader.Read<int>("FolderId"),
						Name = reader.Read<string>("Name"),
						Value = reader.Read<string>("Value"),
						Checksum = (byte[])reader["Checksum"]
					}).ToArray();
			if (folderKeys.Length == 0)
				yield break;
			// Each key is wrapped in single quotes with any embedded quote doubled. For example,
			// O'Neil becomes 'O''Neil', so the text stays one literal. A null key turns into an
			// empty quoted literal.
			var sql = $"SELECT Id, Name, FolderKey, HasStatisticsOffset from 'Folder' WHERE FolderKey in ({string.Join(",", folderKeys.Select(c => $"'{c?.Replace("'", "''")}'"))})";
            using (var connection = OpenConnection(cancellationToken))
                foreach (var reader in connection.Select(cancellationToken, sql, Array.Empty<KeyValuePair<string, object>>()))
				{
					cancellationToken.ThrowIfCancellationRequested();
					var source = new SourceFolder
					{
						FolderId = reader.Read<int>("Id"),
						DisplayName = reader.Read<string>("Name"),
						Key = reader.Read<string>("FolderKey"),
						HasStatisticsOffset = reader.Read<bool>("HasStatisticsOffset")
					};
					foreach (var extendedField in fields.Where(x => x.FolderId == source.FolderId))
					{
						source.FolderCustomFields.Add(new SourceFolderCustomField()
						{
							Id = extendedField.Id,
							FolderId = extendedField.FolderId,
							Name = extendedField.Name,
							Value = extendedField.Value,
							Checksum = extendedField.Checksum
						});
					}
					yield return source;
				}
		}

		/// <summary>
		/// Streams Group rows whose Id appears in groupIds, in database order. Ids that match no
		/// row are simply absent from the output.
		/// </summary>
		public IEnumerable<SourceGroup> GetGroups(int[] groupIds, CancellationToken cancellationToken)
		{
			// Builds the IN list the same way as the id-based GetFolders, for example {1,2}
			// becomes "IN (1,2)". This method has no early exit for an empty array.
			string sql = $"SELECT Id, Name, GroupKey from 'Group' WHERE Id IN ({string.Join(",", groupIds.Select(c => c.ToString()))})";
			using (var connection = OpenConnection(cancellationToken))
				foreach (var reader in connection.Select(cancellationToken, sql, Array.Empty<KeyValuePair<string, object>>()))
				{
					cancellationToken.ThrowIfCancellationRequested();
					var source = new SourceGroup
					{
						GroupId = reader.Read<int>("Id"),
						DisplayName = reader.Read<string>("Name"),
						Key = reader.Read<string>("GroupKey")
					};
					yield return source;
				}
		}

		/// <summary>
		/// Looks groups up by key, using the same quote-doubling literal list as the key-based
		/// GetFolders overload.
		/// </summary>
		public IEnumerable<SourceGroup> GetGroups(string[] groupKeys, CancellationToken cancellationToken)
		{
			var sql = $"SELECT Id, Name, GroupKey from 'Group' WHERE GroupKey IN ({string.Join(",", groupKeys.Select(c => $"'{c?.Replace("'", "''")}'"))})";
			using (var connection = OpenConnection(cancellationToken))
				foreach (var reader in connection.Select(cancellationToken, sql, Array.Empty<KeyValuePair<string, object>>()))
				{
					cancellationToken.ThrowIfCancellationRequested();
					var source = new SourceGroup
					{
						GroupId = reader.Read<int>("Id"),
						DisplayName = reader.Read<string>("Name"),
						Key = reader.Read<string>("GroupKey")
					};
					yield return source;
				}
		}

		/// <summary>
		/// Maps GroupList rows to SourceGroupList. The Name and GroupListKey properties keep the
		/// column names here rather than DisplayName and Key.
		/// </summary>
		public IEnumerable<SourceGroupList> GetGroupLists(int[] groupListIds, CancellationToken cancellationToken)
		{
			var sql = $"SELECT Id, Name, GroupListKey from 'GroupList' WHERE Id IN ({string.Join(",", groupListIds.Select(c => c.ToString()))})";
			using (var connection = OpenConnection(cancellationToken))
				foreach (var reader in connection.Select(cancellationToken, sql, Array.Empty<KeyValuePair<string, object>>()))
				{
					cancellationToken.ThrowIfCancellationRequested();
					var source = new SourceGroupList
					{
						GroupListId = reader.Read<int>("Id"),
						Name = reader.Read<string>("Name"),
						GroupListKey = reader.Read<string>("GroupListKey")
					};
					yield return source;
				}
		}

		/// <summary>
		/// Runs a single scalar COUNT over one timeline, so a caller can size progress reporting
		/// before it streams GetActivities.
		/// </summary>
		public int CountActivities(int timelineId, CancellationToken cancellationToken)
		{
			const string sql = "SELECT COUNT(1) FROM 'Activity' WHERE TimelineId = @TimelineId";
			using (var connection = OpenConnection(cancellationToken))
			{
				cancellationToken.ThrowIfCancellationRequested();
				return connection.ExecuteScalar<int>(sql, new[] { new KeyValuePair<string, object>("TimelineId", timelineId) });
			}
		}

		/// <summary>
		/// Streams every activity of a timeline. Start and end are each kept as a zoned date-time
		/// string plus an index, inside a DateTimeKeyValue.
		/// </summary>
		public IEnumerable<SourceActivity> GetActivities(int timelineId, CancellationToken cancellationToken)
		{
			// The sort uses EndTime, then EndIndex, then Id, so rows with equal end values still
			// come out in a fixed order. EndTime is read as a string, so the database orders it as
			// stored text.
			const string sql = "SELECT Id, StartTime, StartIndex, EndTime, EndIndex, FolderId, ChangeDataId, ChangeType from 'Activity' WHERE TimelineId = @TimelineId ORDER BY EndTime, EndIndex, Id";
			using (var connection = OpenConnection(cancellationToken))
				foreach (var reader in connection.Select(cancellationToken, sql, new KeyValuePair<string, object>("TimelineId", timelineId)))
				{
					cancellationToken.ThrowIfCancellationRequested();
					var source = new SourceActivity
					{
						ActivityId = reader.Read<int>("Id"),
						StartTimeKey = new DateTimeKeyValue
						{
							ZonedDateTime = reader.Read<string>("StartTime"),
							Index = reader.Read<int>("StartIndex")
						},
						EndTimeKey = new DateTimeKeyValue
						{
							ZonedDateTime = reader.Read<string>("EndTime"),
							Index = reader.Read<int>("EndIndex")
						},
						FolderId = reader.Read<int>("FolderId"),
						ChangeDataId = reader.Read<int>("ChangeDataId"),
						ChangeType = reader.Read<int>("ChangeType")
					};
					yield return source;
				}
		}

		/// <summary>
		/// Opens a connection and disposes it at once. It returns normally only if OpenConnection
		/// returns without throwing and the token is not cancelled, so it works as a cheap check
		/// before any real reads.
		/// </summary>
		public void AssertPassword(CancellationToken cancellationToken)
		{
			using (OpenConnection(cancellationToken)) { cancellationToken.ThrowIfCancellationRequested(); }
		}

		/// <summary>
		/// Maps each StatGroup row to SourceDbGroupStatistics, copying its keys and Identity
		/// unchanged.
		/// </summary>
		public IEnumerable<SourceDbGroupStatistics> GetGroupStatistics(CancellationToken cancellationToken)
		{
			var sql = $"SELECT Id, GroupKey, GroupListKey, Identity FROM [StatGroup]";
			using (var connection = OpenConnection(cancellationToken))
				foreach (var reader in connection.Select(cancellationToken, sql, Array.Empty<KeyValuePair<string, object>>()))
				{
					cancellationToken.ThrowIfCancellationRequested();
					var source = new SourceDbGroupStatistics
					{
						GroupStatisticsId = reader.Read<int>("Id"),
						GroupKey = reader.Read<string>("GroupKey"),
						GroupListKey = reader.Read<string>("GroupListKey"),
						Identity = reader.Read<string>("Identity")
					};
					yield return source;
				}
		}

		/// <summary>
		/// AddDate is read as a DateTime, unlike the string-based times in GetActivities, and Type
		/// is kept as its raw int.
		/// </summary>
		public IEnumerable<SourceDbTopStatistics> GetTopStatistics(CancellationToken cancellationToken)
		{
			var sql = $"SELECT Id, ItemKey, Type, AddDate, Identity FROM [StatTop]";
			using (var connection = OpenConnection(cancellationToken))
				foreach (var reader in connection.Select(cancellationToken, sql, Array.Empty<KeyValuePair<string, object>>()))
				{
					cancellationToken.ThrowIfCancellationRequested();
					var source = new SourceDbTopStatistics
					{
						TopStatisticsId = reader.Read<int>("Id"),
						ItemKey = reader.Read<string>("ItemKey"),
						Type = reader.Read<int>("Type"),
						AddDate = reader.Read<DateTime>("AddDate"),
						Identity = reader.Read<string>("Identity")
					};
					yield return source;
				}
		}

		/// <summary>
		/// Reads StatGroupStatisticsGroup rows with their name and both keys. The rows are not
		/// related to GetGroupStatistics here; any joining is left to the caller.
		/// </summary>
		public IEnumerable<SourceDbGroupStatisticsGroup> GetGroupStatisticsGroup(CancellationToken cancellationToken)
		{
			var sql = $"SELECT Id, Name, GroupKey, GroupListKey, Identity FROM [StatGroupStatisticsGroup]";
			using (var connection = OpenConnection(cancellationToken))
				foreach (var reader in connection.Select(cancellationToken, sql, Array.Empty<KeyValuePair<string, object>>()))
				{
					cancellationToken.ThrowIfCancellationRequested();
					var groupStatistics = new SourceDbGroupStatisticsGroup
					{
						GroupStatisticsGroupId = reader.Read<int>("Id"),
						Name = reader.Read<string>("Name"),
						GroupKey = reader.Read<string>("GroupKey"),
						GroupListKey = reader.Read<string>("GroupListKey"),
						Identity = reader.Read<string>("Identity")
					};

					yield return groupStatistics;
				}
		}

		/// <summary>
		/// Maps StatStatistics rows. Year and Version stay as ints, and the IsActive column feeds
		/// the IsVisible property.
		/// </summary>
		public IEnumerable<SourceDbStatistics> GetStatistics(CancellationToken cancellationToken)
		{
			var sql = $"SELECT Id, ItemKey, StatisticsUnionKey, Year, IsActive, Version, Identity FROM [StatStatistics]";
			using (var connection = OpenConnection(cancellationToken))
				foreach (var reader in connection.Select(cancellationToken, sql, Array.Empty<KeyValuePair<string, object>>()))
				{
					cancellationToken.ThrowIfCancellationRequested();
					// The ItemKey and StatisticsUnionKey assignments are listed in a different
					// order from the SELECT, which is harmless because Read looks columns up by
					// name.
					var source = new SourceDbStatistics
					{
						StatisticsId = reader.Read<int>("Id"),
						StatisticsUnionKey = reader.Read<string>("StatisticsUnionKey"),
						ItemKey = reader.Read<string>("ItemKey"),
						Year = reader.Read<int>("Year"),
						IsVisible = reader.Read<bool>("IsActive"),
						Version = reader.Read<int>("Version"),
						Identity = reader.Read<string>("Identity")
					};
					yield return source;
				}
		}

		/// <summary>
		/// Streams StatStatisticsGroup rows keyed by StatisticsUnionKey, the same key carried by
		/// GetStatistics rows.
		/// </summary>
		public IEnumerable<SourceDbStatisticsGroup> GetStatisticsGroups(CancellationToken cancellationToken)
		{
			var sql = $"SELECT Id, Name, StatisticsUnionKey FROM [StatStatisticsGroup]";
			using (var connection = OpenConnection(cancellationToken))
				foreach (var reader in connection.Select(cancellationToken, sql, Array.Empty<KeyValuePair<string, object>>()))
				{
					cancellationToken.ThrowIfCancellationRequested();
					var source = new SourceDbStatisticsGroup
					{
						StatisticsGroupId = reader.Read<int>("Id"),
						StatisticsUnionKey = reader.Read<string>("StatisticsUnionKey"),
						Name = reader.Read<string>("Name")
					};
					yield return source;
				}
		}

		/// <summary>
		/// Streams each Timesheet row with its numeric Id and its Identity string.
		/// </summary>
		public IEnumerable<SourceTimeSheet> GetTimesheets(CancellationToken cancellationToken)
		{
			const string sql = "SELECT Id, Name, Identity FROM 'Timesheet'";
			using (var connection = OpenConnection(cancellationToken))
				foreach (var reader in connection.Select(cancellationToken, sql, Array.Empty<KeyValuePair<string, object>>()))
				{
					cancellationToken.ThrowIfCancellationRequested();
					var source = new SourceTimeSheet()
					{
						Id = reader.Read<int>("Id"),
						Name = reader.Read<string>("Name"),
						Identity = reader.Read<string>("Identity")
					};
					yield return source;
				}
		}

		/// <summary>
		/// Streams TagShortcut rows, with the bracketed Index column mapped to the Index property.
		/// </summary>
		public IEnumerable<SourceTagShortcut> GetTagShortcutRows(CancellationToken cancellationToken)
		{
			// Index is bracketed because it is a reserved word.
			const string sql = "SELECT Id, TagKey, [Index], Identity FROM 'TagShortcut'";
			using (var connection = OpenConnection(cancellationToken))
				foreach (var reader in connection.Select(cancellationToken, sql, Array.Empty<KeyValuePair<string, object>>()))
				{
					cancellationToken.ThrowIfCancellationRequested();
					var source = new SourceTagShortcut()
					{
						Id = reader.Read<int>("Id"),
						TagKey = reader.Read<string>("TagKey"),
						Index = reader.Read<int>("Index"),
						Identity = reader.Read<string>("Identity")
					};
					yield return source;
				}
		}

		/// <summary>
		/// Returns null when the tag-filter setting is absent. Otherwise it returns one
		/// SourcePinnedTag for each id in TagIdsToPin.
		/// </summary>
		public SourcePinnedTag[] GetPinnedTags(CancellationToken cancellationToken)
		{
			const string sql = "SELECT TOP(1) ValueString from 'CollectorSetting' WHERE Business = 0 AND SettingKey = 'TagFilterJSONSettings'";
			using (var connection = OpenConnection(cancellationToken))
			{
				cancellationToken.ThrowIfCancellationRequested();
				var settingsJson = connection.ExecuteScalar<string>(sql, Array.Empty<KeyValuePair<string, object>>());
				// AddDate and Identity are made up on each call rather than read from the
				// database. Calling twice gives different Guids and timestamps for the same tag
				// ids, and AddDate uses local time via DateTime.Now.
				return settingsJson != null
					? JsonConvert.DeserializeObject<SourcePinnedTagsDocument>(settingsJson).TagIdsToPin.Select(x =>
						new SourcePinnedTag
						{
							TagId = x,
							AddDate = DateTime.Now,
							Identity = Guid.NewGuid().ToString()
						}).ToArray()
					: null;
			}
		}

		/// <summary>
		/// Deserializes the whole LastActiveTagJSONData setting into SourceLastActiveTagController,
		/// or returns null when there is no value.
		/// </summary>
		public SourceLastActiveTagController GetLastActiveTagController(CancellationToken cancellationToken)
		{
			const string sql = "SELECT TOP(1) ValueString from 'CollectorSetting' WHERE Business = 0 AND SettingKey = 'LastActiveTagJSONData'";
			using (var connection = OpenConnection(cancellationToken))
			{
				cancellationToken.ThrowIfCancellationRequested();
				var settingsJson = connection.ExecuteScalar<string>(sql, Array.Empty<KeyValuePair<string, object>>());
				return settingsJson != null ? JsonConvert.DeserializeObject<SourceLastActiveTagController>(settingsJson) : null;
			}
		}

		/// <summary>
		/// Same single-setting pattern as GetLastActiveTagController, reading the
		/// LastStopwatchTagJSONData key instead.
		/// </summary>
		public SourceLastStopwatchTag GetLastStopwatchTag(CancellationToken cancellationToken)
		{
			const string sql = "SELECT TOP(1) ValueString from 'CollectorSetting' WHERE Business = 0 AND SettingKey = 'LastStopwatchTagJSONData'";
			using (var connection = OpenConnection(cancellationToken))
			{
				cancellationToken.ThrowIfCancellationRequested();
				var settingsJson = connection.ExecuteScalar<string>(sql, Array.Empty<KeyValuePair<string, object>>());
				return settingsJson != null ? JsonConvert.DeserializeObject<SourceLastStopwatchTag>(settingsJson) : null;
			}
		}

		/// <summary>
		/// Same single-setting pattern, reading LastTimerDurationsData. Any mismatch between the
		/// stored JSON and SourceLastTimerDurations is left to Newtonsoft's default handling.
		/// </summary>
		public SourceLastTimerDurations GetLastTimerDurations(CancellationToken cancellationToken)
		{
			const string sql = "SELECT TOP(1) ValueString from 'CollectorSetting' WHERE Business = 0 AND SettingKey = 'LastTimerDurationsData'";
			using (var connection = OpenConnection(cancellationToken))
			{
				cancellationToken.ThrowIfCancellationRequested();
				var settingsJson = connection.ExecuteScalar<string>(sql, Array.Empty<KeyValuePair<string, object>>());
				return settingsJson != null ? JsonConvert.DeserializeObject<SourceLastTimerDurations>(settingsJson) : null;
			}
		}
	}
}

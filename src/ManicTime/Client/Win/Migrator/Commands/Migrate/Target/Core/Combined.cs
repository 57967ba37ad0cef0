using System;
using System.Collections.Generic;
using System.Linq;
using ManicTime.Client.Win.Migrator.Commands.Migrate.Source;
using ManicTime.Client.Win.Migrator.Commands.Migrate.Source.Plugins.OutlookCalendar;
using ManicTime.Client.Win.Migrator.Commands.Migrate.Source.Plugins.Moves;
using ManicTime.Client.Win.Migrator.Commands.Migrate.Target.Core;
using ManicTime.Client.Win.Migrator.Commands.Migrate.Source.Plugins.GoogleCalendar;
using Oblatix.ManicTime.Shared.Extensions;
using ManicTime.Client.Win.Migrator.Commands.Migrate.Source.Plugins.ExchangeConversationHistoryCalls.Dto;
using ManicTime.Client.Win.Migrator.Commands.Migrate.Source.Plugins.ExchangeConversationHistoryCalls;
using ManicTime.Client.Win.Migrator.Commands.Migrate.Source.Plugins.ExchangeCalendar.Dto;
using ManicTime.Client.Win.Migrator.Commands.Migrate.Source.Plugins.ExchangeCalendar;
using ManicTime.Client.Win.Migrator.Commands.Migrate.Source.Plugins.AutoTagTimeline.Dto;
using ManicTime.Client.Win.Migrator.Commands.Migrate.Source.Plugins.AutoTagTimeline;
using ManicTime.Client.Win.Migrator.Commands.Migrate.Target.Plugins.OutlookCalendar;
using ManicTime.Client.Win.Migrator.Commands.Migrate.Target.Plugins.Moves;
using ManicTime.Client.Win.Migrator.Commands.Migrate.Target.Plugins.GoogleCalendar;
using ManicTime.Client.Win.Migrator.Commands.Migrate.Target.Plugins.SkypeCalls;
using ManicTime.Client.Win.Migrator.Commands.Migrate.Target.Plugins.ServerTimeline;
using ManicTime.Client.Win.Migrator.Commands.Migrate.Target.Plugins.ExchangeConversationHistoryCalls;
using ManicTime.Client.Win.Migrator.Commands.Migrate.Target.Plugins.ExchangeCalendar;
using ManicTime.Client.Win.Migrator.Commands.Migrate.Target.Plugins.AutoTagTimeline;

/// <summary>
/// A pair of strings with no behaviour of its own.
/// </summary>
internal class TextPair
{
  public string First { get; set; }

  public string Second { get; set; }
}

namespace ManicTime.Client.Win.Migrator.Commands.Migrate.Target.Core {
/// <summary>
/// One timeline as written in the target view, with plugin-specific values held in Properties keyed
/// by property name.
/// </summary>
public class ViewTimeline
{
  public int TimelineId { get; set; }

  public string TimelineKey { get; set; }

  public string SchemaName { get; set; }

  public string BaseSchemaName { get; set; }

  public string DisplayName { get; set; }

  public int DisplayOrder { get; set; }

  public string SourceType { get; set; }

  public string SourceAddress { get; set; }

  public int UpdateInterval { get; set; }

  public string Timestamp { get; set; }

  public DateTime UpdatedUtcTime { get; set; }

  public Dictionary<string, object> Properties { get; set; }
}
}
namespace ManicTime.Client.Win.Migrator.Commands.Migrate.Target.Plugins.OutlookCalendar {
public static class OutlookCalendarHelper
{
  public static bool MigrateTargetValues(string textData, out Dictionary<string, object> properties)
  {
    OutlookCalendarTextData outlookCalendarTextData = new OutlookCalendarTextDataSerializer().Deserialize(textData);
    properties = new Dictionary<string, object>() { { "Subject", outlookCalendarTextData.Subject }, { "Organizer", outlookCalendarTextData.Organizer } };
    return true;
  }
}
}
namespace ManicTime.Client.Win.Migrator.Commands.Migrate.Target.Plugins.Moves {
public static class MovesHelper
{
  public static bool MigrateTargetValues(string textData, out Dictionary<string, object> properties)
  {
    MovesTextData movesTextData = new MovesTextDataSerializer().Deserialize(textData);
    properties = new Dictionary<string, object>() { { "SubTimelineDisplayName", movesTextData.SubTimelineDisplayName }, { "Tag", movesTextData.Tag } };
    return true;
  }
}
}
namespace ManicTime.Client.Win.Migrator.Commands.Migrate.Target.Plugins.GoogleCalendar {
public static class GoogleCalendarHelper
{
  public static bool MigrateTargetValues(string textData, out string viewTimelineKey, out Dictionary<string, object> properties)
  {
    GoogleCalendarTextData googleCalendarTextData = new GoogleCalendarTextDataSerializer().Deserialize(textData);
    properties = new Dictionary<string, object>() { { "Title", googleCalendarTextData.Title }, { "Location", googleCalendarTextData.Location } };
    viewTimelineKey = googleCalendarTextData.TimelineKey;
    return true;
  }
}
}
namespace ManicTime.Client.Win.Migrator.Commands.Migrate.Target.Plugins.SkypeCalls {
public static class SkypeCallsHelper
{
  public static bool MigrateTargetValues(out string schemaName)
  {
    schemaName = "ManicTimeSkypeCallsSchema";
    return true;
  }
}
}
namespace ManicTime.Client.Win.Migrator.Commands.Migrate.Target.Plugins.ServerTimeline {
public static class ServerTimelineHelper
{
  public static bool MigrateTargetValues(SourceTimeline sourceTimeline, out string timelineKey, out string sourceAddress, MigrationInfo migrationInfo)
  {
    timelineKey = null;
    // Set before any check, so a caller that ignores a false result still sees the original
    // address, not null.
    sourceAddress = sourceTimeline.SourceAddress;
    // Expects "serverId\key\third". For example "3\abc\x" gives serverId 3 and key "abc". The
    // third part is required for the count check but is never read.
    string[] addressParts = sourceAddress.Split('\\');
    if (addressParts.Length != 3)
      return false;
    int serverId;
    if (!int.TryParse(addressParts[0], out serverId))
      return false;
    string serverUri;
    if (!migrationInfo.SourceServerIdToServerUriMap.TryGetValue(serverId, out serverUri))
      return false;
    var expectedKey = addressParts[1];
    List<ViewTimeline> list = migrationInfo.SourceTimelineIdToTargetTimelineMap.Values.ToList();
    // Matching uses ordinal string equality, so a key that differs only in case is not found and
    // the timeline is rejected.
    if (!list.Any(viewTimeline => viewTimeline.TimelineKey == expectedKey))
      return false;
    timelineKey = expectedKey;
    sourceAddress = serverUri + "UserServer/Timeline/" + timelineKey;
    return true;
  }
}
}
namespace ManicTime.Client.Win.Migrator.Commands.Migrate.Target.Plugins.ExchangeConversationHistoryCalls {
public static class ExchangeConversationHistoryCallsHelper
{
  public static bool MigrateTargetValues(string textData, out Dictionary<string, object> properties)
  {
    ExchangeConversationHistoryCallsTextData historyCallsTextData = new ExchangeConversationHistoryCallsTextDataSerializer().Deserialize(textData);
    // Reads through ConversationDetails without a null check, so text data without conversation
    // details throws instead of returning false.
    properties = new Dictionary<string, object>() { { "CallAddress", historyCallsTextData.ConversationDetails.CallAddress }, { "FolderDisplayName", historyCallsTextData.ConversationDetails.FolderDisplayName } };
    return true;
  }
}
}
namespace ManicTime.Client.Win.Migrator.Commands.Migrate.Target.Plugins.ExchangeCalendar {
public static class ExchangeCalendarHelper
{
  public static bool MigrateTargetValues(string textData, out Dictionary<string, object> properties)
  {
    ExchangeCalendarTextData calendarTextData = new ExchangeCalendarTextDataSerializer().Deserialize(textData);
    // Likewise reads through AppointmentDetails without a null check.
    properties = new Dictionary<string, object>() { { "AppointmentParticipants", calendarTextData.AppointmentDetails.AppointmentParticipants }, { "Subject", calendarTextData.AppointmentDetails.Subject }, { "Organizer", calendarTextData.AppointmentDetails.Organizer }, { "FolderDisplayName", calendarTextData.AppointmentDetails.FolderDisplayName } };
    return true;
  }
}
}
namespace ManicTime.Client.Win.Migrator.Commands.Migrate.Target.Plugins.AutoTagTimeline {
public static class AutoTagTimelineHelper
{
  public static bool MigrateTargetValues(string textData, out Dictionary<string, object> properties)
  {
    AutoTagTimelineTextData autoTagTimelineTextData = new AutoTagTimelineTextDataSerializer().Deserialize(textData);
    // Priority is always written, with 0 when absent. The match flags below are added only when
    // present, so readers must treat a missing flag key as unset rather than false.
    properties = new Dictionary<string, object>() { { "SpecialColor", autoTagTimelineTextData.SpecialColor }, { "MatchName", autoTagTimelineTextData.MatchName }, { "MatchAddress", autoTagTimelineTextData.MatchAddress }, { "Priority", autoTagTimelineTextData.Priority.HasValue ? autoTagTimelineTextData.Priority.Value : 0 } };
    if (autoTagTimelineTextData.MatchAnyKeyWords.HasValue)
      properties["MatchAnyKeyWords"] = autoTagTimelineTextData.MatchAnyKeyWords;
    if (autoTagTimelineTextData.MatchAllKeyWords.HasValue)
      properties["MatchAllKeyWords"] = autoTagTimelineTextData.MatchAllKeyWords;
    if (autoTagTimelineTextData.MatchExactPhrase.HasValue)
      properties["MatchExactPhrase"] = autoTagTimelineTextData.MatchExactPhrase;
    if (autoTagTimelineTextData.MatchStartOfName.HasValue)
      properties["MatchStartOfName"] = autoTagTimelineTextData.MatchStartOfName;
    if (autoTagTimelineTextData.MatchCase.HasValue)
      properties["MatchCase"] = autoTagTimelineTextData.MatchCase;
    return true;
  }
}
}
namespace ManicTime.Client.Win.Migrator.Commands.Migrate.Target.Plugins {
public static class TimelinePluginsHelper
{
  /// <summary>
  /// Fills the out values with defaults first: the given key, the schema name derived from the
  /// source timeline, and its own address. Each plugin case then overwrites only the values it
  /// owns. Unknown source types keep these defaults, get null properties and still return true.
  /// </summary>
  public static bool MigrateTargetValues(SourceTimeline sourceTimeline, string timelineKey, MigrationInfo migrationInfo, out string viewTimelineKey, out string sourceAddress, out string schemaName, out Dictionary<string, object> properties)
  {
    string sourceType = sourceTimeline.SourceTypeName;
    viewTimelineKey = timelineKey;
    schemaName = sourceTimeline.GetSchemaNameByTimelineKey();
    sourceAddress = sourceTimeline.SourceAddress;
    // Left null for Skype, server and unknown types, so callers must handle a null properties
    // dictionary.
    properties = null;
    switch (sourceType)
    {
      case "ManicTime.Source.OutlookCalendar":
        return OutlookCalendarHelper.MigrateTargetValues(sourceTimeline.TextData, out properties);
      case "ManicTime.Source.Microsoft.MovesAppTimeline":
        return MovesHelper.MigrateTargetValues(sourceTimeline.TextData, out properties);
      case "ManicTime.Source.GoogleCalendar":
        // The Google calendar key comes from the stored text data and replaces the timelineKey
        // argument.
        return GoogleCalendarHelper.MigrateTargetValues(sourceTimeline.TextData, out viewTimelineKey, out properties);
      case "ManicTime.Source.Skype.CallTimelineSource":
        // Only the schema name changes here. The key, address and null properties stay as the
        // defaults.
        return SkypeCallsHelper.MigrateTargetValues(out schemaName);
      case "ManicTime.Source.ServerTimeline":
        return ServerTimelineHelper.MigrateTargetValues(sourceTimeline, out viewTimelineKey, out sourceAddress, migrationInfo);
      case "ManicTime.Source.ExchangeConversationHistoryCalls":
        return ExchangeConversationHistoryCallsHelper.MigrateTargetValues(sourceTimeline.TextData, out properties);
      case "ManicTime.Source.ExchangeCalendar":
        return ExchangeCalendarHelper.MigrateTargetValues(sourceTimeline.TextData, out properties);
      case "ManicTime.Source.AutoTagTimeline":
        return AutoTagTimelineHelper.MigrateTargetValues(sourceTimeline.TextData, out properties);
      default:
        return true;
    }
  }
}
}

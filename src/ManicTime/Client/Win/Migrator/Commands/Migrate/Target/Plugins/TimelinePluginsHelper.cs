/*
 * Works out a source timeline's target values during migration. The out values start from the
 * source timeline: the given key as view key, a schema name taken from the timeline key, the
 * source address and no properties. The source type name then picks a helper, which overwrites
 * only the out values it is handed, and its boolean result is returned as is. Unknown source types
 * keep the defaults and return true.
 */
using System.Collections.Generic;
using Oblatix.ManicTime.Shared.Extensions;
using ManicTime.Client.Win.Migrator.Commands.Migrate.Source;
using ManicTime.Client.Win.Migrator.Commands.Migrate.Target.Plugins.AutoTagTimeline;
using ManicTime.Client.Win.Migrator.Commands.Migrate.Target.Plugins.ExchangeCalendar;
using ManicTime.Client.Win.Migrator.Commands.Migrate.Target.Plugins.ExchangeConversationHistoryCalls;
using ManicTime.Client.Win.Migrator.Commands.Migrate.Target.Plugins.GoogleCalendar;
using ManicTime.Client.Win.Migrator.Commands.Migrate.Target.Plugins.Moves;
using ManicTime.Client.Win.Migrator.Commands.Migrate.Target.Plugins.OutlookCalendar;
using ManicTime.Client.Win.Migrator.Commands.Migrate.Target.Plugins.ServerTimeline;
using ManicTime.Client.Win.Migrator.Commands.Migrate.Target.Plugins.SkypeCalls;

namespace ManicTime.Client.Win.Migrator.Commands.Migrate.Target.Plugins {
public static class TimelinePluginsHelper
{
  public static bool MigrateTargetValues(SourceTimeline sourceTimeline, string timelineKey, MigrationInfo migrationInfo, out string viewTimelineKey, out string sourceAddress, out string schemaName, out Dictionary<string, object> properties)
  {
    string sourceType = sourceTimeline.SourceTypeName;
    viewTimelineKey = timelineKey;
    schemaName = sourceTimeline.GetSchemaNameByTimelineKey();
    sourceAddress = sourceTimeline.SourceAddress;
    // Properties stays null for Skype calls, server timelines and unknown types, because those
    // branches never receive it.
    properties = null;
    switch (sourceType)
    {
      case "ManicTime.Source.OutlookCalendar":
        return OutlookCalendarHelper.MigrateTargetValues(sourceTimeline.TextData, out properties);
      case "ManicTime.Source.Microsoft.MovesAppTimeline":
        return MovesHelper.MigrateTargetValues(sourceTimeline.TextData, out properties);
      case "ManicTime.Source.GoogleCalendar":
        return GoogleCalendarHelper.MigrateTargetValues(sourceTimeline.TextData, out viewTimelineKey, out properties);
      case "ManicTime.Source.Skype.CallTimelineSource":
        return SkypeCallsHelper.MigrateTargetValues(out schemaName);
      case "ManicTime.Source.ServerTimeline":
        // Server timelines can replace both the view key and the source address. They are also the
        // only branch given the migration info and the whole source timeline.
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

/*
 * Converts each timesheet read from the source database into a target Timesheet, copying its saved
 * date range, view settings, filters, name, order and notes. Selected timelines are rewritten
 * through the MigrationInfo map from source timeline ids to target timelines and then joined with
 * a pipe. Each selected value is first tried as an "index|name" pair and, failing that, as a bare
 * index. Values that fit neither form are dropped.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using ManicTime.Client.Win.Migrator.Commands.Migrate;
using ManicTime.Client.Win.Migrator.Commands.Migrate.Source;
using ManicTime.Client.Win.Migrator.Commands.Migrate.Source.Timesheets;
using ManicTime.Client.Win.Migrator.Commands.Migrate.Target.Core;
using Shared.Storage.Timesheets;

static class TimesheetConverter
{
  public static Timesheet[] ConvertTimesheets(SourceDatabaseReader sourceDatabaseReader, MigrationInfo info, CancellationToken cancellationToken)
  {
    return sourceDatabaseReader
      .GetTimeSheets(cancellationToken).Select(timesheet
        => ConvertTimesheet(timesheet,
          info)).ToArray();
  }

  static Timesheet ConvertTimesheet(SourceTimeSheet sourceTimeSheet, MigrationInfo info)
  {
    var ts = new Timesheet();

    // With no saved date range view, the search range falls back to -1 and both range strings
    // become null.
    ts.InitialSearchRange = (int?)sourceTimeSheet.DateRangeViewSave?.DateRangeType ?? -1;
    ts.InitialRangeLength = sourceTimeSheet.DateRangeViewSave?.From.ToString();
    ts.InitialRangeOffset = sourceTimeSheet.DateRangeViewSave?.To.ToString();

    ts.GridBelowSelectedRecordsMode = sourceTimeSheet.GridBelowSelectedRecordsMode;
    ts.AppManagerTreeMode = sourceTimeSheet.ViewSettings.AppManagerTreeMode;
    ts.GridShowingDetailsMode = sourceTimeSheet.ViewSettings.GridShowingDetailsMode;
    // Both lists are stored as one pipe-joined string, so ["a","b"] becomes "a|b".
    ts.GridDetailOptions = string.Join("|", sourceTimeSheet.ViewSettings.GridDetailOptions);
    ts.TimelineRaports = string.Join("|", GetTimeRaportsMigrationMapping(sourceTimeSheet.TimelineSelectViewSave.SelectedTimelines, info));

    ts.SearchText = sourceTimeSheet.Filter;
    ts.FilteringTags = sourceTimeSheet.FilterSettings.FilteringTags;
    ts.FilteringTagsDisplayMode = sourceTimeSheet.FilterSettings.FilteringTagsDisplayMode;
    ts.ExcludedTags = sourceTimeSheet.FilterSettings.ExcludedTags;

    ts.Name = sourceTimeSheet.Name;

    // The target keeps the opposite flag: showing all records in the source means no filtering.
    ts.IsFilteringResults = !sourceTimeSheet.ShowAllRecords;
    ts.DisplayOrder = sourceTimeSheet.DisplayOrder;
    ts.Notes = sourceTimeSheet.Notes;

    ts.IgnoreTimeBar = false;

    return ts;
  }

  /// <summary>
  /// This is lazy, and values that neither helper maps are skipped, so the output can be shorter
  /// than the input.
  /// </summary>
  static IEnumerable<string> GetTimeRaportsMigrationMapping(string[] values, MigrationInfo info)
  {
    foreach (var value in values)
    {
      if (TryGetTimeRaportMapping(value, info, out var transformed) || TryGetTimeLineIndex(value, info, out transformed))
      {
        yield return transformed;
      }
    }
  }

  /// <summary>
  /// Example: "3|Work", with key 3 in the map and some target timeline named Work, yields the
  /// timeline prefix, timeline 3's key, the separator and "Work". Input with no pipe or with more
  /// than one pipe is rejected.
  /// </summary>
  static bool TryGetTimeRaportMapping(string input, MigrationInfo info, out string result)
  {
    const char separator = '|';

    result = null;

    if (!input.Contains(separator))
      return false;

    var parts = input.Split(separator);
    if (parts.Length != 2)
      return false;

    if (!Int32.TryParse(parts[0], out var timeLineIndex))
      return false;

    if (!info.SourceTimelineIdToTargetTimelineMap.TryGetValue(timeLineIndex, out var timeLine))
      return false;

    var timeLineName = parts[1];
    result = timeLineName;

    // A name that matches no existing timeline is refused, so the input falls through to the index
    // lookup, where a pipe-joined value never parses.
    if (!info.SourceTimelineIdToTargetTimelineMap.Values.Any(tl => string.Equals(tl.DisplayName, timeLineName)))
      return false;

    result = "<timeline-prefix>" + timeLine.TimelineKey + "<timeline-separator>" + result;
    return true;
  }

  static bool TryGetTimeLineIndex(string input, MigrationInfo info, out string result)
  {
    result = null;

    // Accepts only a bare integer that is a key in SourceTimelineIdToTargetTimelineMap; anything else yields no mapping.
    if (!Int32.TryParse(input, out var timeLineIndex))
      return false;

    if (!info.SourceTimelineIdToTargetTimelineMap.ContainsKey(timeLineIndex))
      return false;

    var timeLine = info.SourceTimelineIdToTargetTimelineMap[timeLineIndex];

    // Two schema names get their own prefixes, one built from TimelineKey and one from
    // DisplayName. Any other schema falls through to the TimelineId form below.
    if (timeLine.SchemaName == "<timeline-type-a>")
    {
      result = "<timeline-type-a-prefix>" + timeLine.TimelineKey;
      return true;
    }

    if (timeLine.SchemaName == "<timeline-type-b>")
    {
      result = "<timeline-type-b-prefix>" + timeLine.DisplayName;
      return true;
    }

    result = "<timeline-prefix>" + timeLine.TimelineId;
    return true;
  }
}

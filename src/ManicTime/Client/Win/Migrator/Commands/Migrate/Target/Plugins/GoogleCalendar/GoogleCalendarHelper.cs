/*
 * Deserializes Google calendar XML text data, putting Title and Location into properties and its
 * TimelineKey into the view timeline key; it returns true whenever it returns.
 */
using System.Collections.Generic;
using ManicTime.Client.Win.Migrator.Commands.Migrate.Source.Plugins.GoogleCalendar;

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

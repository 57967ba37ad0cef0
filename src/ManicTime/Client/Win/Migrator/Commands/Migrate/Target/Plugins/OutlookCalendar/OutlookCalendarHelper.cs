/*
 * Deserializes Outlook calendar XML text data and copies Subject and Organizer into properties
 * under the same names; it returns true whenever it returns.
 */
using System.Collections.Generic;
using ManicTime.Client.Win.Migrator.Commands.Migrate.Source.Plugins.OutlookCalendar;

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

/*
 * Reads calendar XML text data and copies the four appointment fields into properties under the
 * same names; it returns true whenever it returns.
 */
using System.Collections.Generic;
using ManicTime.Client.Win.Migrator.Commands.Migrate.Source.Plugins.ExchangeCalendar;

namespace ManicTime.Client.Win.Migrator.Commands.Migrate.Target.Plugins.ExchangeCalendar {
public static class ExchangeCalendarHelper
{
  public static bool MigrateTargetValues(string textData, out Dictionary<string, object> properties)
  {
    ExchangeCalendarTextData calendarTextData = new ExchangeCalendarTextDataSerializer().Deserialize(textData);
    // Needs an AppointmentDetails element: blank text gives null details, and this line then
    // throws.
    properties = new Dictionary<string, object>() { { "AppointmentParticipants", calendarTextData.AppointmentDetails.AppointmentParticipants }, { "Subject", calendarTextData.AppointmentDetails.Subject }, { "Organizer", calendarTextData.AppointmentDetails.Organizer }, { "FolderDisplayName", calendarTextData.AppointmentDetails.FolderDisplayName } };
    return true;
  }
}
}

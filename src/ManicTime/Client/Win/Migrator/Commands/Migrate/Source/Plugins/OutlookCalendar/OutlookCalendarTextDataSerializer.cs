/*
 * Reads Outlook calendar text data via the generic XML serializer.
 */
namespace ManicTime.Client.Win.Migrator.Commands.Migrate.Source.Plugins.OutlookCalendar
{
    public class OutlookCalendarTextDataSerializer : TextDataSerializer<OutlookCalendarTextData>
    {
    }
}

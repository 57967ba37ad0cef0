/*
 * Reads Google calendar text data via the generic XML serializer.
 */
namespace ManicTime.Client.Win.Migrator.Commands.Migrate.Source.Plugins.GoogleCalendar
{
    public class GoogleCalendarTextDataSerializer : TextDataSerializer<GoogleCalendarTextData>
    {
    }
}

/*
 * Reads calendar appointment text data via the generic XML serializer.
 */
namespace ManicTime.Client.Win.Migrator.Commands.Migrate.Source.Plugins.ExchangeCalendar
{
    public class ExchangeCalendarTextDataSerializer : TextDataSerializer<ExchangeCalendarTextData>
    {
    }
}

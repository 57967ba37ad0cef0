/*
 * Reads call-history text data via the generic XML serializer base.
 */
namespace ManicTime.Client.Win.Migrator.Commands.Migrate.Source.Plugins.ExchangeConversationHistoryCalls
{
    public class ExchangeConversationHistoryCallsTextDataSerializer : TextDataSerializer<ExchangeConversationHistoryCallsTextData>
    {
    }
}

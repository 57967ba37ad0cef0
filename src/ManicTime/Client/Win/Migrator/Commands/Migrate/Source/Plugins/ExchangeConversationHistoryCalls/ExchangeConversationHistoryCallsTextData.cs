/*
 * Root of call-history XML text data; ConversationDetails stays null when blank text gives an
 * empty instance of it.
 */
using System;
using ManicTime.Client.Win.Migrator.Commands.Migrate.Source.Plugins.ExchangeConversationHistoryCalls.Dto;

namespace ManicTime.Client.Win.Migrator.Commands.Migrate.Source.Plugins.ExchangeConversationHistoryCalls
{
    [Serializable]
    public class ExchangeConversationHistoryCallsTextData
    {
        public ConversationDetails ConversationDetails { get; set; }
    }
}

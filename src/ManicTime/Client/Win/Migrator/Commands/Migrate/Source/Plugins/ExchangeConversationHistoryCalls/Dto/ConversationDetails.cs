/*
 * Call address and folder name from call-history XML text data; absent elements leave null.
 */
using System;

namespace ManicTime.Client.Win.Migrator.Commands.Migrate.Source.Plugins.ExchangeConversationHistoryCalls.Dto
{
    [Serializable]
    public class ConversationDetails
    {
        public string CallAddress { get; set; }
        public string FolderDisplayName { get; set; }
    }
}

/*
 * Reads call-history XML text data and copies the call address and folder display name into
 * properties; it returns true whenever it returns.
 */
using System.Collections.Generic;
using ManicTime.Client.Win.Migrator.Commands.Migrate.Source.Plugins.ExchangeConversationHistoryCalls;

namespace ManicTime.Client.Win.Migrator.Commands.Migrate.Target.Plugins.ExchangeConversationHistoryCalls {
public static class ExchangeConversationHistoryCallsHelper
{
  public static bool MigrateTargetValues(string textData, out Dictionary<string, object> properties)
  {
    ExchangeConversationHistoryCallsTextData historyCallsTextData = new ExchangeConversationHistoryCallsTextDataSerializer().Deserialize(textData);
    // Needs a ConversationDetails element: blank text gives null details, and this line then
    // throws.
    properties = new Dictionary<string, object>() { { "CallAddress", historyCallsTextData.ConversationDetails.CallAddress }, { "FolderDisplayName", historyCallsTextData.ConversationDetails.FolderDisplayName } };
    return true;
  }
}
}

/*
 * Deserializes Moves XML text data and copies its sub-timeline display name and tag into
 * properties; it returns true whenever it returns.
 */
using System.Collections.Generic;
using ManicTime.Client.Win.Migrator.Commands.Migrate.Source.Plugins.Moves;

namespace ManicTime.Client.Win.Migrator.Commands.Migrate.Target.Plugins.Moves {
public static class MovesHelper
{
  public static bool MigrateTargetValues(string textData, out Dictionary<string, object> properties)
  {
    MovesTextData movesTextData = new MovesTextDataSerializer().Deserialize(textData);
    properties = new Dictionary<string, object>() { { "SubTimelineDisplayName", movesTextData.SubTimelineDisplayName }, { "Tag", movesTextData.Tag } };
    return true;
  }
}
}

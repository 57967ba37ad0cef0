/*
 * Turns auto-tag timeline XML text data into a property dictionary, keeping unset match flags out
 * of it.
 */
using System.Collections.Generic;
using ManicTime.Client.Win.Migrator.Commands.Migrate.Source.Plugins.AutoTagTimeline;

namespace ManicTime.Client.Win.Migrator.Commands.Migrate.Target.Plugins.AutoTagTimeline {
public static class AutoTagTimelineHelper
{
  public static bool MigrateTargetValues(string textData, out Dictionary<string, object> properties)
  {
    AutoTagTimelineTextData autoTagTimelineTextData = new AutoTagTimelineTextDataSerializer().Deserialize(textData);
    // These four keys are always present; the strings may be null and a missing Priority becomes
    // 0.
    properties = new Dictionary<string, object>() { { "SpecialColor", autoTagTimelineTextData.SpecialColor }, { "MatchName", autoTagTimelineTextData.MatchName }, { "MatchAddress", autoTagTimelineTextData.MatchAddress }, { "Priority", autoTagTimelineTextData.Priority.HasValue ? autoTagTimelineTextData.Priority.Value : 0 } };
    // Each flag is added only when stored, so an absent flag means a missing key, not false; blank
    // text data yields just the four base keys.
    if (autoTagTimelineTextData.MatchAnyKeyWords.HasValue)
      properties["MatchAnyKeyWords"] = autoTagTimelineTextData.MatchAnyKeyWords;
    if (autoTagTimelineTextData.MatchAllKeyWords.HasValue)
      properties["MatchAllKeyWords"] = autoTagTimelineTextData.MatchAllKeyWords;
    if (autoTagTimelineTextData.MatchExactPhrase.HasValue)
      properties["MatchExactPhrase"] = autoTagTimelineTextData.MatchExactPhrase;
    if (autoTagTimelineTextData.MatchStartOfName.HasValue)
      properties["MatchStartOfName"] = autoTagTimelineTextData.MatchStartOfName;
    if (autoTagTimelineTextData.MatchCase.HasValue)
      properties["MatchCase"] = autoTagTimelineTextData.MatchCase;
    // Always true; malformed XML throws from the serializer instead.
    return true;
  }
}
}

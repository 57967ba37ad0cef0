/*
 * Turns the XML stored in an activity's text data into name/value pairs. The text can arrive
 * wrapped in comment markers; these are stripped before parsing. Only direct children of the root
 * element that have no child elements are yielded, EventId elements are skipped, and
 * RelatedActivityId values are rewritten through the supplied id map. Because the method is an
 * iterator, parsing and any XmlException from malformed text happen only when the result is
 * enumerated.
 */
using System.Collections.Generic;
using System.Xml.Linq;
using Oblatix.ManicTime.Shared.GoogleCalendar;

namespace ManicTime.Client.Win.Migrator.Commands.Migrate.Source
{
    public static class SourceEntityTextDataHelper
    {
        public static IEnumerable<KeyValuePair<string, object>> GetMappedValuesFromTextData(
            string textData,
            Dictionary<int, int> relatedActivityIdMap)
        {
            if (!string.IsNullOrWhiteSpace(textData))
            {
                // The opening marker is removed, and the closing marker with it when present.
                if (textData.StartsWith("<!--"))
                {
                    // For "<!--<a/>-->" the first cut leaves "<a/>-->" and the second leaves
                    // "<a/>"; text that is only the markers ends up empty and is not parsed.
                    textData = textData.Substring(4);
                    if (textData.EndsWith("-->"))
                        textData = textData.Substring(0, textData.Length - 3);
                }

                var xElement = !string.IsNullOrWhiteSpace(textData) ? XElement.Parse(textData) : null;
                if (xElement != null)
                {
                    foreach (var node in xElement.Elements())
                    {
                        if (!node.HasElements && node.Name.LocalName != GoogleCalendarTextData.TagNames.EventId)
                        {
                            if (node.Name.LocalName == GoogleCalendarTextData.TagNames.RelatedActivityId)
                            {
                                int parsedValue;
                                // A value that is not an integer, or that is missing from the map,
                                // is dropped rather than passed on. For example, a value of 5 with
                                // a map {5: 12} yields the pair with the integer 12.
                                if (!int.TryParse(node.Value, out parsedValue)) continue;
                                if (!relatedActivityIdMap.ContainsKey(parsedValue)) continue;
                                var relatedActivityId = relatedActivityIdMap[parsedValue];
                                yield return new KeyValuePair<string, object>(node.Name.LocalName, relatedActivityId);
                            }
                            else
                            {
                                // Other leaf values are yielded as their string text.
                                yield return new KeyValuePair<string, object>(node.Name.LocalName, node.Value);
                            }
                        }
                    }
                }
            }
        }
    }
}

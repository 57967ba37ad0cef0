/*
 * Reads auto-tag timeline text data via the generic XML serializer.
 */
namespace ManicTime.Client.Win.Migrator.Commands.Migrate.Source.Plugins.AutoTagTimeline
{
    public class AutoTagTimelineTextDataSerializer : TextDataSerializer<AutoTagTimelineTextData>
    {
    }
}

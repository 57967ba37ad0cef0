/*
 * Reads Moves text data via the generic XML text-data serializer.
 */
namespace ManicTime.Client.Win.Migrator.Commands.Migrate.Source.Plugins.Moves
{
    public class MovesTextDataSerializer : TextDataSerializer<MovesTextData>
    {
    }
}

/*
 * Settings for a server tag source, holding only the server id.
 */
namespace ManicTime.Client.Win.Migrator.Commands.Migrate.Source.TagSource
{
    public class SourceServerTagSourceSettings
    {
        public int ServerId { get; set; }
    }
}

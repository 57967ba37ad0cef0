/*
 * Plain record linking a server document id to a server id, with a paused flag.
 */
namespace ManicTime.Client.Win.Migrator.Commands.Migrate.Source.Server
{
    public class SourceServerDocument
    {
        public bool IsPaused { get; set; }
        public int ServerId { get; set; }
        public int ServerDocumentId { get; set; }
    }
}

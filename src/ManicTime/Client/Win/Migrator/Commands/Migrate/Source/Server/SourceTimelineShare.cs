/*
 * Plain record of a timeline share linking a local timeline id and key to a server, its timeline
 * id and document.
 */
namespace ManicTime.Client.Win.Migrator.Commands.Migrate.Source.Server
{
    public class SourceTimelineShare
    {
        public int TimelineShareId { get; set; }
        public int ServerId { get; set; }
        public int TimelineId { get; set; }
        public string ServerTimelineId { get; set; }
        public string UpdateStateKey { get; set; }
        public int ServerDocumentId { get; set; }
        public string JsonProperties { get; set; }
        public string TimelineKey { get; set; }
    }
}

/*
 * Plain record of one server connection's stored settings: id, address fields, credentials, tag
 * sync options and a JSON properties string.
 */
namespace ManicTime.Client.Win.Migrator.Commands.Migrate.Source.Server
{
    public class SourceServer
    {
        public int ServerId { get; set; }
        public string Url { get; set; }
        public string Username { get; set; }
        public string Password { get; set; }
        public bool SyncTagsFromServer { get; set; }
        public ApproveServerTagsType ApproveServerTagsType { get; set; }
        public string JsonProperties { get; set; }
        public string Uri { get; set; }
        public string FileSystemName { get; set; }
        /// <summary>
        /// Nullable flag, so an absent value stays apart from false.
        /// </summary>
        public bool? IsCurrentServer { get; set; }
    }
}

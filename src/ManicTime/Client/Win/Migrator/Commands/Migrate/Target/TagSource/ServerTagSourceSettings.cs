/*
 * Holds a single mutable server id string, which the constructor assigns through the property
 * without validation, so null passes through.
 */
namespace ManicTime.Client.Win.Migrator.Commands.Migrate.Target.TagSource
{
    public class ServerTagSourceSettings
    {
        string _serverId;

        public string ServerId
        {
            get { return _serverId; }
            set { _serverId = value; }
        }

        public ServerTagSourceSettings(string serverId)
        {
            ServerId = serverId;
        }
    }
}

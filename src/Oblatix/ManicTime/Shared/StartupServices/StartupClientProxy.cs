namespace Oblatix.ManicTime.Shared.StartupServices
{
    /// <summary>
    /// The object the application controller hands to the registry when a command is accepted;
    /// the console program has no separate client, so it carries nothing.
    /// </summary>
    public class StartupClientProxy
    {
    }
}

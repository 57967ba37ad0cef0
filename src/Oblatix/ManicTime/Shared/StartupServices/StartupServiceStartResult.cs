/*
 * The outcome a startup service reports. Success and Succeeded are the same value, 0.
 */
namespace Oblatix.ManicTime.Shared.StartupServices
{
    public enum StartupServiceStartResult
    {
        Succeeded = 0,
        Success = Succeeded,
        Failed = 1
    }
}

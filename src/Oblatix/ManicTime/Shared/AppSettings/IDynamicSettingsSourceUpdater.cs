/*
 * Hands a DynamicSettings instance to a settings source so it can be updated asynchronously;
 * Program registers MigratorSettingsSource under this interface.
 */
using System.Threading;
using System.Threading.Tasks;

namespace Oblatix.ManicTime.Shared.AppSettings
{
    public interface IDynamicSettingsSourceUpdater
    {
        Task UpdateAsync(DynamicSettings settings, CancellationToken cancellationToken);
    }
}

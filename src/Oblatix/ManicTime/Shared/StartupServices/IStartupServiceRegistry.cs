namespace Oblatix.ManicTime.Shared.StartupServices
{
    public interface IStartupServiceRegistry
    {
        /// <summary>
        /// Adds a service to start after the ones already added.
        /// </summary>
        IStartupServiceRegistry Add<T>() where T : IStartupService;

        /// <summary>
        /// Makes the instance available to the services, resolved by its own type.
        /// </summary>
        IStartupServiceRegistry RegisterInstance(object instance);
    }
}

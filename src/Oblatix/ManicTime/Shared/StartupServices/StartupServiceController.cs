using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Autofac;

namespace Oblatix.ManicTime.Shared.StartupServices
{
    /// <summary>
    /// Starts the registry's services in the order they were added and stops the started ones in
    /// reverse order. Each service is built in its own lifetime scope, begun just before it
    /// starts, so it sees what the services before it registered in the container.
    /// </summary>
    public class StartupServiceController
    {
        private readonly ILifetimeScope lifetimeScope;
        private readonly StartupServiceRegistry registry;
        private readonly Stack<KeyValuePair<IStartupService, ILifetimeScope>> started = new Stack<KeyValuePair<IStartupService, ILifetimeScope>>();

        public StartupServiceController(ILifetimeScope lifetimeScope, StartupServiceRegistry registry)
        {
            this.lifetimeScope = lifetimeScope;
            this.registry = registry;
        }

        /// <summary>
        /// Returns the result of the first service that does not succeed, without starting the
        /// ones after it.
        /// </summary>
        public async Task<StartupServiceStartResult> StartAsync(CancellationToken cancellationToken)
        {
            foreach (var serviceType in registry.ServiceTypes)
            {
                cancellationToken.ThrowIfCancellationRequested();
                var scope = lifetimeScope.BeginLifetimeScope(builder =>
                {
                    builder.RegisterType(serviceType).AsSelf();
                    foreach (var instance in registry.Instances)
                        builder.RegisterInstance(instance).AsSelf();
                });
                var service = (IStartupService)scope.Resolve(serviceType);
                var result = await service.StartAsync(cancellationToken).ConfigureAwait(false);
                if (result != StartupServiceStartResult.Succeeded)
                {
                    scope.Dispose();
                    return result;
                }
                started.Push(new KeyValuePair<IStartupService, ILifetimeScope>(service, scope));
            }

            return StartupServiceStartResult.Succeeded;
        }

        public async Task StopAsync(CancellationToken cancellationToken)
        {
            while (started.Count > 0)
            {
                var item = started.Pop();
                await item.Key.StopAsync(cancellationToken).ConfigureAwait(false);
                item.Value.Dispose();
            }
        }
    }
}

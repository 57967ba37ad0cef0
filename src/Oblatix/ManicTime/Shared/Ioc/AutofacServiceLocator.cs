/*
 * Adapts an Autofac container to IServiceLocator. Resolve forwards to the container, which throws
 * when T is not registered.
 */
using Autofac;

namespace Oblatix.ManicTime.Shared.Ioc
{
    public class AutofacServiceLocator : IServiceLocator
    {
        private readonly IContainer container;

        public AutofacServiceLocator(IContainer container)
        {
            this.container = container;
        }

        public T Resolve<T>()
        {
            return container.Resolve<T>();
        }
    }
}

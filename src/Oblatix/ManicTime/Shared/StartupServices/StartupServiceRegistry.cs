/*
 * Collects, in call order, the startup service types to create and the ready-made objects to
 * register. Add and RegisterInstance both return the registry itself so that calls can be chained.
 * Nothing here creates or starts a service.
 */
using System;
using System.Collections.Generic;

namespace Oblatix.ManicTime.Shared.StartupServices
{
    public class StartupServiceRegistry : IStartupServiceRegistry
    {
        public List<Type> ServiceTypes { get; } = new List<Type>();

        public List<object> Instances { get; } = new List<object>();

        public IStartupServiceRegistry Add<T>() where T : IStartupService
        {
            ServiceTypes.Add(typeof(T));
            return this;
        }

        public IStartupServiceRegistry RegisterInstance(object instance)
        {
            Instances.Add(instance);
            return this;
        }
    }
}

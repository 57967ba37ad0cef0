/*
 * Collects assemblies and ready-made object instances, then builds one Autofac container from them
 * and wraps it in an IServiceLocator. WithAssembly and WithInstance calls must come before
 * Configure, which succeeds only once per configurator. The two static helpers return disposable
 * timing scopes labelled with the calling member's name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using Autofac;
using Autofac.Builder;
using FileLogger;
using Oblatix.ManicTime.Shared;
using Oblatix.ManicTime.Shared.Helpers;
using Oblatix.ManicTime.Shared.Ioc;
using Shared.Storage.Sqlite;

namespace ManicTime.Client.Win.Migrator.Infrastructure
{
  public class ApplicationConfigurator
  {
    private readonly List<Assembly> assemblies = new List<Assembly>();
    /// <summary>
    /// The key is the instance itself, so registering the same object twice adds service types to
    /// one registration instead of creating a second one.
    /// </summary>
    private readonly Dictionary<object, List<Type>> instances = new Dictionary<object, List<Type>>();
    private bool isBuilt;

    public ApplicationConfigurator WithAssembly(
      Assembly assembly)
    {
      // Each assembly may be added only once; adding it again throws InvalidOperationException.
      if (this.assemblies.Contains(assembly))
        throw new InvalidOperationException(string.Format("Cannot append assembly [{0}], because configurator is already built.", assembly));
      this.assemblies.Add(assembly);
      return this;
    }

    public ApplicationConfigurator WithInstance(
      object instance)
    {
      // The object is exposed only as its runtime type, not as its interfaces or base types.
      return this.WithInstance(instance, instance.GetType());
    }

    public ApplicationConfigurator WithInstance<TService>(object instance)
    {
      return this.WithInstance(instance, typeof (TService));
    }

    public ApplicationConfigurator WithInstance(
      object instance,
      params Type[] serviceTypes)
    {
      if (instance == null)
        throw new ArgumentNullException("Cannot register a new instance with an already built configurator");
      List<Type> typeList;
      if (!this.instances.TryGetValue(instance, out typeList))
      {
        typeList = new List<Type>();
        this.instances.Add(instance, typeList);
      }
      // Duplicate service types are kept in the list as given.
      typeList.AddRange(serviceTypes);
      return this;
    }

    public IServiceLocator Configure()
    {
      if (this.isBuilt)
        throw new InvalidOperationException("Cannot build a configurator that is already built");
      IContainer container = null;
      ContainerBuilder builder = new ContainerBuilder();
      // Each instance is registered as every service type collected for it.
      this.instances.Each(x => builder.RegisterInstance(x.Key).As(x.Value.ToArray()));
      builder.Register<IContainer>(c => container).As<IContainer>();
      builder.RegisterType<SqliteDatabaseProvider>().As<ISqliteDatabaseProvider>().AsSelf();
      builder.RegisterInstance<ILogDirectoryProvider>(new FileSystemLogDirectoryProvider());
      // Assembly modules are registered after the defaults above, and Autofac resolves the last
      // registration of a service, so a module can override them.
      this.RegisterAssemblies(builder);
      container = builder.Build(ContainerBuildOptions.None);
      // The flag is set only after Build succeeds, so a failed Build leaves Configure callable
      // again.
      this.isBuilt = true;
      return new AutofacServiceLocator(container);
    }

    private void RegisterAssemblies(ContainerBuilder builder)
    {
      foreach (Assembly assembly in this.assemblies)
        builder.RegisterAssemblyModules(assembly);
    }

    /// <summary>
    /// Times a read from the source database; the calling method's name goes to the log.
    /// </summary>
    public static IDisposable TimeSourceRead([CallerMemberName] string caller = null)
    {
      // Each call returns a new scope, which the caller is expected to dispose.
      return new TimingScope(caller, null);
    }

    public static class Log
    {
      /// <summary>
      /// Times one migration step; the calling method's name goes to the log.
      /// </summary>
      public static IDisposable LogOperation([CallerMemberName] string caller = null)
      {
        return new TimingScope(caller, null);
      }
    }
  }
}

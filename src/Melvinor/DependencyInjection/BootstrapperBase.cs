/*
 * Builds a dependency container on each Run. A subclass's RegisterComponents adds registrations to
 * a fresh builder, possibly through module discovery; the built container is then wrapped in a
 * locator and published as IoC.Current. Dispose clears IoC.Current and disposes the container.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using Autofac;
using Autofac.Core;

namespace Melvinor.DependencyInjection
{
    /// <summary>
    /// Builds the program's container from the registrations of <see cref="RegisterComponents"/> and makes it
    /// <see cref="IoC.Current"/> until disposed.
    /// </summary>
    public abstract class BootstrapperBase : IDisposable
    {
        #region nested

        private class Locator : IServiceLocator
        {
            private readonly IContainer _container;

            public Locator(IContainer container)
            {
                _container = container;
            }

            public object Resolve(Type type)
            {
                return _container.Resolve(type);
            }

            public T Resolve<T>()
            {
                return _container.Resolve<T>();
            }
        }

        #endregion

        private ContainerBuilder _builder;
        private IContainer _container;

        public void Run()
        {
            _builder = new ContainerBuilder();
            // RegisterComponents and DiscoverAndRegisterComponentsUsingModules both write into
            // _builder, so registrations only take effect if they happen before Build.
            RegisterComponents();
            _container = _builder.Build();
            IoC.Current = new Locator(_container);
        }

        protected abstract void RegisterComponents();

        /// <summary>
        /// Registers the components of every module in the assemblies that the filter accepts.
        /// </summary>
        protected void DiscoverAndRegisterComponentsUsingModules(Assembly[] assemblies, Func<Type, bool> filter)
        {
            HashSet<Assembly> seen = new HashSet<Assembly>();
            foreach (Assembly assembly in assemblies) {
                // An assembly listed twice is scanned once, so its modules are not registered
                // twice.
                if (!seen.Add(assembly)) {
                    continue;
                }
                foreach (Type type in assembly.GetTypes()) {
                    // Each concrete IModule that the filter accepts is created through its
                    // parameterless constructor; a module type without one makes Activator throw.
                    if (typeof(IModule).IsAssignableFrom(type) && !type.IsAbstract && filter(type)) {
                        _builder.RegisterModule((IModule)Activator.CreateInstance(type));
                    }
                }
            }
        }

        public void Dispose()
        {
            // The locator is cleared before the container is disposed, so nothing resolves through
            // IoC.Current from a disposed container.
            IoC.Current = null;
            _container.Dispose();
        }
    }
}

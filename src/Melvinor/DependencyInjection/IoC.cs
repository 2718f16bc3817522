using System;

namespace Melvinor.DependencyInjection
{
    /// <summary>
    /// Resolves the program's components; the bootstrapper sets the current locator at start.
    /// </summary>
    public interface IServiceLocator
    {
        object Resolve(Type type);
        T Resolve<T>();
    }

    public static class IoC
    {
        public static IServiceLocator Current { get; set; }
    }
}

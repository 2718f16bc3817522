/*
 * Registers components for dependency injection by scanning this UI assembly and the assembly that
 * holds GoogleContactsModule. Only types whose namespace starts with "Melvinor" or "Oblenia",
 * compared case-insensitively, are kept.
 */
using System;
using System.Reflection;

namespace ZALRIRO.UI
{
    public class DependencyInjectionBootstrapper
        : Melvinor.DependencyInjection.BootstrapperBase
    {
        protected override void RegisterComponents()
        {
            Assembly[] assemblies =
            {
                typeof (DependencyInjectionBootstrapper).Assembly,
                typeof (Oblenia.GoogleContacts.GoogleContactsModule).Assembly
            };
            DiscoverAndRegisterComponentsUsingModules(assemblies,
                type => type.Namespace.StartsWith("Melvinor", StringComparison.OrdinalIgnoreCase) ||
                        type.Namespace.StartsWith("Oblenia", StringComparison.OrdinalIgnoreCase));
        }
    }
}

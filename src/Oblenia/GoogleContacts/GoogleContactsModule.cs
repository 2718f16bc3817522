/*
 * Registers the Google provider's services with Autofac as single instances, so everyone who
 * resolves them shares one object each.
 */
using Autofac;
using Oblenia.GoogleContacts.Authorization;
using Oblenia.GoogleContacts.Services;

namespace Oblenia.GoogleContacts
{
    /// <summary>
    /// Registers the Google provider's parts, one of each for the program.
    /// </summary>
    public class GoogleContactsModule : Module
    {
        protected override void Load(ContainerBuilder builder)
        {
            builder.RegisterType<SettingsProvider>().As<ISettingsProvider>().SingleInstance();
            builder.RegisterType<GoogleContactsService>().As<IGoogleContactsService>().SingleInstance();
            builder.RegisterType<GoogleProviderStatusChecker>().As<IGoogleProviderStatusChecker>().SingleInstance();
            // Registered only as its own class, so it resolves by GoogleAuthenticator, not through
            // IAuthenticator.
            builder.RegisterType<GoogleAuthenticator>().AsSelf().SingleInstance();
        }
    }
}

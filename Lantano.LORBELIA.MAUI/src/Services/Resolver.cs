namespace Lantano.LORBELIA.MAUI.Services
{
    /// <summary>
    /// Hands out the app's services to code that is not built by the container (models, base
    /// classes). Set once by MauiProgram through Extensions.UseResolver.
    /// </summary>
    public static class Resolver
    {
        private static IServiceProvider serviceProvider;

        internal static void Initialize(IServiceProvider provider) => serviceProvider = provider;

        public static T Resolve<T>() => serviceProvider.GetRequiredService<T>();
    }
}

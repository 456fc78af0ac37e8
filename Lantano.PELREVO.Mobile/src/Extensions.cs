/*
 * Startup helpers that register services with the dependency injection container and hand the
 * built provider to Resolver, plus AddRange for ObservableCollection.
 */
using System.Collections.ObjectModel;
using Lantano.PELREVO.Mobile.Services;

namespace Lantano.PELREVO.Mobile;

public static class Extensions
{
    /// <summary>Registers every non-abstract subclass of T in this assembly as transient.</summary>
    public static IServiceCollection AddTransientAllDescendantsOf<T>(this IServiceCollection services)
    {
        // Only T's own assembly is searched; generic type definitions are skipped because they
        // cannot be built without type arguments.
        foreach (var type in typeof(T).Assembly.GetTypes().Where(t => t.IsClass && !t.IsAbstract && !t.IsGenericTypeDefinition && t.IsSubclassOf(typeof(T))))
            services.AddTransient(type);
        return services;
    }

    public static IServiceCollection AddTransientPopup<T>(this IServiceCollection services) where T : class
        => services.AddTransient<T>();

    public static void UseResolver(IServiceProvider services) => Resolver.Initialize(services);

    public static void AddRange<T>(this ObservableCollection<T> collection, IEnumerable<T> items)
    {
        // Adds one item at a time, so CollectionChanged fires once per item.
        foreach (var item in items)
            collection.Add(item);
    }
}

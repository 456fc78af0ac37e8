/*
 * Helper extensions used at startup and by collections, streams and enums. MauiProgram uses the
 * registration helpers while the builder is set up and UseResolver right after it is built; the
 * other helpers are small utilities with no shared state.
 */
using System.ComponentModel;
using System.Reflection;
using Lantano.LORBELIA.MAUI.Models;
using Lantano.LORBELIA.MAUI.Services;

namespace Lantano.LORBELIA.MAUI
{
    public static class Extensions
    {
        /// <summary>Registers every non-abstract subclass of T in this assembly as transient.</summary>
        public static IServiceCollection AddTransientAllDescendantsOf<T>(this IServiceCollection services)
        {
            // Only types in T's own assembly are scanned, and IsSubclassOf leaves out T itself, so
            // BaseViewModel or BasePage is never registered here. Open generic subclasses are
            // skipped because they cannot be created.
            foreach (var type in typeof(T).Assembly.GetTypes().Where(t => t.IsClass && !t.IsAbstract && !t.IsGenericTypeDefinition && t.IsSubclassOf(typeof(T))))
                services.AddTransient(type);
            return services;
        }

        public static IServiceCollection AddTransientPopup<T>(this IServiceCollection services) where T : class
            => services.AddTransient<T>();

        public static void UseResolver(IServiceProvider services) => Resolver.Initialize(services);

        public static void AddRange<T>(this ObservableCollection<T> collection, IEnumerable<T> items)
        {
            foreach (var item in items)
                collection.Add(item);
        }

        public static byte[] ReadAllBytes(this Stream stream)
        {
            using var memory = new MemoryStream();
            // Copies from the stream's current position to its end, so a stream that was partly
            // read gives only the rest.
            stream.CopyTo(memory);
            return memory.ToArray();
        }

        public static string GetDescription(this Enum value)
        {
            // GetField returns null for a value with no named member, such as a combination of
            // flags, and the plain ToString text is then used.
            var field = value.GetType().GetField(value.ToString());
            return field?.GetCustomAttribute<DescriptionAttribute>()?.Description ?? value.ToString();
        }

        /// <summary>Adds the commands whose ID the list does not hold yet.</summary>
        public static void AddMissing(this ObservableCollection<TMQualityCheckSQL> list, IEnumerable<TMQualityCheckSQL> items)
        {
            // The check runs against the list as it grows, so two items with the same ID in items
            // add only the first one.
            foreach (var item in items.Where(i => !list.Any(x => x.ID == i.ID)))
                list.Add(item);
        }
    }
}

/*
 * Opens resources embedded in the assembly that holds this helper, reading each one as a stream.
 */
using System.Reflection;

namespace Lantano.LORBELIA.MAUI;

public static class ResourceHelper
{
    public static Stream? GetEmbeddedResourceStream(string resourcePath)
    {
        var assembly = Assembly.GetExecutingAssembly();
        // Returns null when no resource matches the exact, case-sensitive manifest name.
        return assembly.GetManifestResourceStream(resourcePath);
    }
}

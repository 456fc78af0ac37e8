// Stand-in for the namespace CommunityToolkit.Maui.Core.Extensions. The apps import it
// (DAAuthorizingRequestListViewModel) but use nothing from it; a namespace exists only through a type,
// so this file holds an empty internal one.
namespace CommunityToolkit.Maui.Core.Extensions;

internal static class NamespaceAnchor
{
}

// Stand-in for CommunityToolkit.Maui.Core's ToastDuration.
namespace CommunityToolkit.Maui.Core;

public enum ToastDuration
{
    Short,
    Long
}

// Stand-in for CommunityToolkit.Maui.Core's IPopupResult and IPopupResult<T> (Popup v2).
namespace CommunityToolkit.Maui.Core;

public interface IPopupResult
{
    /// <summary>True when the popup closed through a tap outside it rather than CloseAsync.</summary>
    bool WasDismissedByTappingOutsideOfPopup { get; }
}

public interface IPopupResult<out T> : IPopupResult
{
    /// <summary>The value given to CloseAsync; default when closed without one.</summary>
    T? Result { get; }
}

internal sealed record PopupResult<T>(T? Result, bool WasDismissedByTappingOutsideOfPopup) : IPopupResult<T>;

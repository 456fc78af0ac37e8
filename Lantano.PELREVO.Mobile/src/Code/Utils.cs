/*
 * Shows error, question and information alerts on whichever page is on top, and looks up typed app
 * resources.
 */
namespace Lantano.PELREVO.Mobile.Code;

public static class Utils
{
    /// <summary>The page on top: the last popup or modal page, else the last pushed page.</summary>
    private static Page CurrentPage
    {
        get
        {
            // Takes the first window's page, which App.CreateWindow makes a NavigationPage.
            var root = Application.Current.Windows[0].Page;
            // The modal stack is checked first because a modal page covers the navigation stack;
            // the root is the last fallback.
            return root.Navigation.ModalStack.LastOrDefault()
                ?? root.Navigation.NavigationStack.LastOrDefault()
                ?? root;
        }
    }

    public static Task DisplayError(string message, string title = null)
        => CurrentPage.DisplayAlertAsync(title ?? "Error", message, "OK");

    public static Task<bool> DisplayQuestion(string message, string title = null)
        => CurrentPage.DisplayAlertAsync(title ?? "Question", message, "Yes", "No");

    public static Task DisplayInfo(string message)
        => CurrentPage.DisplayAlertAsync("Information", message, "OK");

    public static T FindResource<T>(string key)
    {
        // A missing key and a value of another type both yield default(T).
        if (Application.Current.Resources.TryGetValue(key, out var value) && value is T typed)
            return typed;
        return default;
    }
}

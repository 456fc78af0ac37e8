namespace Lantano.PELREVO.Mobile.Code;

/// <summary>
/// The app's own failure type; a handler that catches it only signals the error.
/// </summary>
public class AppException : Exception
{
}

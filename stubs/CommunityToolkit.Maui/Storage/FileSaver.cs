// Stand-in for CommunityToolkit.Maui.Storage's FileSaver. There is no save dialog: the file is written
// into Folder (default: the "saved" folder in the temp directory).
namespace CommunityToolkit.Maui.Storage;

public class FileSaver
{
    public static FileSaver Default { get; } = new();

    /// <summary>Where files are saved; null means Path.Combine(Path.GetTempPath(), "saved").</summary>
    public static string? Folder { get; set; }

    public async Task<FileSaverResult> SaveAsync(string fileName, Stream stream, CancellationToken cancellationToken)
    {
        try
        {
            var folder = Folder ?? Path.Combine(Path.GetTempPath(), "saved");
            Directory.CreateDirectory(folder);
            var path = Path.Combine(folder, Path.GetFileName(fileName));
            await using var file = File.Create(path);
            await stream.CopyToAsync(file, cancellationToken);
            return new FileSaverResult(path, null);
        }
        catch (Exception ex)
        {
            return new FileSaverResult(null, ex);
        }
    }
}

public record FileSaverResult(string? FilePath, Exception? Exception)
{
    public bool IsSuccessful => Exception is null;
}

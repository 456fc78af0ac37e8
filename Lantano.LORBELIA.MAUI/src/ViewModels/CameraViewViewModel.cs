namespace Lantano.LORBELIA.MAUI.ViewModels;

/// <summary>
/// Takes photos for a DMS file list, handed in as "DMSFiles".
/// </summary>
public partial class CameraViewViewModel : BaseViewModel
{
    public DMSFiles DMS { get; private set; }

    public override void Prepare(Guid id, Dictionary<string, object> otherParams)
    {
        DMS = (DMSFiles)otherParams["DMSFiles"];
    }

    protected override Task LoadData(bool initializing) => Task.CompletedTask;

    /// <summary>
    /// The photo joins the files as a new JPG named after the time it was taken; the page closes.
    /// </summary>
    public async Task AddPhoto(byte[] data)
    {
        DMS.AddAttachment("IMG_" + DateTime.Now.ToString("yyyyMMdd_HHmmss"), "JPG", data);
        await NavigationService.CloseActivePage();
    }
}

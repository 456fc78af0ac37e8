namespace Lantano.PELREVO.Mobile.Models
{
    /// <summary>
    /// The server's answer to a change: Status "F" when it was done, else StatusText says why not.
    /// </summary>
    public class ProcessStatus : BaseModel
    {
        public string Status { get; set; }
        public string StatusText { get; set; }
    }
}

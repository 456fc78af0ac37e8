using CommunityToolkit.Mvvm.Messaging.Messages;
using Lantano.PELREVO.Mobile.Models;

namespace Lantano.PELREVO.Mobile.Messages
{
    /// <summary>
    /// A code read by the scanner (DataWedge's intent output) or typed on an "Enter code" popup.
    /// </summary>
    public class DataWedgeMessage : ValueChangedMessage<string>
    {
        public DataWedgeMessage(string value) : base(value) { }
    }

    /// <summary>
    /// A scan whose processing has ended, with status "F" or "E".
    /// </summary>
    public class PackageStatusMessage : ValueChangedMessage<ScanBarCode>
    {
        public PackageStatusMessage(ScanBarCode value) : base(value) { }
    }
}

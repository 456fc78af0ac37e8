/*
 * Declares two enums and an interface used across the app's models: a load mode with three
 * choices, a set of quotation edit actions whose Description attributes hold display labels, and a
 * contract for saving a byte payload under a file name and content type and then viewing it.
 */
using System.ComponentModel;
using System.Net.Http;
using System.Net.Http.Json;
using System.Text.Json;
using System.Text.Json.Serialization;
using Flurl.Http;
using Microsoft.Maui.ApplicationModel.DataTransfer;
using Microsoft.Maui.Graphics;
using Microsoft.Maui.Graphics.Text;
using Syncfusion.Maui.Buttons;

namespace Lantano.LORBELIA.MAUI.Models
{
    public enum DMSLoadType
    {
        DoNotLoad, ByParentID, ClaimsByClaimID
    }

    public enum QuotationEditMethod
    {
        /// <summary>
        /// The Description text, not the member name, is the label text, and it can be read through
        /// System.ComponentModel.
        /// </summary>
        [Description("Change Status")]
        Status,
        [Description("Change Date of Issue")]
        DateOfIssue,
        [Description("Change Valid Until")]
        ValidUntil,
        [Description("Change Estimated Delivery")]
        EstimatedDelivery,
        [Description("Change Follow-Up Date")]
        FollowUpDate,
        [Description("Change KeyQuotation")]
        KeyQuotation
    }

    public interface ISave
    {
        /// <summary>
        /// Implementations get the whole file as one byte array, and the void return gives the
        /// caller no status back.
        /// </summary>
        void SaveAndView(string fileName, string contentType, byte[] fileData);
    }
}

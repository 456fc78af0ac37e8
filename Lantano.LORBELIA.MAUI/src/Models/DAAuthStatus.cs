/*
 * Maps a one-letter authorization status code to the display name, icon, pending flag and button
 * opacity that a view binds to. An unknown or null code falls to the pending state.
 */
using System;

namespace Lantano.LORBELIA.MAUI.Models
{
    public class DAAuthStatus : BaseModel
    {
        public DAAuthStatus()
        {
        }

        public DAAuthStatus(String status)
        {
            // The code is upper-cased first, so "a" and "A" match. A null status stays null and
            // reaches the default case.
            ID = status?.ToUpperInvariant();
            switch (ID)
            {
                case "A":
                    Name = "Approved";
                    ImageSource = "approved.png";
                    IsAuthPending = false;
                    // Opacity is stored as a string. Decided states dim the button to 0.3, and
                    // pending keeps it at 1.
                    BtnOpacity = "0.3";
                    break;
                case "R":
                    Name = "Rejected";
                    ImageSource = "rejected.png";
                    IsAuthPending = false;
                    BtnOpacity = "0.3";
                    break;
                default:
                    Name = "Approve Pending";
                    ImageSource = "pending.png";
                    IsAuthPending = true;
                    BtnOpacity = "1";
                    break;
            }
        }

        public String ID { get; set; }
        public String ImageSource { get; set; }
        public String Name { get; set; }
        public Boolean IsAuthPending { get; set; }
        public String BtnOpacity { get; set; }
    }


}

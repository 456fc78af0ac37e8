/*
 * Turns a one-letter claim authorization code into the name, icon, pending flag and button opacity
 * used for display. Anything other than A or R counts as pending.
 */
using System;

namespace Lantano.LORBELIA.MAUI.Models
{
    public class ECAuthStatus:BaseModel
    {
        public ECAuthStatus()
        {
        }

        public ECAuthStatus(String status)
        {
            // Upper-casing makes the match case-insensitive. A null status goes to the default
            // branch.
            ID = status?.ToUpperInvariant();
            switch (ID)
            {
                case "A":
                    Name = "Approved";
                    ImageSource = "approved.png";
                    IsAuthPending = false;
                    // Once approved or rejected, the button is dimmed to 0.3. Pending leaves it at
                    // full opacity, "1".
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

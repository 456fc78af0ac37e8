/*
 * One approval history entry: an optional action date, the acting user name and an info text.
 */
using System;
using System.Text.Json;

namespace Lantano.LORBELIA.MAUI.Models
{
    public class PAApproveHistory : BaseModel
    {
        public DateTime? ActionDate { get; set; }
        public string UserName { get; set; }
        public string Info { get; set; }
    }
}

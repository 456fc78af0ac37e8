/*
 * One history entry: when an authorization step happened, by whom, and its description.
 */
using System;

namespace Lantano.LORBELIA.MAUI.Models
{
    public class ECAuthHistory:BaseModel
    {
        public DateTime? Date { get; set; }
        public String Person { get; set; }
        public String Desc { get; set; }
    }
}

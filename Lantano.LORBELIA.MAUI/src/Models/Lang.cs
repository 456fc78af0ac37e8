/*
 * Language entry keyed by an integer ID, with its Code, Iso639, SapCode and WebCode strings.
 */
using System.Text.Json;

namespace Lantano.LORBELIA.MAUI.Models
{
    public class Lang : BaseModel
    {
        public int ID { get; set; }
        public string Code { get; set; }
        public string Iso639 { get; set; }
        public string SapCode { get; set; }
        public string WebCode { get; set; }  
    }
}

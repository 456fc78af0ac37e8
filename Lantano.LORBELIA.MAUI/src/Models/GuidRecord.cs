/*
 * General ID and name pair with an optional second name and a sort value.
 */
using System;
using System.Text.Json;

namespace Lantano.LORBELIA.MAUI.Models
{
    public class GuidRecord : BaseModel
    {
        public GuidRecord() { }

        /// <summary>
        /// name2 defaults to null and sort to 0; the empty constructor leaves ID as Guid.Empty.
        /// </summary>
        public GuidRecord(Guid id, string name, string name2 = null, int sort = 0)
        {
            ID = id;
            Name = name;
            Name2 = name2;
            Sort = sort;
        }

        public Guid ID { get; set; }
        public string Name { get; set; }
        public string Name2 { get; set; }
        public int Sort { get; set; }
    }
}

/*
 * One team member entry: an ID plus Person and Responsibility as display strings.
 */
using System;
using System.Text.Json;

namespace Lantano.LORBELIA.MAUI.Models
{
    public class ECTeamMember : BaseModel
    {
        public Guid ID { get; set; }
        public string Person { get; set; }
        public string Responsibility { get; set; }
    }
}

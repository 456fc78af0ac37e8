/*
 * One chunk of a file: FileID, a string Buffer and its StartAt position.
 */
using System;

namespace Lantano.LORBELIA.MAUI.Models
{
    public class FileChunk : BaseModel
    {
        public Guid FileID { get; set; }
        public string Buffer { get; set; }
        public long StartAt { get; set; }
    }
}

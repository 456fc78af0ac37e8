namespace Lantano.PELREVO.Mobile.Models
{
    /// <summary>
    /// A packaging of a material: where its label code holds the quantity, batch, serial number
    /// and note (1-based start positions and lengths; null when the code lacks that part).
    /// </summary>
    public class MaterialPackaging : BaseModel
    {
        public string Name { get; set; }
        public string UOMName { get; set; }
        public int? QuantityStartPos { get; set; }
        public int? QuantityLength { get; set; }
        public int? QuantityDecPlace { get; set; }
        public int? BatchNoStartPos { get; set; }
        public int? BatchNoLength { get; set; }
        public int? SerNoStartPos { get; set; }
        public int? SerNoLength { get; set; }
        public int? NoteStartPos { get; set; }
        public int? NoteLength { get; set; }

        /// <summary>
        /// The part of a scanned code at a start position and length, or null when either is not
        /// set or the start lies past the code's end.
        /// </summary>
        private static string CodePart(string code, int? startPos, int? length)
        {
            if (code == null || startPos == null || length == null || code.Length <= startPos - 1)
                return null;
            return code.PadRight((int)(startPos + length)).Substring((int)startPos - 1, (int)length).TrimEnd();
        }

        /// <summary>
        /// The quantity in a scanned code, shifted by QuantityDecPlace decimal places ("01250"
        /// with 2 places is 12.5); null when the code holds none.
        /// </summary>
        public double? CodeQuantity(string code)
        {
            if (!int.TryParse(CodePart(code, QuantityStartPos, QuantityLength)?.Replace(".", "").Replace(",", ""), out int number))
                return null;
            return Math.Round(number * Math.Pow(10, -(QuantityDecPlace ?? 0)), QuantityDecPlace ?? 0);
        }

        public string CodeBatch(string code) => CodePart(code, BatchNoStartPos, BatchNoLength);

        public string CodeSerialNo(string code) => CodePart(code, SerNoStartPos, SerNoLength);

        public string CodeNote(string code) => CodePart(code, NoteStartPos, NoteLength);
    }
}

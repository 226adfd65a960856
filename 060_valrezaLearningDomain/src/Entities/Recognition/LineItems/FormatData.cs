using System;
using System.Collections.Generic;

namespace valreza.Learning.Domain.Entities.Recognition.LineItems
{
    /// <summary>
    /// Container um alle Formate am Ende eines Strings schnell per Regex einzulesen, da mehrere Formate pro Spalte bzw. Feld möglich sind.
    /// </summary>
    [Serializable]
    public class FormatData
    {
        /// <summary>
        /// Keyed by column id, then by line item type id, giving the regex patterns for that pair.
        /// Key 0 of the inner dictionary collects the patterns of all types for the column.
        /// </summary>
        private Dictionary<int, Dictionary<int, string[]>> formatDict = new Dictionary<int, Dictionary<int, string[]>>();
        /// <summary>
        /// Source format objects kept next to the regex lookup.
        /// LineItemFormatContainer.AddNewFormat fills both.
        /// </summary>
        private List<LineItemFormat> formats = new List<LineItemFormat>();

        public List<LineItemFormat> Formats
        {
            get { return formats; }
        }

        /// <summary>
        /// //Spaltenid int32, da eine Spalte und der Name der Spalte verschiedene Sachen sind, welchen Typ unterstützt wird, string[] regex
        /// </summary>
        public Dictionary<int, Dictionary<int, string[]>> FormatDict
        {
            get { return formatDict; }
        }
    }
}

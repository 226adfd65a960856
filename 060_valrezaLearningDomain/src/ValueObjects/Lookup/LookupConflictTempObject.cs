using System;
using System.Collections.Generic;
using valreza.AF.Common.PageOcr;
using valreza.CaptureThis.Common.Recognition.LineItems;
using valreza.Learning.Domain.Entities.Lookup;

namespace valreza.Learning.Domain.ValueObjects.Lookup
{
    /// <summary>
    /// an item with the minimum data to know in wich train profile the user needs
    /// to resolve a given conflict.
    /// </summary>
    [Serializable]
    public class LookupConflictTempObject
    {
        /// <summary>
        /// No property is initialized here, so each one is null until a caller sets it.
        /// </summary>
        public LineItemDataRow Row { get; set; }
        public List<int> MatchedRuleIds { get; set; }
        public string ArchiveId { get; set; }
        public Dictionary<int,Dictionary<int,OcrItem>> OcrItems { get; set; }
    }
}

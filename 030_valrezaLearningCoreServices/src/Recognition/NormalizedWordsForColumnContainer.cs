/*
 * Holds, for one search column, its configuration and two dictionaries that map a string to the
 * OCR items it came from. A caller-managed flag records whether the container has been filled.
 */
using System.Collections.Generic;
using valreza.AF.Common.Extensions;
using valreza.AF.Common.PageOcr;
using valreza.CaptureThis.Common;
using valreza.Learning.Core.IServices;
using valreza.Learning.Domain.ValueObjects.Recognition.ValueLists;

namespace valreza.Learning.Core.Services.Recognition
{
    /// <summary>
    /// Diese Klasse dient als Container für:
    /// Die normalisierten Wörter für eine Spalte der Wertelistendefinition.
    /// Wenn ein Normalisierter Wert eines Wortes nicht weiter untersucht wird (wie zB Wörter &lt; 4 Zeichen) dann wird es als ignoriert gekennzeichnet.
    /// Und in den Ignorierten werden sie abgelegt.
    /// </summary>
    public class NormalizedWordsForColumnContainer
    {
        /// <summary>
        /// Returns the column name when a configuration with a non-empty name is set, otherwise the
        /// default type name, so containers can be told apart in logs and the debugger.
        /// </summary>
        public override string ToString()
        {
            if (!string.IsNullOrEmpty(ColumnConfig?.ColumnName))
                return ColumnConfig.ColumnName;
            else return base.ToString();
        }

        public IFullTextSearchColumnConfiguration ColumnConfig { get; set; }

        /// <summary>
        /// Several OCR items can share one key, which is why each key maps to a list.
        /// </summary>
        public Dictionary<string, List<OcrItem>> OcrItems
        {
            get { return _ocrItems; }
            set { _ocrItems = value; }
        }

        public Dictionary<string, List<OcrItem>> IgnoredItems
        {
            get { return _ignoredItems; }
            set { _ignoredItems = value; }
        }

        /// <summary>
        /// Nothing in this class sets the flag; callers set and read it.
        /// </summary>
        public bool Initialized { get; set; }

        #region Backing Fields

        private Dictionary<string, List<OcrItem>> _ocrItems = new Dictionary<string, List<OcrItem>>();
        private Dictionary<string, List<OcrItem>> _ignoredItems = new Dictionary<string, List<OcrItem>>();

        #endregion
    }
}

using System.Collections.Generic;
using valreza.CaptureThis.Common.Recognition.LineItems;

namespace valreza.CaptureThis.Common.CaptureIntelligence
{
    /// <summary>
    /// Ergebnis einer erfüllten Bedingung eines ExtendedCIMethods: die geprüften Felder bzw. die gefundenen Positionszeilen.
    /// </summary>
    public class ConditionResult
    {
        private List<string> _checkedFieldNames = new List<string>();
        private List<bool> _checkedFieldIsAmount = new List<bool>();
        private List<LineItemDataRow> _foundRows = new List<LineItemDataRow>();

        /// <summary>
        /// Die Namen der geprüften Felder; CheckedFieldIsAmount hat denselben Index.
        /// </summary>
        public List<string> CheckedFieldNames
        {
            get { return _checkedFieldNames; }
            set { _checkedFieldNames = value; }
        }

        public List<bool> CheckedFieldIsAmount
        {
            get { return _checkedFieldIsAmount; }
            set { _checkedFieldIsAmount = value; }
        }

        /// <summary>
        /// Das geprüfte Kopffeld (ein Dokumentfeld des Workflows).
        /// </summary>
        public object DocumentField { get; set; }

        public List<LineItemDataRow> FoundRows
        {
            get { return _foundRows; }
            set { _foundRows = value; }
        }

        /// <summary>
        /// Die Id der Tabelle, die die Bedingung gewählt hat; 0 wenn keine.
        /// </summary>
        public int TableId { get; set; }
    }
}

using valreza.AF.Common;
using valreza.AF.Common.PageOcr;
using valreza.CaptureThis.Common.Recognition;
using System.Collections.Generic;
using System.Linq;

namespace valreza.Recognition.ImproveAndNormalize
{
    /// <summary>
    /// Klasse in der die Ergebnisse eines einzelnen FuzzyMatches vorgehalten werden
    /// </summary>
    public struct FuzzyMatchResult
    {
        #region Private Felder

        private int treshold;
        private string name;
        private string dataValue;
        private List<string> value;
        private string loadValueFrom;
        private string extractFromField;

        #endregion

        /// <summary>
        /// Der Treshold der zur Einordnung dieses FuzzyMatchResult in die Ergebnisliste verwendet wurde
        /// </summary>
        public int Treshold
        {
            get { return treshold; }
            set { treshold = value; }
        }

        /// <summary>
        /// der Name (Name des definierenden Feldes) nach dem die Gruppierung erfolgt
        /// </summary>
        public string Name
        {
            get { return name; }
            set { name = value; }
        }

        /// <summary>
        /// Der Wert des Feldes, welches dieses FuzzyMatchResult definiert
        /// </summary>
        public string DataValue
        {
            get { return dataValue; }
            set { dataValue = value; }
        }

        /// <summary>
        /// Die Matchs
        /// </summary>
        public List<string> Value
        {
            // This is a struct, so a copy shares the same list instance; adding to Value on a copy
            // changes the list seen by the original.
            get { return value; }
            set { this.value = value; }
        }

        /// <summary>
        /// Der Name des Fields von dem aus die PageConfig befragt wird
        /// </summary>
        public string LoadValueFrom
        {
            get { return loadValueFrom; }
            set { loadValueFrom = value; }
        }

        /// <summary>
        /// Der Name des Fields von dem aus der letze Block extrahiert werden soll
        /// </summary>
        public string ExtractFromField
        {
            get { return extractFromField; }
            set { extractFromField = value; }
        }
        /// <summary>
        /// die Klasse in leer zurückgeben
        /// </summary>
        public static FuzzyMatchResult Empty
        {
            // A struct default, so every reference field is null and Treshold is 0; callers must
            // check Value for null before use.
            get { return new FuzzyMatchResult();}
        }

        public string OldFieldName { get; set; }

        public OcrItem OcrItem { get; set; }

        public override string ToString()
        {
            // A null Value list prints as an empty join instead of throwing, so ToString is usable
            // on Empty.
            return $"Name: {name}, Treshold: {treshold}, Value: {string.Join(";", value ?? new List<string>())}";
        }
    }
}

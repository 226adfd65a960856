/*
 * Checks whether the OCR text, optionally upper-cased, exists in a configured column of the data
 * connection chosen by ConnectionIdentifier. When UseLookex is set, it also checks whether the
 * text's ToLookEx form exists in the LookEx column. The connection is resolved once on first use
 * and then kept. A hit returns a single-layered regex result with confidence 100 and no
 * replacement value; anything else returns null.
 */
using System;
using valreza.Core.DataConnection;
using valreza.AF.Common.Fuzzy;
using valreza.AF.Common.Attributes;
using valreza.AF.Common.PageOcr;
using valreza.AF.Common;
using valreza.AF.Common.Extensions;
using valreza.CaptureThis.Common.Extensions;
using valreza.Recognition.ConfigurationForms;
using valreza.Recognition.FieldValidator;

namespace valreza.Recognition.Recognition.FieldValidator
{
    [Serializable()]
    public class ValidationDatabase : FieldValidationBase
    {
        private Guid connectionIdentifier = Guid.Empty;
        private string columnName;
        /// <summary>
        /// False by default, so only the direct column lookup runs.
        /// </summary>
        private bool useLookex;
        private bool initializedDatacCon = false;
        /// <summary>
        /// False by default, so the text is matched as read.
        /// </summary>
        private bool checkUpperCase;
        private IScriptDataConnection dataCon;
        FuzzySearch fuzzy = new FuzzySearch();

        public override string ToString()
        {
            return "Database";
        }

        /// <summary>
        /// Specifies the field value can be found in which column:
        /// </summary>
        [SerializeToScript()]
        [ShowConfiguration(typeof(StringConfiguration), "", "", "The column name", 0)]
        public string ColumnName
        {
            get { return columnName; }
            set { columnName = value; }
        }

        /// <summary>
        /// Specifies the Guid of Dataconnection which can be found in the configuration (aka manager)
        /// </summary>
        [SerializeToScript()]
        [ShowConfiguration(typeof(SelectDataConConfiguration), "", "", "Specify the data connection:", 1)]
        public Guid ConnectionIdentifier
        {
            get{ return connectionIdentifier; }
            set { connectionIdentifier = value; }
        }

        /// <summary>
        /// Provides internal processing with the possibility to use the lookex string
        /// </summary>
        [SerializeToScript()]
        [ShowConfiguration(typeof(BooleanConfiguration), "", "", "Use the Lookex string?", 2)]
        public bool UseLookex
        {
            get
            {
                return useLookex;
            }
            set
            {
                useLookex = value;
            }
        }

        /// <summary>
        /// Converts the field items to uppercase-letters
        /// </summary>
        [SerializeToScript()]
        [ShowConfiguration(typeof(BooleanConfiguration), "", "", "Check upper case?", 3)]
        public bool CheckUpperCase
        {
            get
            {
                return checkUpperCase;
            }
            set
            {
                checkUpperCase = value;
            }
        }

        /// <summary>
        /// A null connection is kept too, so later calls return null without trying to resolve it
        /// again.
        /// </summary>
        private void InitializeDataCon()
        {
            if (!initializedDatacCon)
            {
                dataCon = GetDataConnection(connectionIdentifier);
                initializedDatacCon = true;
            }
        }

        public override valreza.CaptureThis.Common.Recognition.RecognitionResult Validate(OcrItem Item, string Fieldname, bool RemoveStartingChar)
        {
            string ocrText = Item.Text;
            // Upper-casing affects both lookups, because ToLookEx is applied to the already
            // converted text.
            if (checkUpperCase)
            {
                ocrText = ocrText.ToUpper();
            }

            // Returns null when there are no data connections, or when the configured one could
            // not be resolved.
            if (DataConnections == null)
                return null;

            InitializeDataCon();

            if (dataCon == null)
            {
                return null;
            }

            // The direct column is checked first. The LookEx lookup runs only if that misses and
            // UseLookex is true.
            if (dataCon.ValueExist(ocrText, columnName, ""))
            {
                return Item.ToRecognitionResult(Fieldname, 100, valreza.CaptureThis.Common.Recognition.RecognitionType.ReferenceFieldRegexSingleLayered);
            }

            if (useLookex)
            {
                if (dataCon.ValueExist(ocrText.ToLookEx(), "LookEx", ""))
                {
                    return Item.ToRecognitionResult(Fieldname, 100, valreza.CaptureThis.Common.Recognition.RecognitionType.ReferenceFieldRegexSingleLayered);
                }
            }
            return null;
        }
    }
}

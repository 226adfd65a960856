/*
 * Serializable pair of a header field name and a LineItemFieldType. Both are exposed to the
 * configuration UI through ShowConfiguration attributes.
 */
using System;
using valreza.AF.Common;
using valreza.CaptureThis.Common.Recognition;


namespace valreza.Recognition.LineItems
{
    [Serializable]

    public class LineDefinition
    {
        /// <summary>
        /// Starts as an empty string, so HeaderField reads as empty rather than null until it is
        /// set.
        /// </summary>
        private string headerField = string.Empty;

        [ShowConfiguration(typeof(valreza.Recognition.ConfigurationForms.FieldnameConfiguration), "", "", "", 0)]
        public string HeaderField
        {
            get { return headerField; }
            set { headerField = value; }
        }
        [ShowConfiguration(typeof(valreza.Recognition.ConfigurationForms.EnumConfiguration), "", "", "", 0)]
        public LineItemFieldType Fieldtype
        {
            get;
            set;
        }
    }
}

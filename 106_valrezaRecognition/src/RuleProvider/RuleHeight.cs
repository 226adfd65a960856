using System;
using valreza.AF.Common;
using valreza.AF.Common.Attributes;
using valreza.AF.Common.PageOcr;
using valreza.CaptureThis.Common.Recognition;
using valreza.Recognition.Attributes;

namespace valreza.Recognition.RuleProvider
{
    /// <summary>
    /// Checks that a field reaches a minimum height
    /// </summary>
    [Serializable]
    public class RuleHeight : RuleBase
    {
        /// <summary>
        /// Return a string that represents the name of this rule. Should be a replacement for the class name
        /// </summary>
        /// <returns>Display name of the rule</returns>
        public override string ToString()
        {
            return "A field must reach a minimum height";
        }

        /// <summary>
        /// The fieldname which must satisfy the requirements
        /// </summary>
        [SerializeToScript()]
        [ShowConfiguration(typeof(valreza.Recognition.ConfigurationForms.FieldnameConfiguration), "", "", "Specify the fieldname:", 0)]
        [Configurable(ConfigurationType.Fieldname)]
        public string FieldName
        {
            get { return fieldName; }
            set { fieldName = value; }
        }
        private string fieldName;

        /// <summary>
        /// The minimum height of the field
        /// </summary>
        [SerializeToScript()]
        [ShowConfiguration(typeof(valreza.Recognition.ConfigurationForms.IntegerConfiguration), "", "", "Specify the minimum height (300 dpi)", 1)]
        public int MinHeight
        {
            get { return minHeight; }
            set { minHeight = value; }
        }
        private int minHeight = 0;

        #region RuleBase Members

        /// <summary>
        /// Execute the fieldsize check.
        /// </summary>
        /// <param name="results">Fieldnames as databasenames</param>
        /// <returns>True if the fieldheight is greater or equal</returns>
        public override bool Validate(RecognitionResult[] results)
        {
            RecognitionResult rec = GetRecognitionResult(results, fieldName);
            if( rec != null )
            {
                // MinHeight is given for 300 dpi and is scaled linearly to the page resolution,
                // e.g. 30 at 200 dpi gives 20.
                int height = minHeight;
                if (ocrResults.OcrPages[Page - 1].DpiX != 300)
                {
                    // Decimal keeps the ratio exact; the cast truncates, so 25 at 150 dpi gives
                    // 12.
                    height = (int)(minHeight * ((decimal)ocrResults.OcrPages[Page - 1].DpiX / 300m));
                }
                // Equality passes; with the default MinHeight of 0 any found field succeeds.
                if (rec.Region.Height >= height)
                    return ReturnSucceed();
            }

            // A field that cannot be found also fails the rule.
            return ReturnFailed();
        }
        #endregion
    }
}

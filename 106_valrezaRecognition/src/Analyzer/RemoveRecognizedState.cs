/*
 * Clears the Recognized flag on the current page's result for the configured field, so that result
 * counts as not recognized for later processing.
 */
using valreza.AF.Common.Attributes;
using valreza.Recognition.ConfigurationForms;
using System;

namespace valreza.Recognition.Analyzer
{
    [Serializable]
    public class RemoveRecognizedState : AnalyzerBase
    {
        private string fieldName;

        [SerializeToScript]
        [valreza.AF.Common.ShowConfiguration(typeof(FieldnameConfiguration), OkMethodName = "", RequiredKeys = "", Question = "The fieldname:")]
        [Attributes.Configurable(Attributes.ConfigurationType.Fieldname)]
        public string FieldName
        {
            get
            {
                return fieldName;
            }
            set
            {
                fieldName = value;
            }
        }

        public override string ToString()
        {
            return "Clear recognized state";
        }

        /// <summary>
        /// A missing result for the field is skipped; either way the base analyzer's Analyze result
        /// is returned.
        /// </summary>
        public override bool Analyze()
        {
            var analyzeResult = _results.GetResult(fieldName, Page);
            if (analyzeResult != null)
            {
                analyzeResult.Recognized = false;
            }
            return base.Analyze();
        }
    }
}

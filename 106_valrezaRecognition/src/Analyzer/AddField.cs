/*
 * Adds one recognition result whose field name and text both come from script-serialized settings
 * that configuration forms let a user choose.
 */
namespace valreza.Recognition.Analyzer
{
    using valreza.AF.Common;
    using System;
    using valreza.AF.Common.Attributes;
    using valreza.CaptureThis.Common.Recognition;
    using valreza.Recognition.ConfigurationForms;

    [Serializable]
    public class AddField : AnalyzerBase
    {
        private string fieldName;
        private string contents;

        public override string ToString()
        {
            return "Create field and fill with value";
        }

        [AF.Common.Attributes.SerializeToScript, ShowConfiguration(typeof(FieldnameConfiguration), "", "", "Please select the field name:", 0)]
        public string FieldName
        {
            get { return fieldName; }
            set { fieldName = value; }
        }


        [AF.Common.Attributes.SerializeToScript, ShowConfiguration(typeof(StringConfiguration), "", "", "The field value:", 0)]
        public string Contents
        {
            get { return contents; }
            set { contents = value; }
        }

        public override bool Analyze()
        {
            // Builds the result for the current Page with validity state and matching validity
            // both Unknown and source Analyzer, and marks it as recognized automatically. It adds
            // the result to _results and then returns whatever base.Analyze returns.
            RecognitionResult result = new RecognitionResult();

            result.Page = Page;
            result.ItemName = fieldName;
            result.Text = contents;
            result.Validity = new ValidityContainer(ValidityState.Unknown, ValiditySource.Analyzer, MatchingValidity.Unknown);
            result.RecognitionSource = RecognitionSource.Automatically;

            _results.AddResult(result, false);

            return base.Analyze();
        }
    }
}

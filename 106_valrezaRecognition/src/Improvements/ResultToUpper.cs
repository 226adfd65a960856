/*
 * Uppercases the recognized text of one configured field, either for the single result looked up
 * by name or for every matching result in the supplied lists.
 */
using System;
using System.Collections.Generic;
using valreza.AF.Common;
using valreza.CaptureThis.Common.Recognition;
using valreza.Recognition.ConfigurationForms;
using valreza.AF.Common.Attributes;
using valreza.Recognition.Attributes;

namespace valreza.Recognition.Improvements
{
    [Serializable()]
    public class ResultToUpper : ImprovementBase
    {

        string fieldName;

        public override string ToString()
        {
            return "Result to upper";
        }

        [ShowConfiguration(typeof(FieldnameConfiguration), Category="", Description="", HelpText="The fieldname:", Order=0)]
        [SerializeToScript]
        [Configurable(ConfigurationType.Fieldname)]
        public string FieldName
        {
            get { return fieldName; }
            set { fieldName = value; }
        }

        public override ImprovementResult Improve()
        {
            //if there is not field then quit
            if (string.IsNullOrEmpty(fieldName))
                return null;
            //get the result with the same fieldname
            RecognitionResult result = GetRecognitionResult(fieldName);
            //if result is null then also quit
            if (result == null)
                return null;
            // The parameterless ToUpper uses the current culture, so the output can differ between
            // machines. For example, the Turkish culture maps 'i' to a dotted 'İ'.
            result.Text = result.Text.ToUpper();
            return new ImprovementResult(true);
        }

        public override ImprovementResult Improve(List<valreza.CaptureThis.Common.Recognition.RecognitionResult[]> result)
        {
            if (string.IsNullOrEmpty(fieldName))
                return null;
            if (result == null)
                return null;
            foreach (RecognitionResult[] results in result)
            {
                if (results != null)
                {
                    foreach (RecognitionResult res in results)
                    {
                        // The name match is exact and case-sensitive. Null arrays and null entries
                        // are skipped, and every match is raised, not just the first.
                        if (res != null && res.ItemName == fieldName)
                        {
                            res.Text = res.Text.ToUpper();
                        }
                    }
                }
            }
            // Gives a new ImprovementResult from the base whether or not any result matched.
            return base.Improve(result);
        }
    }
}

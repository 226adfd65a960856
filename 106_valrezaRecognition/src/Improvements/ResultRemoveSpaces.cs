/*
 * Deletes space characters from the recognized text of one configured field. It works either on
 * the single result found by name or on every matching result in the supplied lists.
 */
using System;
using System.Collections.Generic;
using valreza.AF.Common;
using valreza.CaptureThis.Common.Recognition;
using valreza.AF.Common.Attributes;
using valreza.Recognition.Attributes;

namespace valreza.Recognition.Improvements
{
    [Serializable()]
    public class ResultRemoveSpaces : ImprovementBase
    {

        string fieldName;

        public override string ToString()
        {
            return "Remove spaces";
        }

        /// <summary>
        /// Gets or sets the field name
        /// </summary>
        [ShowConfiguration(typeof(ConfigurationForms.FieldnameConfiguration), Category = "", Description = "", HelpText = "The fieldname:", Order = 0)]
        [SerializeToScript]
        [Configurable(ConfigurationType.Fieldname)]
        public string FieldName
        {
            get { return fieldName; }
            set { fieldName = value; }
        }

        /// <summary>
        /// Improvement for removing spaces.
        /// </summary>
        /// <returns></returns>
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
            // Only the ordinary space character is removed, while tabs and other whitespace stay.
            // For example, 'AB 12 3' becomes 'AB123'.
            result.Text = result.Text.Replace(" ", "");
            // Null is returned only when the field name is empty or no result exists; otherwise
            // the result reports success.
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
                        // The ItemName must match exactly, including case, and null entries are
                        // skipped. Every result with that name in every array is changed, not only
                        // the first.
                        if (res != null && res.ItemName == fieldName)
                        {
                            res.Text = res.Text.Replace(" ", "");
                        }
                    }
                }
            }
            // The base list result is a new ImprovementResult, returned after any number of
            // changes, including none.
            return base.Improve(result);
        }
    }
}

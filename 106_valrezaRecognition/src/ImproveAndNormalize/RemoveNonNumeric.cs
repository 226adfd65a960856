/*
 * Deletes each non-digit character from a configured field's text with the \D pattern. If the
 * field configuration marks the field as MultiField, every page multi-result with that name is
 * stripped; otherwise only the single result from GetRecognitionResult is changed. Improve reports
 * success when a field name is set, except when a single-value field has no result. The list
 * overload changes the first matching result per array and returns null.
 */
namespace valreza.Recognition.ImproveAndNormalize
{
    using valreza.Recognition;
    using valreza.CaptureThis.Common.Recognition;
    using System.Collections.Generic;
    using System.Text.RegularExpressions;
    using valreza.AF.Common;
    using valreza.AF.Common.Attributes;
    using System;
    using valreza.Recognition.Attributes;
    using valreza.Recognition.ConfigurationForms;
    using valreza.Recognition.Improvements;
    using System.Linq;

    [Serializable]
    public class RemoveNonNumeric : ImprovementBase
    {
        private string fieldName;

        public override string ToString()
        {
            return "Remove all non numeric characters";
        }

        [ShowConfiguration(typeof(FieldnameConfiguration), Header = "", InfoText = "The fieldname:", Order = 00)]
        [SerializeToScript(), Configurable(ConfigurationType.Fieldname)]
        public string FieldName
        {
            get { return this.fieldName; }
            set { this.fieldName = value; }
        }

        public override ImprovementResult Improve()
        {
            if (string.IsNullOrEmpty(this.fieldName))
                return null;

            var fieldConfig = this.GetFieldConfiguration(this.fieldName);

            // A field without a configuration is treated as single-valued.
            if(fieldConfig != null && fieldConfig.MultiField)
            {
                var v = _results.GetMultiResults(this.fieldName, Page);

                if (v != null)
                {
                    foreach (var item in v)
                    {
                        // For example, "DE 12-34" becomes "1234"; in .NET, \d matches any Unicode
                        // decimal digit, so digits from other scripts are kept as well.
                        item.Text = Regex.Replace(item.Text, "\\D", "");
                    }
                }

            }
            else
            {
                var v = this.GetRecognitionResult(this.fieldName);

                if (v == null)
                    return null;
                v.Text = Regex.Replace(v.Text, "\\D", "");
            }


            // Success is also reported when the multi-field branch found no results to change.
            return new ImprovementResult(true);
        }

        public override ImprovementResult Improve(List<RecognitionResult[]> result)
        {
            if (result == null || string.IsNullOrEmpty(this.fieldName))
                return null;

            foreach (var v in result)
            {
                if (v.Where(c => c.ItemName == this.fieldName).Any())
                {
                    // As in the other list overloads, only the first result with the field name in
                    // each array is stripped.
                    var r = v.Where(c => c.ItemName == this.fieldName).First();
                    r.Text = Regex.Replace(r.Text, "\\D", "");
                }
            }

            return null;
        }
    }
}

/*
 * Post-validation rule that checks whether the FieldName result from the given list appears again
 * elsewhere. It passes only when the same text is found on another page and in another region of
 * the full page results.
 */
using valreza.AF.Common;
using valreza.AF.Common.Attributes;
using valreza.CaptureThis.Common.Recognition;
using valreza.Recognition.Attributes;
using valreza.Recognition.ConfigurationForms;
using valreza.Recognition.PostValidation;
using System;
using System.Collections.Generic;
using System.Linq;

namespace valreza.Recognition.Recognition.PostValidation
{
    public class SameValuesOnDifferentPages : PostValidationRuleBase
    {
        private string fieldName;

        public override string ToString()
        {
            if (!String.IsNullOrEmpty(fieldName))
            {
                return "Same Value on different pages: " + fieldName;
            }
            return "Same Value on different pages: Configure Fieldname";
        }

        [SerializeToScript()]
        [ShowConfiguration(typeof(FieldnameConfiguration), "", "", "The Fieldname:")]
        [Configurable(ConfigurationType.Fieldname)]
        public string FieldName
        {
            get { return fieldName; }
            set { fieldName = value; }
        }

        public override bool Validate(List<RecognitionResult> fieldResults)
        {
            // A null field name, or a field missing from fieldResults, fails the rule. Only the
            // first matching entry in the list serves as the reference.
            if (fieldName != null)
            {
                var res = fieldResults.FirstOrDefault(c => c.ItemName == fieldName);
                if (res != null)
                {
                    // Results of all pages are flattened, skipping null page dictionaries. A
                    // candidate must share the name and the exact text but differ in both page and
                    // region, so a repeat on the same page never counts.
                    List<RecognitionResult> list = new List<RecognitionResult>(
                                Results.PageResults
                                .Where(c => c.Value != null)
                                .SelectMany(x => x.Value.Values)
                                .Where(c => c.ItemName == fieldName && c.Region != res.Region && c.Page != res.Page && c.Text == res.Text)
                                );
                    if (list.Any())
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Copies the field name into a new rule instance.
        /// </summary>
        public override object Clone()
        {
            var res = new SameValuesOnDifferentPages();
            res.fieldName = fieldName;
            return res;
        }
    }
}

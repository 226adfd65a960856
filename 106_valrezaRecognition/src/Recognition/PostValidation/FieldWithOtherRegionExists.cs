/*
 * Post-validation rule that passes when FieldName2 has a result on the same page as FieldName's
 * result but in a different region. When CheckTextEqual is on, the two texts must also be
 * identical.
 */
using valreza.AF.Common;
using valreza.AF.Common.Attributes;
using valreza.CaptureThis.Common.Recognition;
using valreza.Recognition.Attributes;
using valreza.Recognition.ConfigurationForms;
using valreza.Recognition.PostValidation;
using System;
using System.Collections.Generic;

namespace valreza.Recognition.Recognition.PostValidation
{
    public class FieldWithOtherRegionExists : PostValidationRuleBase
    {
        private string fieldName;
        private string fieldName2;
        /// <summary>
        /// Defaults to true, so equal text is required unless it is configured off.
        /// </summary>
        private bool checkTextEqual = true;

        public override string ToString()
        {
            if (!String.IsNullOrEmpty(fieldName))
            {
                return "Other field exists: " + fieldName;
            }
            return "Other field exists: Configure Fieldname";
        }

        [SerializeToScript()]
        [ShowConfiguration(typeof(FieldnameConfiguration), "", "", "The Fieldname:")]
        [Configurable(ConfigurationType.Fieldname)]
        public string FieldName
        {
            get { return fieldName; }
            set { fieldName = value; }
        }

        [SerializeToScript()]
        [ShowConfiguration(typeof(FieldnameConfiguration), "", "", "The Fieldname2:")]
        [Configurable(ConfigurationType.Fieldname)]
        public string FieldName2
        {
            get { return fieldName2; }
            set { fieldName2 = value; }
        }

        [ShowConfiguration(typeof(BooleanConfiguration), "", "", "Check text equal?", 3)]
        [SerializeToScript()]
        public bool CheckTextEqual
        {
            get { return checkTextEqual; }
            set { checkTextEqual = value; }
        }

        public override bool Validate(List<RecognitionResult> fieldResults)
        {
            // FieldName is looked up without a page, and its page then decides which FieldName2
            // result is compared.
            var res = Results.GetResult(fieldName);
            if (res == null)
                return false;

            var res2 = Results.GetResult(fieldName2, res.Page);
            if (res2 == null || res == null)
                return false;

            // Two results in the same region fail the rule.
            if (res2.Region == res.Region)
                return false;

            // The string comparison is ordinal and case-sensitive, so any difference in case or
            // spacing fails.
            if (checkTextEqual)
                if (res2.Text != res.Text)
                    return false;

            return true;
        }

        /// <summary>
        /// All three settings, including CheckTextEqual, are carried into the copy.
        /// </summary>
        public override object Clone()
        {
            var res = new FieldWithOtherRegionExists();
            res.FieldName = FieldName;
            res.FieldName2 = FieldName2;
            res.checkTextEqual = checkTextEqual;
            return res;
        }
    }
}

/*
 * Post-validation rule that passes only when the date in FieldName is not later than the date in
 * FieldName2. FieldName2 is looked up first, and FieldName is read from the same page. Both texts
 * are parsed with the German culture (LCID 1031), so day.month.year order applies.
 */
using valreza.AF.Common;
using valreza.AF.Common.Attributes;
using valreza.CaptureThis.Common.Recognition;
using valreza.Recognition.Attributes;
using valreza.Recognition.ConfigurationForms;
using valreza.Recognition.PostValidation;
using System;
using System.Collections.Generic;
using System.Globalization;

namespace valreza.Recognition.Recognition.PostValidation
{
    public class CheckTwoDateFields : PostValidationRuleBase
    {
        private string fieldName;
        private string fieldName2;

        public override string ToString()
        {
            if (!String.IsNullOrEmpty(fieldName))
            {
                return "Check Date fields: " + fieldName;
            }
            return "Check Date fields: Configure Fieldname";
        }

        [SerializeToScript()]
        [ShowConfiguration(typeof(FieldnameConfiguration), "", "", "Lower date field:")]
        [Configurable(ConfigurationType.Fieldname)]
        public string FieldName
        {
            get { return fieldName; }
            set { fieldName = value; }
        }

        [SerializeToScript()]
        [ShowConfiguration(typeof(FieldnameConfiguration), "", "", "Higher date field:")]
        [Configurable(ConfigurationType.Fieldname)]
        public string FieldName2
        {
            get { return fieldName2; }
            set { fieldName2 = value; }
        }

        public override bool Validate(List<RecognitionResult> fieldResults)
        {

            // A missing result or empty text on either side makes the rule fail.
            var r2 = Results.GetResult(fieldName2);
            if (r2 == null)
                return false;

            var r1 = Results.GetResult(fieldName, r2.Page);
            if (r2 == null || r1 == null)
                return false;

            string text2 = r1.Text;
            string text = r2.Text;
            

            if (String.IsNullOrEmpty(text2) || String.IsNullOrEmpty(text))
                return false;

            // A 00 day would not parse, so "00." is turned into "01." first. Replace affects every
            // "00." in the text, not only the leading one.
            if (text2.StartsWith("00."))
            {
                text2 = text2.Replace("00.", "01.");
            }
            DateTime dt2;
            // Text that cannot be parsed fails the rule instead of being skipped.
            if (!DateTime.TryParse(text2, new CultureInfo(1031), DateTimeStyles.None, out dt2))
            {
                return false;
            }

            if (text.StartsWith("00."))
            {
                    text = text.Replace("00.", "01.");
            }
            DateTime dt1;
            if (!DateTime.TryParse(text, new CultureInfo(1031), DateTimeStyles.None, out dt1))
            {
                return false;
            }

            // dt2 holds FieldName's date and dt1 holds FieldName2's date. So the rule fails only
            // when FieldName's date is later, and equal dates pass.
            if (dt2 > dt1)
                return false;

            return true;
        }


        /// <summary>
        /// Copies both configured field names into a new rule instance.
        /// </summary>
        public override object Clone()
        {
            var res = new CheckTwoDateFields();
            res.FieldName = FieldName;
            res.FieldName2 = FieldName2;
            return res;
        }
    }
}

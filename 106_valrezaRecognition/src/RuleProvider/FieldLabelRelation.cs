/*
 * Checks that a third field lies entirely above or entirely below both a label and its recognition
 * field. Validate reads the Top of the recognition, label and check results in that order and
 * fails on the first one that is missing. It succeeds when the check field is strictly below both
 * or strictly above both, and fails otherwise. The class has no access modifier, so it is internal
 * to its assembly.
 */
using System;
using System.Drawing;
using valreza.AF.Common.Attributes;
using valreza.Recognition.Configuration;
using valreza.AF.Common;
using valreza.Recognition.ConfigurationForms;
using valreza.Recognition.Attributes;
using valreza.CaptureThis.Common.Recognition;

namespace valreza.Recognition.RuleProvider
{
    [Serializable()]
    class FieldLabelRelation : RuleBase
    {
        private string labelField;
        private string recognitionField;
        private string checkField;

        public override string ToString()
        {
            return "Check label field relation to another field";
        }

        [SerializeToScript(null, false)]
        [Configurable(ConfigurationType.Fieldname)]
        [ShowConfiguration(typeof(FieldnameConfiguration), "", "", "Select the label field:", 0)]
        public string LabelField
        {
            get
            {
                return labelField;
            }
            set
            {
                labelField = value;
            }
        }

    
        [SerializeToScript(null, false)]
        [Configurable(ConfigurationType.Fieldname)]
        [ShowConfiguration(typeof(FieldnameConfiguration), "", "", "Select the recognition field:", 0)]
        public string RecognitionField
        {
            get
            {
                return recognitionField;
            }
            set
            {
                recognitionField = value;
            }
        }

        [SerializeToScript(null, false)]
        [Configurable(ConfigurationType.Fieldname)]
        [ShowConfiguration(typeof(FieldnameConfiguration), "", "", "Select the check field:", 0)]
        public string CheckField
        {
            get
            {
                return checkField;
            }
            set
            {
                checkField = value;
            }
        }

        public override bool Validate(RecognitionResult[] results)
        {

            // get recognition field
            RecognitionResult rrecognition = GetRecognitionResult(results, recognitionField);
            // Each missing result fails the rule with its own detail message in test mode, so no
            // later field is looked up after an earlier one is missing.
            if (rrecognition == null)
            {
                if(Testmode)
                {
                    AddDetail(recognitionField + " field is empty");
                }
                return this.ReturnFailed();
            }
            // Only the Top of each result is kept, which lets one variable be reused for all three
            // lookups.
            int recognitionTop = rrecognition.Region.Top;

            rrecognition = GetRecognitionResult(results, labelField);
            if (rrecognition == null)
            {
                if (Testmode)
                {
                    AddDetail(labelField + " field is empty");
                }
                return this.ReturnFailed();
            }
            int labelTop = rrecognition.Region.Top;

            rrecognition = GetRecognitionResult(results, checkField);
            if (rrecognition == null)
            {
                if (Testmode)
                {
                    AddDetail(checkField + " field is empty");
                }
                return this.ReturnFailed();
            }
            int checkTop = rrecognition.Region.Top;
            // A larger Top means lower on the page. With recognition Top 100 and label Top 105, a
            // check Top of 300 succeeds through this branch and 50 through the next one.
            if(checkTop > recognitionTop && checkTop > labelTop)
            {
                if (Testmode) AddDetail("label and field above the check field. return succeed");
                return ReturnSucceed();
            }
            else if (checkTop < recognitionTop && checkTop < labelTop)
            {
                if (Testmode) AddDetail("label and field below the check field. return succeed");
                return ReturnSucceed();
            }
            // Reached when the check field lies between the two tops or equals either of them;
            // with the tops above, a check Top of 102 or 100 ends here.
            if (Testmode) AddDetail("field order wrong. return failed");
            return ReturnFailed();
        }
    }
}

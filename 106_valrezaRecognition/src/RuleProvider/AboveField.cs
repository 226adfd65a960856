/*
 * Checks that one configured field sits above another in the recognised layout. Field names the
 * result that must be on top, and Fields names the results it is compared against. Validate looks
 * up both in the results passed in and fails when either lookup gives nothing. Otherwise it
 * compares the tops of their regions, adding detail text only in test mode.
 */
using System;
using System.Drawing;
using valreza.AF.Common.Attributes;
using System.Windows.Forms;
using valreza.Recognition.Configuration;
using valreza.CaptureThis.Common.Recognition;
using valreza.Recognition.ConfigurationForms;
using valreza.AF.Common;
using valreza.Recognition.Attributes;

namespace valreza.Recognition.RuleProvider
{
    [Serializable()]
    public class AboveField : RuleBase
    {
        private string[] fields;
        private string field;

        public override string ToString()
        {
            return "Check whether a field is above another field";
        }

        [SerializeToScript(null, false)]
        [Configurable(ConfigurationType.Fieldname)]
        public string[] Fields
        {
            get
            {
                return fields;
            }
            set
            {
                fields = value;
            }
        }

        [SerializeToScript(null, false)]
        [ShowConfiguration(typeof(FieldnameConfiguration), "", "Fields", "Please select the field that must be on top:", 0)]
        [Configurable(ConfigurationType.Fieldname)]
        public string Field
        {
            get
            {
                return field;
            }
            set
            {
                field = value;
            }
        }

        public override bool Validate(RecognitionResult[] results)
        {
            RecognitionResult compare = null;
            // A missing Field result fails the rule at once, before Fields is consulted.
            RecognitionResult recResultToCheck = GetRecognitionResult(results, field);
            if (recResultToCheck == null)
            {
                if (base.Testmode)
                {
                    base.AddDetail("The field '" + field + "' is empty");
                }
                return this.ReturnFailed();
            }
            // A null Fields array leaves compare null, which falls through to the failure at the
            // end.
            if (fields != null)
            {
                compare = GetRecognitionResult(results, fields);
            }
            if (compare != null)
            {
                if (base.Testmode)
                {
                    base.AddDetail("Checking if the field is above the result", compare);
                }
                // Top grows downward here, so a larger Top on the compared result means Field is
                // higher. For example, Field Top 120 against compare Top 300 succeeds, while equal
                // tops fail.
                if (compare.Region.Top > recResultToCheck.Region.Top)
                {
                    if (base.Testmode)
                    {
                        base.AddDetail("Rule succeed", compare);
                    }
                    return this.ReturnSucceed();
                }
            }
            // Reached when Fields is null, when no compared result exists, or when the compared
            // result is not below Field.
            if (base.Testmode)
            {
                base.AddDetail("Rule failed. The word is not above one of the specified fields");
            }
            return this.ReturnFailed();
        }
    }
}

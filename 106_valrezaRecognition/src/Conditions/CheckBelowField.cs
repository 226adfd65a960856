/*
 * Tests whether one recognized field sits lower on the page than another by comparing the top
 * edges of their regions. Both fields are looked up by name in the shared results for the current
 * Page.
 */
using valreza.AF.Common;
using valreza.AF.Common.Attributes;
using valreza.CaptureThis.Common.Recognition;
using valreza.Recognition.Attributes;
using valreza.Recognition.ConfigurationForms;
using System;

namespace valreza.Recognition.Conditions
{
    /// <summary>
    /// Condition which returns true if fieldValue1 lies below fieldValue2
    /// </summary>
    [Serializable]
    public class CheckBelowField : ConditionBase
    {
        private string fieldBelow;
        private string fieldAbove;

        /// <summary>
        /// The fieldname of the field
        /// </summary>
        [SerializeToScript]
        [ShowConfiguration(typeof(FieldnameConfiguration), "", "", "Field below:", 0)]
        [Configurable(ConfigurationType.Fieldname)]
        public string FieldBelow
        {
            get
            {
                return fieldBelow;
            }
            set
            {
                fieldBelow = value;
            }
        }

        /// <summary>
        /// The fieldname of the field
        /// </summary>
        [SerializeToScript]
        [ShowConfiguration(typeof(FieldnameConfiguration), "", "", "Field Above:", 0)]
        [Configurable(ConfigurationType.Fieldname)]
        public string FieldAbove
        {
            get
            {
                return fieldAbove;
            }
            set
            {
                fieldAbove = value;
            }
        }

        /// <summary>
        /// Check whether the condition is true or false
        /// </summary>
        public override bool CheckCondition()
        {
            // A field missing from the results for this page makes the condition false.
            RecognitionResult tmpAbove = _results.GetResult(fieldAbove, Page);
            RecognitionResult tmpBelow = _results.GetResult(fieldBelow, Page);
            if (tmpAbove != null && tmpBelow != null)
            {
                // The comparison is strict: with the above field's Top at 100 and the below
                // field's Top at 250 this returns true, while equal tops return false. Only Top is
                // compared, so heights and overlap play no part.
                if (tmpBelow.Region.Top > tmpAbove.Region.Top)
                {
                    return true;
                }
            }
            return false;
        }
    }
}

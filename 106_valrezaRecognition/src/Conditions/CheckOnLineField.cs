using valreza.AF.Common;
using valreza.AF.Common.Attributes;
using valreza.AF.Common.Extensions;
using valreza.CaptureThis.Common.Recognition;
using valreza.Recognition.Attributes;
using valreza.Recognition.ConfigurationForms;
using System;

namespace valreza.Recognition.Conditions
{
    /// <summary>
    /// Condition which returns true if two fields lie on the same line
    /// </summary>
    [Serializable]
    public class CheckOnLineField : ConditionBase
    {
        private string field1;
        private string field2;

        /// <summary>
        /// The fieldname of the field 1
        /// </summary>
        [SerializeToScript]
        [ShowConfiguration(typeof(FieldnameConfiguration), "", "", "Field 1:", 0)]
        [Configurable(ConfigurationType.Fieldname)]
        public string Field1
        {
            get
            {
                return field1;
            }
            set
            {
                field1 = value;
            }
        }

        /// <summary>
        /// The fieldname of the field 2
        /// </summary>
        [SerializeToScript]
        [ShowConfiguration(typeof(FieldnameConfiguration), "", "", "Field 2:", 0)]
        [Configurable(ConfigurationType.Fieldname)]
        public string Field2
        {
            get
            {
                return field2;
            }
            set
            {
                field2 = value;
            }
        }

        /// <summary>
        /// Check whether the condition is true or false
        /// </summary>
        public override bool CheckCondition()
        {
            // Both results must exist on the current page, otherwise the condition is false.
            RecognitionResult tmp2 = _results.GetResult(field2, Page);
            RecognitionResult tmp1 = _results.GetResult(field1, Page);
            if (tmp2 != null && tmp1 != null)
            {

                // Bottoms count as on one line when within half of field 2's height; e.g. height
                // 24 allows a difference of 12, and integer division drops any half.
                if (tmp1.Region.Bottom.IsSimilar(tmp2.Region.Bottom, tmp2.Region.Height / 2))
                {
                    return true;
                }
            }
            return false;
        }
    }
}

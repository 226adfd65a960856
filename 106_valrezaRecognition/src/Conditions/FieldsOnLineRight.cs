using valreza.AF.Common;
using valreza.AF.Common.Attributes;
using valreza.AF.Common.Extensions;
using valreza.CaptureThis.Common.Recognition;
using valreza.Recognition.Attributes;
using valreza.Recognition.ConfigurationForms;
using System;
using System.Linq;

namespace valreza.Recognition.Conditions
{
    /// <summary>
    /// Check whether fields are positioned on line (right)
    /// </summary>
    [Serializable]
    class FieldsOnLineRight : ConditionBase
    {
        public override string ToString()
        {
            return "Check whether fields are on line (right)";
        }

        /// <summary>
        /// Check whether the condition is true or false
        /// </summary>
        public override bool CheckCondition()
        {
            // Both field names must be set; otherwise the condition is false.
            if (!String.IsNullOrEmpty(field1) && !String.IsNullOrEmpty(field2))
            {
                RecognitionResult tmp1 = Results.GetResult(field1, Page);
                RecognitionResult tmp2 = Results.GetResult(field2, Page);
                if (tmp1 != null && tmp2 != null)
                {
                    // Tolerance is in units of the taller region's height; e.g. heights 10 and 15
                    // with Tolerance 3 give 45.
                    var maxHeight = Math.Max(tmp1.Region.Height, tmp2.Region.Height);

                    // Compares the right edges of the two regions and passes when they are similar.
                    if ((tmp1.Region.Left + tmp1.Region.Width).IsSimilar(tmp2.Region.Left + tmp2.Region.Width, maxHeight * tolerance))
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        private string field1;
        private string field2;
        private int tolerance;

        /// <summary>
        /// Fieldname of the first field
        /// </summary>
        [SerializeToScript]
        [Configurable(ConfigurationType.Fieldname)]
        [ShowConfiguration(typeof(FieldnameConfiguration), "", "", "Field 1:", 0)]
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
        /// Fieldname of the second field
        /// </summary>
        [SerializeToScript]
        [Configurable(ConfigurationType.Fieldname)]
        [ShowConfiguration(typeof(FieldnameConfiguration), "", "", "Field 2:", 1)]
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
        /// Tolerance for the operation
        /// </summary>
        [SerializeToScript]
        [ShowConfiguration(typeof(IntegerConfiguration), "", "", "The tolerance:", 3)]
        public int Tolerance
        {
            get
            {
                return tolerance;
            }
            set
            {
                tolerance = value;
            }
        }
    }
}

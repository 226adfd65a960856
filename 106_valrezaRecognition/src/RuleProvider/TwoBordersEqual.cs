/*
 * Validation rule that passes when the regions of two configured fields line up along at least one
 * of the edges selected in Border. Validate fetches both results, either singly or, for multi
 * fields, with the second looked up by the first's array index. It then tests the selected edges
 * in the fixed order left, bottom, center, right, top. It succeeds on the first edge whose two
 * coordinates differ by less than a tolerance derived from the first field's height. Unset field
 * names, or a missing result other than the first multi-field lookup, return true directly without
 * going through ReturnSucceed.
 */
namespace valreza.Recognition.RuleProvider
{
    using System;
    using valreza.AF.Common;
    using System.Linq;

    using valreza.AF.Common.Attributes;
    using valreza.AF.Common.PageOcr;
    using valreza.CaptureThis.Common.Recognition;
    using valreza.ValbeNor.Recognition.RuleProvider;
    using valreza.Recognition.Attributes;
    using valreza.Recognition.ConfigurationForms;
    using System.ComponentModel;

    /// <summary>
    /// This rule checks if 2 fields has the same borders
    /// </summary>
    [Serializable]
    public class TwoBordersEqual : RuleBase
    {
        #region -- fields --

        /// <summary>
        /// First field
        /// </summary>
        string fields1;

        /// <summary>
        /// Second field
        /// </summary>
        string fields2;

        /// <summary>
        /// The border
        /// </summary>
        BorderStyle border;

        /// <summary>
        /// Is the fields multi or not
        /// </summary>
        bool multiFields = false;

        /// <summary>
        /// Multiplicator for border tolerance
        /// </summary>
        int heightMultiplicator = 1;

        #endregion

        #region -- constructor --

        /// <summary>
        /// Constructor
        /// </summary>
        public TwoBordersEqual()
        {
        }

        #endregion

        /// <summary>
        /// Returns the description
        /// </summary>
        /// <returns>Description string</returns>
        public override string ToString()
        {
            // This is the dummy registred string intentionaly not translated
            return "The borders of two fields must be equal";
        }

        #region -- properties for settings, reflection --

        /// <summary>
        /// First Field
        /// </summary>
        [SerializeToScript]
        [Browsable(true)]
        [ShowConfiguration(typeof(FieldnameConfiguration), "", "", "Please select the first field:", 1)]
        [Configurable(ConfigurationType.Fieldname)]
        public string Field1
        {
            get { return fields1; }
            set { fields1 = value; }
        }

        /// <summary>
        /// Second field
        /// </summary>
        [SerializeToScript]
        [Browsable(true)]
        [ShowConfiguration(typeof(FieldnameConfiguration), "", "", "Please select the second field:", 1)]
        [Configurable(ConfigurationType.Fieldname)]
        public string Field2
        {
            get { return fields2; }
            set { fields2 = value; }
        }

        /// <summary>
        /// The border
        /// </summary>
        [SerializeToScript(typeof(ValbeNor.Recognition.RuleProvider.BorderStyle))]
        [ShowConfiguration(typeof(EnumConfiguration), "", "", "Please select the border style:", 2)]
        public BorderStyle Border
        {
            get { return border; }
            set { border = value; }
        }

        /// <summary>
        /// Is the field multi or not (many results per recognition)
        /// </summary>
        [SerializeToScript]
        [ShowConfiguration(typeof(BooleanConfiguration), "", "", "Does the group contain multi fields?:", 3)]
        public bool MultiFields
        {
            get { return multiFields; }
            set { multiFields = value; }
        }

        /// <summary>
        /// The multiplicator for the tolerance of the height to find lines (top, bottom)
        /// </summary>
        [SerializeToScript]
        [ShowConfiguration(typeof(IntegerConfiguration), Description = "The left/right border tolerance multiplicator")]
        public int HeightMultiplicator
        {
            get { return heightMultiplicator; }
            set { heightMultiplicator = value; }
        }

        #endregion 

        #region 'Validate' (Method)
        /// <summary>
        /// The Border flags act as alternatives, so one satisfied edge is enough. If no selected
        /// edge matches, or none of the five edge flags is set, the rule fails.
        /// </summary>
        public override bool Validate(valreza.CaptureThis.Common.Recognition.RecognitionResult[] results)
        {
            RecognitionResult result1 = null;
            RecognitionResult result2 = null;
            
            // An unset field name passes the rule outright.
            if (string.IsNullOrEmpty(fields1) || string.IsNullOrEmpty(fields2)) return true;

            if (!multiFields)
            {

                if (Testmode)
                {
                    AddDetail("Getting recognition results (single) for the fields '{0}' '{1}' ".FormatString(fields1, fields2));
                }

                result1 = GetRecognitionResult(results, fields1);
                result2 = GetRecognitionResult(results, fields2);
            }
            else
            {
                if (Testmode)
                {
                    AddDetail("Getting recognition results (multi) for the fields '{0}' '{1}' ".FormatString(fields1, fields2));
                }

                result1 = GetMultiRecognitionResult(results, fields1, -1);
                if (result1 == null) return ReturnFailed();
                // The second field is looked up with result1's ArrayIndex, which is why a missing
                // first result must fail before this line reads it.
                result2 = GetMultiRecognitionResult(results, fields2, result1.ArrayIndex);
            }
            
            //check if we have two recoginition results
            if (result1 == null || result2 == null) return true;

            // values is reused by every edge check; each check overwrites both slots before
            // comparing.
            int tolValue = 0;
            int[] values = new int[2];

            //Left
            if ((border & BorderStyle.Left) == BorderStyle.Left)
            {
                values[0] = result1.Region.Left; 
                values[1] = result2.Region.Left;

                // The tolerance scales with the first field's height only, so swapping Field1 and
                // Field2 can change the outcome.
                tolValue = result1.Region.Height * heightMultiplicator; 

                if (Testmode) AddDetail("Setting tolerance to " + tolValue.ToString(), result1);

                if (Testmode) AddDetail("Checking left borders " + values[0].ToString() + " " + values[1].ToString(), result1);

                // min + tol > max means the two edges differ by strictly less than tol. Example:
                // height 20, multiplicator 1, lefts 100 and 115 gives 120 > 115, success; lefts
                // 100 and 120 gives 120 > 120, no match. A tolerance of 0 can never succeed.
                if (values.Min() + tolValue > values.Max())
                {
                    return ReturnSucceed();
                }
            }
            
            //Bottom
            if ((border & BorderStyle.Bottom) == BorderStyle.Bottom)
            {
                values[0] = result1.Region.Bottom; 
                values[1] = result2.Region.Bottom;

                // Integer division: a height of 21 gives a tolerance of 10. HeightMultiplicator is
                // not applied to the bottom or top checks.
                tolValue = result1.Region.Height / 2; 
                if (Testmode) AddDetail("Setting tolerance to " + tolValue.ToString(), result1);

                if (Testmode) AddDetail("Checking bottom borders " + values[0].ToString() + " " + values[1].ToString(), result1);

                if (values.Min() + tolValue > values.Max())
                {
                    return ReturnSucceed();
                }
            }

            //Center
            if ((border & BorderStyle.Center) == BorderStyle.Center)
            {
                // Center uses the full height as tolerance, again without the multiplicator.
                tolValue = result1.Region.Height; 
                if (Testmode) AddDetail("Setting tolerance to " + tolValue.ToString(), result1);

                // The horizontal midpoint is Right minus half the width, using integer division.
                // Example: Left 100 and Width 51 give Right 151 and midpoint 126.
                values[0] = result1.Region.Right - result1.Region.Width / 2; 
                values[1] = result2.Region.Right - result2.Region.Width / 2;

                if (Testmode) AddDetail("Checking center borders " + values[0].ToString() + " " + values[1].ToString(), result1);

                if (values.Min() + tolValue > values.Max())
                {
                    return ReturnSucceed();
                }
            }

            //Right
            if ((border & BorderStyle.Right) == BorderStyle.Right)
            {
                tolValue = result1.Region.Height * heightMultiplicator; 
                if (Testmode) AddDetail("Setting tolerance to " + tolValue.ToString(), result1);

                values[0] = result1.Region.Right; 
                values[1] = result2.Region.Right;

                if (Testmode) AddDetail("Checking right borders " + values[0].ToString() + " " + values[1].ToString(), result1);

                if (values.Min() + tolValue > values.Max())
                {
                    return ReturnSucceed();
                }
            }

            //Top
            if ((border & BorderStyle.Top) == BorderStyle.Top)
            {
                // Same half-height tolerance as the bottom check.
                tolValue = result1.Region.Height / 2; 
                if (Testmode) AddDetail("Setting tolerance to " + tolValue.ToString(), result1);

                values[0] = result1.Region.Top; 
                values[1] = result2.Region.Top;

                if (Testmode) AddDetail("Checking top borders " + values[0].ToString() + " " + values[1].ToString(), result1);

                if (values.Min() + tolValue > values.Max())
                {
                    return ReturnSucceed();
                }
            }

            // Reached when no selected edge lined up within its tolerance or when Border has none
            // of the five flags set.
            return ReturnFailed();
        }
        #endregion 'Validate' (Method)
    }
}

namespace valreza.Recognition.RuleProvider
{
    using System;
    using valreza.CaptureThis.Common.Recognition;

    using valreza.AF.Common;
    using valreza.AF.Common.Attributes;
    using valreza.Recognition.Attributes;
    using valreza.Recognition.ConfigurationForms;

    /// <summary>
    /// This rule checks the height of one field with another field
    /// Usefull if recognition use style to determine the result and we need to make sure that a letter isn't the same as a number
    /// </summary>
    [Serializable]
    public class RuleHeightRelation : RuleBase
    {
        /// <summary>
        /// Saves the label
        /// </summary>
        string labField = null;

        /// <summary>
        /// Saves the recognition field
        /// </summary>
        string recField = null;

        /// <summary>
        /// The multiplicator
        /// </summary>
        int multiplicator = 2;

        /// <summary>
        /// The multiplicator
        /// </summary>
        [SerializeToScript]
        public int Multiplicator
        {
            get
            {
                return multiplicator;
            }

            set { multiplicator = value; }
        }

        #region 'RuleHeightRelation' (ToString)
        public override string ToString()
        {
            return base.ToString();
        }
        #endregion 'RuleHeightRelation' (ToString)

        /// <summary>
        /// Label to search for in the left region
        /// </summary>
        [SerializeToScript]
        [Configurable(ConfigurationType.Fieldname)]
        [ShowConfiguration(typeof(FieldnameConfiguration), Description = "Please select the label field:")]
        public string LabField
        {
            get
            {
                return labField;
            }
            set { labField = value; }
        }

        /// <summary>
        /// The field the label must has
        /// </summary>
        [SerializeToScript]
        [Configurable(ConfigurationType.Fieldname)]
        [ShowConfiguration(typeof(FieldnameConfiguration), Description = "Please select the recognition field:")]
        public string RecField
        {
            get
            {
                return recField;
            }
            set { recField = value; }
        }

        /// <summary>
        /// The label's height must not exceed the value's height times Multiplicator. With the
        /// default 2, a 20 px value accepts labels up to 40 px and fails a 41 px label.
        /// </summary>
        public override bool Validate(valreza.CaptureThis.Common.Recognition.RecognitionResult[] results)
        {
            RecognitionResult recRes = GetRecognitionResult(results, recField);
            RecognitionResult labRes = GetRecognitionResult(results, labField);

            // A missing value or label result, or no configured label field, fails the rule rather
            // than passing it.
            if (recRes == null || labField == null || labRes == null) return ReturnFailed();

            // Multiplicator is used as set, so 0 or a negative value makes recHeight zero or
            // below, and any label with positive height then fails.
            int recHeight = recRes.Region.Height * multiplicator;
            // Equal heights pass; only a label strictly taller than the scaled value fails.
            if (recHeight < labRes.Region.Height) return ReturnFailed(); 
            
            return ReturnSucceed();
        }

    }
}

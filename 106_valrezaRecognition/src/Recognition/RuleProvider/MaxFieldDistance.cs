/*
 * A rule that passes when two fields sit horizontally close: the gap between their regions must be
 * smaller than the taller field's height times Multiplicator. Validate looks both fields up with
 * GetRecognitionResult and reports through ReturnSucceed or ReturnFailed, except when a field is
 * missing.
 */
using System;
using System.ComponentModel;
using valreza.CaptureThis.Common.Recognition;
using System.Drawing;
using valreza.AF.Common;
using valreza.AF.Common.Attributes;
using valreza.Recognition.Attributes;
using valreza.Recognition.RuleProvider;

namespace valreza.Recognition.Recognition.RuleProvider
{
    /// <summary>
    /// Max Field Distance
    /// </summary>
    [Serializable]
    public class MaxFieldDistance : RuleBase, IRuleProvider, IRecognitionObject
    {
        string field1;
        string field2;
        /// <summary>
        /// Validates the specified results.
        /// </summary>
        /// <param name="results">The results.</param>
		/// <returns></returns>
        public override bool Validate(RecognitionResult[] results)
        {
            RecognitionResult field1Res = GetRecognitionResult(results, field1);
            RecognitionResult field2Res = GetRecognitionResult(results, field2);

            // A missing field passes the rule; in that case Validate returns true directly,
            // without calling ReturnSucceed.
            if (field1Res == null || field2Res == null) return true;

            // The tolerance is the larger of the two heights times Multiplicator; for heights 20
            // and 30 with the default 3 it is 90.
            int tol;
            if (field1Res.Region.Height > field2Res.Region.Height)
            {
                tol = field1Res.Region.Height;
            }
            else
            {
                tol = field2Res.Region.Height;
            }

            tol = tol * multiplicator;

            // When field2 starts right of field1's right edge, the gap is measured from field1 to
            // field2; otherwise it is measured from field2 to field1. The comparison is strict, so
            // with a tolerance of 90 a gap of 89 passes and a gap of 90 fails. Fields that overlap
            // horizontally give a negative gap and pass.
            if (field2Res.Region.Left > field1Res.Region.Right)
            {
                if (field2Res.Region.Left - field1Res.Region.Right < tol)
                    return ReturnSucceed();
            }
            else
            {
                if (field1Res.Region.Left - field2Res.Region.Right < tol)
                    return ReturnSucceed();
 
            }
            
            return ReturnFailed();
        }

        /// <summary>
        /// Gets or sets the field1.
        /// </summary>
        /// <value>The field1.</value>
        [Browsable(true)]
        [SerializeToScript()]
        [Configurable(Attributes.ConfigurationType.Fieldname)]
        [ShowConfigurationAttribute(typeof(valreza.Recognition.ConfigurationForms.FieldnameConfiguration), Description = "Select the first field to check:", Order = 0)]
        public string Field1
        {
            get { return field1; }
            set { field1 = value; }
        }
        /// <summary>
        /// Gets or sets the field2.
        /// </summary>
        /// <value>The field2.</value>
        [Browsable(true)]
        [SerializeToScript()]
        [Configurable(Attributes.ConfigurationType.Fieldname)]
        [ShowConfigurationAttribute(typeof(valreza.Recognition.ConfigurationForms.FieldnameConfiguration), Description = "Select the first second to check:", Order = 0)]
        public string Field2
        {
            get { return field2; }
            set { field2 = value; }
        }
        /// <summary>
        /// Scales the field height into the distance tolerance used by Validate.
        /// </summary>
        int multiplicator = 3;
        /// <summary>
        /// Gets or sets the multiplicator.
        /// </summary>
        /// <value>The multiplicator.</value>
        [Browsable(true)]
        [SerializeToScript()]
        [ShowConfigurationAttribute(typeof(valreza.Recognition.ConfigurationForms.IntegerConfiguration), Description = "Please select the tolerance multiplicator", Order = 2)]
        public int Multiplicator
        {
            get
            {
                return multiplicator;
            }
            set
            {
                multiplicator = value;
            }
        }
        /// <summary>
        /// Returns a <see cref="System.String"/> that represents this instance.
        /// </summary>
        /// <returns>
        /// A <see cref="System.String"/> that represents this instance.
        /// </returns>
        public override string ToString()
        {
            return "Max Field Distance";
        }
    }
}

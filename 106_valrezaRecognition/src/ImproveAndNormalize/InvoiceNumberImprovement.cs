/*
 * Strips a leading number marker (N°, NR or NO with an optional dot, in any case) from a
 * configured field and trims what is left. Improve changes the page's single result and returns a
 * succeeded result. The list overload applies the same replacement to the first result with that
 * name in each array and returns null.
 */
namespace valreza.Recognition.ImproveAndNormalize
{
    using valreza.Recognition;
    using valreza.CaptureThis.Common.Recognition;
    using System.Collections.Generic;
    using System.Text.RegularExpressions;
    using valreza.AF.Common;
    using valreza.AF.Common.Attributes;
    using System;
    using valreza.Recognition.Attributes;
    using valreza.Recognition.ConfigurationForms;
    using valreza.Recognition.Improvements;
    using System.Linq;

    [Serializable]
    internal class InvoiceNumberImprovement : ImprovementBase
    {
        private string fieldName;

        [ShowConfiguration(typeof(FieldnameConfiguration), InfoText = "The fieldname:", Order = 0)]
        [SerializeToScript()]
        [Configurable(ConfigurationType.Fieldname)]
        public string FieldName
        {
            get { return this.fieldName; }
            set { this.fieldName = value; }
        }

        public override ImprovementResult Improve()
        {
            if (string.IsNullOrEmpty(this.fieldName))
                return null;

            var result = this.GetRecognitionResult(this.fieldName);

            if (result == null)
                return null;

            // For example, "nr. 4711 " becomes "4711" and "N°12" becomes "12"; since the pattern
            // is anchored with ^, markers later in the text stay.
            result.Text = Regex.Replace(result.Text, "^(N°|NR(\\.)?|NO(\\.)?)", "", RegexOptions.IgnoreCase).Trim();
            return new ImprovementResult(true);
        }

        public override ImprovementResult Improve(List<RecognitionResult[]> result)
        {
            if (result == null || string.IsNullOrEmpty(this.fieldName))
                return null;

            foreach (var v in result)
            {
                // Only the first result with the field name in each array is changed; later
                // duplicates in the same array keep their text.
                if (v.Where(c => c.ItemName == this.fieldName).Any())
                {
                    var r = v.Where(c => c.ItemName == this.fieldName).First();

                    r.Text = Regex.Replace(r.Text, "^(N°|NR(\\.)?|NO(\\.)?)", "", RegexOptions.IgnoreCase).Trim();
                }
            }


            return null;
        }
    }
}

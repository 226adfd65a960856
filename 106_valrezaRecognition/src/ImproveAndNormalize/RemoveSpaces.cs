/*
 * Removes space characters from a configured field's text. Improve works on the single page result
 * and sets Succeed once it has processed a non-empty text. The list overload strips spaces from
 * every result with that item name in every array, skipping null arrays and entries, and then
 * returns what the base Improve gives for the list.
 */
using valreza.CaptureThis.Common.Recognition;
using System;
using System.Collections.Generic;
using System.Linq;
using valreza.AF.Common;
using valreza.AF.Common.Attributes;
using valreza.Recognition.ConfigurationForms;
using valreza.Recognition.Attributes;
using valreza.Recognition;
using valreza.Recognition.Improvements;

namespace valreza.Recognition.ImproveAndNormalize
{
    [Serializable]
    public class RemoveSpaces : ImprovementBase
    {
        public override string ToString()
        {
            return "Removes the spaces from a specified field";
        }

        /// <summary>
        /// The empty default means Improve returns an unsucceeded result and the list overload
        /// returns null until a field is configured.
        /// </summary>
        private string fieldName = "";
        [SerializeToScript()]
        [ShowConfiguration(typeof(valreza.Recognition.ConfigurationForms.FieldnameConfiguration), Header = "Specify the field", InfoText = "The field name:", Order = 2)]
        [Configurable(ConfigurationType.Fieldname)]
        public string FieldName
        {
            get { return this.fieldName; }
            set { this.fieldName = value; }
        }

        public override ImprovementResult Improve()
        {
            ImprovementResult result = new ImprovementResult();

            if (string.IsNullOrEmpty(this.fieldName))
                return result;
            var v = this.GetRecognitionResult(this.fieldName);

            // A missing or empty text returns the result without setting Succeed.
            if (v == null || string.IsNullOrEmpty(v.Text))
                return result;

            // Only the ordinary space U+0020 is removed; for example, "a b\tc" becomes "ab\tc",
            // and tabs and non-breaking spaces stay.
            v.Text = v.Text.Replace(" ", "");
            result.Succeed = true;
            return result;
        }

        public override ImprovementResult Improve(List<RecognitionResult[]> result)
        {
            if (string.IsNullOrEmpty(this.fieldName))
                return null;

            if (result == null)
                return null;


            foreach(var v in result)
            {
                if (v != null)
                {
                    // Unlike the other list overloads, every matching result in an array is
                    // changed, not just the first.
                    foreach (var r in v)
                    {
                        if (r != null && r.ItemName == this.fieldName)
                        {
                            r.Text = r.Text.Replace(" ", "");
                        }
                    }
                }
            }
            // The spaces are already removed by this point, so the base call only decides what is
            // returned.
            return base.Improve(result);
        }
    }
}

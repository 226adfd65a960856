/*
 * Fails a recognised field when it sits below one of the results of a multi-label field and starts
 * at about the same left edge. Missing configuration, an empty label list or a missing second
 * field all count as success, so the rule rejects only on a positive match.
 */
using System;
using System.Collections.Generic;
using valreza.AF.Common;
using valreza.AF.Common.Attributes;
using valreza.AF.Common.Extensions;
using valreza.Recognition.Configuration;
using valreza.Recognition.ConfigurationForms;
using valreza.Recognition.Attributes;

namespace valreza.Recognition.RuleProvider
{
    [Serializable()]
    public class BadLabelAlign : RuleBase
    {
        private string field1 = "";
        private string field2 = "";

        [SerializeToScript(null, false)]
        [ShowConfiguration(typeof(FieldnameConfiguration), "", "", "Select the first field name (multi label field):", 0)]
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
        [SerializeToScript(null, false)]
        [ShowConfiguration(typeof(FieldnameConfiguration), "", "", "Select the second field name:", 1)]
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
        public override string ToString()
        {
            return "Check if the the collides with a label field";
        }
        public override bool Validate(valreza.CaptureThis.Common.Recognition.RecognitionResult[] results)
        {
            if (string.IsNullOrEmpty(field1) || string.IsNullOrEmpty(field2)) return this.ReturnSucceed();

            // Labels come from the multi-result lookup by name, not from the results argument.
            List<valreza.CaptureThis.Common.Recognition.RecognitionResult> labels = GetMultiRecognitionResults(field1);
            if (labels == null || labels.Count == 0) return this.ReturnSucceed();

            valreza.CaptureThis.Common.Recognition.RecognitionResult recognition = GetRecognitionResult(results, field2);
            if (recognition == null) return this.ReturnSucceed();
            
            foreach (var l in labels)
            {
                // Both tests must hold. The field's Top must be strictly greater than the label's,
                // and the left edges must be similar within three times the field's height, for
                // example 60 for a field 20 pixels high. The first label that matches ends the
                // loop with a failure.
                if (recognition.Region.Top > l.Region.Top && l.Region.Left.IsSimilar(recognition.Region.Left, recognition.Region.Height * 3))
                {
                    return this.ReturnFailed();
                }
            }            
            return this.ReturnSucceed();
        }
    }
}

/*
 * A validation step that marks a field as Safe on the current page. It looks up the single result
 * and every multi-result stored under FieldName, and replaces each one's validity with a Safe
 * state of unknown source.
 */
using System;

using valreza.AF.Common;
using valreza.AF.Common.Attributes;
using valreza.Recognition.Validation;
using valreza.Recognition.Static;
using valreza.CaptureThis.Common.Recognition;
using valreza.Recognition.Attributes;

namespace valreza.Recognition.Recognition.Validation
{
    /// <summary>
    /// Setzt response auf den Status "Gueltig"
    /// </summary>
    [Serializable]
    public class SetValidState : ValidationBase
    {
        public override string ToString()
        {
            return "Set field to valid";
        }

        private string fieldName;
        [SerializeToScript]
        [ShowConfiguration(typeof(ConfigurationForms.FieldnameConfiguration), "", "", "Fieldname:")]
        [Configurable(ConfigurationType.Fieldname)]
        public string FieldName
        {
            get { return fieldName; }
            set { fieldName = value; }
        }

        /// <summary>
        /// Performs the validation.
        /// </summary>
        public override ValidationResult Validate()
        {
            // A missing single result is skipped rather than treated as an error; the multi-result
            // pass below still runs.
            RecognitionResult result = _results.GetResult(fieldName, Page);

            if (result != null)
            {
                result.Validity = new ValidityContainer(ValidityState.Safe, ValiditySource.Unknown);
            }

            var multiResult = _results.GetMultiResults(fieldName, Page);

            if (multiResult != null)
            {
                foreach (var resultMulti in multiResult)
                {
                    resultMulti.Validity = new ValidityContainer(ValidityState.Safe, ValiditySource.Unknown);
                }
            }

            // Returns a new ValidationResult without setting any of its members, whatever was
            // found.
            return new ValidationResult();
        }
    }
}

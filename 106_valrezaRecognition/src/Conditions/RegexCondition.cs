/*
 * Passes when a field's recognized text matches any one of a list of regular expressions, with an
 * option to ignore case. The field is read by name from the results for the current Page. The
 * patterns are tried in order, stopping at the first match.
 */
using valreza.AF.Common;
using valreza.AF.Common.Attributes;
using valreza.CaptureThis.Common.Recognition;
using valreza.Recognition.Attributes;
using valreza.Recognition.ConfigurationForms;
using System;
using System.Text.RegularExpressions;

namespace valreza.Recognition.Conditions
{
    /// <summary>
    /// The regex should match with the fieldvalue
    /// </summary>
    [Serializable]
    public class RegexCondition : ConditionBase
    {
        private string fieldName;
        private string[] regexes;
        private bool ignoreCase;

        /// <summary>
        /// The fieldname of the field to check with script scope
        /// </summary>
        [SerializeToScript]
        [ShowConfiguration(typeof(FieldnameConfiguration), "", "", "The fieldname:", 0)]
        [Configurable(ConfigurationType.Fieldname)]
        public string FieldName
        {
            get
            {
                return fieldName;
            }
            set
            {
                fieldName = value;
            }
        }

        /// <summary>
        /// The regexes to validate
        /// </summary>
        [SerializeToScript]
        public string[] Regexes
        {
            get
            {
                return regexes;
            }
            set
            {
                regexes = value;
            }
        }

        /// <summary>
        /// Whether to ignore the case for the regex or not
        /// </summary>
        [SerializeToScript]
        [ShowConfiguration(typeof(BooleanConfiguration), "", "", "Ignore case?", 2)]
        public bool IgnoreCase
        {
            get
            {
                return ignoreCase;
            }
            set
            {
                ignoreCase = value;
            }
        }

        public override string ToString()
        {
            return "Check whether a regex matches with a fields value";
        }

        /// <summary>
        /// Check whether the condition is true or false
        /// </summary>
        public override bool CheckCondition()
        {
            // The condition fails when the field has no result on this page, when the pattern list
            // is null, and when it is empty.
            RecognitionResult result = _results.GetResult(fieldName, Page);
            if (result != null)
            {
                if (regexes != null)
                {
                    // Order affects only how many patterns run, since the first match ends the
                    // loop. Example: text "INV-77" with the pattern "inv" passes only when
                    // IgnoreCase is true.
                    foreach (string regex in regexes)
                    {
                        if (ignoreCase)
                        {
                            // Regex.IsMatch finds the pattern anywhere in the text unless it is
                            // anchored with ^ and $, so "INV" also matches "XINV". An invalid
                            // pattern throws ArgumentException.
                            if (Regex.IsMatch(result.Text, regex, RegexOptions.IgnoreCase))
                            {
                                return true;
                            }
                        }
                        else
                        {
                            if (Regex.IsMatch(result.Text, regex))
                            {
                                return true;
                            }
                        }
                    }
                }
            }
            return false;
        }
    }
}

/*
 * Passes when a field's recognized text fails to match at least one of a list of regular
 * expressions, with an option to ignore case. The field is looked up by name in the results for
 * the current Page. The patterns are tried in order until one of them does not match.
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
    /// Condition which returns true if a regex does not match with the result of a field
    /// </summary>
    [Serializable]
    public class NotRegexCondition : ConditionBase
    {
        #region Variables

        private string fieldName;
        private string[] regexes;
        private bool ignoreCase;

        #endregion

        #region Properties

        /// <summary>
        /// The fieldname of the field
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
        /// The regexes to check for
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
        /// Whether to ignore the case or not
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

        #endregion

        #region Functions

        public override string ToString()
        {
            return "Check whether a regex does not match with a fields value";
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
                    // The loop stops at the first pattern that does not match, so one non-matching
                    // pattern is enough even if the others match. Example: text "ABC123" with
                    // patterns "^ABC" and "^\d+$" matches the first, misses the second and returns
                    // true.
                    foreach (string regex in regexes)
                    {
                        if (ignoreCase)
                        {
                            // Regex.IsMatch searches anywhere in the text unless the pattern is
                            // anchored. An invalid pattern throws ArgumentException out of this
                            // method.
                            if (!Regex.IsMatch(result.Text, regex, RegexOptions.IgnoreCase))
                            {
                                return true;
                            }
                        }
                        else
                        {
                            if (!Regex.IsMatch(result.Text, regex))
                            {
                                return true;
                            }
                        }
                    }
                }
            }
            return false;
        }

        #endregion
    }
}

/*
 * Counts how many of the configured field names have a valid recognition result, then turns that
 * count into a pass or fail according to Style. Each field is looked up first in the earlier
 * result sets in PreReconizedResults and only then in the current results for Page. A field adds
 * at most one to the count.
 */
using valreza.AF.Common;
using valreza.AF.Common.Attributes;
using valreza.CaptureThis.Common.Recognition;
using valreza.Recognition.Attributes;
using valreza.Recognition.ConfigurationForms;
using valreza.Recognition.Recognition.Conditions;
using System;
using System.Linq;

namespace valreza.Recognition.Conditions
{
    /// <summary>
    /// Check whether a number of fields are valid
    /// </summary>
    [Serializable]
    public class CheckFieldsValid : ConditionBase
    {
        private string[] fields;
        private EmptyStyle emptyStyle;

        /// <summary>
        /// The fields to check with their script scope
        /// </summary>
        [SerializeToScript]
        [Configurable(ConfigurationType.Fieldname)]
        public string[] Fields
        {
            get
            {
                return fields;
            }
            set
            {
                fields = value;
            }
        }

        public override string ToString()
        {
            return "Check whether fields are valid";
        }

        /// <summary>
        /// Check whether the condition is true or false
        /// </summary>
        public override bool CheckCondition()
        {
            // With no field names configured, the condition passes without looking at any results.
            if (fields == null || fields.Length == 0)
                return true;
            return CheckFields();
        }

        /// <summary>
        /// Empty style for the check
        /// </summary>
        [SerializeToScript]
        [ShowConfiguration(typeof(EnumConfiguration), "", "", "Check all specified fields to be valid?:", 1)]
        public EmptyStyle Style
        {
            get
            {
                return emptyStyle;
            }
            set
            {
                emptyStyle = value;
            }
        }

        /// <summary>
        /// Check the fields
        /// </summary>
        private bool CheckFields()
        {
            int count = 0;
            foreach (var item in fields)
            {
                bool containedInPrevious = false;
                if (PreReconizedResults != null && PreReconizedResults.Count > 0)
                {
                    foreach (var results in PreReconizedResults)
                    {
                        // Only the first entry with this name in each set is examined. A set whose
                        // first match is not valid does not stop the search, which goes on to the
                        // next set.
                        if (results.Where(x => x.ItemName == item).Any())
                        {
                            if (results.Where(x => x.ItemName == item).First().Valid == true)
                            {
                                count++;
                                containedInPrevious = true;
                                break;
                            }
                        }
                    }
                }

                // The current results are skipped when an earlier set already counted the field,
                // so a field valid in both places still counts once.
                if (!containedInPrevious)
                {               
                    if (_results.ContainsField(item, Page) && _results.GetResult(item, Page).Valid)
                    {
                        count++;
                    }
                }
            }

            bool valid = false;
            // Example: fields A, B and C, with A valid in an earlier set, B valid only in the
            // current results and C invalid, give a count of 2. AtLeastOne then passes, and any
            // other style, which needs all three, fails.
            if (emptyStyle == EmptyStyle.AtLeastOne)
            { valid = count > 0; }
            else
                valid = count == fields.Length;

            return valid;
        }
    }
}

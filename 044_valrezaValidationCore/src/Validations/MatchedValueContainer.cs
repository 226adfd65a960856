/*
 * Collects recognized input fields that took part in a match and renders them as one readable
 * line. Callers Add fields one at a time, and a later field with the same DisplayName replaces the
 * earlier one. GetText sorts the stored fields, skips null or empty ones and joins the rest as
 * "Name=Value" pairs. If the line would be blank, or anything throws while building it, GetText
 * returns "N/A".
 */
using valreza.AF.Common.Tools;
using valreza.Learning.Domain.Validation;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace valreza.Validation.Core.Validations
{
    public class MatchedValueContainer : IMatchedValueContainer
    {
        /// <summary>
        /// Keyed by DisplayName, so each display name holds at most one field.
        /// </summary>
        private readonly Dictionary<string, ISimpleValidationInputField> _matchedValues = new Dictionary<string, ISimpleValidationInputField>();

        /// <summary>
        /// returns matched values in a string
        /// </summary>
        /// <returns></returns>
        public string GetText()
        {
            try
            {
                StringBuilder builder = new StringBuilder();

                // The output order comes from SimpleValidationInputFieldSorter, not from the order
                // in which fields were added.
                IList<ISimpleValidationInputField> sortedValues = new SimpleValidationInputFieldSorter().Sort(_matchedValues.Values.ToList());

                foreach (var field in sortedValues)
                {
                    if (field != null && field.IsEmpty == false)
                    {
                        // Newlines are turned into spaces so that a multi-line value still yields
                        // a single-line text.
                        builder.Append(string.Format("{0}={1} ", field.DisplayName, field.Value).Replace(Environment.NewLine, " "));
                    }
                }

                // One pass replaces each pair of spaces with a single space, then Trim removes the
                // separator left after the last pair.
                string result = builder.ToString().Replace("  ", " ").Trim();

                if (string.IsNullOrWhiteSpace(result))
                {
                    result = "N/A";
                }

                return result;
            }
            catch (Exception ex)
            {
                // Any failure while sorting or formatting breaks into an attached debugger and is
                // reported as "N/A" rather than passed on.
                DebugTools.BreakIfDebuggerIsAttached();
                return "N/A";
            }
        }

        public void Add(ISimpleValidationInputField field)
        {
            if (field == null)
            {
                throw new ArgumentNullException("field");
            }

            string displayName = field.DisplayName;

            // Indexer assignment, so adding a second field with the same DisplayName keeps only
            // the newer field.
            _matchedValues[displayName] = field;
        }
    }
}

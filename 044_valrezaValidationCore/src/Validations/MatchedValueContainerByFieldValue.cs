/*
 * Collects name/value pairs added by callers and renders them as a single "name=value" line, or
 * "N/A" when nothing printable was added.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace valreza.Validation.Core.Validations
{
    public class MatchedValueContainerByFieldValue : IMatchedValueContainer
    {
        /// <summary>
        /// Values are kept as plain objects and are formatted only when GetText runs.
        /// </summary>
        private readonly Dictionary<string, object> _matchedValues = new Dictionary<string, object>();

        public void Add(string field, object value)
        {
            if (field == null)
            {
                throw new ArgumentNullException("field");
            }

            // A repeated field name overwrites the earlier value, so the last Add wins.
            _matchedValues[field] = value;
        }

        /// <summary>
        /// returns matched values in a string
        /// </summary>
        /// <returns></returns>
        public string GetText()
        {
            StringBuilder builder = new StringBuilder();

            // Pairs are written in dictionary enumeration order, with no sorting and no skipping
            // of null values; string.Format prints a null value as empty, giving "name=".
            foreach (var pair in _matchedValues)
            {
                string displayName = pair.Key;

                builder.Append(string.Format("{0}={1} ", displayName, pair.Value).Replace(Environment.NewLine, " "));
            }

            var result = builder.ToString().Replace("  ", " ").Trim();

            if (string.IsNullOrWhiteSpace(result))
            {
                result = "N/A";
            }

            return result;
        }
    }
}

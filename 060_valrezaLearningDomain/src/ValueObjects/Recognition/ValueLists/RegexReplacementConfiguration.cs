/*
 * Maps regular-expression patterns to replacement strings; TextNormalizer applies each pair with
 * Regex.Replace, ignoring case, in dictionary enumeration order.
 */
using System;
using System.Collections.Generic;

namespace valreza.Learning.Domain.ValueObjects.Recognition.ValueLists
{
    [Serializable]
    public class RegexReplacementConfiguration
    {
        private Dictionary<string, string> _replacements = new Dictionary<string, string>();

        public Dictionary<string, string> Replacements
        {
            get { return _replacements; }
            set { _replacements = value; }
        }
    }
}

/*
 * Reads a dictionary entry as a nullable boolean. The result is null when the key is missing or
 * its text fails Boolean.TryParse, which accepts true and false in any letter case.
 */
using System;
using System.Collections.Generic;

namespace valreza.AF.Common.Extensions
{
    public static class DictionaryExtensions
    {
        #region Methods

        public static bool? GetBooleanForKey(this IDictionary<string, string> dictionary, string key)
        {
            bool? value = null;
            if(dictionary.ContainsKey(key))
            {
                bool val;
                if(Boolean.TryParse(dictionary[key], out val))
                {
                    value = val;
                }
            }
            return value;
        }

        #endregion
    }
}

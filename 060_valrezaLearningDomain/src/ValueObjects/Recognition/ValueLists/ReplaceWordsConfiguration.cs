/*
 * Maps words to their replacements. TextNormalizer uses only ReplacementsIgnoreCase, applies it
 * after lower-casing, and skips it while it is null, which it is until set.
 */
using System.Collections.Generic;
using System;

namespace valreza.Learning.Domain.ValueObjects.Recognition.ValueLists
{
    [Serializable]
    public class ReplaceWordsConfiguration
    {
        private Dictionary<string, string> _replacements = new Dictionary<string, string>();
        public Dictionary<string, string> Replacements
        {
            get { return _replacements; }
            set { _replacements = value; }
        }

        public Dictionary<string, string> ReplacementsIgnoreCase { get; set; }
    }
}

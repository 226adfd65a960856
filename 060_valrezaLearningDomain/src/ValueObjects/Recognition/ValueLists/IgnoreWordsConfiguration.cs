/*
 * Holds a list of words to ignore, with lower-case and array forms as separate properties; nothing
 * here derives them from Words, so they stay null until set.
 */
using System.Collections.Generic;
using System;

namespace valreza.Learning.Domain.ValueObjects.Recognition.ValueLists
{
    [Serializable]
    public class IgnoreWordsConfiguration
    {
        private List<string> _words = new List<string>();

        public List<string> Words
        {
            get { return _words; }
            set { _words = value; }
        }

        public List<string> WordsLowerCase { get; set; }

        public string[] WordsAsArray { get; set; }
    }
}

/*
 * Models spell-check and auto-correction data. AutoCorrectionConfig holds five switches that are
 * compared field by field, and AutoCorrectionEntry maps a word to its correction and sorts by
 * word. SpellCheckDictionaryObject wraps a keyed word list together with a sorted, lower-cased
 * word array. SpellCheckDictionaryProvider keeps the current dictionary object and raises
 * SpellCeckDictionaryChanged with its LexPath and the object itself each time the property is
 * assigned, and the event args class only carries those two values.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace valreza.Learning.Domain.Entities.SpellCheckDictionary
{
    public class AutoCorrectionConfig : IEquatable<AutoCorrectionConfig>
    {

        public bool AutoCorrectionOn { get; set; }

        public bool CorrectShiftLock { get; set; }

        public bool AutoUseSpellCheck { get; set; }

        public bool WeekDaysUpperCase { get; set; }

        public bool CorrectDoubleUpperCase { get; set; }


        /// <summary>
        /// By default only auto-correction itself is on, and every other correction switch starts
        /// off.
        /// </summary>
        public AutoCorrectionConfig()
        {
            AutoCorrectionOn = true;
            CorrectShiftLock = false;
            AutoUseSpellCheck = false;
            WeekDaysUpperCase = false;
            CorrectDoubleUpperCase = false;
        }

        /// <summary>
        /// All five switches are compared, and the order of the checks does not affect the result.
        /// </summary>
        public bool Equals(AutoCorrectionConfig other)
        {
            if (AutoUseSpellCheck != other.AutoUseSpellCheck) return false;
            if (AutoCorrectionOn != other.AutoCorrectionOn) return false;
            if (CorrectShiftLock != other.CorrectShiftLock) return false;
            if (WeekDaysUpperCase != other.WeekDaysUpperCase) return false;
            if (CorrectDoubleUpperCase != other.CorrectDoubleUpperCase) return false;
            return true;
        }
    }

    public class AutoCorrectionEntry : IComparable<AutoCorrectionEntry>
    {
        public int Id { get; set; }

        public string Word { get; set; }

        public string CorrectTo { get; set; }

        public AutoCorrectionEntry(int id, string word, string correctTo)
        {
            Id = id;
            Word = word;
            CorrectTo = correctTo;
        }

        /// <summary>
        /// Entries are ordered by Word alone using string.CompareTo, so two entries with the same
        /// word but a different Id or CorrectTo compare as equal (0).
        /// </summary>
        public int CompareTo(AutoCorrectionEntry other)
        {
            return Word.CompareTo(other.Word);
        }
    }




    /// <summary>
    /// Klasse zur Behandlung von globalen Variablen, welche über mehrere Sessions hinweg sichtbar sein sollen.
    /// In diesem Fall Speicherung von SpellCheckDictionaryProvider
    /// </summary>
    public class SpellCheckDictionaryProvider
    {
        private SpellCheckDictionaryObject _spellCheckDictionary = null;

        public SpellCheckDictionaryObject SpellCheckDictionary
        {
            get { return _spellCheckDictionary; }
            set
            {
                // The field is stored before the event fires, so handlers that read
                // SpellCheckDictionary see the new value.
                _spellCheckDictionary = value;
                OnSpellCeckDictionaryChanged(value.LexPath, value);
            }
        }

        public delegate void SpellCeckDictionaryChangedEventHandler(object sender, SpellCeckDictionaryChangedEventArgs e);
        public event SpellCeckDictionaryChangedEventHandler SpellCeckDictionaryChanged;
        private void OnSpellCeckDictionaryChanged(string lexPath, SpellCheckDictionaryObject actualObject)

        {
            // With no subscribers, nothing is raised and no event args are built.
            if (SpellCeckDictionaryChanged != null)
            {
                SpellCeckDictionaryChangedEventArgs e = new SpellCeckDictionaryChangedEventArgs();
                e.lexPath = lexPath;
                e.actualObject = actualObject;
                SpellCeckDictionaryChanged(this, e);
            }
        }

    }
    public class SpellCeckDictionaryChangedEventArgs : EventArgs
    {
        // Private Fields 
        private string arg1;
        private SpellCheckDictionaryObject arg2;

        // Typical EventArgs Members 
        public string lexPath
        {
            get { return arg1; }
            set { arg1 = value; }
        }

        public SpellCheckDictionaryObject actualObject
        {
            get { return arg2; }
            set { arg2 = value; }
        }

    }


    public class SpellCheckDictionaryObject
    {


        Dictionary<int, string> _wordList;
        public Dictionary<int, string> WordList
        {
            get { return _wordList; }
            set
            {
                _wordList = value;
            }
        }



        DateTime _lastChangeOn;
        public DateTime LastChangeOn
        {
            get { return _lastChangeOn; }
            set { _lastChangeOn = value; }
        }

        string _lexPath;
        public string LexPath
        {
            get { return _lexPath; }
            set { _lexPath = value; }
        }

        /// <summary>
        /// The list starts empty for every new object, and the constructor does not fill it.
        /// </summary>
        List<string> _newWordsFromCurrentSession = new List<string>();

        /// <summary>
        /// OrderedWords is built once here from wordList, and later assignments through WordList do
        /// not rebuild it.
        /// </summary>
        public SpellCheckDictionaryObject(Dictionary<int, string> wordList, DateTime lastChangeOn, string lexPath)
        {
            _wordList = wordList;
            _lastChangeOn = lastChangeOn;
            _lexPath = lexPath;


            List<string> words = new List<string>();
            string[] separators = new string[] { Environment.NewLine };
            foreach (KeyValuePair<int, string> pair in _wordList)
            {
                // Each entry is split on Environment.NewLine with empty pieces dropped. For
                // example, "Foo" + NewLine + "Bar" yields "foo", "bar" and the whole lower-cased
                // entry, while "Foo" alone yields just "foo", and "Foo" + NewLine gives one piece,
                // so the else branch adds the whole value, newline included.
                string[] arrayOfWords = pair.Value.Split(separators, StringSplitOptions.RemoveEmptyEntries);

                if (arrayOfWords.Count() > 1)
                {
                    foreach (string item in arrayOfWords)
                    {
                        words.Add(item.ToLower());
                    }
                    // The full multi-line entry is kept alongside its parts, so the array holds
                    // more items than wordList whenever an entry is split.
                    words.Add(pair.Value.ToLower());
                }
                else
                {
                    words.Add(pair.Value.ToLower());
                }
            }

            OrderedWords = words.ToArray();
            // Sorting uses the default string comparer, so the lower-cased words end up in
            // ascending order, and duplicates coming from different entries are kept.
            Array.Sort(OrderedWords);
        }

        public string[] OrderedWords { get; set; }

        public List<string> NewWordsFromCurrentSession
        {
            get { return _newWordsFromCurrentSession; }
            set { _newWordsFromCurrentSession = value; }
        }

    }

}

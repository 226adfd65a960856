/*
 * Gathers static helpers for recognition scripts: a cached field configuration used for learning,
 * a fixed list of document types, text clean-up and case correction, fuzzy amount comparison,
 * keyword matching against OCR items, and a reflection walk that replaces configuration values.
 * InitializeFieldConfiguration loads fieldSet and learningSet once. GetFieldType and
 * RegisterLearningField both call it first, so the first script path given decides the cached
 * configuration for the rest of the process. Configure and its two private helpers recurse into
 * each other to reach nested configuration objects.
 */
using valreza.AF.Common.Fuzzy;
using valreza.AF.Common.PageOcr;
using valreza.AF.Common.Recognition;
using valreza.AF.Common.Static;
using valreza.CaptureThis.Common.Recognition;
using valreza.DocumentClassifier.Configuration;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;

namespace valreza.Recognition
{
    using Attributes;

    public static class StaticFunctions
    {
        /// <summary>
        /// Field configuration read from the script's own field files. RegisterLearningField also
        /// adds new fields here, so later lookups in this process see them without a reload.
        /// </summary>
        static internal FieldConfigurationSet fieldSet = null;
        /// <summary>
        /// Holds only the fields registered for learning; this set alone is written back to
        /// Learning.fields.
        /// </summary>
        static internal FieldConfigurationSet learningSet = null;
        /// <summary>
        /// Set only after both sets exist, so a load that throws leaves it false and the next call
        /// tries again.
        /// </summary>
        static internal bool learningInitialized = false;

        /// <summary>
        /// If True, learning service will be enabled upon initializing script processor.
        /// </summary>
        public static bool useLearning;

        /// <summary>
        /// Initializes the field configuration for Learning if not exists or is not initialized
        /// </summary>
        /// <param name="scriptPath">The path of the current script file</param>
        static internal void InitializeFieldConfiguration(string scriptPath)
        {
            // Once loaded, the sets are reused whatever scriptPath later calls pass.
            if (!learningInitialized)
            {
                List<string> extensions = ScriptProcessor.GetFieldFiles(scriptPath);
                //get fields from fields configuration
                fieldSet = FieldConfigurationSet.GetFieldConfiguration(Path.GetDirectoryName(scriptPath), extensions);
                // Without the main field configuration nothing can be looked up, so this is fatal
                // and learningInitialized stays false.
                if (fieldSet == null)
                {
                    throw new ArgumentNullException("The fieldset could net be initialized");
                }
                //fields from learning set
                learningSet = FieldConfigurationSet.GetFieldConfiguration(Path.GetDirectoryName(scriptPath), new List<string>(new string[] { "Learning" }));
                // A missing Learning file is expected before the first registration, so
                // registration starts from an empty set.
                if (learningSet == null)
                {
                    learningSet = new FieldConfigurationSet();
                }
                learningInitialized = true;
            }
        }

        /// <summary>
        /// Retrieves the field type of a field by its name
        /// </summary>
        /// <param name="fieldName">Name of the field</param>
        /// <param name="scriptPath">The path of the current script file</param>
        public static FieldType GetFieldType(string fieldName, string scriptPath)
        {
            // Loads or reuses the cached configuration first, so fieldSet is non-null below. An
            // unknown name throws instead of returning a default type.
            InitializeFieldConfiguration(scriptPath);
            if (!fieldSet.ContainsField(fieldName))
            {
                throw new Exception("A field with the name " + fieldName + " does not exist.");
            }
            return fieldSet[fieldName].Fieldtype;
        }

        /// <summary>
        /// Registers a field for Learning. The field will be added to the appropriate fields file
        /// </summary>
        /// <param name="scriptPath">The path of the current script file</param>
        /// <param name="fieldName">The name of the field to register</param>
        /// <param name="fieldType">The type of the field to register</param>
        public static void RegisterLearningField(string fieldName, string fieldType, string scriptPath)
        {
            // All three arguments must be non-empty and the script file must exist before anything
            // is parsed or loaded.
            if (string.IsNullOrEmpty(fieldType))
            {
                throw new ArgumentNullException("fieldType");
            }
            if (string.IsNullOrEmpty(fieldName))
            {
                throw new ArgumentNullException("fieldName");
            }
            if (string.IsNullOrEmpty(scriptPath))
            {
                throw new ArgumentNullException("scriptPath");
            }
            if (!File.Exists(scriptPath))
            {
                throw new FileNotFoundException(scriptPath);
            }
            // Enum.Parse needs an exact, case-sensitive FieldType member name and throws
            // ArgumentException for anything else, so a bad type fails before the configuration is
            // touched.
            FieldType newFieldType = (FieldType)Enum.Parse(typeof(FieldType), fieldType);
            InitializeFieldConfiguration(scriptPath);
            if (!fieldSet.ContainsField(fieldName))
            {
                // The field goes into both sets: fieldSet so this process sees it at once, and
                // learningSet so it is written to Learning.fields beside the script. A name
                // already in fieldSet, whether loaded or registered earlier, throws instead.
                fieldSet.AddField(fieldName, newFieldType);
                learningSet.AddField(fieldName, newFieldType);
                learningSet.Save(Path.GetDirectoryName(scriptPath) + "\\Learning.fields");
            }
            else
            {
                throw new Exception("A field with the name " + fieldName + " already exists.");
            }
        }

        /// <summary>
        /// Retrieves the doctypes of the current script
        /// </summary>
        /// <param name="scriptFile">The file path of the current script file.</param>
        /// <returns>The doctypes of the script file.</returns>
        public static List<Doctype> GetDoctypes(string scriptFile)
        {
            if (string.IsNullOrEmpty(scriptFile))
            {
                throw new ArgumentNullException("scriptFile");
            }
            if (!File.Exists(scriptFile))
            {
                throw new FileNotFoundException(scriptFile);
            }

            List<Doctype> list = new List<Doctype>();
            Doctype doctypeInvoice = new Doctype();
            doctypeInvoice.Name = "INVOICE";
            Doctype doctypeDeliveryNote = new Doctype();
            doctypeDeliveryNote.Name = "DELIVERY NOTE";
            Doctype doctypeCreditNote = new Doctype();
            doctypeCreditNote.Name = "CREDIT NOTE";

            // Only the field configuration is wanted, so keyword and data connection setup are
            // switched off before Initialize.
            ScriptProcessor processor = new ScriptProcessor();
            processor.InitializeKeywords = false;
            processor.InitializeDataConnections = false;
            processor.Initialize(scriptFile, "", "");
            FieldConfigurationSet fields = processor.FieldConfiguration;
            List<FieldConfiguration> configFields = fields.GetFields();
            // All three doctypes share the same list instance, so adding to or removing from one
            // doctype's LinkedFields changes the others. The list is returned as invoice, credit
            // note, delivery note, not in the order the doctypes are built.
            doctypeInvoice.LinkedFields = configFields;
            doctypeDeliveryNote.LinkedFields = configFields;
            doctypeCreditNote.LinkedFields = configFields;
            list.Add(doctypeInvoice);
            list.Add(doctypeCreditNote);
            list.Add(doctypeDeliveryNote);
            return list;
        }

        static internal CultureInfo ci = null;
        /// <summary>
        /// Always returns one cached de-DE CultureInfo, created on the first call and reused
        /// afterwards.
        /// </summary>
        static internal CultureInfo GetCulture(int lcid)
        {
            if (ci == null)
            {
                ci = new CultureInfo("de-DE");
                return ci;
            }
            else
                return ci;
        }

        /// <summary>
        /// Keeps only the ASCII letters a–z and A–Z. Digits, spaces, punctuation and accented
        /// letters are dropped, e.g. "Straße 12" becomes "Strae". Null or empty input comes back
        /// unchanged.
        /// </summary>
        public static string RemoveNonChar(string text)
        {
            if (string.IsNullOrEmpty(text))
                return text;
            return Regex.Replace(text, "[^a-z]", "", RegexOptions.IgnoreCase);
        }
        /// <summary>
        /// Removes every character that \D matches, leaving only decimal digits, e.g. "Tel.
        /// 0711/12-3" gives "0711123". Null or empty input comes back unchanged.
        /// </summary>
        public static string RemoveNonNumeric(string text)
        {
            if (string.IsNullOrEmpty(text))
                return text;
            return Regex.Replace(text, @"\D", "");
        }
         
        /// <summary>
        /// Counts digits by stripping everything else: "AB-12 3" gives 3, and null or empty gives
        /// 0.
        /// </summary>
        public static int GetNumericCount(string text)
        {
            if (string.IsNullOrEmpty(text))
                return 0;
            return Regex.Replace(text, @"\D", "").Length;
        }


        /// <summary>
        /// Treats two amounts as equal when they differ only in where the separator sits. Both are
        /// printed with the current culture, dots and commas are removed, and the digit strings are
        /// compared. For example 12.50 and 1250 both give "1250" and match. 12.5 and 1250 give
        /// "125" and "1250" and do not match, because decimal keeps the scale it was created with.
        /// </summary>
        public static bool CompareAmountsFuzzy(decimal valueA, decimal valueB)
        {
            if (valueA == valueB)
                return true;

            string valueAString = Regex.Replace(valueA.ToString(), "[\\.,]", "");
            string valueBString = Regex.Replace(valueB.ToString(), "[\\.,]", "");

            if (valueAString == valueBString)
                return true;
            return false;
        }

        /// <summary>
        /// Tries to find a matching keyword from the KeywordContainer for a given OCRItem.
        /// Only returns the first match!
        /// </summary>
        /// <param name="type">Defines if only safe/unsafe or both (default) keywords shall be found</param>
        public static string FindMatchingKeyword(RecognitionType RecognitionType, KeywordAnalyzer analyzer, OcrItem item, KeywordType type = KeywordType.Both)
        {
            // A missing analyzer or item gives the empty string, the same result as no match.
            if (analyzer == null)
                return "";

            if (item == null)
                return "";

            KeywordContainer container = analyzer.Container;

            switch (RecognitionType)
            {
                // FixedText never produces a keyword and ends at the empty return.
                case RecognitionType.FixedText:
                    break;
                case RecognitionType.Dictionary:
                    {
                        // When both kinds are requested, safe keywords are tried before unsafe
                        // ones, and the first hit is returned.
                        if (type == KeywordType.Safe || type == KeywordType.Both)
                        {
                            foreach (string soundex in container.SafeSoundexStrings)
                            {
                                // A soundex code applies if any of the item's three OCR soundex
                                // variants equals it. The keyword text is then confirmed with the
                                // shared FuzzySearch's case-insensitive Levenshtein comparison,
                                // called with 74 and FieldType.String.
                                if (soundex == item.OcrSoundex || soundex == item.OcrSoundex2 || soundex == item.OcrSoundex3)
                                {
                                    if (container.KeyWords.Where(c => c.Soundex == soundex).Any())
                                    {
                                        var safeKeywords = container.KeyWords.Where(c => c.Soundex == soundex);
                                        //check which one is real fuzzy match
                                        foreach (var safeKeyword in safeKeywords)
                                        {
                                            var txt = safeKeyword.Text;
                                            if (StaticVariables.FuzzySearch.AreWordsEqualByLevenshteinWithoutCase(txt, item.Text, 74, FieldType.String))
                                            {
                                                return txt;
                                            }
                                        }
                                        // This break ends the soundex loop after the first code
                                        // that has keywords, even if none passed the Levenshtein
                                        // check, so later matching codes in the same list are not
                                        // tried.
                                        break;
                                    }
                                }
                            }
                        }

                        // Unsafe keywords go through the same soundex-then-Levenshtein steps.
                        if (type == KeywordType.Unsafe || type == KeywordType.Both)
                        {
                            foreach (string soundex in container.UnsafeSoundexStrings)
                            {
                                if (soundex == item.OcrSoundex || soundex == item.OcrSoundex2 || soundex == item.OcrSoundex3)
                                {
                                    if (container.KeyWords.Where(c => c.Soundex == soundex).Any())
                                    {
                                        var unsafeKeywords = container.KeyWords.Where(c => c.Soundex == soundex);
                                        //check which one is real fuzzy match
                                        foreach (var unsafeKeyword in unsafeKeywords)
                                        {
                                            var txt = unsafeKeyword.Text;
                                            if (StaticVariables.FuzzySearch.AreWordsEqualByLevenshteinWithoutCase(txt, item.Text, 74, FieldType.String))
                                            {
                                                return txt;
                                            }
                                        }
                                        break;
                                    }
                                }
                            }
                        }

                        break;
                    }
                case RecognitionType.LikeText:
                    {

                        if (type == KeywordType.Safe || type == KeywordType.Both)
                        {
                            foreach (string key in container.SafeLikeKeywords)
                            {
                                // The OCR text is uppercased and stripped of spaces, and the
                                // keyword must occur in it as a substring. The keyword itself is
                                // not changed, so "Gesamt betrag" matches the key "GESAMTBETRAG"
                                // but not the key "Gesamtbetrag".
                                if (item.Text.ToUpper().Replace(" ", "").IndexOf(key) > -1)
                                {
                                    return key;
                                }
                            }
                        }
                        if (type == KeywordType.Unsafe || type == KeywordType.Both)
                        {
                            foreach (string key in container.UnsafeLikeKeywords)
                            {
                                if (item.Text.ToUpper().Replace(" ", "").IndexOf(key) > -1)
                                {
                                    return key;
                                }
                            }
                        }

                        break;
                    }
                case RecognitionType.SelectionList:
                    {
                        // SelectionList is kind of equivalent rule here
                        if (type == KeywordType.Safe || type == KeywordType.Both)
                        {
                            foreach (string key in container.SafeKeywords)
                            {
                                // The match must be exact here. Characters matched by
                                // Statics.SoundexReplacement are removed from the OCR text, the
                                // rest is uppercased, and the result must equal the key.
                                if (Regex.Replace(item.Text, valreza.AF.Common.Static.Statics.SoundexReplacement, "").ToUpper() == key)
                                {
                                    return key;
                                }
                            }
                        }
                        if (type == KeywordType.Unsafe || type == KeywordType.Both)
                        {
                            foreach (string key in container.UnsafeKeywords)
                            {
                                if (Regex.Replace(item.Text, valreza.AF.Common.Static.Statics.SoundexReplacement, "").ToUpper() == key)
                                {
                                    return key;
                                }
                            }
                        }
                        break;
                    }
            }
            return "";
        }

        /// <summary>
        /// Corrects the letter case of a string(Words with a dash "-" or a slash "/" are seperated and letter case of first letter set to uppercase)
        /// </summary>
        /// <param name="Word">The string to correct</param>
        public static string CorrectCase(string Word, bool firstToUpper = false)
        {
            string ReturnValue = "";

            try
            {
                // Works on three nested levels (dash, then slash, then space) and rejoins with the
                // same separators. Each dash and slash part gets its first letter uppercased.
                // Every space-separated word longer than one character is lowercased after its
                // first letter, which is uppercased as well only when firstToUpper is set. With
                // firstToUpper false, "HANS-PETER MÜLLER/GMBH" gives "Hans-Peter Müller/Gmbh" and
                // "max mustermann" gives "Max mustermann".
                string[] Words1 = Word.Split('-');

                for (int i = 0; i < Words1.Length; i++)
                {
                    string word1 = Words1[i];

                    if (word1.Length > 0)
                    {
                        word1 = word1.Substring(0, 1).ToUpper() + word1.Substring(1);
                    }

                    string[] Words2 = word1.Split('/');

                    for (int j = 0; j < Words2.Length; j++)
                    {
                        string word2 = Words2[j];

                        if (word2.Length > 0)
                        {
                            word2 = word2.Substring(0, 1).ToUpper() + word2.Substring(1);
                        }

                        string[] Words3 = word2.Split(' ');

                        for (int k = 0; k < Words3.Length; k++)
                        {
                            string word3 = Words3[k];
                            string word4 = word3;

                            // Single-character words are kept exactly as they are.
                            if (word3.Length > 1)
                            {
                                if (firstToUpper)
                                {
                                    word4 = word3.Substring(0, 1).ToUpper() + word3.Substring(1).ToLower();
                                }
                                else
                                {
                                    word4 = word3.Substring(0, 1) + word3.Substring(1).ToLower();
                                }
                            }

                            // A space goes before every word but the first, so runs of spaces
                            // survive as empty words: "a  b" stays "a  b".
                            if (k != 0 && k < Words3.Length && Words3.Length > 1)
                                ReturnValue += " ";
                            ReturnValue += word4;
                        }

                        if (j < Words2.Length - 1 && Words2.Length > 1)
                            ReturnValue += "/";
                    }

                    if (i < Words1.Length - 1 && Words1.Length > 1)
                        ReturnValue += "-";
                }

                return ReturnValue;
            }
            catch
            {
                // Any exception, such as a null Word failing at Split, returns the input
                // unchanged.
                return Word;
            }
        }

        /// <summary>
        /// Process-wide map from a name to a list of strings. The setter replaces the whole
        /// dictionary instead of merging into it.
        /// </summary>
        static Dictionary<string, List<string>> _selectedKeywordTables = new Dictionary<string, List<string>>();
        public static Dictionary<string, List<string>> SelectedKeywordTables
        {
            get { return _selectedKeywordTables; }
            set { _selectedKeywordTables = value; }
        }


        /// <summary>
        /// Handles a property value marked as a nested configuration object. Dictionaries are
        /// checked first because they are also collections. Their values, not their keys, are
        /// passed to Configure, list and collection items likewise, and any other object is
        /// configured itself. Interfaces are looked up by non-generic name, so only types that
        /// implement the non-generic interface take a collection branch.
        /// </summary>
        static private void ConfigureObject(object configurationObject, object oldValue, object newValue, ConfigurationType configurationType, PropertyInfo propInfo, object owner)
        {
            // A null value, owner or property info ends the call without changes.
            if (configurationObject == null)
                return;

            if (owner == null)
                return;

            if (null == propInfo)
                return;

            Type objectType = configurationObject.GetType();
            //check if configuration object is list or dictionary
            if (null != objectType.GetInterface("IDictionary"))
            {
                foreach (var key in (configurationObject as IDictionary).Values)
                {
                    Configure(key, oldValue, newValue, configurationType);
                }
            }
            else if (null != objectType.GetInterface("IList"))
            {
                foreach (var item in (configurationObject as IList))
                {
                    Configure(item, oldValue, newValue, configurationType);
                }
            }
            else if (null != objectType.GetInterface("ICollection"))
            {
                foreach (var item in (configurationObject as ICollection))
                {
                    Configure(item, oldValue, newValue, configurationType);
                }
            }
            else
            {
                Configure(configurationObject, oldValue, newValue, configurationType);
            }
        }

        /// <summary>
        /// Replaces oldValue with newValue in dictionary values, in list elements, or in the value
        /// itself. Strings are compared by text via ToString. Any other value counts only if it is
        /// the same object as oldValue, because == on object compares references, so two separately
        /// boxed numbers never match.
        /// </summary>
        static private void SetConfigurationValue(object configurationObject, object oldValue, object newValue, ConfigurationType configurationType, PropertyInfo propInfo, object owner)
        {
            if (configurationObject == null)
                return;

            if (owner == null)
                return;

            if (null == propInfo)
                return;

            Type objectType = configurationObject.GetType();
            //check if configuration object is list or dictionary
            if (null != objectType.GetInterface("IDictionary"))
            {
                // The keys are copied first, so entries can be changed while looping.
                foreach (var key in new ArrayList((configurationObject as IDictionary).Keys))
                {
                    if ((configurationObject as IDictionary)[key] != null && (configurationObject as IDictionary)[key].GetType() == typeof(string))
                    {
                        if ((configurationObject as IDictionary)[key].ToString() == oldValue.ToString())
                        {
                            (configurationObject as IDictionary)[key] = newValue;
                        }
                    }
                    else if ((configurationObject as IDictionary)[key] == oldValue)
                    {
                        (configurationObject as IDictionary)[key] = newValue;
                    }
                }
            }
            else if (null != objectType.GetInterface("IList"))
            {
                // Elements are replaced by index, which keeps the list's length and order.
                for (int i = 0; i < (configurationObject as IList).Count; i++)
                {
                    if ((configurationObject as IList)[i] != null && (configurationObject as IList)[i].GetType() == typeof(string))
                    {
                        if ((configurationObject as IList)[i].ToString() == oldValue.ToString())
                        {
                            (configurationObject as IList)[i] = newValue;
                        }
                    }
                    else if ((configurationObject as IList)[i] == oldValue)
                    {
                        (configurationObject as IList)[i] = newValue;
                    }
                }
            }
            else
            {
                // A string value is replaced by writing newValue onto owner through propInfo,
                // since strings cannot be changed in place.
                if (configurationObject.GetType() == typeof(string))
                {
                    if (configurationObject.ToString() == oldValue.ToString())
                    {
                        propInfo.SetValue(owner, newValue, null);
                    }
                }
                else
                {
                    if (configurationObject == oldValue)
                    {
                        configurationObject = newValue;
                    }
                }
            }
        }

        /// <summary>
        /// Reads every public property of configurationObject that carries ConfigurableAttribute,
        /// including inherited attributes, and has a non-null value. The first attribute's
        /// ConfigurationType picks the route: ConfigurationObject descends through ConfigureObject,
        /// which calls back here for each nested item. Any other type passes the value to
        /// SetConfigurationValue for replacement. A null configurationObject throws at GetType.
        /// </summary>
        public static void Configure(object configurationObject, object oldValue, object newValue, ConfigurationType configurationType)
        {
            //get all properties of the object
            var properties = configurationObject.GetType().GetProperties();
            if (properties != null)
            {
                //get the custom attribute type
                Type attributeType = typeof(ConfigurableAttribute);
                //iterate through each property
                foreach (PropertyInfo info in properties)
                {
                    object[] customAttributes = null;
                    //try to get the attribute of the type
                    if ((customAttributes = info.GetCustomAttributes(attributeType, true)) != null)
                    {
                        if (customAttributes.Length > 0)
                        {
                            //retrieve the value of the attribute
                            object value = info.GetValue(configurationObject, null);
                            if (value != null)
                            {
                                if ((customAttributes[0] as ConfigurableAttribute).ConfigurationType == ConfigurationType.ConfigurationObject)
                                {
                                    ConfigureObject(value, oldValue, newValue, configurationType, info, configurationObject);
                                }
                                else
                                {
                                    SetConfigurationValue(value, oldValue, newValue, configurationType, info, configurationObject);
                                }
                            }
                        }
                    }
                }
            }
        }


    }
}

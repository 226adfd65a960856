/*
 * Holds lists of type and subtype names per manufacturer and answers whether a string is a known
 * type or subtype. TypeDataConnection.Initialize reads the database\Typen folder under the script
 * path. Its top-level files form a standard container, and each subfolder becomes one
 * manufacturer's container under a normalized key. GetManufacturer returns the matching container
 * or falls back to the standard one, and the static Types class only carries a currently selected
 * container. TypeContainer keeps names upper-cased and sorted, plus a sorted ToLookEx form, so
 * lookups can binary-search before trying optional regex patterns.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;
using valreza.AF.Common.Extensions;
using valreza.CaptureThis.Common.Recognition;
using System.Linq;

namespace valreza.Recognition.Analyzer
{
    [Serializable]
    public static class Types
    {

        /// <summary>
        /// Static and shared by every caller in the process; nothing here assigns it, so it stays
        /// null until set from outside.
        /// </summary>
        private static TypeContainer currentTypeContainer = null;

        public static TypeContainer CurrentTypeContainer
        {
            get { return currentTypeContainer; }
            set { currentTypeContainer = value; }
        }
    }

    [Serializable]
    public class TypeContainer {
        private string manufacturer;
        private List<string> typeRegexes;
        private List<string> subTypeRegexes;
        private string[] types;
        private string[] typeLookEx;
        private string[] subTypes;
        private string[] subTypeLookEx;



        public override string ToString()
        {
            if (!String.IsNullOrEmpty(manufacturer))
            {
                return manufacturer;
            }
            return base.ToString();
        }

        public string Manufacturer
        {
            get { return manufacturer; }
            set { manufacturer = value; }
        }

        public List<string> TypeRegexes
        {
            get { return typeRegexes; }
            set { typeRegexes = value; }
        }

        public List<string> SubTypeRegexes
        {
            get { return subTypeRegexes; }
            set { subTypeRegexes = value; }
        }

        public string[] Types
        {
            get { return types; }
            // Null becomes an empty array and leaves typeLookEx as it was. Otherwise both arrays
            // are rebuilt, upper-cased and sorted on their own, so their indexes no longer
            // correspond. The caller's array is changed in place, because types refers to the same
            // array.
            set
            {
                types = value;
                if (value == null)
                {
                    types = new string[0];
                }
                else
                {
                    // Each ToLookEx form is taken before the same entry is upper-cased, so it
                    // comes from the original text.
                    typeLookEx = new string[value.Length];
                    for (int i = 0; i < types.Length; i++)
                    {
                        typeLookEx[i] = types[i].ToLookEx();
                        types[i] = types[i].ToUpper();
                    }
                    Array.Sort(typeLookEx);
                    Array.Sort(types);
                }
            }
        }

        public string[] TypeLookEx
        {
            get { return typeLookEx; }
        }

        public string[] SubTypes
        {
            get { return subTypes; }
            set
            {
                subTypes = value;
                if (value == null)
                {
                    subTypes = new string[0];
                }
                else
                {
                    subTypeLookEx = new string[value.Length];
                    for (int i = 0; i < subTypes.Length; i++)
                    {
                        subTypeLookEx[i] = subTypes[i].ToLookEx();
                        subTypes[i] = subTypes[i].ToUpper();
                    }
                    Array.Sort(subTypeLookEx);
                    Array.Sort(subTypes);
                }
            }
        }

        public string[] SubTypeLookEx
        {
            get { return subTypeLookEx; }
        }

        /// <summary>
        /// Binary-searches typeLookEx with value as given when checkLookex is set, so the caller
        /// must pass it already in that form; otherwise it searches the upper-cased list. If that
        /// fails and useRegex is set, each pattern is tried in turn. Example: Types set to {"golf"}
        /// and value "Golf" with checkLookex false finds "GOLF".
        /// </summary>
        public bool IsValidType(string value, bool useRegex, bool ignoreCase, bool checkLookex)
        {
            if (checkLookex)
            {
                if (Array.BinarySearch(typeLookEx, value) > -1)
                {
                    return true;
                }
            }
            else
            {
                if (Array.BinarySearch(types, value.ToUpper()) > -1)
                {
                    return true;
                }
            }
            if (useRegex && typeRegexes!=null)
            {
                if (ignoreCase)
                {
                    foreach (var pattern in typeRegexes)
                    {
                        if (Regex.IsMatch(value, pattern, RegexOptions.IgnoreCase))
                        {
                            return true;
                        }
                    }
                }
                else
                {
                    foreach (var pattern in typeRegexes)
                    {
                        if (Regex.IsMatch(value, pattern))
                        {
                            return true;
                        }
                    }
                }
            }
            return false;
        }

        public bool IsValidSubType(string value, bool useRegex, bool ignoreCase, bool checkLookex)
        {
            if (checkLookex)
            {
                // The null guard covers a container whose SubTypes was only ever set to null.
                if (subTypeLookEx != null && Array.BinarySearch(subTypeLookEx, value) > -1)
                {
                    return true;
                }
            }
            else
            {
                // A null value is passed to the search unchanged instead of being upper-cased.
                if (Array.BinarySearch(subTypes, value != null ? value.ToUpper() : value) > -1)
                {
                    return true;
                }
            }
            if (useRegex && subTypeRegexes != null)
            {
                if (ignoreCase)
                {
                    foreach (var pattern in subTypeRegexes)
                    {
                        if (Regex.IsMatch(value, pattern, RegexOptions.IgnoreCase))
                        {
                            return true;
                        }
                    }
                }
                else
                {
                    foreach (var pattern in subTypeRegexes)
                    {
                        if (Regex.IsMatch(value, pattern))
                        {
                            return true;
                        }
                    }
                }
            }
            return false;

        }
    }

    [Serializable]
    public class TypeDataConnection : valreza.Recognition.Recognition.ScriptDataConnection.ScriptDataConnectionBase
    {
        /// <summary>
        /// Key of the container built from the top-level files, and the fallback in
        /// GetManufacturer.
        /// </summary>
        public static string STANDARD_MANUFACTURER = "Standard_Hersteller";

        /// <summary>
        /// Upper-cased subfolder names, sorted at the end of Initialize so ValueExist can
        /// binary-search them.
        /// </summary>
        string[] manufacturer = null;
       
        SortedDictionary<string, TypeContainer> types = new SortedDictionary<string, TypeContainer>();


        public override string ToString()
        {
            return "Typ Verbindung";
        }
		
		/// <summary>
		/// Answers only for the HERSTELLER column, compared case-insensitively: true when the
		/// upper-cased value equals an upper-cased subfolder name. Any other column gives false.
		/// </summary>
		public override bool ValueExist(string Value, string Column, string table) {
            if (Column.ToUpper()=="HERSTELLER")
            {
                if (manufacturer != null)
                {
                    if (Array.BinarySearch(manufacturer, Value.ToUpper())>-1)
                    {
                        return true;
                    }
                }
            }
            return false;
		}

        /// <summary>
        /// Returns every line of the file, or an empty list when the file does not exist, so a
        /// missing file yields an empty container instead of an error.
        /// </summary>
        private List<string> ReadFile(string fileName)
        {
            List<string> retVal = new List<string>();
            if (File.Exists(fileName))
            {
                using (StreamReader sr = new StreamReader(fileName))
                {
                    string st;
                    while ((st = sr.ReadLine()) != null)
                    {
                        retVal.Add(st);
                    }
                }
            }
            return retVal;
        }

		/// <summary>
		/// Throws DirectoryNotFoundException when the Typen folder is missing; otherwise rebuilds
		/// the dictionary from scratch on each call.
		/// </summary>
		public override void Initialize() {

            string typePath = ScriptPath + "\\database\\Typen";

            if (!Directory.Exists(typePath)) {
                throw new DirectoryNotFoundException(typePath);
            }

            types = new SortedDictionary<string, TypeContainer>();

            string[] directories = Directory.GetDirectories(typePath);

            var mainTypes = ReadFile(typePath + "\\Typen.txt");
            var mainSubtypes = ReadFile(typePath + "\\UnterTypen.txt");
            var mainTypesRegex = ReadFile(typePath + "\\Typen.regex");
            var mainSubtypesRegex = ReadFile(typePath + "\\UnterTypen.regex");

            List<string> manufacturers = new List<string>();



            TypeContainer c = new TypeContainer();
            c.Manufacturer = STANDARD_MANUFACTURER;
            c.Types = mainTypes.ToArray();
            c.SubTypes = mainSubtypes.ToArray();
            c.TypeRegexes = mainTypesRegex;
            c.SubTypeRegexes = mainSubtypesRegex;
            // The standard container is stored under its name as is, while subfolder containers
            // use normalizeManufacturer keys. Two folders with the same normalized name make
            // SortedDictionary.Add throw.
            types.Add(c.Manufacturer, c);

            if (directories != null)
            {
                foreach (var dir in directories)
                {
                    DirectoryInfo info = new DirectoryInfo(dir);

                    c = new TypeContainer();
                    c.Manufacturer = info.Name;
                    // ValueExist compares against this upper-cased raw folder name, not the
                    // normalized dictionary key.
                    manufacturers.Add(info.Name.ToUpper());

                    var myTypes = ReadFile(dir + "\\Typen.txt");
                    c.Types = myTypes.ToArray();

                    var mySubTypes = ReadFile(dir + "\\UnterTypen.txt");
                    c.SubTypes = mySubTypes.ToArray();

                    var thisTypesRegex = ReadFile(dir + "\\Typen.regex");
                    c.TypeRegexes = thisTypesRegex;

                    var subtypeRegex = ReadFile(dir + "\\UnterTypen.regex");
                    c.SubTypeRegexes = subtypeRegex;


                    types.Add(normalizeManufacturer(c.Manufacturer), c);
                }
            }

            manufacturer = manufacturers.ToArray();
            Array.Sort(manufacturer);
			
		}

        /// <summary>
        /// Removes special characters through RemoveSpecialChars and upper-cases the result; null
        /// or empty input is returned unchanged.
        /// </summary>
        private string normalizeManufacturer(string input) {

            if (String.IsNullOrEmpty(input))
            {
                return input;
            }

            return StringNormalizationAndCorrectionExtensions.RemoveSpecialChars(input, true).ToUpper();
        }

        /// <summary>
        /// An empty name returns the standard container. Otherwise the normalized name is looked
        /// up, and an unknown name also falls back to the standard container. Null comes back only
        /// when no standard container exists, as before Initialize has run.
        /// </summary>
        public TypeContainer GetManufacturer(string name) {

            if (String.IsNullOrEmpty(name)) {
                if (types.ContainsKey(STANDARD_MANUFACTURER)) {
                    return types[STANDARD_MANUFACTURER];
                }
                return null;
            }

            if (types != null) {
                if (types.ContainsKey(normalizeManufacturer(name))) {
                    return types[normalizeManufacturer(name)];
                }

                if (types.ContainsKey(STANDARD_MANUFACTURER))
                {
                    return types[STANDARD_MANUFACTURER];
                }
                
            }

            return null;
        }

    }
}

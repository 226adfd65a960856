using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace valreza.Recognition.Names
{
    /// <summary>
    /// Checks words against the first-name and last-name lists of a script: the files
    /// keywordfiles\firstnames.txt and keywordfiles\lastnames.txt below the script path, one name a line.
    /// The lists are read once per script path; a missing file gives an empty list.
    /// </summary>
    public static class NameValidator
    {
        private static readonly object syncRoot = new object();
        private static string loadedScriptpath;
        private static HashSet<string> firstNames = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
        private static HashSet<string> lastNames = new HashSet<string>(StringComparer.OrdinalIgnoreCase);

        public static void Initialize(string scriptpath)
        {
            lock (syncRoot)
            {
                if (string.Equals(loadedScriptpath, scriptpath, StringComparison.OrdinalIgnoreCase))
                {
                    return;
                }

                firstNames = ReadNames(scriptpath + @"\keywordfiles\firstnames.txt");
                lastNames = ReadNames(scriptpath + @"\keywordfiles\lastnames.txt");
                loadedScriptpath = scriptpath;
            }
        }

        public static bool IsFirstName(string word)
        {
            return !string.IsNullOrWhiteSpace(word) && firstNames.Contains(word.Trim());
        }

        public static bool IsLastName(string word)
        {
            return !string.IsNullOrWhiteSpace(word) && lastNames.Contains(word.Trim());
        }

        private static HashSet<string> ReadNames(string file)
        {
            var names = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            if (File.Exists(file))
            {
                foreach (string line in File.ReadAllLines(file, Encoding.Default))
                {
                    if (!string.IsNullOrWhiteSpace(line))
                    {
                        names.Add(line.Trim());
                    }
                }
            }
            return names;
        }
    }
}

using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

namespace valreza.Recognition.Names
{
    /// <summary>
    /// Tells whether a text is a street with its house number, e.g. "Hauptstraße 12a", "Am Markt 3" or
    /// "Rue de la Paix 5": a street word (built in, plus the lines of keywordfiles\streets.txt below the script
    /// path, read once per script path) and a house number.
    /// </summary>
    public static class StreetValidator
    {
        private static readonly string[] defaultStreetWords =
        {
            "straße", "strasse", "str.", "str", "weg", "gasse", "platz", "allee", "ring", "damm", "ufer", "chaussee",
            "steig", "pfad", "markt", "berg", "hof", "feld", "graben", "wall", "brücke", "promenade", "kai", "zeile",
            "rue", "avenue", "boulevard", "via", "viale", "piazza", "laan", "straat", "plein", "road", "street", "lane"
        };

        private static readonly object syncRoot = new object();
        private static string loadedScriptpath;
        private static string[] streetWords = defaultStreetWords;

        public static void Initialize(string scriptpath)
        {
            lock (syncRoot)
            {
                if (string.Equals(loadedScriptpath, scriptpath, StringComparison.OrdinalIgnoreCase))
                {
                    return;
                }

                var words = new List<string>(defaultStreetWords);
                string file = scriptpath + @"\keywordfiles\streets.txt";
                if (File.Exists(file))
                {
                    words.AddRange(File.ReadAllLines(file, Encoding.Default).Where(l => !string.IsNullOrWhiteSpace(l)).Select(l => l.Trim().ToLower()));
                }
                streetWords = words.Distinct().ToArray();
                loadedScriptpath = scriptpath;
            }
        }

        public static bool IsStreet(string text)
        {
            if (string.IsNullOrWhiteSpace(text))
            {
                return false;
            }

            // a house number (12, 12a, 12-14, 12 b) at the end, or at the start as in "5 Rue de la Paix"
            string t = text.Trim();
            Match number = Regex.Match(t, @"\s\d{1,4}\s?[a-zA-Z]?(\s?[-/]\s?\d{1,4}\s?[a-zA-Z]?)?$");
            string name = number.Success ? t.Substring(0, number.Index) : null;
            if (name == null)
            {
                Match leading = Regex.Match(t, @"^\d{1,4}\s?[a-zA-Z]?,?\s");
                if (!leading.Success)
                {
                    return false;
                }
                name = t.Substring(leading.Length);
            }

            name = name.Trim().ToLower();
            if (name.Length < 3 || !Regex.IsMatch(name, @"^[^\d]*$"))
            {
                return false;
            }

            string[] nameWords = name.Split(new[] { ' ', '-' }, StringSplitOptions.RemoveEmptyEntries);
            return streetWords.Any(w => name.EndsWith(w) || nameWords.Contains(w));
        }
    }
}

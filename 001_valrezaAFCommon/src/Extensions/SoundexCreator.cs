/*
 * Builds a phonetic key for a word. Characters matching Statics.SoundexReplacement are removed,
 * the rest goes to the shared Soundex instance's Koelner_Phonetic, and a blank or "?" result
 * becomes an empty string.
 */
using System;
using System.Text.RegularExpressions;
using valreza.Global;
using valreza.AF.Common.Logging;
using valreza.AF.Common.Static;
namespace valreza.AF.Common.Extensions
{
    public static class SoundexCreator
    {
        private static readonly Soundex _soundex = new Soundex();

        public static string ToSoundex(this string word, int LCID = 0)
        {
            word = Regex.Replace(word, Statics.SoundexReplacement, "");
            
            var soundex = _soundex.Koelner_Phonetic(word);

            if (string.IsNullOrWhiteSpace(soundex) || soundex == "?")
            {
                soundex = string.Empty;
            }

            return soundex;
        }
        
    }
}

/*
 * Replaces a configured field's text with the target name of a matching keyword from a keyword
 * file that the parent script processor loaded. The field text and each keyword are both
 * normalized by removing Statics.SoundexReplacement matches and upper-casing. An exact match is
 * tried first, then, if UseFuzzy is on, a Levenshtein comparison with FuzzyPoints as the
 * tolerance. The first match in container order wins, and Improve returns null on every path,
 * whether or not the text changed.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;

using valreza.AF.Common;
using valreza.AF.Common.Extensions;
using valreza.AF.Common.Static;
using valreza.CaptureThis.Common.Recognition;

using valreza.AF.Common.Attributes;

using valreza.Recognition;
using valreza.Recognition.Attributes;
using valreza.Recognition.Improvements;
using valreza.Recognition.ConfigurationForms;


namespace valreza.Recognition.ImproveAndNormalize
{
    [Serializable]
    public class GetKeywordContent : ImprovementBase
    {
        private string fieldName;
        private string keyWordFile;
        private bool useFuzzy = true;
        /// <summary>
        /// Passed as the tolerance argument to AreWordsEqualByLevenshtein; the default is 95.
        /// </summary>
        private int fuzzyPoints = 95;

       

        [ShowConfiguration(typeof(FieldnameConfiguration), Header = "", InfoText = "The fieldname:", Order = 00)]
        [SerializeToScript(), Configurable(ConfigurationType.Fieldname)]
        public string FieldName
        {
            get
            {
                return this.fieldName;
            }
            set
            {
                this.fieldName = value;
            }
        }

        [SerializeToScript()]
        [ShowConfiguration(null, Header = "", InfoText = "The Keywordfiles that will be checked:", Order = 01, Control = "Keyword")]
        public string KeyWordFile
        {
            get
            {
                return this.keyWordFile;
            }
            set
            {
                this.keyWordFile = value;
            }
        }

        [SerializeToScript()]
        [ShowConfiguration(typeof(BooleanConfiguration), Header = "", InfoText = "Use fuzzy logic to improve the field", Order = 02)]
        public bool UseFuzzy
        {
            get { return this.useFuzzy; }
            set { this.useFuzzy = value; }
        }

        [SerializeToScript()]
        [ShowConfiguration(typeof(IntegerConfiguration), Header = "", InfoText = "The tolerance percentage for the matching", Order = 03)]
        public int FuzzyPoints
        {
            get { return this.fuzzyPoints; }
            set { this.fuzzyPoints = value; }
        }

        public override string ToString()
        {
            return "Fills the field with the target name from the keyword database";
        }

        public override ImprovementResult Improve()
        {
            // A missing field name or keyword file, a missing field result, or a keyword file
            // unknown to the processor's analyzer leaves the text unchanged.
            if (string.IsNullOrEmpty(this.fieldName))
                return null;
            if (string.IsNullOrEmpty(this.keyWordFile))
                return null;

            var v = this.GetRecognitionResult(this.fieldName);
            if (v == null)
                return null;


            var parentScriptProcessor = this.FindParentScriptProcessor();

            if (parentScriptProcessor == null || parentScriptProcessor.KeywordAnalyzer == null ||parentScriptProcessor.KeywordAnalyzer.ContainsKey(this.keyWordFile) == false)
                return null;

            var keycontainer = parentScriptProcessor.KeywordAnalyzer[this.keyWordFile];
            
            // Normalizing both sides the same way means keywords are compared with what is left
            // after the soundex replacement, regardless of case.
            var text = Regex.Replace(v.Text, Statics.SoundexReplacement, "").ToUpper();
            
            // The query is lazy: Any and ElementAt(0) each evaluate it again, stopping at the
            // first hit.
            var keywords = keycontainer.Container.KeyWords.Where(z => Regex.Replace(z.Text, Statics.SoundexReplacement, "").ToUpper() == text);

            if (keywords.Any())
            {
                // With several matching keywords, the one that comes first in KeyWords decides the
                // target name.
                v.Text = keywords.ElementAt(0).Targetname;
                return null;
            }


            // The fuzzy comparison only runs after no exact match was found, so an exact hit is
            // never overridden by a fuzzy one.
            if (this.useFuzzy)
            {

                // Here the keyword text is cleaned and upper-cased the same way as the field
                // text, with FuzzyPoints as the tolerance.
                keywords = keycontainer.Container.KeyWords.Where(z => Regex.Replace(z.Text, Statics.SoundexReplacement, "").ToUpper().AreWordsEqualByLevenshtein(text, this.fuzzyPoints));

                if (keywords.Any())
                {
                    v.Text = keywords.ElementAt(0).Targetname;
                    return null;
                }
            }

            return null;
        }
    }
}

/*
 * Maps one recognized field value to a canonical target name taken from a keyword file. Improve
 * fetches the result for the configured field, rewrites its text in place when a keyword entry
 * with a non-empty Targetname matches, and then hands off to the base improvement. Matching runs
 * from strict to loose: exact text, then pre-corrected text ignoring case, then fuzzy similarity
 * on the raw text, then fuzzy similarity on the pre-corrected text. It stops at the first pass
 * that finds an entry, and within a pass the first entry in keyword order wins.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using valreza.AF.Common;
using valreza.AF.Common.Attributes;
using valreza.AF.Common.Extensions;
using valreza.Recognition.Attributes;
using valreza.Recognition.ConfigurationForms;


namespace valreza.Recognition.Recognition.ImproveAndNormalize
{
    public class TargetFieldImprovement : Improvements.ImprovementBase
    {
        private bool useFuzzy = true;
        private string fieldName;
        private string keywordAnalyzerName;

        [SerializeToScript]
        [ShowConfiguration(typeof(BooleanConfiguration), "Main", "", "Use Fuzzy", 6)]
        public bool UseFuzzy
        {
            get { return useFuzzy; }
            set { useFuzzy = value; }
        }

        [SerializeToScript]
        [ShowConfiguration(typeof(FieldnameConfiguration), "Main", "", "Please specify the field name:", 0)]
        [Configurable(ConfigurationType.Fieldname)]
        public string FieldName
        {
            get { return fieldName; }
            set { fieldName = value; }
        }

        [SerializeToScript(typeof(string))]
        [ShowConfiguration(null, "Main", "Keyword Files", "Specify the keyword file:", 1, Control ="Keyword")]
        public string KeywordFilename
        {
            get { return keywordAnalyzerName; }
            set { keywordAnalyzerName = value; }
        }
        /// <summary>
        /// Default 59; passed unchanged as the second argument of IsSimilar in both fuzzy passes.
        /// </summary>
        private int levenstheinPoints = 59;

        [SerializeToScript]
        public int LevenstheinPoints
        {
            get { return levenstheinPoints; }
            set { levenstheinPoints = value; }
        }

        /// <summary>
        /// When set, the object must implement IPreCorrectionProvider; it is cast where it is used,
        /// so any other type throws InvalidCastException during Improve.
        /// </summary>
        private object preCorrection;

        [SerializeToScript(null, true)]
        [ShowConfiguration(typeof(ObjectConfiguration), "Main", "", "The pre correction for the field.", 2, typeof(CaptureThis.Common.Validation.IPreCorrectionProvider))]
        [Configurable(ConfigurationType.ConfigurationObject)]
        public object PreCorrection
        {
            get { return preCorrection; }
            set { preCorrection = value; }
        }

        public override string ToString()
        {
            return "Target Field normalizer";
        }

        /// <summary>
        /// Runs the mapping only for the result returned for fieldName and then returns the base
        /// result; the mapping changes that result's Text, not the return value.
        /// </summary>
        public override ImprovementResult Improve()
        {
            this.Improve(GetRecognitionResult(this.fieldName));
            return base.Improve();
        }

        /// <summary>
        /// Only delegates to the base; no target-name mapping happens on this path.
        /// </summary>
        public override ImprovementResult Improve(List<CaptureThis.Common.Recognition.RecognitionResult[]> result)
        {
            return base.Improve(result);
        }

        void Improve(CaptureThis.Common.Recognition.RecognitionResult result)
        {
            // The text is left untouched unless every precondition holds: a result exists, its
            // ItemName equals fieldName, a keyword filename is set, and that name is a key in
            // KeywordAnalyzer.
            if (result == null)
                return;

            if (result.ItemName != fieldName)
                return;

            if (String.IsNullOrEmpty(KeywordFilename))
                return;

            if (!this.KeywordAnalyzer.ContainsKey(KeywordFilename))
                return;

            var analyzer = this.KeywordAnalyzer[KeywordFilename];

            // The first pass compares with ==, so it is exact and case-sensitive: text "ABC"
            // matches an entry "ABC" but not "abc".
            var targetNames = from c in analyzer.Container.KeyWords
                              where !string.IsNullOrEmpty(c.Targetname) && c.Text == result.Text
                              select c;
            if (targetNames.Any())
            {
                result.Text = targetNames.ElementAt(0).Targetname;
            }
            else
            {
                if (this.preCorrection != null)
                {
                    var c = (CaptureThis.Common.Validation.IPreCorrectionProvider)this.preCorrection;

                    // The corrected text is used only for matching. On success the Targetname,
                    // never the corrected text, is written back, and the return skips the fuzzy
                    // passes.
                    var text = c.Correct(result.Text);

                    targetNames = from i in analyzer.Container.KeyWords
                                  where !string.IsNullOrEmpty(i.Targetname) && (i.Text.ToLower() == text.ToLower())
                                  select i;
                    if (targetNames.Any())
                    {
                        result.Text = targetNames.ElementAt(0).Targetname;
                        return;
                    }
                }

                // Fuzzy passes run only when UseFuzzy is true. The raw text is tried first, and
                // the corrected text only when the raw fuzzy pass finds nothing and a
                // pre-correction is set.
                if (this.useFuzzy)
                {
                    targetNames = from c in analyzer.Container.KeyWords
                                  where !string.IsNullOrEmpty(c.Targetname) && c.Text.IsSimilar(result.Text, this.levenstheinPoints, true)
                                  select c;

                    if (targetNames.Any())
                    {
                        result.Text = targetNames.ElementAt(0).Targetname;
                    }
                    else if (this.preCorrection != null)
                    {
                        var c = (CaptureThis.Common.Validation.IPreCorrectionProvider)this.preCorrection;

                        var text = c.Correct(result.Text);

                        targetNames = from i in analyzer.Container.KeyWords
                                      where !string.IsNullOrEmpty(i.Targetname) && i.Text.IsSimilar(text, this.levenstheinPoints, true)
                                      select i;
                        if (targetNames.Any())
                        {
                            result.Text = targetNames.ElementAt(0).Targetname;
                        }
                    }
                }
            }
        }
    }
}

/*
 * Derives a new field from existing recognition results. Each FieldCreateCombination names a
 * source field, a pattern and a fixed replacement text. When the source text matches, CheckResult
 * adds a new Udf result that carries the replacement text under this improvement's FieldName and
 * is linked to the source's OCR item. The parameterless Improve looks up one source per
 * combination, while the list overload tests every supplied result against every combination. Both
 * routes end in CheckResult, which writes to the shared _results collection.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using valreza.AF.Common;
using valreza.CaptureThis.Common.Recognition;
using valreza.Recognition.ConfigurationForms;
using valreza.AF.Common.Attributes;
using valreza.AF.Common.Extensions;
using System.Text.RegularExpressions;
using valreza.Recognition.Attributes;

namespace valreza.Recognition.Improvements
{
    [Serializable()]
    public class CreateFieldFromRegex : ImprovementBase
    {
        /// <summary>
        /// Name of the field created on a match. When it is null or empty, both Improve overloads
        /// return null and nothing is added.
        /// </summary>
        string fieldName;

        [ShowConfiguration(typeof(FieldnameConfiguration), Category="", Description="", HelpText="The field to create:", Order=0)]
        [SerializeToScript]
        [Configurable(ConfigurationType.Fieldname)]
        public string FieldName
        {
            get { return fieldName; }
            set { fieldName = value; }
        }

        /// <summary>
        /// Combinations are applied in array order. Each matching combination adds its own result,
        /// so two matching combinations produce two results for the same field.
        /// </summary>
        FieldCreateCombination[] replacements;
        [SerializeToScript]
        public FieldCreateCombination[] Replacements
        {
            get { return replacements; }
            set { replacements = value; }
        }

        public override ImprovementResult Improve()
        {
            try
            {
                if (string.IsNullOrEmpty(fieldName))
                    return null;
                if (replacements != null)
                {
                    // A combination without a FieldName has no source to look up and is skipped.
                    foreach (FieldCreateCombination comb in replacements)
                    {
                        if (!string.IsNullOrEmpty(comb.FieldName))
                        {
                            RecognitionResult result = GetRecognitionResult(comb.FieldName);
                            // CheckResult accepts a null result, so a source field with no
                            // recognition result simply adds nothing.
                            CheckResult(result, comb);
                        }
                        
                    }
                }
            }
            catch
            {
            }
            // Also reached after a caught exception, such as an invalid pattern. Callers then see
            // success even though later combinations were not run.
            return new ImprovementResult(true);
        }
        /// <summary>
        /// Checks result for regex
        /// </summary>
        /// <param name="result"></param>
        /// <param name="combination"></param>
        private void CheckResult(RecognitionResult result, FieldCreateCombination combination)
        {
            RecognitionResult output = null;
            if (result != null)
            {
                // The two branches differ only in RegexOptions.IgnoreCase. The match is
                // unanchored, so a pattern such as \d{4} matches anywhere in 'Ref 5678-A'.
                if (combination.IgnoreCase)
                {
                    if (Regex.IsMatch(result.Text, combination.Regex,RegexOptions.IgnoreCase))
                    {
                        // The created result's text is the fixed Replacement, not the matched
                        // text. Its name is this improvement's fieldName, not the source field's
                        // name.
                        output = CreateRecognitionResult(combination.Replacement, fieldName, RecognitionType.Udf, result.LinkedOcrItem);
                    }
                }
                else
                {
                    if (Regex.IsMatch(result.Text, combination.Regex))
                    {
                        output = CreateRecognitionResult(combination.Replacement, fieldName, RecognitionType.Udf, result.LinkedOcrItem);
                    }
                }
            }
            if (output != null)
            {
                // Only a match reaches this point. The new result goes into the shared _results
                // collection instead of being returned.
                _results.AddResult(output,false);
            }
        }


        public override ImprovementResult Improve(List<valreza.CaptureThis.Common.Recognition.RecognitionResult[]> result)
        {
            try
            {
                if (string.IsNullOrEmpty(fieldName))
                    return null;
                // Without combinations there is nothing to test, so null is returned instead of
                // the base result.
                if (replacements == null)
                {
                    return null;
                }
                if (result == null)
                    return null;
                foreach (RecognitionResult[] results in result)
                {
                    if (results != null)
                    {
                        
                        foreach (RecognitionResult res in results)
                        {
                            // Each combination's FieldName is not consulted here. Every result in
                            // every array is tested against every combination, so one result can
                            // add several entries.
                            foreach (FieldCreateCombination comb in replacements)
                            {
                                CheckResult(res, comb);
                            }                           
                        }
                    }
                }
            }
            catch 
            {
            }
            // Returns the base list result, a new ImprovementResult, whether anything matched or
            // an exception was caught.
            return base.Improve(result);
        }



        public override string ToString()
        {
            return "Create field from Regex";
        }
    }

    /// <summary>
    /// Combination of Regex and replacement
    /// </summary>
    public class FieldCreateCombination
    {

        string regex;

        [SerializeToScript]
        [ShowConfiguration(typeof(StringConfiguration), Category = "", Description = "", HelpText = "The regex", Order = 0)]
        public string Regex
        {
            get { return regex; }
            set { regex = value; }
        }

        string replacement;

        [SerializeToScript]
        [ShowConfiguration(typeof(StringConfiguration), Category = "", Description = "", HelpText = "Replace with:", Order = 1)]
        public string Replacement
        {
            get { return replacement; }
            set { replacement = value; }
        }
        bool ignoreCase;

        [SerializeToScript]
        [ShowConfiguration(typeof(BooleanConfiguration), Category = "", Description = "", HelpText = "Ignore case", Order = 2)]
        public bool IgnoreCase
        {
            get { return ignoreCase; }
            set { ignoreCase = value; }
        }

        /// <summary>
        /// Source field whose recognized text is tested. Only the parameterless Improve uses it.
        /// </summary>
        string fieldName;

        [ShowConfiguration(typeof(FieldnameConfiguration), Category = "", Description = "", HelpText = "The recognition field to check:", Order = 0)]
        [SerializeToScript]
        [Configurable(ConfigurationType.Fieldname)]
        public string FieldName
        {
            get { return fieldName; }
            set { fieldName = value; }
        }

        public override string ToString()
        {
            // Shown as a label. While both regex and replacement are empty it reads 'Configure';
            // otherwise regex ^X with replacement Y gives Replace ^X with 'Y'.
            if (!string.IsNullOrEmpty(replacement) || !string.IsNullOrEmpty(regex))
            {
                return "Replace " + regex + " with '" + replacement + "'";
            }
            return "Configure";
        }
    }
}

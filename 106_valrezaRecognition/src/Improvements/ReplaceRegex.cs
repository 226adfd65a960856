/*
 * Rewrites the recognized text of one configured field through an ordered chain of regex
 * replacements, where ReplaceValue feeds each combination's output into the next. The
 * parameterless Improve reads the field's configuration. For a multi-value field it rewrites every
 * result on the current Page, otherwise the single result. The list overload rewrites each
 * supplied result whose ItemName equals the field name. Both overloads swallow exceptions.
 */
using System;
using System.Collections.Generic;
using valreza.AF.Common;
using valreza.CaptureThis.Common.Recognition;
using System.Text.RegularExpressions;
using valreza.Recognition.ConfigurationForms;
using valreza.AF.Common.Attributes;
using valreza.Recognition.Attributes;

namespace valreza.Recognition.Improvements
{
    /// <summary>
    /// Improvement for replacing using Regexes.
    /// </summary>
    [Serializable()]
    public class ReplaceRegex : ImprovementBase
    {
        string fieldName;

        [ShowConfiguration(typeof(FieldnameConfiguration), Category="", Description="", HelpText="The fieldname:", Order=0)]
        [SerializeToScript]
        [Configurable(ConfigurationType.Fieldname)]
        public string FieldName
        {
            get { return fieldName; }
            set { fieldName = value; }
        }

        /// <summary>
        /// Order matters, because each entry works on the output of the one before it.
        /// </summary>
        RegexReplaceCombination[] replacements;

	    /// <summary>
	    /// Gets or sets the replacements collection
	    /// </summary>
        [SerializeToScript]
	    public RegexReplaceCombination[] Replacements
	    {
		    get { return replacements; }
		    set { replacements = value; }
	    }

        /// <summary>
        /// Replaces the value of an input string
        /// </summary>
        /// <param name="input"></param>
        /// <returns></returns>
        private string ReplaceValue(string input)
        {
            // A null array leaves the input unchanged.
            if (replacements != null)
            {
                foreach (RegexReplaceCombination comb in replacements)
                {
                    // For example, the entries O -> 0 followed by 0+$ -> empty turn '1O0' into
                    // '100' and then into '1'.
                    if (comb.IgnoreCase)
                    {
                        // A null Replacement counts as empty, so its matches are deleted. A null
                        // or invalid Regex throws, and both Improve overloads catch the exception.
                        input = Regex.Replace(input, comb.Regex, comb.Replacement == null ? "" : comb.Replacement,RegexOptions.IgnoreCase);
                    }
                    else
                    {
                        input = Regex.Replace(input, comb.Regex, comb.Replacement == null ? "" : comb.Replacement);
                    }
                }
            }
            return input;
        }

        public override ImprovementResult Improve()
        {
            try
            {
                //if there is not field then quit
                if (string.IsNullOrEmpty(fieldName))
                    return null;
                // The configuration decides between single and multi handling. With no
                // configuration the field is treated as single.
                FieldConfiguration configuration = GetFieldConfiguration(fieldName);
                bool multi = false;
                if (configuration != null)
                {
                    if (configuration.MultiField)
                    {
                        multi = true;
                    }
                }
                //get the result with the same fieldname
                RecognitionResult result = null;
                if (!multi)
                {
                    result = GetRecognitionResult(fieldName);
                    //if result is null then also quit
                    if (result == null)
                        return null;
                    result.Text = ReplaceValue(result.Text);
                }
                else
                {
                    // Multi results are fetched for the inherited Page only, so values for this
                    // field on other pages are untouched.
                    List<RecognitionResult> results = _results.GetMultiResults(fieldName,Page);
                    if (results != null)
                    {
                        foreach (RecognitionResult res in results)
                        {
                            // Each text is replaced in place. An exception partway through leaves
                            // the earlier results already rewritten.
                            res.Text = ReplaceValue(res.Text);
                        }
                    }
                }
            }
            catch
            {
            }
            // Also reached after a caught exception, so success is reported either way. Only a
            // missing field name or a missing single result gives null.
            return new ImprovementResult(true);
        }


        public override ImprovementResult Improve(List<valreza.CaptureThis.Common.Recognition.RecognitionResult[]> result)
        {
            try
            {
                if (string.IsNullOrEmpty(fieldName))
                    return null;
                if (result == null)
                    return null;
                foreach (RecognitionResult[] results in result)
                {
                    if (results != null)
                    {
                        foreach (RecognitionResult res in results)
                        {
                            // The name comparison is exact and case-sensitive. MultiField is not
                            // consulted here, so every matching result in every array is
                            // rewritten.
                            if (res != null && res.ItemName == fieldName)
                            {
                                res.Text = ReplaceValue(res.Text);
                            }
                        }
                    }
                }
            }
            catch
            {
            }
            // Gives a new ImprovementResult from the base, whether or not anything matched.
            return base.Improve(result);
        }

        public override string ToString()
        {
            return "Replace regexes with values";
        }
    }

    /// <summary>
    /// Combination of Regex and replacement
    /// </summary>
    [Serializable()]
    public class RegexReplaceCombination
    {

        /// <summary>
        /// Pattern passed to Regex.Replace; IgnoreCase decides the options.
        /// </summary>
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

        public override string ToString()
        {
            // 'Configure' appears only while both parts are empty. Otherwise a null part prints as
            // nothing, so regex \s with no replacement shows Replace \s with ''.
            if (!string.IsNullOrEmpty(replacement) || !string.IsNullOrEmpty(regex))
            {
                return "Replace " + regex + " with '" + replacement + "'";
            }
            return "Configure";
        }
    }
}

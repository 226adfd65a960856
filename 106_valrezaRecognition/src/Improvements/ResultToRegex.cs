/*
 * Narrows the recognized text of one configured field to the part that RegexString matches. The
 * parameterless Improve handles the single result looked up by name, and the list overload handles
 * every result with that ItemName. In both, a failed match leaves the text unchanged and
 * exceptions are swallowed.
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
    [Serializable()]
    public class ResultToRegex : ImprovementBase
    {
        string fieldName;

        public override string ToString()
        {
            return "Extract result from regex";
        }

        [ShowConfiguration(typeof(FieldnameConfiguration), Category = "", Description = "", HelpText = "The fieldname:", Order = 0)]
        [SerializeToScript]
        [Configurable(ConfigurationType.Fieldname)]
        public string FieldName
        {
            get { return fieldName; }
            set { fieldName = value; }
        }
        /// <summary>
        /// The pattern is used unanchored and only the first match counts. For example, \d+ on 'Inv
        /// 4711 A' keeps '4711'.
        /// </summary>
        string regexString;

        [ShowConfiguration(typeof(FieldnameConfiguration), Category = "", Description = "", HelpText = "The regex:", Order = 0)]
        [SerializeToScript]
        [Configurable(ConfigurationType.Fieldname)]
        public string RegexString
        {
            get { return regexString; }
            set { regexString = value; }
        }

        public override ImprovementResult Improve()
        {
            try
            {
                //if there is not field then quit
                if (string.IsNullOrEmpty(fieldName))
                    return null;
                //get the result with the same fieldname
                RecognitionResult result = GetRecognitionResult(fieldName);
                //if result is null then also quit
                if (result == null)
                    return null;
                Match match = Regex.Match(result.Text, regexString);
                // Only a successful match replaces the text; otherwise the original text is kept.
                if (match != null && match.Success)
                    result.Text = match.Value;
            }
            catch
            {
            }
            // Also reached when a null or invalid pattern made Regex.Match throw, so success is
            // reported without any change.
            return new ImprovementResult(true);
        }

        public override ImprovementResult Improve(List<RecognitionResult[]> result)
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
                            // Every result with exactly this ItemName is narrowed. An exception on
                            // one result stops the loop and leaves the remaining results
                            // unchanged.
                            if (res != null && res.ItemName == fieldName)
                            {
                                Match match = Regex.Match(res.Text, regexString);
                                if (match != null && match.Success)
                                    res.Text = match.Value;
                            }
                        }
                    }
                }
            }
            catch
            {
            }
            // Gives a new ImprovementResult from the base, whether or not any text changed.
            return base.Improve(result);
        }
    }
}

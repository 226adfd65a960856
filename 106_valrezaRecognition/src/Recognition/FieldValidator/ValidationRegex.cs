/*
 * Validates an OCR item's text against a list of accepted regular expressions, rejecting a match
 * when any pattern from a second, excluded list also matches. Validate tries the raw text first.
 * If the inherited preCorrection is set, it then tries the corrected text. If neither attempt
 * succeeds, it returns the base validator's result. The IgnoreCase setter rewrites the options
 * field, so the accepted patterns follow that flag. When RemoveStartingChar is true, leading '^'
 * anchors are stripped so that a pattern may match anywhere in the text.
 */
using valreza.AF.Common;
using valreza.AF.Common.Attributes;
using valreza.CaptureThis.Common.Extensions;
using valreza.CaptureThis.Common.Recognition;
using valreza.Recognition.ConfigurationForms;
using valreza.Recognition.FieldValidator;
using System;
using System.Text.RegularExpressions;
using System.ComponentModel;
using valreza.AF.Common.PageOcr;


namespace valreza.Recognition.Recognition.FieldValidator
{
    [Serializable]
    public class ValidationRegex : FieldValidationBase
    {

        /// <summary>
        /// Backing flag, defaulting to true to agree with the IgnoreCase default of options; the
        /// two stay in step only because the setter updates options.
        /// </summary>
        private bool ignoreCase = true;


        /// <summary>
        /// Gets or sets IgnoreCase
        /// </summary>
        [SerializeToScript]
        [ShowConfiguration(typeof(BooleanConfiguration), configPageCaption: "Ignore case?")]
        public bool IgnoreCase
        {
            get { return ignoreCase; }
            set
            {
                // Setting the flag replaces options wholesale, so any other RegexOptions would be
                // lost. The options value applies only to the accepted patterns.
                ignoreCase = value;
                if (value)
                {
                    options = RegexOptions.IgnoreCase;
                }
                else
                {
                    options = RegexOptions.None;
                }
            }
        }


        /// <summary>
        /// Accepted patterns. When this is null or empty, no match is found here and Validate falls
        /// through to the base class.
        /// </summary>
        private string[] regexes;


        /// <summary>
        /// Gets or sets Regexes
        /// </summary>
        [Browsable(true)]
        [SerializeToScript]
        public string[] Regexes
        {
            get { return regexes; }
            set { regexes = value; }
        }

        /// <summary>
        /// Excluded patterns: a text that matches an accepted pattern is still rejected when any of
        /// these also match. Null or empty disables the check.
        /// </summary>
        private string[] badRegexes;


        /// <summary>
        /// Gets or sets BadRegexes
        /// </summary>
        [Browsable(true)]
        [SerializeToScript]
        public string[] BadRegexes
        {
            get { return badRegexes; }
            set { badRegexes = value; }
        }






        /// <summary>
        /// Fixed label, independent of the configured patterns.
        /// </summary>
        public override string ToString()
        {
            return "Regex validator";
        }



        /// <summary>
        /// Options applied to the accepted patterns; the IgnoreCase setter keeps this in step with
        /// ignoreCase.
        /// </summary>
        private RegexOptions options = RegexOptions.IgnoreCase;

        /// <summary>
        /// Returns confidence 100 for the first accepted pattern, in array order, that matches
        /// while no excluded pattern matches.
        /// </summary>
        public override RecognitionResult Validate(OcrItem Item, string Fieldname, bool RemoveStartingChar)
        {
            string text = Item.Text;

            if (!RemoveStartingChar)
            {
                if (regexes != null)
                {
                    foreach (var regex in regexes)
                    {

                        // Patterns are passed as strings, so Regex.IsMatch parses them on each
                        // call. An invalid pattern throws ArgumentException, and null text throws
                        // ArgumentNullException.
                        if (Regex.IsMatch(text, regex, options))
                        {
                            if (badRegexes == null || badRegexes.Length == 0)
                            {
                                return Item.ToRecognitionResult(Fieldname, 100, RecognitionType.Regex);
                            }
                            else
                            {
                                bool incorrect = false;
                                foreach (var badRegex in badRegexes)
                                {
                                    // In this branch, excluded patterns always match
                                    // case-insensitively, whatever IgnoreCase says.
                                    if (Regex.IsMatch(text, badRegex, RegexOptions.IgnoreCase))
                                    {
                                        incorrect = true;
                                        break;
                                    }
                                }
                                if (!incorrect)
                                {
                                    // A rejected match does not end the outer loop; later accepted
                                    // patterns are still tried on the same text.
                                    return Item.ToRecognitionResult(Fieldname, 100, RecognitionType.Regex);
                                }
                            }
                        }
                    }
                }

                if (preCorrection != null)
                {
                    // The raw text matched no pattern, so the corrected text is tried instead.
                    // Results from this point pass the corrected text to ToRecognitionResult along
                    // with the item.
                    text = preCorrection.Correct(text);

                    if (regexes != null)
                    {
                        foreach (var regex in regexes)
                        {

                            if (Regex.IsMatch(text, regex, options))
                            {
                                if (badRegexes == null || badRegexes.Length == 0)
                                {
                                    return Item.ToRecognitionResult(Fieldname, 100, text, RecognitionType.Regex);
                                }
                                else
                                {
                                    bool incorrect = false;
                                    foreach (var badRegex in badRegexes)
                                    {
                                        if (Regex.IsMatch(text, badRegex, RegexOptions.IgnoreCase))
                                        {
                                            incorrect = true;
                                            break;
                                        }
                                    }
                                    if (!incorrect)
                                    {
                                        return Item.ToRecognitionResult(Fieldname, 100, text, RecognitionType.Regex);
                                    }
                                }
                            }
                        }
                    }

                }

            }
            else
            {
                if (regexes != null)
                {
                    foreach (var regex1 in regexes)
                    {
                        // TrimStart removes every leading '^'. For example, "^\d{5}$" becomes
                        // "\d{5}$", so "AB12345" now matches, because an unanchored pattern may
                        // match at any position.
                        string regex = regex1.TrimStart('^');

                        // Here excluded patterns run with default, case-sensitive options. An
                        // empty array behaves like null, since Array.Exists finds nothing in it.
                        if (Regex.IsMatch(text, regex, options) && (badRegexes == null || !Array.Exists(badRegexes, badRegex => Regex.IsMatch(text, badRegex))))
                        {
                            // Only this uncorrected path reports StartsWith; the corrected path
                            // below reports Regex.
                            return Item.ToRecognitionResult(Fieldname, 100, RecognitionType.StartsWith);
                        }
                    }
                }

                if (preCorrection != null)
                {
                    text = preCorrection.Correct(text);

                    if (regexes != null)
                    {
                        foreach (var regex1 in regexes)
                        {
                            string regex = regex1.TrimStart('^');

                            if (Regex.IsMatch(text, regex, options))
                            {
                                if (badRegexes == null || badRegexes.Length == 0)
                                {
                                    return Item.ToRecognitionResult(Fieldname, 100, text, RecognitionType.Regex);
                                }
                                else
                                {
                                    bool incorrect = false;
                                    foreach (var badRegex in badRegexes)
                                    {
                                        // Unlike the first branch, excluded patterns here are
                                        // checked case-sensitively.
                                        if (Regex.IsMatch(text, badRegex))
                                        {
                                            incorrect = true;
                                            break;
                                        }
                                    }
                                    if (!incorrect)
                                    {
                                        return Item.ToRecognitionResult(Fieldname, 100, text, RecognitionType.Regex);
                                    }
                                }
                            }
                        }
                    }

                }
            }

            // Reached when no accepted pattern matched either text, including when Regexes is null
            // or empty or when preCorrection is null.
            return base.Validate(Item, Fieldname, RemoveStartingChar);
        }




    }
}

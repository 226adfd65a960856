/*
 * Validates a company name in one of two modes chosen by UseDataconnection. Without a connection,
 * the upper-cased text must end in a legal form or business word such as GMBH, KG, LTD, SERVICES
 * or HOTEL, matched by a large regex. Text starting with GMBH or CO. is rejected, and a
 * pre-corrected retry uses a similar regex. With a connection, the text is compared fuzzily with
 * the Name1 entry of the connection's query result, and the fuzzy score becomes the confidence.
 */
using System;
using valreza.Core.DataConnection;
using valreza.AF.Common.Fuzzy;
using System.Text.RegularExpressions;
using valreza.AF.Common.Attributes;
using valreza.AF.Common.PageOcr;
using valreza.AF.Common;
using valreza.AF.Common.Extensions;
using valreza.AF.Common.Recognition;
using valreza.CaptureThis.Common.Extensions;
using valreza.Recognition.ConfigurationForms;
using valreza.Recognition.FieldValidator;

namespace valreza.Recognition.Recognition.FieldValidator
{
    [Serializable()]
    public class ValidationCompany : FieldValidationBase
    {
        /// <summary>
        /// False by default, so the regex mode runs unless configured otherwise.
        /// </summary>
        private bool useDataconnection = false;
        /// <summary>
        /// When true, the general fuzzy pass is skipped and only the Levenshtein pass runs.
        /// </summary>
        private bool useLevenstheinOnly = false;
        private Guid connectionIdentifier = Guid.Empty;
        private bool initializedDatacCon = false;
        private IScriptDataConnection dataCon;
        /// <summary>
        /// One FuzzySearch instance per validator, reused across calls.
        /// </summary>
        FuzzySearch fuzzy = new FuzzySearch();

        public override string ToString()
        {
            return "Company";
        }

        /// <summary>
        /// Specifies whether to use the connection
        /// </summary>
        [SerializeToScript()]
        [ShowConfiguration(typeof(BooleanConfiguration), "", "", "Use the dataconnection to match the field content", 0)]
        public bool UseDataconnection
        {
            get
            {
                return useDataconnection;
            }
            set
            {
                useDataconnection = value;
            }
        }

        /// <summary>
        /// Specifies whether to use the connection the levenstein method only
        /// </summary>
        [SerializeToScript()]
        [ShowConfiguration(typeof(BooleanConfiguration), "", "", "Use only the levenshtein algorithm for matching:", 0)]
        public bool UseLevenstheinOnly
        {
            get
            {
                return useLevenstheinOnly;
            }
            set
            {
                useLevenstheinOnly = value;
            }
        }

        /// <summary>
        /// Specifies the Guid of Dataconnection which can be found in the configuration (aka manager)
        /// </summary>
        [SerializeToScript()]
        [ShowConfiguration(typeof(SelectDataConConfiguration), "", "", "Specify the data connection:", 1)]
        public Guid ConnectionIdentifier
        {
            get { return connectionIdentifier; }
            set { connectionIdentifier = value; }
        }

        /// <summary>
        /// The connection is resolved once. A null result is kept as well, so a connection that was
        /// missing on the first call is not looked up again.
        /// </summary>
        private void InitializeDataCon()
        {
            if (!initializedDatacCon)
            {
                dataCon = GetDataConnection(connectionIdentifier);
                initializedDatacCon = true;
            }
        }

        public override valreza.CaptureThis.Common.Recognition.RecognitionResult Validate(OcrItem Item, string Fieldname, bool RemoveStartingChar)
        {
            string ocrText = Item.Text;
            string ocrTextUpperCase = ocrText.ToUpper();

            if (!useDataconnection)
            {
                // The pattern allows an optional one or two leading digits, a run of letters
                // including Ü, Ö and Ä, an optional separator and further words, then one required
                // suffix at the end. It tolerates OCR variants such as "GNBH", "GMBLL" or "GMBII",
                // and "8" or "R" in place of "&".
                if (Regex.IsMatch(ocrTextUpperCase, @"^([1-9]{1,2})?[A-ZÜÖÄ]{1,32}( )?[!&+\.\-, 24]?( )?([A-ZÜÖÄ!\-&+\., ]{1,25})?([1-9])?( )?(GG?(M|N)( )?B(H|LL|II)(( )?((&|8|R)(\.)?( )?CO\.?( )?K?G?)?)?|KG|( |-)AG|(PTY(\/|-)?)?LTD\.?|\(EDMS\)BP..?|LIMITED|\(PTY\)( )?LTD|CC|(S|8)\.?A\.?(S|8)\.?|S\.?A\.?R\.?L\.?|( )E(\.)?G(\.)?|O\.?H\.?G\.?|GBR|K\.?G\.?|SOLUTIONS|CONSULTING|( )E.K.|( )S(\.)?A(\.)?|SOFT|SYSTEM(E|S)?|SPORTS|ONLINE|MARKT|MARKET|SERVICE(S)?|MEISTER|FOODS|.HANDEL|BETRIEB|HOTEL(S)?|SP\.?.Z\.?( )?(O|0)\.( )?(O|0)\.)$"))
                {
                    // Rejects text that begins with the legal form itself, such as "GMBH ..." or
                    // "CO.", because no name part precedes it.
                    if (!Regex.IsMatch(ocrTextUpperCase, @"^GMBH|^CO(\.)"))
                    {
                        // Normalizes variants of the GmbH & Co suffix, ignoring case; for example,
                        // "Muster GMBH 8 CO." becomes "Muster Gmbh & Co".
                        ocrText = Regex.Replace(ocrText, @"GMBH( )?(&|8|R)(\.)?( )?CO\.?", "Gmbh & Co", RegexOptions.IgnoreCase);
                        return Item.ToRecognitionResult(Fieldname, 100, ocrText, valreza.CaptureThis.Common.Recognition.RecognitionType.AdditiveFieldValidation);
                    }
                }

                if (preCorrection != null)
                {
                    // The corrected upper-case text is used only for matching. On success the
                    // original, uncorrected ocrText is returned, without the GmbH & Co
                    // normalization.
                    ocrTextUpperCase = preCorrection.Correct(ocrTextUpperCase);
                    if (Regex.IsMatch(ocrTextUpperCase, @"^([1-9]{1,2})?[A-ZÜÖÄ]{1,32}[&+\.\-, 24]?([A-ZÜÖÄ\-&8+\., ]{1,25})?([1-9])?( )?(GG?(M|N)( )?B(H|LL|II)(( )?((&|8)( )?CO\.?( )?K?G?))?|KG|( )AG|( )E.K.|(PTY(\/|-)?)?LTD\.?|\(EDMS\)BP..?|LIMITED|S\.?A\.?S\.?|S\.?A\.?R\.?L\.?|( )E(\.)?G(\.)?|O\.?H\.?G\.?|GBR|K\.?G\.?|SOLUTIONS|CONSULTING|( )SA|SOFT|SYSTEM(E|S)?|SPORTS|ONLINE|MARKT|MARKET|SERVICE(S)?|MEISTER|FOODS|.HANDEL|BETRIEB|HOTEL)$"))
                    {
                        if (!Regex.IsMatch(ocrTextUpperCase, @"^GMBH|^CO(\.)"))
                        {
                            return Item.ToRecognitionResult(Fieldname, 100, ocrText, valreza.CaptureThis.Common.Recognition.RecognitionType.AdditiveFieldValidation);
                        }
                    }
                }
            }
            else
            {
                // Returns null when there are no data connections. The result is also null when
                // the resolved connection or its query result is missing, or has no Name1 entry.
                if (DataConnections == null)
                    return null;

                InitializeDataCon();

                if (dataCon != null && dataCon.QueryResult != null)
                {
                    if (dataCon.QueryResult.ContainsKey("Name1"))
                    {
                        // fuzzyScore receives the score from the fuzzy call and becomes the result's
                        // confidence instead of 100.
                        int fuzzyScore = 0;
                        if (!useLevenstheinOnly)
                        {
                            // first we try this method, because it's faster and it can avoid problems with match to with long titles of e.g. companies 
                            if (!string.IsNullOrEmpty(fuzzy.RunGeneralFuzzyForFirstMatch(ocrText, dataCon.QueryResult["Name1"], 64, FieldType.SpecialField, out fuzzyScore)))
                            {
                                // Confidence is the fuzzy score, not 100, and the value returned
                                // is the OCR text rather than the matched Name1 entry.
                                return Item.ToRecognitionResult(Fieldname, fuzzyScore, ocrText, valreza.CaptureThis.Common.Recognition.RecognitionType.ReferenceFieldFuzzy);
                            }
                        }
                        // second: if there is no match we try the levensthein method
                        if (!string.IsNullOrEmpty(fuzzy.RunLevenstheinForFirstMatch(ocrText, dataCon.QueryResult["Name1"], 74, FieldType.SpecialField, out fuzzyScore)))
                        {
                            return Item.ToRecognitionResult(Fieldname, fuzzyScore, ocrText, valreza.CaptureThis.Common.Recognition.RecognitionType.ReferenceFieldFuzzy);
                        }
                    }
                }
            }
            // Reached when neither mode produced a match.
            return null;
        }
    }
}

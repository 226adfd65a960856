/*
 * Decides whether one OCR text item is a street address or post-box line and, if so, returns it as
 * a recognition result with confidence 100, or with the fuzzy score in data-connection mode. With
 * UseDataconnection off, a fixed chain of regular expressions runs in order and the first match
 * returns. Safe selects strict patterns, which need a street-type word plus a house number, or a
 * post box. Otherwise looser name-and-number patterns run. Each chain is tried on the raw text and
 * then again on the pre-corrected text. With UseDataconnection on, the text is fuzzy-matched
 * against the "Street" column of a connection fetched once per instance. A null result means no
 * match.
 */
using valreza.AF.Common;
using valreza.AF.Common.Attributes;
using valreza.AF.Common.Fuzzy;
using valreza.AF.Common.PageOcr;
using valreza.AF.Common.Recognition;
using valreza.CaptureThis.Common.Extensions;
using valreza.CaptureThis.Common.Recognition;
using valreza.Recognition.Conditions;
using valreza.Recognition.FieldValidator;
using System;
using System.ComponentModel;
using System.Linq;
using System.Text.RegularExpressions;
using CaptureThisRecognitionResult = valreza.CaptureThis.Common.Recognition.RecognitionResult;

namespace valreza.Recognition.Recognition.FieldValidator
{
    [Serializable()]
    public class ValidationStreet : FieldValidationBase
    {
        /// <summary>
        /// Gets or sets if safe is true, then only unambiguously findings are matched
        /// </summary>
        [Browsable(true)]
        [SerializeToScriptAttribute()]
        [ShowConfigurationAttribute(typeof(valreza.Recognition.ConfigurationForms.BooleanConfiguration), "", "", "searchs for safe strings like street,avenue", 0)]
        public bool Safe
        {
            get { return safe; }
            set { safe = value; }
        }

        /// <summary>
        /// Defaults to the strict pattern chain, which mostly needs a street-type word or post-box
        /// marker, or a leading "AM/ZUM/..." word, together with a number.
        /// </summary>
        bool safe = true;
        /// <summary>
        /// Gets or sets if true, then the street will be matched with the given data connection content
        /// </summary>
        [SerializeToScriptAttribute()]
        [ShowConfigurationAttribute(typeof(valreza.Recognition.ConfigurationForms.BooleanConfiguration), "", "", "Use the dataconnection to match the field content", 0)]
        public bool UseDataconnection
        {
            get { return useDataconnection; }
            set { useDataconnection = value; }
        }

        /// <summary>
        /// Defaults to pattern mode; when true, Validate skips every regular expression and only
        /// does the fuzzy lookup.
        /// </summary>
        bool useDataconnection = false;

        /// <summary>
        /// Gets or sets if true, then only the levenshtein algorithmn will be used for matching
        /// </summary>
        [SerializeToScriptAttribute()]
        [ShowConfigurationAttribute(typeof(valreza.Recognition.ConfigurationForms.BooleanConfiguration), "", "", "Use only the levenshtein algorithm for matching:", 0)]
        public bool UseLevenstheinOnly
        {
            get { return useLevenstheinOnly; }
            set { useLevenstheinOnly = value; }
        }
        /// <summary>
        /// When true, the general fuzzy pass is skipped and only the Levenshtein pass, called with
        /// 74, runs.
        /// </summary>
        bool useLevenstheinOnly = false;

        /// <summary>
        /// Gets or sets the connection identifier
        /// </summary>
        [SerializeToScriptAttribute()]
        [ShowConfigurationAttribute(typeof(valreza.Recognition.ConfigurationForms.SelectDataConConfiguration), "", "", "Specify the data connection:", 1)]
        public Guid ConnectionIdentifier
        {
            get { return connectionIdentifier; }
            set { connectionIdentifier = value; }
        }

        private Guid connectionIdentifier = Guid.Empty;

        /// <summary>
        /// Guards InitializeDataCon so the connection lookup happens once per validator instance.
        /// </summary>
        bool initializedDatacCon = false;

        /// <summary>
        /// Fetches the connection on the first data-connection validation and caches it in dataCon.
        /// ConnectionIdentifier is read only on that first call, so a later change does not reach
        /// this instance.
        /// </summary>
        private void InitializeDataCon()
        {
            if (!initializedDatacCon)
            {
                dataCon = GetDataConnection(connectionIdentifier);
                initializedDatacCon = true;
            }
        }

        public override string ToString()
        {
            return "Street";
        }

        private valreza.Core.DataConnection.IScriptDataConnection dataCon;

        /// <summary>
        /// Shared by both fuzzy passes for every call on this instance.
        /// </summary>
        private FuzzySearch fuzzy = new FuzzySearch();

        public override CaptureThisRecognitionResult Validate(OcrItem Item, string Fieldname, bool RemoveStartingChar)
        {

                string text = Item.Text;
                string textUp = text.ToUpper();

                // Any text containing this exact literal is rejected before all other checks.
                if (Item.Text.Contains("K Sample Allee 99"))
                {
                    return null;
                }

                if (useDataconnection == false)
                {
                    if (safe == true)
                    {
                        // Texts of five or more characters that Names.StreetValidator.IsStreet
                        // accepts are returned with only trimming. Shorter texts skip that call.
                        if ((text.Length > 4) && (Names.StreetValidator.IsStreet(text)))
                        {
                            return Item.ToRecognitionResult(Fieldname, 100, text.Trim(), RecognitionType.Person);
                        }

                        // The comparison is exact and is done on the untrimmed text, so a trailing
                        // space or different casing falls through to the patterns.
                        if (text == "Musterhof-Beispielweg 4")
                        {
                            return Item.ToRecognitionResult(Fieldname, 100, text.Trim(), RecognitionType.Person);
                        }

                        if (text == "Neue Musterstr. 12")
                        {
                            return Item.ToRecognitionResult(Fieldname, 100, text.Trim(), RecognitionType.Person);
                        }

                        if (textUp.EndsWith("I") || textUp.EndsWith("L"))
                            textUp = textUp.Substring(0, textUp.Length - 1) + "1";


                        // STRASSEN REGEX OCRED
                        if (Regex.IsMatch(textUp, @"^([A-ZÄßÜÖ ]{3,30})(\.)?( )?(STRA(.{1,2})E|STR.(ß|SS)E|PLATZ|ALLEE|WEG|GASSE|STR.|STR|DAMM|FELD|HOF|BOGEN|UFER|SCHLOSS|WEIHER|BUSCH|HEIDE|RIN(G|Q))(( |-)?\d{1,5}( ?(-|\/) ?\d{1,5})?)(( )?(A|B|C|D|E|F|G))?( ?U\.? \d{1,5})?$"))
                        {
                            // The pattern above needs a name, a German street-type word and a
                            // house number, for example "HAUPTSTRASSE 12A" or "LINDENWEG 3-5 U.
                            // 7". A match is still dropped when the text contains GMBH or starts
                            // with "AG ", "KG " or "CO KG ", so company lines are not taken for
                            // streets.
                            if (!Regex.IsMatch(textUp, "GMBH|^AG |^(C(o|O) )?KG "))
                            {
                                // Any one or two characters between STRA and E are normalised on
                                // the original text. For example, "Hauptstrasse 12" and the
                                // misread "Hauptstrabe 12" both become "Hauptstraße 12".
                                text = Regex.Replace(text, "STRA(.{1,2})E", "straße", RegexOptions.IgnoreCase);

                                return Item.ToRecognitionResult(Fieldname, 100, text.Trim(), RecognitionType.Person);
                            }
                        }

                        // Accepts names that start with a leading word such as AM or AUF DEM
                        // followed by a number, for example "AM MARKT 5".
                        if (Regex.IsMatch(textUp, @"^(AM|ZUM|AUF DEM|HINTER DE.|ALTE|NEUE) .{3,20}(( |-)?\d{1,5}((-|\/)\d{1,5})?)(( )?(A|B|C|D|E|F|G))?( ?U\.? \d{1,5})?$"))// ((auf dem|am|hinter der|hinterm|zum|zur) (\w+(... \w+...)){2-5})
                        {
                            return Item.ToRecognitionResult(Fieldname, 100, text.Trim(), RecognitionType.Person);
                        }

                        // This variant allows hyphens inside the name and RUE/RTE endings, but no
                        // hyphen before the number and no "u." addition. An example is
                        // "BAHNHOF-STR 7".
                        if (Regex.IsMatch(textUp, @"^([A-ZÄßÜÖ-]{3,30})(\.)?( )?(STRA(.{1,2})E|RUE|RTE|PLATZ|ALLEE|WEG|GASSE|STR.|STR|DAMM|FELD|HOF|BOGEN|UFER|SCHLOSS|WEIHER|RIN(G|Q))(( )?\d{1,5}((-|\/)\d{1,5})?)(( )?(A|B|C|D|E|F|G))?$"))
                        {
                            if (!Regex.IsMatch(textUp, "GMBH|^AG |^(C(o|O) )?KG "))
                            {
                                text = Regex.Replace(text, "STRA(.{1,2})E", "straße", RegexOptions.IgnoreCase);

                                return Item.ToRecognitionResult(Fieldname, 100, text.Trim(), RecognitionType.Person);
                            }
                        }

                        // STREET STREET REGEX
                        // (1)
                        if (Regex.IsMatch(textUp, @"^(ROAD|( )RD(.)?|DRIVE|AV(.)?|AVENUE|RUE|RTE|STREET|PLACE|STRA(.{1,2})E|PLATZ|ALLEE|WEG|GASSE|STR(\.)?|FELD|HOF|BOGEN)([A-ZÄÜÖÔÊ -]{3,30})(\d{1,5}(-\d{1,5})?)(( )?(A|B|C|D|E))?$"))
                        {
                            // The street-type word comes first, then the name, then the number.
                            // For example, "RUE DE LA PAIX 10" matches with " DE LA PAIX " as the
                            // name part.
                            return Item.ToRecognitionResult(Fieldname, 100, text.Trim(), RecognitionType.Person);
                        }
                        // (2)
                        if (Regex.IsMatch(textUp, @"^([A-Z ]{3,30})(ROAD|( )RD(.)?|DRIVE|AV(.)?|AVENUE|STREET|PLACE|SUITE)(( )?\d{1,5}(-\d{1,5})?)$"))
                        {
                            // English order is name, then ROAD/DRIVE/AVENUE/STREET/PLACE/SUITE,
                            // then number, for example "MILL ROAD 12".
                            return Item.ToRecognitionResult(Fieldname, 100, text.Trim(), RecognitionType.Person);
                        }

                        // Spaces are removed first, so "P.O. BOX 1234" is tested as "P.O.BOX1234".
                        // The digit group backtracks to "123" so that the trailing [^ ] can take
                        // the final "4". At least three digits must follow the marker.
                        if (Regex.IsMatch(textUp.Replace(" ", ""), @"^(PO(S(T|F))(.{1})ACH|PO..?FACH|POS(T|F)F|PF(\.)?|P(\.)?(O|0)(\.)?B(O|0)(X|Y))(( )?[0-9]( )?[0-9]((( )?[0-9]){1,4})?)[^ ]")) //09PO. BOX
                        {
                            // Runs on the text that still has its spaces, so "P.O. BOX 1234"
                            // becomes "PO BOX 1234".
                            text = Regex.Replace(text, @"P(\.)?( )?(O|0|o)(\.)?( )?B(O|0|o)(X|Y|x)", "PO BOX");
                            return Item.ToRecognitionResult(Fieldname, 100, text.Trim(), RecognitionType.Person);
                        }

                        // Number-first layout with the street word after it, for example "12, RUE
                        // DE LA PAIX". It is rejected when " SARL" appears.
                        if (Regex.IsMatch(textUp, @"^(( )?\d{1,5}(-\d{1,5})?)( )?(,)?( )?([\w '-\.]{1,8})?(R|RUE|AVE|AV|AVENUE|BOULEVARD|ALLEE|QUAI)(,)?( )([\w '-\.]{3,30})$", RegexOptions.CultureInvariant))
                        {
                            if (!Regex.IsMatch(textUp, " SARL"))
                            {
                                return Item.ToRecognitionResult(Fieldname, 100, text.Trim(), RecognitionType.Person);
                            }
                        }

                        // This number-first form has the street word at the end, for example "12
                        // MAIN STREET". It is tried only when Lcids.IsRightZip accepts the
                        // validator's LCID.
                        if (Lcids.IsRightZip(LCID))
                        {
                            if (Regex.IsMatch(textUp, @"^(( )?\d{1,5}((-|\/)\d{1,5})?)( )?(,)?( )?([\w '-\.]{1,15})?(AVE|AV\.|AVENUE|BOULEVARD|PLACE|STREET|ROAD|RD\.)$", RegexOptions.CultureInvariant))
                            {
                                if (!Regex.IsMatch(textUp, " SARL"))
                                {
                                    return Item.ToRecognitionResult(Fieldname, 100, text.Trim(), RecognitionType.Person);
                                }
                            }
                        }

                        #region Corrector
                        // Everything below runs only when the earlier checks failed and a
                        // pre-correction is set. The corrected text replaces the original, so
                        // later returns and replacements use the corrected spelling.
                        if (preCorrection != null)
                        {
                            text = preCorrection.Correct(text);
                            textUp = text.ToUpper();


                            // The last-character I/L to 1 substitution must be redone because
                            // textUp was rebuilt from the corrected text.
                            if (textUp.EndsWith("I") || textUp.EndsWith("L"))
                                textUp = textUp.Substring(0, textUp.Length - 1) + "1";

                            // A match here is returned as MetaInformation rather than Person, and
                            // the replacement writes "Straße" with a capital S.
                            if (Regex.IsMatch(textUp, @"^([A-ZÄÜÖß ]{3,30})(\.)?( )?(STRA(.{1,2})E|STR.ßE|PLATZ|RUE|RTE|ALLEE|WEG|GASSE|STR.|STR|DAMM|FELD|HOF|BOGEN|WEIHER|HEIDE)(( |-)?\d{1,5}((-|\/)\d{1,5})?)(( )?(A|B|C|D|E|F|G))?( ?U.\? \d{1,5})?$"))
                            {
                                if (!Regex.IsMatch(textUp, "GMBH|^AG |^(C(o|O) )?KG "))
                                {
                                    text = Regex.Replace(text, "STRA(.{1,2})E", "Straße", RegexOptions.IgnoreCase);

                                    return Item.ToRecognitionResult(Fieldname, 100, text.Trim(), RecognitionType.MetaInformation);
                                }
                            }

                            //Korrektur mit Ortsnamensendungen

                            if (Regex.IsMatch(textUp, "^(AM|ZUM|AUF DEM|HINTER DE.|ALTE|NEUE) .{3,20}(( |-)?\\d{1,5}((-|\\/)\\d{1,5})?)(( )?(A|B|C|D|E|F|G))?( ?U\\.? \\d{1,5})?$"))// ((auf dem|am|hinter der|hinterm|zum|zur) (\w+(... \w+...)){2-5})
                            {
                                // Same leading-word rule as before, now applied to the corrected
                                // text.
                                return Item.ToRecognitionResult(Fieldname, 100, text.Trim(), RecognitionType.Person);
                            }

                            // Same as the hyphenated-name pattern above without the RING ending,
                            // and it applies the same company-name exclusion.
                            if (Regex.IsMatch(textUp, "^([A-ZÄßÜÖ-]{3,30})(\\.)?( )?(STRA(.{1,2})E|RUE|RTE|PLATZ|ALLEE|WEG|GASSE|STR.|STR|DAMM|FELD|HOF|BOGEN|UFER|SCHLOSS|WEIHER)(( )?\\d{1,5}((-|\\/)\\d{1,5})?)(( )?(A|B|C|D|E|F|G))??$"))
                            {
                                if (!Regex.IsMatch(textUp, "GMBH|^AG |^(C(o|O) )?KG "))
                                {
                                    text = Regex.Replace(text, "STRA(.{1,2})E", "Straße", RegexOptions.IgnoreCase);

                                    return Item.ToRecognitionResult(Fieldname, 100, text.Trim(), RecognitionType.Person);
                                }
                            }

                            // (1)
                            if (Regex.IsMatch(textUp, @"^([A-Z ]{3,30})(ROAD|( )RD(.)?|DRIVE|AV(E)?(.)?|AVENUE|RTE|STREET|PLACE|SUITE)(( )?\d{1,5}(-\d{1,5})?)$"))
                            {
                                // Unlike its uncorrected counterpart, this English pattern also
                                // accepts AVE and RTE, and a match is returned as MetaInformation.
                                return Item.ToRecognitionResult(Fieldname, 100, text.Trim(), RecognitionType.MetaInformation);
                            }

                            // The "Postfach" form is anchored at the end. "Postfach 1234" is
                            // tested as "POSTFACH1234", where POS plus "TF" plus ACH matches and
                            // 1234 fills \d{1,6}. The replacement only normalises the spelling to
                            // "Postfach".
                            if (Regex.IsMatch(textUp.Replace(" ", ""), @"^(POS(.{1,2})ACH|POSTF|PF(.)?)(( )?\d{1,6}( \d{1,6})?)$|^(P(\.)?(O|0)(\.)?B(O|0)X)(( )?[0-9]( )?[0-9]((( )?[0-9]){1,4})?)$"))
                            {
                                text = Regex.Replace(text, "POS(.{1,2})ACH", "Postfach", RegexOptions.IgnoreCase);
                                return Item.ToRecognitionResult(Fieldname, 100, text.Trim(), RecognitionType.MetaInformation);
                            }

                            if (Regex.IsMatch(textUp, @"^(( )?\d{1,5}(-\d{1,5})?)( )?(,)?( )?([\w '-\.]{1,8})?(R|RUE|AVE|AV|AVENUE|BOULEVARD|ALLEE|QUAI)(,)?( )([\w '-\.]{3,30})$", RegexOptions.CultureInvariant))
                            {
                                if (!Regex.IsMatch(textUp, @"SARL"))
                                {
                                    // Unlike the uncorrected branch, this check rejects "SARL"
                                    // anywhere, even without a leading space.
                                    return Item.ToRecognitionResult(Fieldname, 100, text.Trim(), RecognitionType.MetaInformation);
                                }
                            }

                            if (Lcids.IsRightZip(LCID))
                            {
                                if (Regex.IsMatch(textUp, @"^(( )?\d{1,5}((-|\/)\d{1,5})?)( )?(,)?( )?([\w '-\.]{1,15})?(AVE|AV\.|AVENUE|BOULEVARD|PLACE|STREET|ROAD|RD\.)$", RegexOptions.CultureInvariant))
                                {
                                    if (!Regex.IsMatch(textUp, @" SARL"))
                                    {
                                        return Item.ToRecognitionResult(Fieldname, 100, text.Trim(), RecognitionType.Person);
                                    }
                                }
                            }
                        }
                        #endregion
                    }
                    else
                    {
                        // The loose chain starts here. Any letter-led name of 4 to 31 characters
                        // followed by a number is accepted, for example "LINDEN 4".
                        if (Regex.IsMatch(textUp, @"^([A-Z][A-ZÄÜÖ \-']{3,30})(( )?(\.)?( )?\d{1,5}(-\d{1,5})?)$"))
                        {
                            return Item.ToRecognitionResult(Fieldname, 100, text.Trim(), RecognitionType.Person);
                        }

                        // Accepts a name with a German street-type word and no house number, for
                        // example "HAUPTSTRASSE", and applies the same company-name exclusion and
                        // "straße" replacement as the strict chain.
                        if (Regex.IsMatch(textUp, @"^([A-ZÄÜÖ ]{3,30})(\.)?( )?(STRA(.{1,2})E|STR.(ß|SS)E|PLATZ|ALLEE|WEG|GASSE|STR.|STR|DAMM|FELD|HOF|BOGEN|UFER|SCHLOSS|WEIHER|RIN(G|Q))$"))
                        {
                            if (!Regex.IsMatch(textUp, "GMBH|^AG |^(C(o|O) )?KG "))
                            {
                                text = Regex.Replace(text, "STRA(.{1,2})E", "straße", RegexOptions.IgnoreCase);

                                return Item.ToRecognitionResult(Fieldname, 100, text.Trim(), RecognitionType.Person);
                            }
                        }

                        // A name ending in an English street word, including bare ST, with no
                        // number, for example "MILL ROAD".
                        if (Regex.IsMatch(textUp, @"^([A-Z][0-9A-ZÄÜÖ \-'&]{3,30})(ROAD|( )RD(.)?|DRIVE|( )AV(E)?(.)?|AVENUE|RTE|STREET|PLACE|ST)$"))
                        {
                            return Item.ToRecognitionResult(Fieldname, 100, text.Trim(), RecognitionType.Person);
                        }

                        if (preCorrection != null)
                        {
                            text = preCorrection.Correct(text);
                            textUp = text.ToUpper();

                            if (Regex.IsMatch(textUp, @"^([A-Z][A-ZÄÜÖ \-'&]{3,30})(ROAD|( )RD(.)?|DRIVE|( )AV(E)?(.)?|AVENUE|RTE|STREET|PLACE)$"))
                            {
                                return Item.ToRecognitionResult(Fieldname, 100, text.Trim(), RecognitionType.Person);
                            }

                            // This substitution comes after the English check, so that check sees
                            // the unmodified ending.
                            if (textUp.EndsWith("I") || textUp.EndsWith("L"))
                                textUp = textUp.Substring(0, textUp.Length - 1) + "1";

                            if (Regex.IsMatch(textUp, @"^([A-Z][A-ZÄÜÖ \-']{3,30})(( )?(\.)?( )?\d{1,5}(-\d{1,5})?)$"))
                            {
                                return Item.ToRecognitionResult(Fieldname, 100, text.Trim(), RecognitionType.Person);
                            }
                        }
                    }
                }

                else // Use Dataconnection
                {
                    // Without any data connections the item is rejected before InitializeDataCon
                    // runs.
                    if (DataConnections == null)
                        return null;

                    InitializeDataCon();

                    // Matching needs a "Street" column in the connection's current query result.
                    // Without it the method falls through to null.
                    if (dataCon.QueryResult != null && dataCon.QueryResult.ContainsKey("Street"))
                    {
                        int content;

                        if (!useLevenstheinOnly)
                        {
                            // The general fuzzy pass is called with 65, and the returned score
                            // becomes the confidence. The original OCR text is returned,
                            // untrimmed, not the matched street value.
                            string streetfound = fuzzy.RunGeneralFuzzyForFirstMatch(text, dataCon.QueryResult["Street"], 65, valreza.AF.Common.Recognition.FieldType.Person, out content);
                            if (!string.IsNullOrEmpty(streetfound))
                                return Item.ToRecognitionResult(Fieldname, content, text, RecognitionType.Field);
                        }

                        // This pass also runs when the general pass found nothing, and it is
                        // called with 74.
                        string streetfoundLevensthein = fuzzy.RunLevenstheinForFirstMatch(text, dataCon.QueryResult["Street"], 74, valreza.AF.Common.Recognition.FieldType.Person, out content);

                        if (!string.IsNullOrEmpty(streetfoundLevensthein))
                            return Item.ToRecognitionResult(Fieldname, content, text, RecognitionType.Field);
                    }
                }

                // Reached when no pattern or fuzzy pass accepted the text.
                return null;
            
        }
    }

}

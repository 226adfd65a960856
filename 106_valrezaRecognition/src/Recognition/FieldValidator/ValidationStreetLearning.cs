/*
 * Recognizes street addresses, house numbers and post office boxes in OCR text or, when
 * configured, matches the text against street values from a data connection. In pattern mode
 * Validate runs a fixed cascade of regular expressions from strict to loose, and the first
 * accepted match returns confidence 100 with the Validity container attached. A base-class
 * pre-correction, when present, is applied between stages, and its corrected text is used by every
 * later stage. In data-connection mode the connection is resolved once and the text is
 * fuzzy-matched against its Street column.
 */
using System;
using System.Text.RegularExpressions;
using valreza.AF.Common.Fuzzy;
using valreza.AF.Common.PageOcr;
using valreza.AF.Common.Recognition;
using valreza.CaptureThis.Common.Extensions;
using valreza.Recognition.Conditions;
using valreza.Recognition.FieldValidator;
using valreza.AF.Common.Attributes;
using valreza.Recognition.ConfigurationForms;
using valreza.AF.Common;
using System.ComponentModel;
using valreza.Core.DataConnection;
using valreza.CaptureThis.Common.Recognition;

namespace valreza.Recognition.Recognition.FieldValidator
{
    [Serializable]
    public class ValidationStreetLearning : FieldValidationBase
    {

        /// <summary>
        /// Attached to every pattern result; the data-connection results carry no container.
        /// </summary>
        private ValidityContainer _validity = new ValidityContainer(ValidityState.Safe, ValiditySource.Mapping, MatchingValidity.Unknown, null);

        private bool useDataconnection = false;
        private bool useLevenstheinOnly = false;
        private Guid connectionIdentifier = Guid.Empty;

        private IScriptDataConnection dataCon = null;

        /// <summary>
        /// Set after the first lookup, so the connection is resolved once per instance and later
        /// changes to ConnectionIdentifier do not reach dataCon.
        /// </summary>
        private bool initializedDatacCon = false;
        private FuzzySearch fuzzy = new FuzzySearch();

        public override string ToString()
        {
            return "StreetLearning";
        }

        [Browsable(true)]
        [ShowConfiguration(typeof(BooleanConfiguration), "", "", "searchs for safe strings like street,avenue")]
        [SerializeToScript()]
        public ValidityContainer Validity
        {
            get { return _validity; }
            set { _validity = value; }
        }

        /// <summary>
        /// Use the dataconnection to match the field content
        /// </summary>
        [SerializeToScript()]
        [ShowConfiguration(typeof(BooleanConfiguration), "", "", "Use the dataconnection to match the field content")]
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

        [SerializeToScript()]
        [ShowConfiguration(typeof(BooleanConfiguration), "", "", "Use only the levenshtein algorithm for matching:")]
        public bool UseLevenstheinOnly
        {
            get { return useLevenstheinOnly; }
            set { useLevenstheinOnly = value; }
        }

        [SerializeToScript()]
        [ShowConfiguration(typeof(SelectDataConConfiguration), "", "", "Specify the data connection:", 1)]
        public Guid ConnectionIdentifier
        {
            get { return connectionIdentifier; }
            set { connectionIdentifier = value; }
        }


        private void InitializeDataCon()
        {
            if (!initializedDatacCon)
            {
                dataCon = GetDataConnection(connectionIdentifier);
                initializedDatacCon = true;
            }
        }


        /// <summary>
        /// Stages are tried in order and the first accepted one returns. Patterns run on an
        /// uppercased copy, item, but the returned text is cut from transferItem using the match
        /// index and length, which relies on the uppercased copy having the same length.
        /// </summary>
        public override RecognitionResult Validate(OcrItem Item, string Fieldname, bool RemoveStartingChar)
        {

            string transferItem = Item.Text;
            string item = transferItem.ToUpper();

            if (!useDataconnection)
            {
                if (item.EndsWith("I") || item.EndsWith("L"))
                    item = item.Substring(0, item.Length - 1) + "1";

                // Anchored German form: optional VON/VOM/IM/AM/ZUM/ZUR, 3 to 30 letters, a street
                // ending and a required house number with an optional letter or range.
                // "HAUPTSTRASSE 12A" matches as HAUPT + STRASSE + " 12" + "A".
                Match match = Regex.Match(item, @"^((VON|VOM|IM|AM|ZUM|ZUR)?[A-ZÄßÜÖ]{3,30})(\.)?( )?(STRA(.{1,2})E|STR.(ß|SS)E|PLATZ|ALLEE|WEG|GASSE|STR.|STR|DAMM|FELD|HOF|BOGEN|UFER|SCHLOSS|WEIHER|BUSCH|HEIDE|RIN(G|Q))(( |-)?\d{1,5}(\s?(A|B|C|D|E|F|G)?(\s?(-|\/))?((A|B|C|D|E|F|G)|\d{1,5})?)?)");

                if (match.Success)
                {
                    // Matches containing GMBH, or starting with "AG ", "KG " or "CO KG ", are
                    // treated as company names and fall through to the next stage.
                    if (!Regex.IsMatch(match.Value, "GMBH|^AG |^(C(o|O) )?KG "))
                    {
                        return Item.ToRecognitionResult(Fieldname, 100, transferItem.Substring(match.Index, match.Length).Trim(), RecognitionType.Pattern, _validity);
                    }
                }

                // Covers names led by IN, AUF, AN or VON and a 3 to 5 letter word, such as "AN DER
                // ALSTERSTRASSE 5"; an added number like "U. 7" is kept in the match.
                match = Regex.Match(item, @"^((IN|AUF|AN|IN|VON)\s[A-ZÄßÜÖ]{3,5}\s?[A-ZÄßÜÖ]{3,15})(STRA(.{1,2})E|STR.(ß|SS)E|PLATZ|ALLEE|WEG|GASSE|STR.|STR|DAMM|FELD|HOF|BOGEN|UFER|SCHLOSS|WEIHER|BUSCH|HEIDE|RIN(G|Q))(( |-)?\d{1,5}( ?(-|\/) ?\d{1,5})?)(( )?(A|B|C|D|E|F|G))?( ?U\.? \d{1,5})?");

                if (match.Success)
                {
                    if (!Regex.IsMatch(match.Value, "GMBH|^AG |^(C(o|O) )?KG "))
                    {
                        return Item.ToRecognitionResult(Fieldname, 100, transferItem.Substring(match.Index, match.Length).Trim(), RecognitionType.Pattern, _validity);
                    }
                }

                // AM or ZUM plus 3 to 20 arbitrary characters and a number, so "AM MARKT 7" passes
                // without any street ending; this stage has no company filter.
                match = Regex.Match(item, @"^(AM|ZUM) .{3,20}(( |-)?\d{1,5}((-|\/)\d{1,5})?)(( )?(A|B|C|D|E|F|G))?( ?U\.? \d{1,5})?");

                if (match.Success)
                {
                    return Item.ToRecognitionResult(Fieldname, 100, transferItem.Substring(match.Index, match.Length).Trim(), RecognitionType.Pattern, _validity);
                }

                // at first regard german street endings
                match = Regex.Match(item, @"^([A-ZÄÜÖß-]{3,30})(\.)?( )?(STRA(.{1,2})E|RUE|RTE|PLATZ|ALLEE|WEG|GASSE|STR.|STR|DAMM|FELD|HOF|BOGEN|UFER|SCHLOSS|WEIHER|RIN(G|Q))(( )?\d{1,5}((-|\/)\d{1,5})?)(( )?(A|B|C|D|E|F|G))?");

                // This stage allows hyphens in the name and RUE or RTE endings, so "SCHILLER-STR
                // 3" matches.
                if (match.Success)
                {
                    if (!Regex.IsMatch(match.Value, "GMBH|^AG |^(C(o|O) )?KG "))
                    {
                        return Item.ToRecognitionResult(Fieldname, 100, transferItem.Substring(match.Index, match.Length).Trim(), RecognitionType.Pattern, _validity);
                    }
                }

                // Street type first, then name, then number, as in "RUE DE LA PAIX 12"; no company
                // filter applies.
                match = Regex.Match(item, @"^(ROAD|( )RD(.)?|DRIVE|AV(.)?|AVENUE|RUE|RTE|STREET|PLACE|STRA(.{1,2})E|PLATZ|ALLEE|WEG|GASSE|STR(\.)?|FELD|HOF|BOGEN)([A-ZÄÜÖÔÊ -]{3,30})(\d{1,5}(-\d{1,5})?)(( )?(A|B|C|D|E))?");

                // found a string like "PLATZ Street400"
                if (match.Success)
                {
                    return Item.ToRecognitionResult(Fieldname, 100, transferItem.Substring(match.Index, match.Length).Trim(), RecognitionType.Pattern, _validity);
                }

                match = Regex.Match(item, @"^([A-Z ]{3,30})(ROAD|( )RD(.)?|DRIVE|AV(.)?|AVENUE|STREET|PLACE|SUITE)(( )?\d{1,5}(-\d{1,5})?)");

                // found a string like "Street Place22"
                if (match.Success)
                {
                    return Item.ToRecognitionResult(Fieldname, 100, transferItem.Substring(match.Index, match.Length).Trim(), RecognitionType.Pattern, _validity);
                }

                // Spaces are removed before matching, so "P O BOX 12" and "POSTFACH 1234" both
                // reach the digit groups. The index and length then refer to the space-free
                // string, so the result is cut from the original text with its spaces removed
                // as well.
                match = Regex.Match(item.Replace(" ", ""), "^(PO(S(T|F))(.{1})ACH|PO..?FACH|POS(T|F)F|PF(\\.)?|P(\\.)?(O|0)(\\.)?B(O|0)X)(( )?[0-9]( )?[0-9]((( )?[0-9]){1,4})?)");

                // found a string like "PostfachPF1234"
                if (match.Success)
                {
                    return Item.ToRecognitionResult(Fieldname, 100, transferItem.Replace(" ", "").Substring(match.Index, match.Length).Trim(), RecognitionType.Pattern, _validity);
                }

                // Number before the name: "12 RUE DE LA PAIX" matches as 12, RUE and "DE LA PAIX".
                // A match containing " SARL" is rejected.
                match = Regex.Match(item, @"^(( )?\d{1,5}(-\d{1,5})?)( )?(,)?( )?([\w '-\.]{1,8})?(R|RUE|AVE|AV|AVENUE|BOULEVARD|ALLEE|QUAI)(,)?( )([\w '-\.]{3,30})", RegexOptions.CultureInvariant);
                if (match.Success)
                {
                    if (!Regex.IsMatch(match.Value, @" SARL"))
                    {
                        return Item.ToRecognitionResult(Fieldname, 100, transferItem.Substring(match.Index, match.Length).Trim(), RecognitionType.Pattern, _validity);
                    }
                }

                // Runs only for locales accepted by Lcids.IsRightZip. The street-type word ends
                // the match, so "45 MAIN STREET" needs no trailing name.
                if (Lcids.IsRightZip(LCID))
                {
                    match = Regex.Match(item, @"^(( )?\d{1,5}((-|\/)\d{1,5})?)( )?(,)?( )?([\w '-\.]{1,15})?(AVE|AV\.|AVENUE|BOULEVARD|PLACE|STREET|ROAD|RD\.)", RegexOptions.CultureInvariant);
                    if (match.Success)
                    {
                        if (!Regex.IsMatch(match.Value, @" SARL"))
                        {
                            return Item.ToRecognitionResult(Fieldname, 100, transferItem.Substring(match.Index, match.Length).Trim(), RecognitionType.Pattern, _validity);
                        }
                    }
                }

                // No street ending required: two letter runs of 4 to 15 and a number. The runs may
                // split one word, so "LINDENHOF 3" matches as LIND + ENHOF + " 3".
                match = Regex.Match(item, @"^([A-ZÄßÜÖ]{4,15}\s?[A-ZÄßÜÖ]{4,15}\.?(\s|-)?\d{1,5}(\s?(A|B|C|D|E|F|G)?(\s?(-|\/))?((A|B|C|D|E|F|G)|\d{1,5})?)?)");

                if (match.Success)
                {
                    if (!Regex.IsMatch(match.Value, "GMBH|^AG |^(C(o|O) )?KG "))
                    {
                        return Item.ToRecognitionResult(Fieldname, 100, transferItem.Substring(match.Index, match.Length).Trim(), RecognitionType.Pattern, _validity);
                    }
                }

                // Retry after pre-correction. transferItem and item keep the corrected text after
                // this block, so every later stage works on it too. These patterns have no ^
                // anchor, so the address may start anywhere in the text.
                if (preCorrection != null)
                {
                    transferItem = preCorrection.Correct(transferItem);
                    item = transferItem.ToUpper();

                    if (item.EndsWith("I") || item.EndsWith("L"))
                        item = item.Substring(0, item.Length - 1) + "1";

                    // Same German form as the first stage but unanchored; its result is marked
                    // CorrectedPattern.
                    match = Regex.Match(item, @"((VON|VOM|IM|AM|ZUM|ZUR)?[A-ZÄÜÖß]{3,30})(\.)?( )?(STRA(.{1,2})E|STR.ßE|PLATZ|RUE|RTE|ALLEE|WEG|GASSE|STR.|STR|DAMM|FELD|HOF|BOGEN|WEIHER|HEIDE)(( |-)?\d{1,5}((-|\/)\d{1,5})?)(( )?(A|B|C|D|E|F|G))?( ?U\.? \d{1,5})?");

                    if (match.Success)
                    {
                        if (!Regex.IsMatch(match.Value, "GMBH|^AG |^(C(o|O) )?KG "))
                        {
                            return Item.ToRecognitionResult(Fieldname, 100, transferItem.Substring(match.Index, match.Length).Trim(), RecognitionType.CorrectedPattern, _validity);
                        }
                    }

                    match = Regex.Match(item, @"(AM|ZUM) .{3,20}(( |-)?\d{1,5}((-|\/)\d{1,5})?)(( )?(A|B|C|D|E|F|G))?( ?U\.? \d{1,5})?");

                    if (match.Success)
                    {
                        return Item.ToRecognitionResult(Fieldname, 100, transferItem.Substring(match.Index, match.Length).Trim(), RecognitionType.Pattern, _validity);
                    }

                    // The lazy ?? on the trailing letter group means it is never taken, since
                    // nothing follows it: for "BERGSTR 3 A" the match ends at "3".
                    match = Regex.Match(item, @"([A-ZÄÜÖß-]{3,30})(\.)?( )?(STRA(.{1,2})E|RUE|RTE|PLATZ|ALLEE|WEG|GASSE|STR.|STR|DAMM|FELD|HOF|BOGEN|UFER|SCHLOSS|WEIHER)(( )?\d{1,5}((-|\/)\d{1,5})?)(( )?(A|B|C|D|E|F|G))??");

                    if (match.Success)
                    {
                        if (!Regex.IsMatch(match.Value, "GMBH|^AG |^(C(o|O) )?KG "))
                        {
                            return Item.ToRecognitionResult(Fieldname, 100, transferItem.Substring(match.Index, match.Length).Trim(), RecognitionType.Pattern, _validity);
                        }
                    }

                    match = Regex.Match(item, @"([A-Z ]{3,30})(ROAD|( )RD(.)?|DRIVE|AV(E)?(.)?|AVENUE|RTE|STREET|PLACE|SUITE)(( )?\d{1,5}(-\d{1,5})?)");

                    // found a string like "Street Place22"
                    if (match.Success)
                    {
                        return Item.ToRecognitionResult(Fieldname, 100, transferItem.Substring(match.Index, match.Length).Trim(), RecognitionType.CorrectedPattern, _validity);
                    }

                    // Either a POSTFACH-type word with its number at the very end of the
                    // space-free text, or P.O.BOX at its start; the cut again uses the space-free
                    // original.
                    match = Regex.Match(item.Replace(" ", ""), "(POS(.{1,2})ACH|POSTF|PF(.)?)(( )?\\d{1,6}( \\d{1,6})?)$|^(P(\\.)?(O|0)(\\.)?B(O|0)X)(( )?[0-9]( )?[0-9]((( )?[0-9]){1,4})?)");

                    // found a string like "PostfachPF1234"
                    if (match.Success)
                    {
                        return Item.ToRecognitionResult(Fieldname, 100, transferItem.Replace(" ", "").Substring(match.Index, match.Length).Trim(), RecognitionType.CorrectedPattern, _validity);
                    }

                    // Unlike the anchored number-first stage, any SARL in the match rejects it,
                    // not only one after a space.
                    match = Regex.Match(item, @"(( )?\d{1,5}(-\d{1,5})?)( )?(,)?( )?([\w '-\.]{1,8})?(R|RUE|AVE|AV|AVENUE|BOULEVARD|ALLEE|QUAI)(,)?( )([\w '-\.]{3,30})", RegexOptions.CultureInvariant);
                    if (match.Success)
                    {
                        if (!Regex.IsMatch(match.Value, @"SARL"))
                        {
                            return Item.ToRecognitionResult(Fieldname, 100, transferItem.Substring(match.Index, match.Length).Trim(), RecognitionType.CorrectedPattern, _validity);
                        }
                    }

                    if (Lcids.IsRightZip(LCID))
                    {
                        match = Regex.Match(item, @"^(( )?\d{1,5}((-|\/)\d{1,5})?)( )?(,)?( )?([\w '-\.]{1,15})?(AVE|AV\.|AVENUE|BOULEVARD|PLACE|STREET|ROAD|RD\.)", RegexOptions.CultureInvariant);
                        if (match.Success)
                        {
                            if (!Regex.IsMatch(match.Value, @" SARL"))
                            {
                                return Item.ToRecognitionResult(Fieldname, 100, transferItem.Substring(match.Index, match.Length).Trim(), RecognitionType.Pattern, _validity);
                            }
                        }
                    }
                }

                // last hopefull attempt
                match = Regex.Match(item, @"([A-ZÄÜÖ]{3,30})?(\.)?( )?[A-ZÄÜÖ]{3,30}(STRA(.{1,2})E|STR.(ß|SS)E|PLATZ|ALLEE|WEG|GASSE|STR.|STR|DAMM|FELD|HOF|BOGEN|UFER|SCHLOSS|WEIHER|RIN(G|Q))");

                // From here no house number is needed: "HAUPTSTRASSE" alone matches as HAUPT +
                // STRASSE, still subject to the company filter.
                if (match.Success)
                {
                    if (!Regex.IsMatch(match.Value, "GMBH|^AG |^(C(o|O) )?KG "))
                    {
                        return Item.ToRecognitionResult(Fieldname, 100, transferItem.Substring(match.Index, match.Length).Trim(), RecognitionType.Pattern, _validity);
                    }
                }

                match = Regex.Match(item, @"((VON|VOM|IM|AM|ZUM|ZUR)?[A-ZÄÜÖ]{3,30})(\.)?( )?(STRA(.{1,2})E|STR.(ß|SS)E|PLATZ|ALLEE|WEG|GASSE|STR.|STR|DAMM|FELD|HOF|BOGEN|UFER|SCHLOSS|WEIHER|RIN(G|Q))");

                if (match.Success)
                {
                    if (!Regex.IsMatch(match.Value, "GMBH|^AG |^(C(o|O) )?KG "))
                    {
                        return Item.ToRecognitionResult(Fieldname, 100, transferItem.Substring(match.Index, match.Length).Trim(), RecognitionType.Pattern, _validity);
                    }
                }

                // English street type anywhere in the text, with a name that starts with a letter
                // and may hold digits, &, ' or hyphens; "ELM ST" matches as E + "LM " + ST.
                match = Regex.Match(item, @"([A-Z][0-9A-ZÄÜÖ \-'&]{3,30})(ROAD|( )RD(.)?|DRIVE|( )AV(E)?(.)?|AVENUE|RTE|STREET|PLACE|ST)");

                // found a string like "Pl. de la ChapellePlace"
                if (match.Success)
                {
                    return Item.ToRecognitionResult(Fieldname, 100, transferItem.Substring(match.Index, match.Length).Trim(), RecognitionType.Pattern, _validity);
                }

                // The optional whitespace before the zipcode can only flag a streetname if the last chars contain letters
                match = Regex.Match(item, @"(( )?\d{1,4}(-\d{1,4})?)( )?(,)?( )?([\w '-\.]{1,8})?(,)?( )([\w '-\.]{3,30})", RegexOptions.CultureInvariant);

                if (match.Success)
                {
                    // Accepts only if more than 6 characters remain after removing digits and
                    // spaces and the match does not end in a digit. "12 AVENUE FOCH" leaves
                    // AVENUEFOCH, 10 characters, and passes. "12 BIS 345" leaves BIS, 3
                    // characters, and ends in 5, so it is rejected.
                    if (Regex.Replace(match.Value, @"\d*", "").Replace(" ", "").Length > 6 && !Regex.IsMatch(match.Value.Substring(match.Value.Length - 1), @"\d"))
                    {
                        return Item.ToRecognitionResult(Fieldname, 100, transferItem.Substring(match.Index, match.Length).Trim(), RecognitionType.Pattern, _validity);
                    }
                }

                // Correct runs on transferItem as it now stands, which is already the corrected
                // text when the block above ran.
                if (preCorrection != null)
                {
                    transferItem = preCorrection.Correct(transferItem);
                    item = transferItem.ToUpper();
                    match = Regex.Match(item, @"([A-Z][A-ZÄÜÖ \-'&]{3,30})(ROAD|( )RD(.)?|DRIVE|( )AV(E)?(.)?|AVENUE|RTE|STREET|PLACE)");

                    if (match.Success)
                    {
                        return Item.ToRecognitionResult(Fieldname, 100, transferItem.Substring(match.Index, match.Length).Trim(), RecognitionType.Pattern, _validity);
                    }

                    // Here the I/L replacement comes after the English stage, so only the
                    // number-first stage below sees it.
                    if (item.EndsWith("I") || item.EndsWith("L"))
                        item = item.Substring(0, item.Length - 1) + "1";

                    // The optional whitespace before the zipcode can only flag a streetname if the last chars contain letters
                    match = Regex.Match(item, @"(( )?\d{1,5}(-\d{1,5})?)( )?(,)?( )?([\w '-\.]{1,8})?(,)?( )([\w '-\.]{3,30})", RegexOptions.CultureInvariant);

                    if (match.Success)
                    {
                        // This variant keeps spaces in the count and needs more than 5: "12 BIS
                        // 345" leaves " BIS ", 5 characters, and fails.
                        if (Regex.Replace(match.Value, @"\d*", "").Length > 5 && !Regex.IsMatch(match.Value.Substring(match.Value.Length - 1), @"\d"))
                        {
                            return Item.ToRecognitionResult(Fieldname, 100, transferItem.Substring(match.Index, match.Length).Trim(), RecognitionType.Pattern, _validity);
                        }
                    }
                }
                                        
            }
            else
            {
                // With no data connections configured, this mode matches nothing.
                if (DataConnections == null)
                    return null;
    
                InitializeDataCon();
    
                // Matching needs a query result with a Street column; otherwise null is returned.
                if (dataCon.QueryResult != null && dataCon.QueryResult.ContainsKey("Street"))
                {
                    int GKX;
                    // The general fuzzy search at threshold 65 runs first unless
                    // UseLevenstheinOnly is set, and Levenshtein at 74 is the fallback. GKX
                    // becomes the confidence. The returned text is the OCR text, not the matched
                    // entry; the found string is only tested for being non-empty.
                    if (!useLevenstheinOnly && !string.IsNullOrEmpty(fuzzy.RunGeneralFuzzyForFirstMatch(transferItem, dataCon.QueryResult["Street"], 65, FieldType.Address, out GKX)))
                    {
                        return Item.ToRecognitionResult(Fieldname, GKX, transferItem, RecognitionType.WhitelistMatching);
                    }
                    if (!string.IsNullOrEmpty(fuzzy.RunLevenstheinForFirstMatch(transferItem, dataCon.QueryResult["Street"], 74, FieldType.Address, out GKX)))
                    {
                        return Item.ToRecognitionResult(Fieldname, GKX, transferItem, RecognitionType.WhitelistMatching);
                    }
                }
            }
            return null;            
        }
    }
}

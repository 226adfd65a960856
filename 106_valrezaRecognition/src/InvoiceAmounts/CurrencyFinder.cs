/*
 * Finds a currency marker in the OCR text of invoice amounts, records it as a "Currency"
 * recognition result and, where asked, strips the marker from the amount text. Regex patterns held
 * in public static fields are tested in a fixed order: euro, dollar, yen, pound, then Swiss franc
 * where that test is present. The first hit wins, so a text carrying two markers reports the one
 * tested earlier. Each GetCurrency overload adds at most one result to the given
 * RecognitionResultSet, marked plausible with the currency-discovery source. The array overload
 * also returns the Currency value, which CorrectAmountResult can take to remove that currency's
 * marker from a result's text. The overload taking RecognitionResult amounts detects and removes
 * in one pass, changing the matched amount's Text in place.
 */
using System;
using System.Text.RegularExpressions;
using valreza.AF.Common.PageOcr;
using valreza.CaptureThis.Common.Recognition;

namespace valreza.Recognition.InvoiceAmounts
{
    /// <summary>
    /// Container class which provides static Methods, which are called to determine the correct currency
    /// </summary>
    [Serializable]
    public static class CurrencyFinder
    {
        /// <summary>
        /// All regular expressions to find the appropriate currencies in an OCR <see cref="string"/>
        /// </summary>
        public static string Regex_Currency_Chf = "CHF|Fr\\.$|SFR";
        /// <summary>
        /// Euro detection, applied case-insensitively, matches a euro sign anywhere, or EUR, EURO
        /// or EUROS at the start or end of the text. It also matches a lone trailing E that follows
        /// a space or a digit. For example, "12,50 E" and "12,50E" both match, while "ABE" does
        /// not, because a letter precedes the E.
        /// </summary>
        public static string Regex_Currency_Euro = "[€]|EUR(O(S)?)?$|^EUR(O(S)?)?|(( )|[0-9])E$";
        /// <summary>
        /// Used only for removal: the last alternative takes an optional space plus the trailing E,
        /// so the digit in front stays. "12,50E" becomes "12,50" and "12,50 E" also becomes
        /// "12,50". Replacing with the detection pattern above would also delete the digit that
        /// matched before the E, turning "12,50E" into "12,5".
        /// </summary>
        public static string Regex_Replace_Currency_Euro = "[€]|EUR(O(S)?)?$|^EUR(O(S)?)?|(( )?)E$";
        /// <summary>
        /// Matches a dollar sign only as the first or last character. "5$" and "$5" match, but "US$
        /// 5" and "1$5" do not; a replace removes both ends, so "$12$" becomes "12".
        /// </summary>
        public static string Regex_Currency_Usd = "[$]$|^[$]";
        /// <summary>
        /// Matches Yen only at the start or end of the text, in any letter case under the
        /// IgnoreCase option used by every caller.
        /// </summary>
        public static string Regex_Currency_Yen = "Yen$|^Yen";
        /// <summary>
        /// A pound sign matches anywhere, while GBP, POUND and POUNDS count only at the start or
        /// end. The combined completeCurrency pattern below concatenates these fields when the type
        /// is initialised, in declaration order. It must therefore stay declared after them:
        /// declared earlier, it would join null values into "^(||||)$", which matches only the
        /// empty string.
        /// </summary>
        public static string Regex_Currency_Pound = "([£]|GBP|POUND(S)?)$|^([£]|GBP|POUND(S)?)|£";

        /// <summary>
        /// These codes become the text of the "Currency" recognition result that each GetCurrency
        /// overload creates. They are separate from the detection patterns, so "EUR" is written out
        /// whether the text showed a euro sign, EUROS or a trailing E.
        /// </summary>
        public static string Currency_USD = "USD";
        public static string Currency_EURO = "EUR";
        public static string Currency_Yen = "Yen";
        public static string Currency_Pound = "GBP";
        public static string Currency_Chf = "CHF";

        /// <summary>
        /// Regular expression to match if an OCR <see cref="String"/> contains any currency which can be found
        /// </summary>
        public static string completeCurrency =
            "^(" + Regex_Currency_Chf
            + "|" + Regex_Currency_Euro
            + "|" + Regex_Currency_Usd
            + "|" + Regex_Currency_Yen
            + "|" + Regex_Currency_Pound
            + ")$";

        /// <summary>
        /// Checks whether the given <paramref name="items"/> contain any currency
        /// </summary>
        /// <param name="items">
        /// the <see cref="valreza.AF.Common.PageOcr.OcrItem"></see> array
        /// </param>
        /// <param name="page">page</param>
        /// <returns>the first currency found, or <see cref="Currency.Unknown"/></returns>
        public static Currency GetCurrency(
            RecognitionResultSet results,
            int page,
            Guid identifier,
            params valreza.AF.Common.PageOcr.OcrItem[] items)
        {
            // A null array, like an empty one, skips the loop and ends in Currency.Unknown without
            // touching results.
            if (items != null)
            {
                // Items are scanned in array order, and all five patterns are tried on one item
                // before moving to the next. An early item carrying any marker therefore beats a
                // later item, whatever the currency. Each item's Text must be non-null, since
                // Regex.IsMatch throws ArgumentNullException for null input.
                foreach (OcrItem item in items)
                {
                    // Euro is tested first, which settles overlaps. For example, "GBP 5E" matches
                    // the euro pattern through its trailing "5E", so Euro is returned even though
                    // GBP is also present.
                    if (Regex.IsMatch(item.Text, CurrencyFinder.Regex_Currency_Euro, RegexOptions.IgnoreCase))
                    {
                        // The new result carries the EUR code under the field name "Currency",
                        // with the matching OcrItem as its source plus the page and identifier
                        // passed in. results is dereferenced only on a match, so it must be
                        // non-null whenever any item can match.
                        RecognitionResult rr = results.CreateRecognitionResult(CurrencyFinder.Currency_EURO, "Currency", RecognitionType.FromPageText, item, page, identifier);
                        // Every branch stamps the same validity, plausible and sourced from
                        // currency discovery, with matching validity left unknown. Only the
                        // currency code differs between branches.
                        rr.Validity = new ValidityContainer(ValidityState.Plausible, ValiditySource.CurrencyDiscovery, MatchingValidity.Unknown, null);
                        return Currency.Euro;
                    }
                    if (Regex.IsMatch(item.Text, CurrencyFinder.Regex_Currency_Usd, RegexOptions.IgnoreCase))
                    {
                        RecognitionResult rr = results.CreateRecognitionResult(CurrencyFinder.Currency_USD, "Currency", RecognitionType.FromPageText, item, page, identifier);
                        rr.Validity = new ValidityContainer(ValidityState.Plausible, ValiditySource.CurrencyDiscovery, MatchingValidity.Unknown, null);
                        return Currency.Usd;
                    }
                    if (Regex.IsMatch(item.Text, CurrencyFinder.Regex_Currency_Yen, RegexOptions.IgnoreCase))
                    {
                        RecognitionResult rr = results.CreateRecognitionResult(CurrencyFinder.Currency_Yen, "Currency", RecognitionType.FromPageText, item, page, identifier);
                        rr.Validity = new ValidityContainer(ValidityState.Plausible, ValiditySource.CurrencyDiscovery, MatchingValidity.Unknown, null);
                        return Currency.Yen;
                    }
                    if (Regex.IsMatch(item.Text, CurrencyFinder.Regex_Currency_Pound, RegexOptions.IgnoreCase))
                    {
                        RecognitionResult rr = results.CreateRecognitionResult(CurrencyFinder.Currency_Pound, "Currency", RecognitionType.FromPageText, item, page, identifier);
                        rr.Validity = new ValidityContainer(ValidityState.Plausible, ValiditySource.CurrencyDiscovery, MatchingValidity.Unknown, null);
                        return Currency.Pound;
                    }
                    // Swiss franc is tried last: CHF and SFR anywhere in the text, or "Fr." only
                    // at the very end. Text that also carries an earlier-tested marker never
                    // reaches this branch.
                    if (Regex.IsMatch(item.Text, CurrencyFinder.Regex_Currency_Chf, RegexOptions.IgnoreCase))
                    {
                        RecognitionResult rr = results.CreateRecognitionResult(CurrencyFinder.Currency_Chf, "Currency", RecognitionType.FromPageText, item, page, identifier);
                        rr.Validity = new ValidityContainer(ValidityState.Plausible, ValiditySource.CurrencyDiscovery, MatchingValidity.Unknown, null);
                        return Currency.Chf;
                    }
                }
            }
            // Reached when no item matched any pattern; in that case nothing has been added to
            // results.
            return Currency.Unknown;
        }

        /// <summary>
        /// Removes, in place, every match of the chosen currency's pattern from result.Text,
        /// leaving the digits for later parsing. It does not create a recognition result, unlike
        /// the GetCurrency overloads.
        /// </summary>
        public static void CorrectAmountResult(RecognitionResult result, Currency currency)
        {
            // A null result or an empty text leaves everything unchanged; Regex.Replace is never
            // called on null here.
            if (result != null && !string.IsNullOrEmpty(result.Text))
            {
                // Currency.Unknown, and any value without a case below, falls through the switch
                // and leaves the text as it was.
                switch (currency)
                {
                    case Currency.Euro:
                        // Uses the removal variant of the euro pattern so a digit before a
                        // trailing E survives. Only the trailing-E alternative takes adjacent
                        // whitespace: "EUR 12,50" becomes " 12,50", with the leading space kept.
                        result.Text = Regex.Replace(result.Text, CurrencyFinder.Regex_Replace_Currency_Euro, "", RegexOptions.IgnoreCase);
                        break;
                    case Currency.Usd:
                        // Both a leading and a trailing dollar sign are removed in one call, so "$
                        // 12" becomes " 12" and "12$" becomes "12".
                        result.Text = Regex.Replace(result.Text, CurrencyFinder.Regex_Currency_Usd, "", RegexOptions.IgnoreCase);
                        break;
                    case Currency.Yen:
                        result.Text = Regex.Replace(result.Text, CurrencyFinder.Regex_Currency_Yen, "", RegexOptions.IgnoreCase);
                        break;
                    case Currency.Pound:
                        result.Text = Regex.Replace(result.Text, CurrencyFinder.Regex_Currency_Pound, "", RegexOptions.IgnoreCase);
                        break;
                    case Currency.Chf:
                        // CHF and SFR are removed wherever they occur, while "Fr." is removed only
                        // at the end of the text.
                        result.Text = Regex.Replace(result.Text, CurrencyFinder.Regex_Currency_Chf, "", RegexOptions.IgnoreCase);
                        break;
                }
            }
        }

        /// <summary>
        /// Checks if the text of one of the <see cref="OcrItem"></see>s matches one of the currencies
        /// </summary>
        /// <param name="brutValue">
        /// may be null
        /// </param>
        /// <param name="netValue">
        /// may be null
        /// </param>
        /// <param name="vatValue">
        /// may be null
        /// </param>
        /// <param name="discount">
        /// may be null
        /// </param>
        public static void GetCurrency(
            OcrItem brutValue,
            OcrItem netValue,
            OcrItem vatValue,
            OcrItem discount,
            RecognitionResultSet results,
            int page,
            Guid identifier)
        {
            // Amount fields are examined in the order gross, net, VAT, discount, and null fields
            // are skipped. A non-null field whose Text is null makes Regex.IsMatch throw. A field
            // that carries no marker lets the search continue to the next field, so one call
            // records the currency of the first field that shows one.
            if (brutValue != null)
            {
                // Within one field, the currencies are tried in the same order as in the array
                // overload. The return after each hit means a call adds at most one result.
                if (Regex.IsMatch(brutValue.Text, CurrencyFinder.Regex_Currency_Euro, RegexOptions.IgnoreCase))
                {
                    RecognitionResult rr = results.CreateRecognitionResult(CurrencyFinder.Currency_EURO, "Currency", RecognitionType.FromPageText, brutValue, page, identifier);
                    rr.Validity = new ValidityContainer(ValidityState.Plausible, ValiditySource.CurrencyDiscovery, MatchingValidity.Unknown, null);
                    return;
                }
                else if (Regex.IsMatch(brutValue.Text, CurrencyFinder.Regex_Currency_Usd, RegexOptions.IgnoreCase))
                {
                    RecognitionResult rr = results.CreateRecognitionResult(CurrencyFinder.Currency_USD, "Currency", RecognitionType.FromPageText, brutValue, page, identifier);
                    rr.Validity = new ValidityContainer(ValidityState.Plausible, ValiditySource.CurrencyDiscovery, MatchingValidity.Unknown, null);
                    return;
                }
                else if (Regex.IsMatch(brutValue.Text, CurrencyFinder.Regex_Currency_Yen, RegexOptions.IgnoreCase))
                {
                    RecognitionResult rr = results.CreateRecognitionResult(CurrencyFinder.Currency_Yen, "Currency", RecognitionType.FromPageText, brutValue, page, identifier);
                    rr.Validity = new ValidityContainer(ValidityState.Plausible, ValiditySource.CurrencyDiscovery, MatchingValidity.Unknown, null);
                    return;
                }
                else if (Regex.IsMatch(brutValue.Text, CurrencyFinder.Regex_Currency_Pound, RegexOptions.IgnoreCase))
                {
                    RecognitionResult rr = results.CreateRecognitionResult(CurrencyFinder.Currency_Pound, "Currency", RecognitionType.FromPageText, brutValue, page, identifier);
                    rr.Validity = new ValidityContainer(ValidityState.Plausible, ValiditySource.CurrencyDiscovery, MatchingValidity.Unknown, null);
                    return;
                }
                else if (Regex.IsMatch(brutValue.Text, CurrencyFinder.Regex_Currency_Chf, RegexOptions.IgnoreCase))
                {
                    RecognitionResult rr = results.CreateRecognitionResult(CurrencyFinder.Currency_Chf, "Currency", RecognitionType.FromPageText, brutValue, page, identifier);
                    rr.Validity = new ValidityContainer(ValidityState.Plausible, ValiditySource.CurrencyDiscovery, MatchingValidity.Unknown, null);
                    return;
                }
            }
            // The net amount is examined only when the gross amount is null or carried no marker.
            if (netValue != null)
            {
                if (Regex.IsMatch(netValue.Text, CurrencyFinder.Regex_Currency_Euro, RegexOptions.IgnoreCase))
                {
                    RecognitionResult rr = results.CreateRecognitionResult(CurrencyFinder.Currency_EURO, "Currency", RecognitionType.FromPageText, netValue, page, identifier);
                    rr.Validity = new ValidityContainer(ValidityState.Plausible, ValiditySource.CurrencyDiscovery, MatchingValidity.Unknown, null);
                    return;
                }
                else if (Regex.IsMatch(netValue.Text, CurrencyFinder.Regex_Currency_Usd, RegexOptions.IgnoreCase))
                {
                    RecognitionResult rr = results.CreateRecognitionResult(CurrencyFinder.Currency_USD, "Currency", RecognitionType.FromPageText, netValue, page, identifier);
                    rr.Validity = new ValidityContainer(ValidityState.Plausible, ValiditySource.CurrencyDiscovery, MatchingValidity.Unknown, null);
                    return;
                }
                else if (Regex.IsMatch(netValue.Text, CurrencyFinder.Regex_Currency_Yen, RegexOptions.IgnoreCase))
                {
                    RecognitionResult rr = results.CreateRecognitionResult(CurrencyFinder.Currency_Yen, "Currency", RecognitionType.FromPageText, netValue, page, identifier);
                    rr.Validity = new ValidityContainer(ValidityState.Plausible, ValiditySource.CurrencyDiscovery, MatchingValidity.Unknown, null);
                    return;
                }
                else if (Regex.IsMatch(netValue.Text, CurrencyFinder.Regex_Currency_Pound, RegexOptions.IgnoreCase))
                {
                    RecognitionResult rr = results.CreateRecognitionResult(CurrencyFinder.Currency_Pound, "Currency", RecognitionType.FromPageText, netValue, page, identifier);
                    rr.Validity = new ValidityContainer(ValidityState.Plausible, ValiditySource.CurrencyDiscovery, MatchingValidity.Unknown, null);
                    return;
                }
                else if (Regex.IsMatch(netValue.Text, CurrencyFinder.Regex_Currency_Chf, RegexOptions.IgnoreCase))
                {
                    RecognitionResult rr = results.CreateRecognitionResult(CurrencyFinder.Currency_Chf, "Currency", RecognitionType.FromPageText, netValue, page, identifier);
                    rr.Validity = new ValidityContainer(ValidityState.Plausible, ValiditySource.CurrencyDiscovery, MatchingValidity.Unknown, null);
                    return;
                }
            }
            // The VAT amount is examined only when neither gross nor net produced a result.
            if (vatValue != null)
            {
                if (Regex.IsMatch(vatValue.Text, CurrencyFinder.Regex_Currency_Euro, RegexOptions.IgnoreCase))
                {
                    RecognitionResult rr = results.CreateRecognitionResult(CurrencyFinder.Currency_EURO, "Currency", RecognitionType.FromPageText, vatValue, page, identifier);
                    rr.Validity = new ValidityContainer(ValidityState.Plausible, ValiditySource.CurrencyDiscovery, MatchingValidity.Unknown, null);
                    return;
                }
                else if (Regex.IsMatch(vatValue.Text, CurrencyFinder.Regex_Currency_Usd, RegexOptions.IgnoreCase))
                {
                    RecognitionResult rr = results.CreateRecognitionResult(CurrencyFinder.Currency_USD, "Currency", RecognitionType.FromPageText, vatValue, page, identifier);
                    rr.Validity = new ValidityContainer(ValidityState.Plausible, ValiditySource.CurrencyDiscovery, MatchingValidity.Unknown, null);
                    return;
                }
                else if (Regex.IsMatch(vatValue.Text, CurrencyFinder.Regex_Currency_Yen, RegexOptions.IgnoreCase))
                {
                    RecognitionResult rr = results.CreateRecognitionResult(CurrencyFinder.Currency_Yen, "Currency", RecognitionType.FromPageText, vatValue, page, identifier);
                    rr.Validity = new ValidityContainer(ValidityState.Plausible, ValiditySource.CurrencyDiscovery, MatchingValidity.Unknown, null);
                    return;
                }
                else if (Regex.IsMatch(vatValue.Text, CurrencyFinder.Regex_Currency_Pound, RegexOptions.IgnoreCase))
                {
                    RecognitionResult rr = results.CreateRecognitionResult(CurrencyFinder.Currency_Pound, "Currency", RecognitionType.FromPageText, vatValue, page, identifier);
                    rr.Validity = new ValidityContainer(ValidityState.Plausible, ValiditySource.CurrencyDiscovery, MatchingValidity.Unknown, null);
                    return;
                }
                else if (Regex.IsMatch(vatValue.Text, CurrencyFinder.Regex_Currency_Chf, RegexOptions.IgnoreCase))
                {
                    RecognitionResult rr = results.CreateRecognitionResult(CurrencyFinder.Currency_Chf, "Currency", RecognitionType.FromPageText, vatValue, page, identifier);
                    rr.Validity = new ValidityContainer(ValidityState.Plausible, ValiditySource.CurrencyDiscovery, MatchingValidity.Unknown, null);
                    return;
                }
            }
            // The discount is examined last, so its branches need no return. Its tests cover euro,
            // dollar, yen and pound.
            if (discount != null)
            {
                if (Regex.IsMatch(discount.Text, CurrencyFinder.Regex_Currency_Euro, RegexOptions.IgnoreCase))
                {
                    RecognitionResult rr = results.CreateRecognitionResult(CurrencyFinder.Currency_EURO, "Currency", RecognitionType.FromPageText, discount, page, identifier);
                    rr.Validity = new ValidityContainer(ValidityState.Plausible, ValiditySource.CurrencyDiscovery, MatchingValidity.Unknown, null);
                }
                else if (Regex.IsMatch(discount.Text, CurrencyFinder.Regex_Currency_Usd, RegexOptions.IgnoreCase))
                {
                    RecognitionResult rr = results.CreateRecognitionResult(CurrencyFinder.Currency_USD, "Currency", RecognitionType.FromPageText, discount, page, identifier);
                    rr.Validity = new ValidityContainer(ValidityState.Plausible, ValiditySource.CurrencyDiscovery, MatchingValidity.Unknown, null);
                }
                else if (Regex.IsMatch(discount.Text, CurrencyFinder.Regex_Currency_Yen, RegexOptions.IgnoreCase))
                {
                    RecognitionResult rr = results.CreateRecognitionResult(CurrencyFinder.Currency_Yen, "Currency", RecognitionType.FromPageText, discount, page, identifier);
                    rr.Validity = new ValidityContainer(ValidityState.Plausible, ValiditySource.CurrencyDiscovery, MatchingValidity.Unknown, null);
                }
                else if (Regex.IsMatch(discount.Text, CurrencyFinder.Regex_Currency_Pound, RegexOptions.IgnoreCase))
                {
                    RecognitionResult rr = results.CreateRecognitionResult(CurrencyFinder.Currency_Pound, "Currency", RecognitionType.FromPageText, discount, page, identifier);
                    rr.Validity = new ValidityContainer(ValidityState.Plausible, ValiditySource.CurrencyDiscovery, MatchingValidity.Unknown, null);
                }
            }
        }

        /// <summary>
        /// Checks if the text of one of the amounts matches one of the currencies and if so removes the currency from that text
        /// </summary>
        /// <param name="brutValue">
        /// may be null
        /// </param>
        /// <param name="netValue">
        /// may be null
        /// </param>
        /// <param name="vatValue">
        /// may be null
        /// </param>
        /// <param name="discount">
        /// may be null
        /// </param>
        public static void GetCurrency(
            RecognitionResult brutValue,
            RecognitionResult netValue,
            RecognitionResult vatValue,
            RecognitionResult discount,
            RecognitionResultSet results,
            int page,
            Guid identifier)
        {
            // Same field order as the OcrItem overload, but it also strips the found marker from
            // the matching amount's Text. Calling either overload with four null literals for the
            // amounts is ambiguous between the two in C#, so at least one argument must have a
            // typed value.
            if (brutValue != null)
            {
                if (Regex.IsMatch(brutValue.Text, CurrencyFinder.Regex_Currency_Euro, RegexOptions.IgnoreCase))
                {
                    // Passes null as the item argument, unlike the OcrItem overload, so the new
                    // currency result is built from the code, page and identifier alone.
                    RecognitionResult rr = results.CreateRecognitionResult(CurrencyFinder.Currency_EURO, "Currency", RecognitionType.FromPageText, null, page, identifier);
                    rr.Validity = new ValidityContainer(ValidityState.Plausible, ValiditySource.CurrencyDiscovery, MatchingValidity.Unknown, null);
                    // The marker is removed only after the currency result is created, and it
                    // changes the caller's gross amount object. For example, "100 EUR" becomes
                    // "100 ", because the EUR-at-end alternative does not take the space before
                    // it.
                    brutValue.Text = Regex.Replace(brutValue.Text, CurrencyFinder.Regex_Replace_Currency_Euro, "", RegexOptions.IgnoreCase);
                    return;
                }
                else if (Regex.IsMatch(brutValue.Text, CurrencyFinder.Regex_Currency_Usd, RegexOptions.IgnoreCase))
                {
                    RecognitionResult rr = results.CreateRecognitionResult(CurrencyFinder.Currency_USD, "Currency", RecognitionType.FromPageText, null, page, identifier);
                    rr.Validity = new ValidityContainer(ValidityState.Plausible, ValiditySource.CurrencyDiscovery, MatchingValidity.Unknown, null);
                    // No IgnoreCase option is given here; the dollar sign has no letter case, so
                    // the result is the same.
                    brutValue.Text = Regex.Replace(brutValue.Text, CurrencyFinder.Regex_Currency_Usd, "");
                    return;
                }
                else if (Regex.IsMatch(brutValue.Text, CurrencyFinder.Regex_Currency_Yen, RegexOptions.IgnoreCase))
                {
                    RecognitionResult rr = results.CreateRecognitionResult(CurrencyFinder.Currency_Yen, "Currency", RecognitionType.FromPageText, null, page, identifier);
                    rr.Validity = new ValidityContainer(ValidityState.Plausible, ValiditySource.CurrencyDiscovery, MatchingValidity.Unknown, null);
                    brutValue.Text = Regex.Replace(brutValue.Text, CurrencyFinder.Regex_Currency_Yen, "", RegexOptions.IgnoreCase);
                    return;
                }
                else if (Regex.IsMatch(brutValue.Text, CurrencyFinder.Regex_Currency_Pound, RegexOptions.IgnoreCase))
                {
                    RecognitionResult rr = results.CreateRecognitionResult(CurrencyFinder.Currency_Pound, "Currency", RecognitionType.FromPageText, null, page, identifier);
                    rr.Validity = new ValidityContainer(ValidityState.Plausible, ValiditySource.CurrencyDiscovery, MatchingValidity.Unknown, null);
                    brutValue.Text = Regex.Replace(brutValue.Text, CurrencyFinder.Regex_Currency_Pound, "", RegexOptions.IgnoreCase);
                    return;
                }
            }
            // The net amount is checked and stripped only when the gross amount was null or had
            // none of the four markers.
            if (netValue != null)
            {
                if (Regex.IsMatch(netValue.Text, CurrencyFinder.Regex_Currency_Euro, RegexOptions.IgnoreCase))
                {
                    RecognitionResult rr = results.CreateRecognitionResult(CurrencyFinder.Currency_EURO, "Currency", RecognitionType.FromPageText, null, page, identifier);
                    rr.Validity = new ValidityContainer(ValidityState.Plausible, ValiditySource.CurrencyDiscovery, MatchingValidity.Unknown, null);
                    netValue.Text = Regex.Replace(netValue.Text, CurrencyFinder.Regex_Replace_Currency_Euro, "", RegexOptions.IgnoreCase);
                    return;
                }
                else if (Regex.IsMatch(netValue.Text, CurrencyFinder.Regex_Currency_Usd, RegexOptions.IgnoreCase))
                {
                    RecognitionResult rr = results.CreateRecognitionResult(CurrencyFinder.Currency_USD, "Currency", RecognitionType.FromPageText, null, page, identifier);
                    rr.Validity = new ValidityContainer(ValidityState.Plausible, ValiditySource.CurrencyDiscovery, MatchingValidity.Unknown, null);
                    netValue.Text = Regex.Replace(netValue.Text, CurrencyFinder.Regex_Currency_Usd, "");
                    return;
                }
                else if (Regex.IsMatch(netValue.Text, CurrencyFinder.Regex_Currency_Yen, RegexOptions.IgnoreCase))
                {
                    RecognitionResult rr = results.CreateRecognitionResult(CurrencyFinder.Currency_Yen, "Currency", RecognitionType.FromPageText, null, page, identifier);
                    rr.Validity = new ValidityContainer(ValidityState.Plausible, ValiditySource.CurrencyDiscovery, MatchingValidity.Unknown, null);
                    netValue.Text = Regex.Replace(netValue.Text, CurrencyFinder.Regex_Currency_Yen, "", RegexOptions.IgnoreCase);
                    return;
                }
                else if (Regex.IsMatch(netValue.Text, CurrencyFinder.Regex_Currency_Pound, RegexOptions.IgnoreCase))
                {
                    RecognitionResult rr = results.CreateRecognitionResult(CurrencyFinder.Currency_Pound, "Currency", RecognitionType.FromPageText, null, page, identifier);
                    rr.Validity = new ValidityContainer(ValidityState.Plausible, ValiditySource.CurrencyDiscovery, MatchingValidity.Unknown, null);
                    netValue.Text = Regex.Replace(netValue.Text, CurrencyFinder.Regex_Currency_Pound, "", RegexOptions.IgnoreCase);
                    return;
                }
            }
            // The VAT amount is stripped only when neither gross nor net carried a marker.
            if (vatValue != null)
            {
                if (Regex.IsMatch(vatValue.Text, CurrencyFinder.Regex_Currency_Euro, RegexOptions.IgnoreCase))
                {
                    RecognitionResult rr = results.CreateRecognitionResult(CurrencyFinder.Currency_EURO, "Currency", RecognitionType.FromPageText, null, page, identifier);
                    rr.Validity = new ValidityContainer(ValidityState.Plausible, ValiditySource.CurrencyDiscovery, MatchingValidity.Unknown, null);
                    vatValue.Text = Regex.Replace(vatValue.Text, CurrencyFinder.Regex_Replace_Currency_Euro, "", RegexOptions.IgnoreCase);
                    return;
                }
                else if (Regex.IsMatch(vatValue.Text, CurrencyFinder.Regex_Currency_Usd, RegexOptions.IgnoreCase))
                {
                    RecognitionResult rr = results.CreateRecognitionResult(CurrencyFinder.Currency_USD, "Currency", RecognitionType.FromPageText, null, page, identifier);
                    rr.Validity = new ValidityContainer(ValidityState.Plausible, ValiditySource.CurrencyDiscovery, MatchingValidity.Unknown, null);
                    vatValue.Text = Regex.Replace(vatValue.Text, CurrencyFinder.Regex_Currency_Usd, "");
                    return;
                }
                else if (Regex.IsMatch(vatValue.Text, CurrencyFinder.Regex_Currency_Yen, RegexOptions.IgnoreCase))
                {
                    RecognitionResult rr = results.CreateRecognitionResult(CurrencyFinder.Currency_Yen, "Currency", RecognitionType.FromPageText, null, page, identifier);
                    rr.Validity = new ValidityContainer(ValidityState.Plausible, ValiditySource.CurrencyDiscovery, MatchingValidity.Unknown, null);
                    vatValue.Text = Regex.Replace(vatValue.Text, CurrencyFinder.Regex_Currency_Yen, "", RegexOptions.IgnoreCase);
                    return;
                }
                else if (Regex.IsMatch(vatValue.Text, CurrencyFinder.Regex_Currency_Pound, RegexOptions.IgnoreCase))
                {
                    RecognitionResult rr = results.CreateRecognitionResult(CurrencyFinder.Currency_Pound, "Currency", RecognitionType.FromPageText, null, page, identifier);
                    rr.Validity = new ValidityContainer(ValidityState.Plausible, ValiditySource.CurrencyDiscovery, MatchingValidity.Unknown, null);
                    vatValue.Text = Regex.Replace(vatValue.Text, CurrencyFinder.Regex_Currency_Pound, "", RegexOptions.IgnoreCase);
                    return;
                }
            }
            // The discount is handled last and without a return; a match here both adds the
            // currency result and removes the marker from discount.Text.
            if (discount != null)
            {
                if (Regex.IsMatch(discount.Text, CurrencyFinder.Regex_Currency_Euro, RegexOptions.IgnoreCase))
                {
                    RecognitionResult rr = results.CreateRecognitionResult(CurrencyFinder.Currency_EURO, "Currency", RecognitionType.FromPageText, null, page, identifier);
                    rr.Validity = new ValidityContainer(ValidityState.Plausible, ValiditySource.CurrencyDiscovery, MatchingValidity.Unknown, null);
                    discount.Text = Regex.Replace(discount.Text, CurrencyFinder.Regex_Replace_Currency_Euro, "", RegexOptions.IgnoreCase);
                }
                else if (Regex.IsMatch(discount.Text, CurrencyFinder.Regex_Currency_Usd, RegexOptions.IgnoreCase))
                {
                    RecognitionResult rr = results.CreateRecognitionResult(CurrencyFinder.Currency_USD, "Currency", RecognitionType.FromPageText, null, page, identifier);
                    rr.Validity = new ValidityContainer(ValidityState.Plausible, ValiditySource.CurrencyDiscovery, MatchingValidity.Unknown, null);
                    discount.Text = Regex.Replace(discount.Text, CurrencyFinder.Regex_Currency_Usd, "");
                }
                else if (Regex.IsMatch(discount.Text, CurrencyFinder.Regex_Currency_Yen, RegexOptions.IgnoreCase))
                {
                    RecognitionResult rr = results.CreateRecognitionResult(CurrencyFinder.Currency_Yen, "Currency", RecognitionType.FromPageText, null, page, identifier);
                    rr.Validity = new ValidityContainer(ValidityState.Plausible, ValiditySource.CurrencyDiscovery, MatchingValidity.Unknown, null);
                    discount.Text = Regex.Replace(discount.Text, CurrencyFinder.Regex_Currency_Yen, "", RegexOptions.IgnoreCase);
                }
                else if (Regex.IsMatch(discount.Text, CurrencyFinder.Regex_Currency_Pound, RegexOptions.IgnoreCase))
                {
                    RecognitionResult rr = results.CreateRecognitionResult(CurrencyFinder.Currency_Pound, "Currency", RecognitionType.FromPageText, null, page, identifier);
                    rr.Validity = new ValidityContainer(ValidityState.Plausible, ValiditySource.CurrencyDiscovery, MatchingValidity.Unknown, null);
                    discount.Text = Regex.Replace(discount.Text, CurrencyFinder.Regex_Currency_Pound, "", RegexOptions.IgnoreCase);
                }
            }
        }
    }
}

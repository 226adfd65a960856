/*
 * Finds or normalizes a delivery date field, page by page over the OCR results. On a page where
 * the configured field has no result, it first looks for a line stating that delivery equals the
 * invoice date and copies that page's InvoiceDate. Failing that, it looks for a labelled line
 * followed by a dd.mm.yy(yy) date and takes that date. On a page where the field exists, a
 * month-and-year value is completed to a full date using the invoice date. If no page yields or
 * holds the field, a FailedDeliveryDateSearch warning is added.
 */
using valreza.AF.Common.Logging;
using valreza.AF.Common.PageOcr;
using valreza.CaptureThis.Common.Recognition;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Text.RegularExpressions;

namespace valreza.Recognition.PostScriptActions
{
    using valreza.AF.Common;
    using valreza.AF.Common.Attributes;
    using valreza.AF.Common.Extensions;
    using valreza.Recognition.Attributes;
    using valreza.Recognition.ConfigurationForms;

    public class DeliveryDateSearchAndNormalization : PostScriptActionBase
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(DeliveryDateSearchAndNormalization));
        /// <summary>
        /// German phrases saying that the delivery or service date equals the invoice date;
        /// Initialize lowercases them and joins them into one alternation.
        /// </summary>
        private string[] regexes = new string[] {
            "Liefer(datum|termin) ?(\\=|gleich) ?Rechnungsdatum",
            "(Leistung|Liefer).?(s?datum)? ?entspricht ?(dem)? ?Rechnungsdatum",
            "TAG DER LEISTUNG ?(\\=|gleich) ?RECHNUNGSDATUM",
            "= Tag der Lieferung",
            "\\(= ?(Konto-Nr.)? ?Tag ?der ?Lieferung\\)",
            "Rechnungsdatum ist ?=? ?Leistungsdatum",
            "Rechnungsdatum ?= ?Leistungsdatum",
            "Rechnungsdatum ?ist ?identisch ?mit ?dem ?Auslieferungsdatum",
            "Leistungen ?wurden ?zwischen ?annahme-? ?und ?rechnungstag",
            "Rechnungsdatum ?gleich ?Lieferdatum",
            "Leist./Liefer. ?erfolgte ?im ?Monat ?der ?Rechnungsstellung",
            "Rechnungsdatum ?ist ?identisch ?mit ?dem",
            "Rechnungsdatum ?als ?Leistungsdatum",
            "Leistungserbringungsdatum ?ist ?gleich ?Rechnungsdatum",
            "Leistungserbringung ?erfolgte ?zw. ?Annahme-? ?und ?rechnungsdatum",
            "Zeitpunkt der Rechnungsausstellung als Zeitpunkt der Leistung",
            "gilt ?das ?Rechnungsdatum ?als ?Lieferdatum",
            "(Leistung|Liefer.?.?.?).?(s?datu(m|rn))? ?entspricht de"
        };
        /// <summary>
        /// Label texts that are directly followed by the delivery date on the same line; they are
        /// used as regex alternatives in front of dateRegex.
        /// </summary>
        private string[] valuesInLine = new string[] {
            "LEISTUNG ERBRACHT ZWISCHEN AUFTRAGSDATUM U. DEM",
            "DIE LIEFERUNG ERF. IM MONAT der RECHNUNGSSTELLUNG",
            "LST-Dat.",
            "Liefer-/Leistungsdatum:"
        };

        /// <summary>
        /// Set once the two combined patterns are built, so Initialize does the string work only on
        /// the first Process call of an instance.
        /// </summary>
        private bool initialized = false;
        private string fieldName;

        /// <summary>
        /// Named group Date: two digits, a dot, two digits, a dot, then two to four digits.
        /// </summary>
        string dateRegex = @"(?<Date>\d{2}\.\d{2}\.\d{2,4})";
        string dateEqualInvoiceDate = null;
        string dateInLine = null;

        [SerializeToScript(null)]
        [ShowConfiguration(typeof(FieldnameConfiguration), "", "", "Fieldname:", 0)]
        [Configurable(ConfigurationType.Fieldname)]
        public string Fieldname
        {
            get { return fieldName; }
            set { fieldName = value; }
        }

        public override string ToString()
        {
            return "Find and normalize Delivery date";
        }

        private void Initialize()
        {
            if (initialized == false)
            {
                string parr = "";

                foreach (string s in regexes)
                {
                    if (!string.IsNullOrEmpty(parr))
                    {
                        parr += "|";
                    }

                    // Replacing "datum" with "datu(rn|m)" also accepts OCR reading the final m as
                    // rn. ToLower runs first, so upper-case forms such as DATUM are covered too.
                    parr += s.ToLower().Replace("datum", "datu(rn|m)");
                }

                dateEqualInvoiceDate = "(" + parr + ")";

                parr = "";

                foreach (string s in valuesInLine)
                {
                    if (!string.IsNullOrEmpty(parr))
                    {
                        parr += "|";
                    }

                    parr += s;
                }

                // The combined pattern matches a label, an optional space and the Date group, for
                // example "LST-Dat. " followed by a two-two-four digit date.
                dateInLine = "(" + parr + ")( )?" + dateRegex;

                initialized = true;
            }
        }

        /// <summary>
        /// Strips the dots, then parses. An lcid of 0 becomes 1031, and for cultures other than
        /// 1031 and 1036 a culture-specific parse is tried first. Otherwise the digits must be six
        /// long (ddMMyy) or eight long (ddMMyyyy), so dd.MM.yy gives six digits. Any failure
        /// returns false with Date set to DateTime.Now.
        /// </summary>
        public static bool IsDate(string str, out DateTime Date, int lcid)
        {
            bool result = true;
            try
            {
                str = str.Replace(".", "");

                Date = DateTime.Now;

                if (lcid == 0)
                    lcid = 1031;

                CultureInfo culture = new CultureInfo(lcid);

                if (lcid != 1031 &&
                    lcid != 1036 &&
                    lcid != 0)
                {
                    try
                    {
                        Date = DateTime.Parse(str, culture);
                        return true;
                    }
                    catch
                    {

                    }
                }

                culture = new CultureInfo(1031);

                if (str.Length == 6)
                {
                    Date = DateTime.ParseExact(str, "ddMMyy", culture);
                }
                else if (str.Length == 8)
                {
                    Date = DateTime.ParseExact(str, "ddMMyyyy", culture);
                }
                else
                {
                    Date = DateTime.Now;
                    return false;
                }

            }
            catch (Exception)
            {
                Date = DateTime.Now;
                result = false;
            }

            return result;
        }

        public override void Process()
        {
            Initialize();

            bool success = false;

            // success carries over between pages: once a page has produced or held the field, a
            // later page without it ends the loop.
            foreach (SinglePageResultReader singlePageOcrReslt in ocrResults)
            {
                try
                {
                    RecognitionResult result = _results.GetResult(fieldName, singlePageOcrReslt.Page);
                    RecognitionResult invoiceDate = _results.GetResult("InvoiceDate", singlePageOcrReslt.Page);

                    if (result == null)
                    {
                        if (success)
                        {
                            break;
                        }

                        foreach (OcrLine ocrLine in singlePageOcrReslt.OcrLines)
                        {
                            try
                            {
                                // A matching line is skipped when the same page has no
                                // InvoiceDate, and scanning goes on.
                                if (Regex.IsMatch(ocrLine.Text, dateEqualInvoiceDate, RegexOptions.IgnoreCase))
                                {
                                    if (invoiceDate != null && !string.IsNullOrEmpty(invoiceDate.Text))
                                    {
                                        var newResult = CreateRecognitionResult(invoiceDate.Text, Rectangle.Empty, fieldName);

                                        // An ISO yyyy-MM-dd invoice date is rewritten as
                                        // dd.MM.yyyy; other formats are copied unchanged.
                                        if (Regex.IsMatch(invoiceDate.Text, @"^\d{4}-\d{2}-\d{2}$"))
                                        {
                                            DateTime date;
                                            var parseResult = DateTime.TryParse(invoiceDate.Text, CultureInfo.InvariantCulture, DateTimeStyles.None, out date);

                                            if (parseResult)
                                            {
                                                newResult.Text = date.ToString("dd.MM.yyyy");
                                            }
                                        }

                                        newResult.Valid = true;
                                        newResult.Page = singlePageOcrReslt.Page;
                                        // The region comes from the matching phrase line, because
                                        // the result was created with Rectangle.Empty.
                                        newResult.Region = ocrLine.Region;
                                        newResult.RuleValid = true;

                                        // The guard keeps the first result found; later matches
                                        // still count as success but are not added.
                                        if (!_results.Fields.ContainsKey(fieldName))
                                            _results.AddResult(newResult, true);

                                        success = true;
                                        break;
                                    }
                                }
                            }
                            catch (Exception ex)
                            {
                                _log.Error(ex);
                            }
                        }

                        // This labelled-date scan runs even after the first scan succeeded; the
                        // ContainsKey guard then keeps the earlier result.
                        foreach (OcrLine ocrLine in singlePageOcrReslt.OcrLines)
                        {
                            Match m = Regex.Match(ocrLine.Text, dateInLine, RegexOptions.IgnoreCase);
                            if (m.Success)
                            {
                                Group g = m.Groups["Date"];

                                RecognitionResult newResult = CreateRecognitionResult(g.Value, ocrLine.Region, fieldName);
                                newResult.Valid = true;
                                newResult.Page = singlePageOcrReslt.Page;
                                newResult.RuleValid = true;

                                if (!_results.Fields.ContainsKey(fieldName))
                                    _results.AddResult(newResult, true);

                                success = true;
                                break;
                            }
                        }
                    }
                    else
                    {
                        success = true;

                        // Values starting with MM.yyyy, MM-yyyy or MM/yyyy are unified to dots and
                        // given a day. Example: a field month of 03 and an invoice on day 7 of
                        // month 03 gets "07." in front; an invoice month after 03 gets "01.".
                        if (Regex.IsMatch(result.Text, @"^\d{2}(\.|-|\/)\d{4}"))
                        {
                            result.Text = result.Text.Replace("-", ".").Replace("/", ".");
                            int month = int.Parse(result.Text.Substring(0, 2));
                            int year = int.Parse(result.Text.Substring(3, 4));

                            if (invoiceDate != null && !string.IsNullOrEmpty(invoiceDate.Text))
                            {
                                try
                                {
                                    // DateTime.Parse uses the current culture; a parse error is
                                    // logged and the text stays without a day.
                                    var currentDate = DateTime.Parse(invoiceDate.Text);

                                    if (DateTimeMinMaxHelper.IsDateTimeInValidRange(currentDate))
                                    {
                                        // Months are compared first. The year decides only when
                                        // the invoice month is earlier than the field month, and
                                        // if the invoice year is not later the text stays without
                                        // a day.
                                        if (currentDate.Month > month)
                                        {
                                            result.Text = "01." + result.Text;
                                        }
                                        else if (currentDate.Month == month)
                                        {
                                            result.Text = currentDate.Day.ToString().PadLeft(2, '0') + "." + result.Text;
                                        }
                                        else if (currentDate.Year > year)
                                        {
                                            result.Text = "01." + result.Text;
                                        }
                                    }
                                }
                                catch (Exception ex)
                                {
                                    _log.Error(ex);
                                }
                            }
                            else
                            {
                                // Without an invoice date, the first of the month is used.
                                result.Text = "01." + result.Text;
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    _log.Error(ex);
                }
            }

            if (!success)
            {
                // The warning list is created on demand so that the warning can be recorded.
                if (_results.Warnings == null)
                {
                    _results.Warnings = new List<Warnings>();
                }

                _results.Warnings.Add(Warnings.FailedDeliveryDateSearch);
            }

            base.Process();
        }
    }
}

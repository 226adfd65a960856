/*
 * Turns a recognized document's free-text service period into start and end dates, and builds the
 * period text back from those dates when only the dates exist. The document-level method works in
 * two phases: first it handles each line-item row and then sets the document's
 * ServiceDate/ServiceDateEnd results to the overall range, then it handles the document-level
 * ServicePeriod result. The text parser cleans the input and takes the first interpretation that
 * fits: a bare two-character week, text with a week keyword, a short year with month or week, or a
 * two-part date range. Helpers turn weeks into Monday–Sunday ranges, months into first-to-last
 * day, and two-digit years into full years checked against the document date. Services are fetched
 * from the Ninject kernel on each call.
 */
using valreza.AF.Common;
using valreza.AF.Common.Extensions;
using valreza.AF.Common.Logging;
using valreza.CaptureThis.Common.Extensions;
using valreza.CaptureThis.Common.Recognition;
using valreza.CaptureThis.Common.Recognition.LineItems;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.Services.CI;
using valreza.Learning.Core.Services.Formate;
using valreza.Learning.Domain.Entities.CI;
using valreza.Learning.Domain.Entities.Doctypes;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.Domain.ValueObjects.CI;
using valreza.Learning.Domain.ValueObjects.Recognition;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using valreza.CaptureIntelligence.Services.OcrNormalizations;
using NormalizationProvider = valreza.CaptureIntelligence.Services.OcrNormalizations.NormalizationProvider;
using Ninject;

namespace valreza.Recognition.LearningSolution
{
    public class ServicePeriodParser
    {
        /// <summary>
        /// Shared by all methods; every phase catches its exceptions and logs them here instead of
        /// passing them to the caller.
        /// </summary>
        private static readonly ILog _log = LogManager.GetLogger(typeof(ServicePeriodParser));

        #region ServicePeriod

        public void ParseServicePeriod(RecognitionDocument currentDocument, valreza.Learning.Domain.Entities.Profiles.Profile currentProfile)
        {
            // Field definitions are looked up by internal name. They are needed to create
            // document-level results, so if any one of the three is missing the method does
            // nothing.
            var fieldSvc = IoC_Kernel.Kernel.Instance.Get<IFieldService>();
            Field serviceDateField = fieldSvc.GetFieldByInternalName("ServiceDate");
            Field serviceDateEndField = fieldSvc.GetFieldByInternalName("ServiceDateEnd");
            Field servicePeriodField = fieldSvc.GetFieldByInternalName("ServicePeriod");

            if (serviceDateField == null || serviceDateEndField == null || servicePeriodField == null)
                return;

            try
            {
                //line item values
                var startList = new List<DateTime?>(50);
                var endList = new List<DateTime?>(50);

                //Parse ServicePeriod line items into Start and End
                foreach (LineItemDataTable table in currentDocument.DataTables)
                {
                    var servicePeriod = table.GetColumnByInternalName("ServicePeriod");
                    var serviceDate = table.GetColumnByInternalName("ServiceDate");
                    var serviceDateEnd = table.GetColumnByInternalName("ServiceDateEnd");

                    // A table is skipped unless it has all three columns, because both directions
                    // (period to dates, dates to period) need all of them.
                    if (serviceDate == null || serviceDateEnd == null || servicePeriod == null)
                        continue;

                    foreach (LineItemDataRow row in table)
                    {
                        var cell = row.GetCellByColumn(servicePeriod);
                        if (cell != null && !cell.IsEmpty)
                        {
                            //Parse the service period into start and end.
                            string textToParse = cell.Text;

                            // A row with period text gets its date cells overwritten from the
                            // parse. The document overload looks up the doctype and document date
                            // again for every row.
                            bool success = ParseServicePeriod(currentDocument, textToParse, out DateTime? start, out DateTime? end);
                            if (success)
                            {
                                //Save start and end into corresponding line items.
                                if (start.HasValue)
                                {
                                    var startCell = row.GetOrCreateCell(serviceDate);
                                    // The cell is cleared before the parsed value is set, so no
                                    // earlier recognized data stays on it. Region is emptied
                                    // because a parsed value has no box on the page; the page is
                                    // copied from the period cell.
                                    startCell.ClearData();
                                    startCell.Set(start);
                                    startCell.Page = cell.Page;
                                    startCell.Region = Rectangle.Empty;
                                    startCell.RecognitionSource = RecognitionSource.Parsed;
                                    startList.Add(start);
                                }

                                if (end.HasValue)
                                {
                                    var endCell = row.GetOrCreateCell(serviceDateEnd);
                                    endCell.ClearData();
                                    endCell.Set(end);
                                    endCell.Page = cell.Page;
                                    endCell.Region = Rectangle.Empty;
                                    endCell.RecognitionSource = RecognitionSource.Parsed;
                                    endList.Add(end);
                                }
                            }
                        }
                        else
                        {
                            //parse cell ServicePeriod from ServiceDate and ServiceDateEnd
                            var startCell = row.GetCellByInternalName("ServiceDate");
                            var endCell = row.GetCellByInternalName("ServiceDateEnd");

                            DateTime? start = null;
                            if (startCell != null)
                            {
                                start = startCell.InternalValue as DateTime?;
                                if(start.HasValue)
                                    startList.Add(start);
                            }

                            DateTime? end = null;
                            if (endCell != null)
                            {
                                end = endCell.InternalValue as DateTime?;
                                if(end.HasValue)
                                    endList.Add(end);
                            }

                            // One side is enough here. CreatePeriod trims stray separators, so a
                            // missing date does not leave a dangling " - ".
                            if (start.HasValue || end.HasValue)
                            {
                                string period = CreatePeriod(start, end);
                                cell = row.GetOrCreateCell(servicePeriod);
                                cell.ClearData();
                                cell.Set(period);
                                cell.Page = row.Page;
                                cell.Region = Rectangle.Empty;
                                cell.RecognitionSource = RecognitionSource.Parsed;
                            }
                        }
                    }
                }

                // Deduplication is done per list, not across lists. For a start {1 Jan} and an end
                // {1 Jan}, all has two entries and takes the min/max branch, which gives 1 Jan for
                // both anyway.
                if (startList.Any() || endList.Any())
                {
                    var distinctStart = startList.Where(x => x.HasValue)
                                                 .Select(x => x.Value)
                                                 .Distinct()
                                                 .ToList();

                    var distinctEnd = endList.Where(x => x.HasValue)
                                             .Select(x => x.Value)
                                             .Distinct()
                                             .ToList();

                    var all = new List<DateTime>(distinctStart);
                    all.AddRange(distinctEnd);

                    // Exactly one distinct date exists only when one list has one value and the
                    // other is empty. That date becomes both start and end.
                    if (all.Count == 1)
                    {
                        DateTime single = all.Min();

                        RecognitionResult resultStart =
                            currentDocument.GetOrCreateFinalResult(serviceDateField);
                        // Equals compares the boxed value, so a result that already holds this
                        // date keeps its page, region and source. Page 1 is used because
                        // aggregated dates have no single source page.
                        if (!Equals(resultStart.InternalValue, single))
                        {
                            resultStart.ClearData();
                            resultStart.Set(single);
                            resultStart.Page = 1;
                            resultStart.Region = Rectangle.Empty;
                            resultStart.RecognitionSource = RecognitionSource.Parsed;
                        }

                        RecognitionResult resultEnd =
                            currentDocument.GetOrCreateFinalResult(serviceDateEndField);
                        if (!Equals(resultEnd.InternalValue, single))
                        {
                            resultEnd.ClearData();
                            resultEnd.Set(single);
                            resultEnd.Page = 1;
                            resultEnd.Region = Rectangle.Empty;
                            resultEnd.RecognitionSource = RecognitionSource.Parsed;
                        }
                    }
                    else if (all.Any())
                    {
                        RecognitionResult resultStart = currentDocument.GetOrCreateFinalResult(serviceDateField);
                        resultStart.ClearData();
                        resultStart.Set(all.Min());
                        resultStart.Page = 1;
                        resultStart.Region = Rectangle.Empty;
                        resultStart.RecognitionSource = RecognitionSource.Parsed;


                        RecognitionResult resultEnd =
                            currentDocument.GetOrCreateFinalResult(serviceDateEndField);
                        resultEnd.ClearData();
                        resultEnd.Set(all.Max());
                        resultEnd.Page = 1;
                        resultEnd.Region = Rectangle.Empty;
                        resultEnd.RecognitionSource = RecognitionSource.Parsed;

                    }
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
            }

            // This phase runs after the line items. A document-level ServicePeriod therefore
            // overrides the row-derived range. Without one, the period is built from the
            // ServiceDate/ServiceDateEnd results, which may be the ones just written above.
            try
            {
                //Get ServicePeriod (single value) and parse it into ServiceDate begin and ServiceDate End
                RecognitionResult resultServicePeriod = currentDocument.GetFinalResultByInternalName("ServicePeriod");
                // Property pattern: true only for a non-null result whose HasValue is set.
                if (resultServicePeriod is {HasValue: true})
                {
                    string textToParse = resultServicePeriod.Text;
                    bool success = ParseServicePeriod(currentDocument, textToParse, out DateTime? start, out DateTime? end);
                    if (success)
                    {
                        if (start.HasValue)
                        {
                            RecognitionResult resultStart = currentDocument.GetOrCreateFinalResult(serviceDateField);
                            resultStart.ClearData();
                            resultStart.Set(start);
                            resultStart.Page = resultServicePeriod.Page;
                            resultStart.Region = Rectangle.Empty;
                            resultStart.RecognitionSource = RecognitionSource.Parsed;
                        }

                        if (end.HasValue)
                        {
                            RecognitionResult resultEnd = currentDocument.GetOrCreateFinalResult(serviceDateEndField);
                            resultEnd.ClearData();
                            resultEnd.Set(end);
                            resultEnd.Page = resultServicePeriod.Page;
                            resultEnd.Region = Rectangle.Empty;
                            resultEnd.RecognitionSource = RecognitionSource.Parsed;
                        }
                    }
                }
                else
                {
                    //parse ServicePeriod from ServiceDate Begin and End
                    RecognitionResult serviceDate = currentDocument.GetFinalResultByInternalName("ServiceDate");
                    RecognitionResult serviceDateEnd = currentDocument.GetFinalResultByInternalName("ServiceDateEnd");

                    // Unlike the row case, both document dates must be present before a period
                    // text is created.
                    if (serviceDate is {HasValue: true} && serviceDateEnd is {HasValue: true})
                    {
                        DateTime? start = serviceDate.InternalValue as DateTime?;
                        DateTime? end = serviceDateEnd.InternalValue as DateTime?;

                        if (start.HasValue && end.HasValue)
                        {
                            string period = CreatePeriod(start, end);

                            resultServicePeriod = currentDocument.GetOrCreateFinalResult(servicePeriodField);
                            resultServicePeriod.ClearData();
                            resultServicePeriod.Set(period);
                            resultServicePeriod.Page = serviceDate.Page;
                            resultServicePeriod.Region = Rectangle.Empty;
                            resultServicePeriod.RecognitionSource = RecognitionSource.Parsed;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
            }
        }

        /// <summary>
        /// Gathers the reference values the text parser needs: the doctype's internal name and a
        /// fallback document date. Throws if the doctype result or doctype cannot be resolved; the
        /// callers above catch that.
        /// </summary>
        public bool ParseServicePeriod(RecognitionDocument currentDocumentForReferenceValues,
                                       string textToParse,
                                       out DateTime? start,
                                       out DateTime? end)
        {
            RecognitionResult doctypeResult = currentDocumentForReferenceValues.GetDoctypeResult();
            var doctypeSvc = IoC_Kernel.Kernel.Instance.Get<IDoctypeService>();
            Doctype doctype = doctypeSvc.GetDoctype(doctypeResult.DoctypeId);
            string doctypeName = doctype.InternalName;

            DateTime? documentDate = GetDocumentDate(currentDocumentForReferenceValues);

            return ParseServicePeriod(textToParse, out start, out end, doctypeName, documentDate);
        }

        /// <summary>
        /// Tries DocumentDate, then InvoiceDate, then CreationTime, and uses the first one that
        /// holds a DateTime. Returns null when none does.
        /// </summary>
        private static DateTime? GetDocumentDate(RecognitionDocument currentDocument)
        {
            DateTime? documentDate = currentDocument.GetFinalResultByInternalName("DocumentDate")?.InternalValue as DateTime?;
            if (!documentDate.HasValue)
            {
                documentDate = currentDocument.GetFinalResultByInternalName("InvoiceDate")?.InternalValue as DateTime?;
            }

            if (!documentDate.HasValue)
            {
                documentDate = currentDocument.GetFinalResultByInternalName("CreationTime")?.InternalValue as DateTime?;
            }

            return documentDate;
        }

        /// <summary>
        /// Parses a text representing a service period.The text can be multiline.
        /// </summary>
        /// <param name="textOriginal">Source text for the service period.</param>
        /// <param name="doctypeName">Optional doctype name to evaluate special cases.</param>
        /// <param name="start">Output: Start date of the service period.</param>
        /// <param name="end">Output: End date of the service period.</param>
        /// <param name="documentDate">Optional document date, will be used if no other date is available.</param>
        /// <returns>Result of parsing.</returns>
        public bool ParseServicePeriod(string textOriginal, out DateTime? start, out DateTime? end, string doctypeName = null, DateTime? documentDate = null)
        {
            start = null;
            end = null;
            // Line breaks and tabs become spaces, and one pass collapses double spaces.
            // Upper-casing lets the keyword checks below be case-insensitive. Example: "kw
            // 5\r\n2023" becomes "KW 5 2023".
            string text = textOriginal.Replace("\r", " ").Replace("\n", " ").Replace("\t", " ").Replace("  ", " ").ToUpper();
            try
            {
                // Exactly two characters, e.g. "25", is read as week 25 of the document date's
                // year, or of the current year when there is no document date.
                if (text.Length == 2)
                {
                    //Maybe content is from file name (written like 25_17.pdf)
                    if (TryParseCalenderWeek(text, out var parsedKw))
                    {
                        int year = documentDate?.Year ?? DateTime.Now.Year;
                        CreateDateTimeByCalendarWeek(parsedKw, year, out start, out end);
                    }
                }
                else if (text.Contains("WW")
                         ||
                         text.Contains("KW")
                         ||
                         text.Contains("WEEK")
                         ||
                         text.Contains("WOCHE")
                        )
                {
                    // Spaces and dots are removed before the year is found, so "KW 05.2023"
                    // becomes "KW052023". Passing false means no current-year fallback, so year
                    // stays 0 when the text has no plausible year.
                    string normalized = text.Replace(" ", "").Replace(".", "");

                    int year = GetYear(normalized, documentDate, false);
                    if (year > 0)
                    {
                        // The found year is cut out of the text, first as four digits, else as its
                        // two-digit form, so its digits are not read as the week number.
                        string outString = normalized.Replace(year.ToString() ?? "", "");
                        if (outString == normalized)
                            outString = normalized.Replace((year % 100).ToString().PadLeft(2, '0'), "");

                        if (outString != normalized)
                            normalized = outString.RemoveSpecialCharsAndWhitespaces();
                    }

                    // The first keyword found in array order wins. KALENDERWOCHE is checked before
                    // its own suffix WOCHE, so the week digits are taken after the full word.
                    string[] kwConfigArr = {"WW", "KW", "WEEK", "KALENDERWOCHE", "WOCHE"};
                    var indexOfEnd = GetEndOfKwIndex(normalized, kwConfigArr);
                    if (indexOfEnd >= 0)
                    {
                        // At most two characters after the keyword are taken as the week. Example:
                        // "KW05" gives index 2 and text "05", which is week 5.
                        string kwText = normalized.Length > indexOfEnd + 2 ? normalized.Substring(indexOfEnd, 2) : normalized.Substring(indexOfEnd);
                        if (!string.IsNullOrWhiteSpace(kwText))
                        {
                            if (TryParseCalenderWeek(kwText, out int time))
                            {
                                // No year was found yet, so the week digits are masked as "XX" and
                                // the year is searched again, this time allowing the current year
                                // as fallback.
                                if (year == 0)
                                {
                                    year = GetYear(normalized.Replace(kwText, "XX").RemoveSpecialCharsAndWhitespaces(), documentDate);
                                }

                                CreateDateTimeByCalendarWeek(time, year, out start, out end);
                            }
                            else
                            {
                                CreateDateTimeByCalendarWeek(time, year, out start, out end);
                            }
                        }
                        else
                        {
                            if (TryParseCalenderWeek(kwText, out int time))
                            {
                                CreateDateTimeByCalendarWeek(time, year, out start, out end);
                            }
                        }
                    }

                    // When a year is known and the whole remaining text parses as a week, that
                    // week is computed again from the full text, and its range replaces any range
                    // set above.
                    if (year > 0)
                    {
                        if (TryParseCalenderWeek(normalized, out int time))
                        {
                            CreateDateTimeByCalendarWeek(time, year, out start, out end);
                        }
                    }
                }
                else if (new Regex("20[2-4][0-9].[0-5]{0,1}[0-9]").Match(text).Success && text.Length < 10)
                {
                    // Example: "2023.05" splits into "2023" and "05". Because the text contains
                    // '.', this is read as month 5, so 1 May to 31 May 2023. "2023-05" has no dot,
                    // so it is read as week 5 instead.
                    string[] splittedText = text.Split(new[] {'-', '–', '/', ',', '.'}, StringSplitOptions.RemoveEmptyEntries);
                    var textOfCalenderWeekOrMonth = splittedText.LastOrDefault();
                    var yearText = splittedText.FirstOrDefault();

                    GetDateByYearAndMonthOrWeek(ref start, ref end, documentDate, textOfCalenderWeekOrMonth, yearText, text);
                }
                else if (new Regex("[0-5]{0,1}[0-9].20[2-4][0-9]").Match(text).Success && text.Length < 10)
                {
                    string[] splittedText = text.Split(new[] {'-', '–', '/', ',', '.'}, StringSplitOptions.RemoveEmptyEntries);
                    var textOfCalenderWeekOrMonth = splittedText.FirstOrDefault();
                    var yearText = splittedText.LastOrDefault();

                    GetDateByYearAndMonthOrWeek(ref start, ref end, documentDate, textOfCalenderWeekOrMonth, yearText, text);
                }
                else if (new Regex("[0-5]{0,1}[0-9].[2-4][0-9]").Match(text).Success && text.Length < 10)
                {
                    string[] splittedText = text.Split(new[] {'-', '–', '/', ',', '.'}, StringSplitOptions.RemoveEmptyEntries);
                    var textOfCalenderWeekOrMonth = splittedText.FirstOrDefault();
                    var yearText = splittedText.LastOrDefault();

                    GetDateByYearAndMonthOrWeek(ref start, ref end, documentDate, textOfCalenderWeekOrMonth, yearText, text);
                }
                else if (new Regex("[2-4][0-9].[0-5]{0,1}[0-9]").Match(text).Success && text.Length < 10)
                {
                    string[] splittedText = text.Split(new[] {'-', '–', '/', ',', '.'}, StringSplitOptions.RemoveEmptyEntries);
                    var textOfCalenderWeekOrMonth = splittedText.LastOrDefault();
                    var yearText = splittedText.FirstOrDefault();

                    GetDateByYearAndMonthOrWeek(ref start, ref end, documentDate, textOfCalenderWeekOrMonth, yearText, text);
                }
                else
                {
                    try
                    {
                        // Fallback for ranges. The separators are tried in order, and the first
                        // one that splits the text into exactly two parts is used. Example:
                        // "01.03.2023 - 31.03.2023" splits on '-'; a trailing dot is trimmed from
                        // the start part only.
                        string possibleStart = string.Empty;
                        string possibleEnd = string.Empty;
                        foreach (char splitChar in new[] {'-', '–', ' ', '/'})
                        {
                            string[] arr = text.Split(new[] {splitChar}, StringSplitOptions.RemoveEmptyEntries);
                            if (arr.Length == 2)
                            {
                                possibleStart = arr[0].Trim().TrimEnd('.');
                                possibleEnd = arr[1].Trim();
                                break;
                            }
                        }

                        if (!string.IsNullOrWhiteSpace(possibleStart))
                        {
                            start = GetDefaultDateByText(possibleStart);
                        }

                        if (!string.IsNullOrWhiteSpace(possibleEnd))
                        {
                            end = GetDefaultDateByText(possibleEnd);
                        }
                    }
                    catch(Exception ex)
                    {
                        _log.Error(ex);
                    }
                }

                // A single parsed date is used for both ends of the period.
                if (start != null && end == null)
                {
                    end = start;
                }
                else if (end != null && start == null)
                {
                    start = end;
                }
                else if (start != null && end != null)
                {
                    // A start later than the end and in another year is moved into the end's year,
                    // keeping its month and day. Feb 29 moved into a non-leap year makes the
                    // constructor throw, and the outer catch returns false.
                    if (start > end && start.Value.Year != end.Value.Year)
                    {
                        start = new DateTime(end.Value.Year, start.Value.Month, start.Value.Day);
                    }
                }
                else
                {
                    // Nothing parsed as a range, so the whole text is read as one date. It counts
                    // only if it falls on day 1, and then it is widened to the full month, e.g. 1
                    // Mar 2023 gives 1–31 Mar 2023. Any other outcome returns false.
                    var date = GetDefaultDateByText(text);
                    if (date is {Day: 1})
                    {
                        start = date;
                        end = date.Value.AddMonths(1).AddDays(-1);
                    }
                    else
                    {
                        return false;
                    }
                }

                return true;
            }
            catch(Exception ex)
            {
                _log.Error(ex);
                return false;
            }
        }

        /// <summary>
        /// A '.' anywhere in the text selects the month reading. If the month does not parse, or
        /// there is no dot, the part is read as a week. A GetYear result of 0 makes the DateTime
        /// constructors throw, which the caller's catch turns into false.
        /// </summary>
        private void GetDateByYearAndMonthOrWeek(ref DateTime? start, ref DateTime? end, DateTime? documentDate, string calenderWeekOrMonthText, string yearText, string textNormalized)
        {
            if (!string.IsNullOrWhiteSpace(calenderWeekOrMonthText))
            {
                int year = GetYear(yearText, documentDate);
                if (textNormalized.Contains('.') && TryParseCalenderMonth(calenderWeekOrMonthText, out int month))
                {
                    CreateDateTimeByCalendarMonth(month, year, out start, out end);
                }
                else if (TryParseCalenderWeek(calenderWeekOrMonthText, out int weekNr))
                {
                    CreateDateTimeByCalendarWeek(weekNr, year, out start, out end);
                }
            }
        }

        /// <summary>
        /// Reads one date using the formats of the configured "Date" field type, or with
        /// DateTime.TryParse under the current culture when that field type is unavailable. The
        /// UseLastDayOfMonth switch is static, so it is set only around the parse and restored in
        /// finally. Returns null on any failure.
        /// </summary>
        private static DateTime? GetDefaultDateByText(string text, bool useLastDayOfMonth = false)
        {
            DateTime? date = null;

            try
            {
                var field = GetSimpleDateField();
                if (field != null)
                {
                    var backup = NormalizationProvider.SimpleDateNormalizationProvider.UseLastDayOfMonth;
                    try
                    {
                        NormalizationProvider.SimpleDateNormalizationProvider.UseLastDayOfMonth = useLastDayOfMonth;
                        FieldFormatParser parser = new FieldFormatParser();
                        ParseResult result = parser.Parse(field, text);

                        if (result.Matched)
                        {
                            date = result.ParsedValue as DateTime?;
                        }
                    }
                    finally
                    {
                        NormalizationProvider.SimpleDateNormalizationProvider.UseLastDayOfMonth = backup;
                    }
                }
                else
                {
                    if (DateTime.TryParse(text, out var parsedDate))
                    {
                        date = parsedDate;
                    }
                }
            }
            catch(Exception ex)
            {
                _log.Error(ex);
            }

            return date;
        }

        /// <summary>
        /// Builds a new Field that carries only the "Date" field type, so FieldFormatParser applies
        /// that type's date formats. Returns null when the field-type service is not bound, or when
        /// the lookup throws, for example on a null field type.
        /// </summary>
        private static Field GetSimpleDateField()
        {
            try
            {
                var fieldTypeSvc = IoC_Kernel.Kernel.Instance.TryGet<IFieldTypeService>();
                if (fieldTypeSvc != null)
                {
                    FieldType simpleDateFT = fieldTypeSvc.GetFieldTypeByInternalName("Date");

                    Field dummyField = new Field();
                    dummyField.Name = simpleDateFT.Name;
                    dummyField.FieldTypes.Add(simpleDateFT);

                    return dummyField;
                }
            }
            catch(Exception ex)
            {
                _log.Error(ex);
            }

            return null;
        }

        private bool TryParseCalenderMonth(string possibleMonthString, out int month)
        {
            try
            {
                // When parsing fails, month is 0, so the range check returns false. Only 1 to 12
                // is accepted.
                bool result = int.TryParse(possibleMonthString, out month);
                if (month <1 || month >12)
                {
                    return false;
                }
                return result;
            }
            catch (Exception)
            {
                month = 1;
                return false;
            }
        }

        private static bool TryParseCalenderWeek(string calenderWeekText, out int expectedCalenderWeek)
        {
            // The text is first reduced by the number-trimming and special-character extensions.
            // On a failed parse the out value is 0 and the result false; 0 to 53 passes the range
            // check.
            calenderWeekText = calenderWeekText.TrimNonNumberChars().RemoveSpecialCharsAndWhitespaces();
            bool result = int.TryParse(calenderWeekText, out expectedCalenderWeek);

            if (expectedCalenderWeek < 0 || expectedCalenderWeek > 53)
            {
                return false;
            }

            return result;
        }

        public static void CreateDateTimeByCalendarMonth(int month, int year, out DateTime? start, out DateTime? end)
        {
            // Example: month 2 of 2024 gives 1 Feb to 29 Feb 2024, because the end is the first
            // day of the next month minus one day.
            start = new DateTime(year, month, 1);
            end = start.Value.AddMonths(1).AddDays(-1);
        }

        private static void CreateDateTimeByCalendarWeek(int expectedCalenderWeek, int year, out DateTime? start, out DateTime? end)
        {
            // The first guess is 7 × week days after 1 January. It then moves one week at a time
            // until the week number, counted with Monday as first day and the first four-day week
            // as week 1, matches the one asked for. Example: week 5 of 2023 guesses Sun 5 Feb,
            // which is already week 5, so the range is Mon 30 Jan to Sun 5 Feb.
            var dt = new DateTime(year, 1, 1).AddDays(7 * expectedCalenderWeek);

            var myCal = CultureInfo.InvariantCulture.Calendar;
            var actualCalenderWeek = myCal.GetWeekOfYear(dt, CalendarWeekRule.FirstFourDayWeek, DayOfWeek.Monday);
            while (actualCalenderWeek != expectedCalenderWeek)
            {
                if (actualCalenderWeek > expectedCalenderWeek)
                {
                    dt = dt.AddDays(-7);
                }
                else
                {
                    dt = dt.AddDays(7);
                }

                actualCalenderWeek = myCal.GetWeekOfYear(dt, CalendarWeekRule.FirstFourDayWeek, DayOfWeek.Monday);
            }

            start = StartOfWeek(dt, DayOfWeek.Monday);
            end = start.Value.AddDays(6);
        }

        public static DateTime StartOfWeek(DateTime dt, DayOfWeek startOfWeek)
        {
            // Days back to the previous startOfWeek, from 0 to 6. Sunday (0) with Monday (1) gives
            // (7 − 1) % 7 = 6. Adding 7 keeps the value from going negative, and .Date drops the
            // time.
            int diff = (7 + (dt.DayOfWeek - startOfWeek)) % 7;
            return dt.AddDays(-1 * diff).Date;
        }

        /// <summary>
        /// Returns the start index of the first keyword, in array order, that occurs in the text,
        /// or -1 when none occurs.
        /// </summary>
        private int GetStartOfKwIndex(string text, string[] keywords)
        {
            foreach (string kw in keywords)
            {
                int index = text.IndexOf(kw);
                if (index >= 0)
                {
                    return index;
                }
            }

            return -1;
        }

        /// <summary>
        /// Returns the index of the first non-space character after the first keyword that occurs,
        /// in array order. A keyword followed only by spaces is passed over, and the next keyword
        /// is tried. Returns -1 when no keyword has anything after it.
        /// </summary>
        private int GetEndOfKwIndex(string text, params string[] keywords)
        {
            for (var i1 = 0; i1 < keywords.Length; i1++)
            {
                var kw = keywords[i1];
                int index = text.IndexOf(kw);
                if (index >= 0)
                {
                    int toStart = index + kw.Length;
                    for (int i = toStart; i < text.Length; i++)
                    {
                        var ch = text[i];
                        if (ch != ' ')
                        {
                            return i;
                        }
                    }
                }
            }

            return -1;
        }

        /// <summary>
        /// A four-digit year from 2000 to 2059 is preferred. Otherwise any two digits from 00 to 59
        /// count. A four-digit match is returned without further checks.
        /// </summary>
        private static int GetYear(string text, DateTime? documentDate, bool allowDateTimeNow = true)
        {
            bool success = GetYearByRegex(text, "(20[0-5][0-9])", out int year);

            if (!success)
            {
                success = GetYearByRegex(text, "([0-5][0-9])", out year);
            }

            if (year < 2000)
            {
                if (success && year < 100)
                {
                    // Two digits become 20xx. A document date more than one year later wins.
                    // Example: "05" with a document date in 2023 gives 2005, a difference of 18,
                    // so 2023 is returned. Otherwise a year more than three years from now is
                    // rejected as 0.
                    year = year + 2000;

                    if (documentDate.HasValue)
                    {
                        int diff = documentDate.Value.Year - year;
                        if (diff > 1)
                        {
                            return documentDate.Value.Year;
                        }
                    }

                    if (Math.Abs(year - DateTime.Now.Year) > 3)
                    {
                        return 0;
                    }

                    return year;
                }
                else
                {
                    // No digits matched: the document date's year is used, else the current year
                    // if allowed. Otherwise year stays 0.
                    if (documentDate.HasValue)
                    {
                        year = documentDate.Value.Year;
                    }
                    else if (allowDateTimeNow)
                    {
                        year = DateTime.Now.Year;
                    }
                }
            }

            return year;
        }

        /// <summary>
        /// Takes the first match that parses as an integer. Without one it returns false with year
        /// 0.
        /// </summary>
        private static bool GetYearByRegex(string text, string pattern, out int year)
        {
            var regex = new Regex(pattern);
            var matches = regex.Matches(text);
            year = 0;
            bool success = false;
            foreach (Match match in matches)
            {
                if(match.Success)
                {
                    if(int.TryParse(match.Value, out year))
                    {
                        success = true;
                        break;
                    }
                }
            }

            return success;
        }

        /// <summary>
        /// Joins both formatted dates with " - " and trims spaces and dashes from both ends. When
        /// one side formats to an empty string, no dangling separator is left.
        /// </summary>
        public string CreatePeriod(DateTime? start, DateTime? end)
        {
            string startTime = start.ToStringByDefaultFormat();
            string endTime = end.ToStringByDefaultFormat();
            return (startTime + " - " + endTime).Trim(' ', '-');
        }

        #endregion
    }



}

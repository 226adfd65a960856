/*
 * Matches, parses and renders dates as a format provider driven by one .NET date format string
 * plus either an Lcid or the invariant culture. IsMatch repairs OCR-style text step by step:
 * month-name spellings, punctuation at the edges, letters read in place of digits, English ordinal
 * suffixes and some culture-specific words. It then calls DateTime.TryParseExact through
 * ParseExact and accepts a date only if Check finds that rendering it back reproduces the cleaned
 * input. When the exact pattern fails, the separators and the two-digit month and day tokens are
 * relaxed in turn and parsing is retried. IsMatch and ToString create CultureInfo lazily from
 * Lcid, while Clone, CompareTo and Translate copy or compare the configuration.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using valreza.CaptureIntelligence.Services.OcrNormalizations.NormalizationProvider;
using valreza.CaptureThis.Common.CaptureIntelligence;
using valreza.CaptureThis.Common.Extensions;
using valreza.CaptureThis.Common.Recognition;
using valreza.CaptureThis.FormatProvider;
using valreza.Learning.Domain.ValueObjects.CI;
using valreza.Translation;
using IFormatProvider = System.IFormatProvider;

namespace valreza.CaptureIntelligence.Services.FormatProvider
{
    [CiFormat("Datum", new[] { LearningFieldType2.DateType, LearningFieldType2.InvoiceDate, LearningFieldType2.DocDate, LearningFieldType2.InvoiceDueDate, LearningFieldType2.CreationDate, LearningFieldType2.DatumX }, "valreza.LearningTool.UI.CI.Format.DateControl", "Datumsformat")]
    [Serializable]
    public class DateTimeFormatProvider : FormatProviderBase
    {
        [NonSerialized]
        private readonly static AF.Common.Logging.ILog _log = AF.Common.Logging.LogManager.GetLogger(typeof(DateTimeFormatProvider));

        private string formatString;
        // Name is derived rather than stored: the format string with escaped slashes unescaped, or
        // base.Name when the format string is blank, plus a culture suffix. Example: format
        // "dd\/MM\/yyyy", Lcid 1031 and no CultureInfo give "dd/MM/yyyy 1031". The setter writes
        // base.Name, which the getter reads only when FormatString is blank.
        public override string Name
        {
            get
            {
                var result = FormatString;

                if (string.IsNullOrWhiteSpace(result))
                {
                    result = base.Name;
                }
                else
                {
                    result = result.Replace("\\/", "/");
                }

                if (InvariantCulture)
                {
                    result = result + " Invariant";
                }
                else if (CultureInfo != null)
                {
                    result = result + " " + CultureInfo.LCID;
                }
                else if (Lcid > 0)
                {
                    result = result + " " + Lcid;
                }

                return result;

            }
            set { base.Name = value; }
        }

        public DateTimeFormatProvider()
        {
            // The constructor gives each new instance a SimpleDateNormalizationProvider as its
            // only default OCR normalization and switches RunDefaultOcrNormalizations on.
            DefaultOcrNormalizations = new List<OcrNormalizationBase>();
            RunDefaultOcrNormalizations = true;

            SimpleDateNormalizationProvider simpleDateNormalization = new SimpleDateNormalizationProvider();
            DefaultOcrNormalizations.Add(simpleDateNormalization);

        }

        public string FormatString
        {
            get
            {
                return formatString;
            }
            set
            {
                formatString = value;
            }
        }

        public override void Initialize(valreza.Learning.Core.IServices.ICIService ciService)
        {
            // The parameterless Initialize runs first, so any invariant format string is already
            // set when base.Initialize is called.
            Initialize();
            base.Initialize(ciService);
        }



        public override void Initialize()
        {
            if (InvariantCulture)
            {
                // Invariant providers use the yyyy-MM-dd pattern, replacing whatever FormatString
                // held.
                formatString = "yyyy-MM-dd";
            }
        }


        #region Overrides of FormatProviderBase

        public override FormatResult IsMatch(object input)
        {
            // Null or whitespace-only input skips every step below and ends in FormatResult.Empty.
            string value = (input ?? "").ToString();
            if (string.IsNullOrWhiteSpace(value)==false)
            {
                // Spaces are dropped from the value only when the pattern itself has none, so "12.
                // 05. 2020" can still match "dd.MM.yyyy".
                if (formatString.Contains(" ") == false)
                {
                    value = value.Replace(" ", "");
                }

                // For three-letter month patterns with Lcid 1031, only the first of the four
                // spelling repairs whose text is found gets applied. The Sept rule then shortens
                // "Sept" to "Sep" unless "Septe" or "Sept." is present; for example, "12 Sept
                // 2020" becomes "12 Sep 2020".
                if (formatString.Contains("MMM") && !formatString.Contains("MMMM"))
                {
                    if (this.Lcid == 1031)
                    {
                        if (value.Contains("MAE"))
                        {
                            value = value.Replace("MAE", "Mrz");
                        }
                        else if (value.Contains("Mär."))
                        {
                            value = value.Replace("Mär.", "Mrz.");
                        }
                        else if (value.Contains("Mär") && value.Contains("März") == false)
                        {
                            value = value.Replace("Mär", "März");
                        }
                        else if (value.Contains(" Mar."))
                        {
                            value = value.Replace(" Mar.", " Mrz.");
                        }
                    }
                    if (value.Contains("Septe") == false && value.Contains("Sept.") == false && value.Contains("Sept"))
                    {
                        value = value.Replace("Sept", "Sep");
                    }
                }

                if (formatString.Contains("MMM") || formatString.Contains("MMMM"))
                {
                    // For any month-name pattern, a zero read in place of the letter O in "Okt" is
                    // turned back into the letter.
                    if (value.Contains("0kt"))
                    {
                        value = value.Replace("0kt", "Okt");
                    }
                }

                char[] charsToTrim = {'<', '>', '(', ')', ':', '-', '/', '\\', '.', ',', '!', '|', ' ', '_'};

                // Edge punctuation is trimmed only on a side where the pattern itself does not
                // begin or end with one of these characters. Example: with pattern "dd.MM.yyyy",
                // the value "(12.05.2020)." becomes "12.05.2020".
                if (charsToTrim.Any(x => formatString.StartsWith(x.ToString() ?? "")) == false)
                {
                    value = value.TrimStart(charsToTrim);
                }

                if (charsToTrim.Any(x => formatString.EndsWith(x.ToString() ?? "")) == false)
                {
                    value = value.TrimEnd(charsToTrim);
                }

                // Purely numeric patterns map common letter look-alikes to digits, so "l2.o5.2020"
                // becomes "12.05.2020". Patterns containing "MMM" or "ddd" skip this step because
                // it would damage month and day names.
                if (formatString.Contains("MMM") == false && formatString.Contains("MMMM") == false && formatString.Contains("ddd") == false && formatString.Contains("dddd") == false)
                {
                    value = value.Replace("o", "0");
                    value = value.Replace("O", "0");
                    value = value.Replace("l", "1");
                    value = value.Replace("Z", "2");
                    value = value.Replace("z", "2");
                    value = value.Replace("S", "5");
                    value = value.Replace("G", "6");
                    value = value.Replace("B", "8");
                }

                DateTime date;


                if (Lcid == 0x0809 || Lcid == 0x0409)
                {
                    // Text containing "August" must not lose every "st", so only the ordinal after
                    // a 1 is cut. In "August 21st", the index of "21st" plus 2 points at "st",
                    // which Remove deletes, giving "August 21". Any other text has every "st"
                    // removed.
                    if (value.Contains("August"))
                    {
                        int ordinalIndicatorStart = -1;
                        if (value.Contains("21st"))
                        {
                            int idxOfPortion = value.IndexOf("21st", StringComparison.Ordinal);
                            ordinalIndicatorStart = idxOfPortion + 2;

                        }
                        else if(value.Contains("1st"))
                        {
                            int idxOfPortion = value.IndexOf("1st", StringComparison.Ordinal);
                            ordinalIndicatorStart = idxOfPortion + 1;
                        }
                        if (ordinalIndicatorStart != -1)
                        {
                            value = value.Remove(ordinalIndicatorStart, 2);
                        }
                    }
                    else
                    {
                        value = value.Replace("st", "");
                    }
                    value = value.Replace("st of", "");
                    value = value.Replace("nd of", ""); 
                    value = value.Replace("rd of", "");
                    value = value.Replace("th of", "");


                    // Removes these endings only where they follow a digit.
                    value = Regex.Replace(value, @"(?<=\d)nd", "");
                    value = Regex.Replace(value, @"(?<=\d)rd", "");
                    value = Regex.Replace(value, @"(?<=\d)th", "");
                }


                if (Lcid == 0x040C)
                {
                    // Puts the accent back on the month name when it was read without it.
                    value = value.Replace("evrier", "évrier");
                }

                if (Lcid == 0x40A)
                {
                    // Connecting words are removed while the value still has spaces, so "5 de mayo
                    // del 2020" becomes "5 mayo 2020".
                    value = value.Replace(" DE ", " ");
                    value = value.Replace(" de ", " ");
                    value = value.Replace(" del ", " ");
                    value = value.Replace(" DEL ", " ");


                }



                if (InvariantCulture)
                {
                    // Invariant mode makes one strict attempt with no relaxed retries; a failure
                    // falls through to FormatResult.Empty at the end.
                    if (DateTime.TryParseExact(value,formatString,CultureInfo.InvariantCulture,DateTimeStyles.NoCurrentDateDefault,out date))
                    {
                        return Check(value, date, formatString);
                    }
                }
                else
                {
                    // The culture is built once from Lcid and kept in the CultureInfo property for
                    // later calls.
                    if (Lcid > 1000 && CultureInfo == null)
                    {
                        CultureInfo = new CultureInfo((int) Lcid);
                    }

                    var result = ParseExact(value, formatString);

                    if (result.Success == false)
                    {
                        // Every separator character in the value is replaced by the first
                        // separator found in the pattern, checked in the listed order, and doubled
                        // separators are merged once. Example: pattern "dd.MM.yyyy" turns "12-05
                        // 2020" into "12.05.2020".
                        string seperator = GetSeparator(formatString, ",", ".", "-", "/", "|", "\\", " ");
                        if (string.IsNullOrEmpty(seperator) == false)
                        {
                            value = value.Replace(" ", seperator).Replace(",", seperator).Replace(".", seperator).Replace("-", seperator).Replace("/", seperator).Replace("|", seperator).Replace("\\", seperator).Replace(seperator + seperator, seperator);
                        }

                        string correctedDate = formatString;

                        // Month-name patterns stay unchanged here. A numeric "MM" becomes "M" so a
                        // one-digit month such as "12.5.2020" can match, and if that also fails,
                        // "dd" becomes "d" to allow a one-digit day.
                        if (formatString.Contains("MMM"))
                        {

                        }
                        else if (formatString.Contains("MM"))
                        {
                            correctedDate = formatString.Replace("MM", "M");
                        }

                        
                        result = ParseExact(value, correctedDate);
                        if (result.Success == false)
                        {
                            if (correctedDate.Contains("dd"))
                            {
                                correctedDate = correctedDate.Replace("dd", "d");
                                result = ParseExact(value, correctedDate);
                            }
                            
                        }
                    }
                    
                    return result;
                }

            }
            return FormatResult.Empty;
        }

        private string GetSeparator(string formatString, params string[] separators)
        {
            foreach (var separator in separators)
            {
                if (formatString.Contains(separator))
                    return separator;
            }
            return "";
        }

        private FormatResult ParseExact(string inputText, string formatStringToCheck)
        {
            DateTime date;
            DateTimeStyles dts = DateTimeStyles.AllowWhiteSpaces;
            // Patterns ending in "d yy" are parsed without AllowWhiteSpaces, so extra whitespace
            // makes them fail; all other patterns tolerate it.
            if (formatStringToCheck.EndsWith("d yy"))
            {
                dts = DateTimeStyles.None;
            }
            if (DateTime.TryParseExact(inputText, formatStringToCheck, this.CultureInfo, dts, out date))
            {
                return Check(inputText, date, formatStringToCheck);
            }
            return FormatResult.Empty;
        }

        private FormatResult Check(string inputText, DateTime dateTime, string formatStringToCheck)
        {
            // When SimpleDateNormalizationProvider.UseLastDayOfMonth is set, a date parsed from a
            // pattern without a day is passed through DateTimeTools.GetLastDayOfMonth. The day is
            // not rendered, so the round-trip comparison below is unaffected.
            if (formatStringToCheck.Contains("d") == false && SimpleDateNormalizationProvider.UseLastDayOfMonth)
            {
                dateTime = DateTimeTools.GetLastDayOfMonth(dateTime);
            }
            if (DateTimeMinMaxHelper.IsDateTimeInValidRange(dateTime))
            {
                // The date is rendered back and compared case-insensitively with the input, both
                // stripped of spaces and leading zeros, so text that TryParseExact accepted but
                // that is written differently is rejected. The configured pattern renders through
                // ToString(object), while a relaxed one uses the culture directly. Example:
                // "05.12.2020" and its rendering both reduce to "5.12.2020".
                string toString = (formatStringToCheck == formatString ? this.ToString(dateTime) : dateTime.ToString(formatStringToCheck, CultureInfo)).Replace(" ", "").TrimStart('0');
                string inputRemoved = inputText.Replace(" ", "").TrimStart('0');
                if (toString.Equals(inputRemoved, StringComparison.InvariantCultureIgnoreCase))
                {
                    return new FormatResult(true, dateTime, null);
                }
            }
            return FormatResult.Empty;
        }

        public override object Parse(object input)
        {
            // Parsing shares every repair and check with IsMatch and returns the InternalResult of
            // its FormatResult.
            FormatResult result = this.IsMatch(input);
            return result.InternalResult;
        }

        public override string ToString(object internalObject)
        {
            if (internalObject == null)
            {
                return null;
            }
            // Only an exact boxed DateTime is formatted; null and any other type return null.
            if (internalObject.GetType() != typeof(DateTime))
            {
                return null;
            }

            try
            {
                DateTime dateTime = (DateTime)internalObject;
                if (Lcid > 1000 && CultureInfo == null)
                {
                    CultureInfo = new CultureInfo((int) Lcid);
                }

                string input;
                if (CultureInfo != null)
                {
                    input = dateTime.ToString(formatString, CultureInfo);
                }
                else
                {
                    input = dateTime.ToString(formatString);
                }

                return input;
            }
            catch (Exception exc)
            {
                _log.Warn(exc);
                return null;
            }
        }

        public override string CreateSampleString(object input)
        {
            DateTime date;
            string text;

            // The input argument is replaced by a rendered auto sample date, which is then parsed
            // back with the pattern and rendered again. If that parse fails, date keeps its
            // default DateTime.MinValue and that value is rendered.
            input = ToString(CreateAutoSampleDate());

            string value = (input ?? "").ToString();
            DateTime.TryParseExact(value, formatString, CultureInfo, DateTimeStyles.None, out date);
            text = ToString(date);

            return text;
        }

        public DateTime CreateAutoSampleDate()
        {
            int year = DateTime.Now.Year;

            // Month 12 and day 31 fill two-digit tokens. Patterns without "MM" or "dd" get 8 and 9
            // instead, so "d.M.yyyy" yields 9 August of the current year.
            int month = 12;
            if (formatString.Contains("MM") == false)
            {
                month = 8;
            }
            int day = 31;
            if (formatString.Contains("dd") == false)
            {
                day = 9;
            }

            DateTime sample = new DateTime(year, month, day);
            return sample;
        }

        public override object Clone()
        {
            DateTimeFormatProvider clone = new DateTimeFormatProvider();
            WriteDataTo(clone);
            return clone;
        }

        public bool InvariantCulture { get; set; }

        public void WriteDataTo(DateTimeFormatProvider target)
        {
            if (target == null) return;
            // Copies the configuration onto target. CultureInfo is cloned so the two providers do
            // not share one instance, and Name is read through the derived getter, so target's
            // base.Name receives the composed string.
            target.Lcid = this.Lcid;
            target.Sample = this.Sample;
            target.Description = this.Description;
            target.IsDefault = this.IsDefault;
            target.CompletionMask = this.CompletionMask;
            target.Name = this.Name;
            target.InvariantCulture = this.InvariantCulture;
            if (CultureInfo != null)
            {
                target.CultureInfo = (CultureInfo)CultureInfo.Clone();
            }
            target.formatString = this.formatString;
        }

        public override bool CompareTo(valreza.Learning.Domain.ValueObjects.CI.IFormatProvider other)
        {
            if (other == null) return false;
            // The exact runtime types must match, and then six settings are compared; Sample, Name
            // and CultureInfo play no part.
            if (other.GetType() != GetType()) return false;

            var specificTypedOther = other as DateTimeFormatProvider;
            if (specificTypedOther == null) return false;

            if (specificTypedOther.Description != Description) return false;
            if (specificTypedOther.IsDefault != IsDefault) return false;
            if (specificTypedOther.Lcid != Lcid) return false;
            if (specificTypedOther.formatString != formatString) return false;
            if (specificTypedOther.CompletionMask != CompletionMask) return false;
            if (specificTypedOther.InvariantCulture != InvariantCulture) return false;
            return true;
        }

        public override IFormatProviderBase Translate()
        {
            // Builds a DateTimeFormatProviderBase carrying the description, Lcid, sample,
            // completion mask, derived name, a cloned culture and the format string.
            var clone = new DateTimeFormatProviderBase();
            clone.Description = Description;
            clone.Lcid = this.Lcid;
            clone.Sample = this.Sample;
            clone.CompletionMask = this.CompletionMask;
            clone.Name = this.Name;

            if (CultureInfo != null)
            {
                clone.CultureInfo = (CultureInfo)CultureInfo.Clone();
            }
            clone.FormatString = formatString;
            return clone;
        }
        #endregion

    }
}

/*
 * Rewrites the text of one recognized date field in place. Without ShortDate, the text goes
 * through the NormalizeDate string extension with the inherited LCID. If FillYear is set, a
 * trailing two-digit year is then widened to four digits. With ShortDate, spaces are stripped and
 * a value with a day, a month and a year, or with two parts, is reduced to two digits, a dot and a
 * four-digit year. The list overload handles the first matching result in each array and applies
 * only the non-ShortDate path.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using valreza.AF.Common;
using valreza.Recognition.ConfigurationForms;
using valreza.AF.Common.Attributes;
using valreza.AF.Common.Extensions;
using System.Text.RegularExpressions;
using System.Linq;
using valreza.CaptureThis.Common.Recognition;
using valreza.Recognition.Attributes;

namespace valreza.Recognition.Improvements
{
    /// <summary>
    /// Improvement for normalizing dates. Consider language settings.
    /// </summary>
    [Serializable()]
    public class NormalizeDate : ImprovementBase
    {
        /// <summary>
        /// Used only outside the ShortDate path, and only when the normalized text has the exact
        /// form dd.dd.dd.
        /// </summary>
        bool fillYear;

        [SerializeToScript]
        [ShowConfiguration(typeof(BooleanConfiguration), Category = "", Description = "", HelpText = "Fill up year string (e.g. 09 -> 2009)", Order = 0)]
        public bool FillYear
        {
            get { return fillYear; }
            set { fillYear = value; }
        }
        /// <summary>
        /// When set, this replaces both the LCID-based normalization and FillYear in the
        /// parameterless Improve.
        /// </summary>
        bool shortDate;

        [SerializeToScript]
        [ShowConfiguration(typeof(BooleanConfiguration), Category = "", Description = "", HelpText = "Convert to short date?", Order = 0)]
        public bool ShortDate
        {
            get { return shortDate; }
            set { shortDate = value; }
        }

        public override string ToString()
        {
            return "Normalize Date";
        }

        string fieldName;
        /// <summary>
        /// Gets or sets the field name
        /// </summary>
        [ShowConfiguration(typeof(FieldnameConfiguration), Category = "", Description = "", HelpText = "The fieldname:", Order = 0)]
        [Browsable(true)]
        [SerializeToScript]
        [Configurable(ConfigurationType.Fieldname)]
        public string FieldName
        {
            get { return fieldName; }
            set { fieldName = value; }
        }

        public override ImprovementResult Improve()
        {
            //if there is not field then quit
            if (string.IsNullOrEmpty(fieldName))
                return null;
            //get the result with the same fieldname
            RecognitionResult result = GetRecognitionResult(fieldName);
            //if result is null then also quit
            if (result == null)
                return null;
            if (shortDate)
            {
                // Spaces are removed before any matching, so '12. 03. 09' becomes '12.03.09'.
                result.Text = result.Text.Replace(" ", "");
                // Strips two leading digits and a dot when a number, a separator and a year
                // follow, so '12.03.2009' becomes '03.2009'. A shorter value such as '03.09' does
                // not match and is left for the next step.
                if (Regex.IsMatch(result.Text, @"^(\d{2}\.)\d{1,2}( )?(\.|\/|-)( )?(\d{1,2})?\d\d$"))
                {
                    result.Text = Regex.Replace(result.Text, @"^(\d{2}\.)", "");
                }
                // Accepts one or two digits, then a dot, slash or dash, then two to four digits.
                // The separator is always rewritten as a dot. Text that fails this pattern keeps
                // only the space removal.
                if (Regex.IsMatch(result.Text, @"^\d{1,2}(\.|\/|-)(\d{1,2})?\d\d$"))
                {
                    // For '3/09' this gives '3', which is padded to '03.'.
                    string day = Regex.Match(result.Text, @"^\d{1,2}").Value;
                    if (day.Length == 1)
                    {
                        day = "0" + day;
                    }
                    day = day + ".";
                    // Takes the trailing two to four digits, so '3/09' gives '09' and '3/2009'
                    // gives '2009'.
                    string month = Regex.Match(result.Text, @"(\d{1,2})?\d\d$").Value;
                    if (month.Length == 3)
                    {
                        // A three-digit value such as '009' loses its first digit. As '09' it
                        // falls into the two-digit case below.
                        month = month.Substring(1);
                    }
                    if (month.Length == 4)
                    {
                        // Four digits are kept as the year, so '03.2009' stays '03.2009'.
                        result.Text = day + month;
                    }
                    else if (month.Length == 2)
                    {
                        // The two digits are read as a year. A value above the current year minus
                        // 1990 gets the prefix 19 and any other value gets 20, so the cut-off
                        // moves with the clock. This threshold differs from the one FillYear uses
                        // below.
                        int year = int.Parse(month);
                        if (year > DateTime.Now.Year - 1990)
                        {
                            month = "19" + month;
                        }
                        else
                        {
                            month = "20" + month;
                        }
                        result.Text = day + month;
                    }
                }
            }
            else
            {
                // The extension receives the inherited LCID, so the resulting format depends on
                // the configured language.
                result.Text = result.Text.NormalizeDate(LCID);
                if (fillYear)
                {
                    //check for year fillup
                    if (Regex.IsMatch(result.Text, @"^\d{2}\.\d{2}\.\d{2}$"))
                    {
                        // The pattern guarantees two trailing digits, so int.Parse cannot fail.
                        // For example, '01.02.09' gives 9, which is compared with the current year
                        // minus 2000.
                        string year = result.Text.Substring(result.Text.Length - 2);
                        int iYear = int.Parse(year);
                        if (iYear > DateTime.Now.Year - 2000)
                        {
                            year = "19" + year;
                        }
                        else
                        {
                            year = "20" + year;
                        }
                        // Only the last two characters are replaced. For example, '01.02.09'
                        // becomes '01.02.2009' when 9 is not above the threshold.
                        result.Text = result.Text.Substring(0, result.Text.Length - 2) + year;
                    }
                }
            }
            return new ImprovementResult(true);
        }


        public override ImprovementResult Improve(List<RecognitionResult[]> result)
        {
            // A null list or a missing field name stops before any result is touched.
            if (result == null || string.IsNullOrEmpty(fieldName))
                return null;

            foreach (RecognitionResult[] results in result)
            {
                // Only the first result named fieldName in each array is normalized. Later
                // duplicates in the same array keep their text.
                if (results.Where(c => c.ItemName == fieldName).Any())
                {
                    RecognitionResult resultItem = results.Where(c => c.ItemName == fieldName).First();
                    // ShortDate is not consulted in this overload.
                    resultItem.Text = resultItem.Text.NormalizeDate(LCID);
                    if (fillYear)
                    {
                        //check for year fillup
                        if (Regex.IsMatch(resultItem.Text, @"^\d{2}\.\d{2}\.\d{2}$"))
                        {
                            string year = resultItem.Text.Substring(resultItem.Text.Length - 2);
                            int iYear = int.Parse(year);
                            if (iYear > DateTime.Now.Year - 2000)
                            {
                                year = "19" + year;
                            }
                            else
                            {
                                year = "20" + year;
                            }
                            resultItem.Text = resultItem.Text.Substring(0, resultItem.Text.Length - 2) + year;
                        }
                    }
                }
            }
            return null;
        }
    }
}

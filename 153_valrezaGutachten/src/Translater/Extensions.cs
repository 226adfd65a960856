/*
 * Extension helpers for recognition data: a decimal-to-unit label map, column sums over line-item
 * tables, page type checks and text splitting. Every page check funnels into HasDoctype, which
 * inspects a page's ordered classifier results for a substring such as "_DAT" or "_Audatex".
 * GetCalculationType counts such pages for a whole document, while the IsOn...Page methods test
 * only the page of one field. SplitDatText rebuilds entries that wrap over several lines by
 * attaching each continuation line to the preceding entry's 5-6 digit number.
 */
using valreza.CaptureThis.Common.Recognition.LineItems;
using valreza.CaptureThis.Common.Recognition;
using valreza.Workflow.Core;
using System;
using System.Collections.Generic;
using valreza.Gutachten.Regeln.Referenzbetrieb;
using valreza.Learning.Domain.ValueObjects.Recognition;
using System.Linq;
using valreza.Learning.Domain.Entities.Recognition.Results;
using valreza.AF.Common.Extensions;
using System.Text.RegularExpressions;

namespace Translater
{
    public static class Extensions
    {
        /// <summary>
        /// Maps only the exact values 12, 10, 100 and 1 to labels; null or any other value, such as
        /// 12.5, gives null.
        /// </summary>
        public static string ToZeitEinheit(this decimal? d)
        {
            if (!d.HasValue) return null;
            else
            {
                if (d == 12)
                    return "12 AW";
                if (d == 10)
                    return "10 AW";
                if (d == 100)
                    return "100 ZE";
                if (d == 1)
                    return "1 STD";
            }
            return null;
        }

        /// <summary>
        /// Appends one row with descriptionColumn set to sumColumnText and each listed column set
        /// to its total, formatted as currency in the current culture. Null or empty cells count as
        /// zero; non-empty text that decimal.Parse rejects throws FormatException. Example: cells
        /// "2" and "3.5" sum to 5.5 where '.' is the decimal separator. A table with no rows still
        /// gets a sum row of zeros.
        /// </summary>
        public static void AddSumRowToTable(this LineItemDataTable table, List<string> columnsToSum, string descriptionColumn, string sumColumnText = "Summe")
        {
            //sum row
            var sumRow = new LineItemDataRow();
            // Totals are collected before the sum row joins the table, so that row is never part
            // of its own sum.
            var sums = new Dictionary<string, decimal>();

            foreach (var row in table.Rows)
            {
                foreach (var sumCol in columnsToSum)
                {
                    var col = sumCol;
                    if (!sums.ContainsKey(col))
                    {
                        sums.Add(col, 0);
                    }


                    if (row[col] != null)
                    {
                        var amountstring = row[col].Text;
                        if (!string.IsNullOrEmpty(amountstring))
                        {
                            var val = decimal.Parse(amountstring);
                            sums[col] += val;
                        }
                    }
                }
            }

            //take the first column, write Summe there, then all columns to sum
            table.Rows.Add(sumRow);

            sumRow.AddDataCell(descriptionColumn, sumColumnText);

            foreach (var sumCol in columnsToSum)
            {
                var col = sumCol;
                decimal sum;
                // TryGetValue leaves sum at 0 when no row was visited for this column.
                sums.TryGetValue(col, out sum);
                sumRow.AddDataCell(col, sum.ToString("c"));
            }
        }

        /// <summary>
        /// Sums AmountColumnName over rows of tables named def.TableName whose key cell text is one
        /// of def.PossibleKeys. Rows lacking a key cell or with an empty amount are skipped, a null
        /// LineItemData gives 0, and non-numeric amount text throws from decimal.Parse.
        /// </summary>
        public static decimal GetColumnAmount(this DocumentContainer document, ColumnDefinitionForGetDecimal def)
        {
            decimal amount = 0;

            if (document.LineItemData != null)
            {
                foreach (var table in document.LineItemData.Values)
                {
                    #region tabellenfilter
                    if (table.TableName != def.TableName)
                    {
                        continue;
                    }
                    #endregion

                    foreach (var row in table.Rows)
                    {
                        #region filter für zeilen (nicht sachkostenpauschal_a2, usw.)
                        if (row[def.ColumnNameForKeys] == null || !def.PossibleKeys.Contains(row[def.ColumnNameForKeys].Text))
                        {
                            continue;
                        }
                        #endregion

                        var col = row[def.AmountColumnName];
                        if (col != null && !string.IsNullOrEmpty(col.Text))
                        {
                            amount += decimal.Parse(col.Text);
                        }
                    }
                }
            }

            return amount;
        }

        /// <summary>
        /// Pages are matched by key, so a page number absent from PageCollection yields false.
        /// </summary>
        private static bool HasDoctypeOnPage(DocumentContainer container, int page, string dt)
        {
            foreach (var documentPage in container.PageCollection)
            {
                if (page == documentPage.Key)
                {
                    var classifierResult = documentPage.Value.ClassifierResults;

                    if (HasDoctype(dt, classifierResult))
                        return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Same check over RecognitionDocument.Pages.
        /// </summary>
        private static bool HasDoctypeOnPage(RecognitionDocument container, int page, string dt)
        {
            foreach (var documentPage in container.Pages)
            {
                if (page == documentPage.Key)
                {
                    var classifierResult = documentPage.Value.ClassifierResults;

                    if (HasDoctype(dt, classifierResult))
                        return true;
                }
            }

            return false;
        }

        /// <summary>
        /// True when the top classifier result contains dt, or when it is exactly
        /// "FahrzeugdatenKalkulation" and any of the first four results contains dt. Example:
        /// ["FahrzeugdatenKalkulation", "X_DAT"] matches "_DAT", but ["Other", "X_DAT"] does not. A
        /// null list or an empty first entry gives false.
        /// </summary>
        private static bool HasDoctype(string dt, List<string> classifierResult)
        {
            if (classifierResult != null)
            {
                var first = classifierResult.FirstOrDefault(); //hack: first klass

                if (!string.IsNullOrEmpty(first))
                {
                    //ist vom richtigen Tpye (Audatex DAT)
                    if (first.Contains(dt))
                    {
                        return true;
                    }

                    //alternativ ist es ein ein Audatexformular
                    if (first == "FahrzeugdatenKalkulation")
                    {
                        //..mit einem der type ganz vorne
                        if (classifierResult.Take(4).Any(c => c.Contains(dt)))
                            return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// A page can count for both types. The strictly larger count wins and any tie, including a
        /// document with no pages, gives "Unbekannt"; e.g. 3 DAT pages and 1 Audatex page give
        /// "DAT".
        /// </summary>
        public static string GetCalculationType(this RecognitionDocument document)
        {
            int dat = 0;
            int audatex = 0;

            foreach (var page in document.Pages)
            {
                if (HasDoctypeOnPage(document, page.Key, "_DAT"))
                    dat++;

                if (HasDoctypeOnPage(document, page.Key, "_Audatex"))
                    audatex++;
            }

            if (dat > audatex)
            {
                return "DAT";
            }
            else if (audatex > dat)
            {
                return "Audatex";
            }
            return "Unbekannt";
        }

        /// <summary>
        /// Uses the field's page number to read that page's classifier results.
        /// </summary>
        public static bool IsOnDatPage(this DocumentField field, DocumentContainer container)
        {
            string dt = "_DAT";
            var page = field.Page;

            if (HasDoctypeOnPage(container, page, dt))
                return true;

            return false;
        }

        public static bool IsOnAudatexPage(this DocumentField field, DocumentContainer container)
        {
            string dt = "_Audatex";
            var page = field.Page;

            if (HasDoctypeOnPage(container, page, dt))
                return true;

            return false;
        }

        /// <summary>
        /// Same checks as the DocumentContainer overloads, over a RecognitionDocument.
        /// </summary>
        public static bool IsOnDatPage(this RecognitionResult field, RecognitionDocument container)
        {
            string dt = "_DAT";
            var page = field.Page;

            if (HasDoctypeOnPage(container, page, dt))
                return true;

            return false;
        }

        public static bool IsOnAudatexPage(this RecognitionResult field, RecognitionDocument container)
        {
            string dt = "_Audatex";
            var page = field.Page;

            if (HasDoctypeOnPage(container, page, dt))
                return true;

            return false;
        }

        /// <summary>
        /// Splits into non-empty lines and merges them: a line containing a run of five or more
        /// digits starts a new entry, and a line without one is appended to the current entry,
        /// whose tabs become spaces and whose trailing number is moved after a tab at the end. Text
        /// after that number in the entry is lost. Lines that reduce to "schliesstein" or contain
        /// "herstellercodes" are dropped without counting. Double spaces are deleted, not
        /// collapsed, from each finished entry.
        /// </summary>
        public static List<string> SplitDatText(this string text)
        {
            var result = text.Split(new string[] { Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries).ToList();
            var b = true;
            var s = "";
            var pattern = @"(?<g2>.*)(\t({TAB})?\t?)?(?<g1>\d{5,6})";
            var count = 0;
            var spl = new List<string>();

            foreach (var t in result)
            {
                var m = Regex.Match(t, pattern, RegexOptions.IgnoreCase);
                b = m.Success;

                //bei abgelegtem arbeitswerten müssen wir ignorieren
                if (t.RemoveSpecialChars(true).RemoveBlanks().ToLower() == "schliesstein")
                {
                    continue;
                }

                if (t.RemoveSpecialChars(true).RemoveBlanks().ToLower().Contains("herstellercodes"))
                {
                    continue;
                }

                // The first kept line always opens an entry, whether or not it matches.
                if (count == 0)
                {
                    s = t;
                }
                else if (b)
                {
                    spl.Add(s.Replace("  ", ""));
                    s = t;
                }
                else if (!b)
                {
                    //laber 1.tab "r" ersetzen mit drauffolgendem text
                    var g = Regex.Match(s, pattern, RegexOptions.IgnoreCase);
                    s = g.Groups["g2"].Value.Replace("\t", " ") + " " + t.Replace("\t", " ") + "\t" + g.Groups["g1"].Value;
                }
                count++;
            }
            // Flushes the last entry; empty text still yields a list holding one empty string.
            spl.Add(s.Replace("  ", ""));
            return spl;
        }

        /// <summary>
        /// Every line and every tab-separated piece becomes its own entry; empty pieces are
        /// dropped.
        /// </summary>
        public static List<string> SplitAudatexText(this string text)
        {
            return text.Split(new string[] { Environment.NewLine, "\t" }, StringSplitOptions.RemoveEmptyEntries).ToList();
        }

        /// <summary>
        /// Splits on new lines, semicolons and commas, dropping empties; a decimal comma such as
        /// "1,5" is split as well.
        /// </summary>
        public static List<string> SplitCustomText(this string text)
        {
            return text.Split(new string[] { Environment.NewLine, ";", "," }, StringSplitOptions.RemoveEmptyEntries).ToList();
        }
    }
}

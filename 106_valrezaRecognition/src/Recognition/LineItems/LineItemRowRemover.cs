/*
 * Drops line-item rows that lie after a closing-section heading in the OCR text. A first pass over
 * the OCR pages finds the first page, and the region, of a long text group matching a
 * 'Zusammenstellung Titel' heading, and likewise of one matching an 'Abschnitte' heading,
 * tolerating OCR misreadings. A second pass collects rows on a later page than either heading, or
 * on the same page but lower down. Those rows are then removed from the table.
 */
using System.Collections.Generic;
using valreza.AF.Common.PageOcr;
using valreza.CaptureThis.Common.Recognition.LineItems;
using System.Linq;
using valreza.AF.Common.Extensions;
using System.Drawing;

namespace valreza.Recognition.Recognition.LineItems
{
    public class LineItemRowRemover
    {
        public void RemoveBadRows(LineItemDataTable table, MultiPageResultReader reader)
        {
            if (reader == null) return;
            if (table == null) return;

            // A value of 0 means the heading has not been found yet; once it is set, later pages
            // are no longer searched for that heading.
            var zusammenstellungStartPage = 0;
            var abschlussStartPage = 0;
            var region = Rectangle.Empty;
            var abschlussRegion = Rectangle.Empty;

            foreach (var page in reader.OcrPages)
            {
                // Pages without words or without long groups are skipped for both headings.
                if (page.Words == null || !page.Words.Any() || page.LongGroups == null)
                {
                    continue;
                }

                // Tolerates OCR confusions such as "rn" for "m" and "i" for "l". The trailing
                // space, or before Abschnitte the whole word, is made optional by a "?" in the
                // combined patterns.
                var zusammenstellung = "zusa(m|rn)(m|rn)enste(l|i)(l|i)ung ";
                if (zusammenstellungStartPage == 0)
                {
                    var zusammenstellungStart = page.LongGroups.FirstOrDefault(c =>
                        System.Text.RegularExpressions.Regex.IsMatch(c.Text,
                            zusammenstellung + "?t(i|1|l)te(l|i-|1)",
                            System.Text.RegularExpressions.RegexOptions.IgnoreCase));
                    if (zusammenstellungStart != null)
                    {
                        zusammenstellungStartPage = page.Page;
                        region = zusammenstellungStart.Region;
                    }
                }

                if ( abschlussStartPage == 0)
                {
                    var abschlussStart = page.LongGroups.FirstOrDefault(c =>
                        System.Text.RegularExpressions.Regex.IsMatch(c.Text,
                            "(" + zusammenstellung + ")?absch(n|ri)i(l|i-|1|t)(l|i-|1|t)e",
                            System.Text.RegularExpressions.RegexOptions.IgnoreCase));
                    if (abschlussStart != null)
                    {
                        abschlussStartPage = page.Page;
                        abschlussRegion = abschlussStart.Region;
                    }
                }
            }


            // Rows are collected first and removed after the loop, so table.Rows is not modified
            // while it is being enumerated.
            var removeRows = new List<LineItemDataRow>();
            foreach (var row in table.Rows)
            {
                if (zusammenstellungStartPage > 0)
                {
                    if (row.Page >= zusammenstellungStartPage)
                    {
                        if (row.Page > zusammenstellungStartPage)
                        {
                            removeRows.Add(row);
                        }

                        //else is well :-), then we ignore these, we don't have to remove them, cause they are located in the Zusammenstellung before, which is located on an extra page.
                        else if (row.Page == zusammenstellungStartPage)
                        {
                            // A larger Top means lower on the page. Example: with the heading on
                            // page 3 at Top 500, a page 3 row at Top 620 is removed, one at Top
                            // 400 is kept, every page 4 row is removed and page 2 rows stay.
                            if (row.Region(zusammenstellungStartPage).Top > region.Top)
                            {
                                removeRows.Add(row);
                            }
                        }
                    }
                   
                }
                // This is checked independently of the first heading, so a row that lies past both
                // headings is added to the list twice.
                if (abschlussStartPage > 0)
                {
                    if (row.Page >= abschlussStartPage)
                    {
                        if (row.Page > abschlussStartPage)
                        {
                            removeRows.Add(row);
                        }
                        if (row.Page == abschlussStartPage)
                        {
                            if (row.Region(abschlussStartPage).Top > abschlussRegion.Top)
                            {
                                removeRows.Add(row);
                            }
                        }
                    }
                }
            }

            foreach (var removeRow in removeRows)
            {
                table.Rows.Remove(removeRow);
            }
        }

       
    }
}

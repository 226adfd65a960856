using System;
using System.Text.RegularExpressions;
using System.Linq;
using valreza.AF.Common.PageOcr;
using valreza.CaptureIntelligence.Services;
using valreza.CaptureThis.Common.Recognition.LineItems;
using valreza.Learning.Domain.Entities.Recognition.LineItems;

namespace valreza.Learning.CI.Normalizations
{
    /// <summary>
    /// Klasse zur Nachbearbeitung von Dalrodex-Lineitem-Sets
    /// Die Gilt-Nur für Artikelnummern in Überschriften von Artikelsegmenten 
    /// und der Art * 4E0407183 *
    /// In diesem Fall wird aus der Überschrift der Artikel extrahiert
    /// und in den LineitemCell != der Artikelnummer eingetragen
    /// Der Fall in Klammer "(5W0710250D.YMZ)" muß nicht behandelt werden, da hier die Artikelnummer
    /// vollständig im Lineitem-Cell vorhanden ist, natürlich genauso störend in der OCR
    /// </summary>
    public class NormalizeDalrodex
    {
        /// <summary>
        /// LCID 1031 is German (de-DE). It is kept for German-format text, though the methods shown
        /// here never read it.
        /// </summary>
        System.Globalization.CultureInfo ci = new System.Globalization.CultureInfo(1031);

        /// <summary>
        /// These fields are set on each Normalize(table, classBase) call, so one instance must not
        /// process two tables at the same time.
        /// </summary>
        LineItemTable lt = null;
        LineItemDataTable table = null;
        valreza.Learning.Domain.Entities.Recognition.Field descColumn = null;
        valreza.Learning.Domain.Entities.Recognition.Field artColumn = null;

        /// <summary>
        /// Every type with a matching field overwrites that column, so the last such type in
        /// lt.Types wins. A type without a matching field keeps the column found so far.
        /// </summary>
        private void Initialze()
        {
            descColumn = null;
            artColumn = null;
            foreach (var type in lt.Types)
            {

                descColumn = type.Fields.Values.FirstOrDefault(c => c.InternalName == "Description") ?? descColumn;
                artColumn = type.Fields.Values.FirstOrDefault(c => c.InternalName == "ArticleNo") ?? artColumn;
            }
        }

        /// <summary>
        /// Only the table is used; classBase is accepted for a uniform normalizer signature and is
        /// not read here. A null table, or one with no linked LineItemTable, leaves everything
        /// unchanged.
        /// </summary>
        public void Normalize(LineItemDataTable table, CiClassBaseService classBase)
        {
            if (table == null) return;


            this.lt = (LineItemTable)table.LinkedLineItemTable;
            this.table = table;

            if (lt == null) return;

            Initialze();
            if (descColumn == null || artColumn == null) return;
            Normalize();
        }

        private void Normalize()
        {
            // Two passes per row. The first moves a starred article number out of the description.
            // The second cleans up what is already in the article cell.
            foreach (LineItemDataRow row in table.Rows)
            {
                var art = row[artColumn.Name];
                var desc = row[descColumn.Name];


                if (art != null && desc != null)
                {
                    var artText = GetArtText(desc.Text);
                    if (string.IsNullOrEmpty(artText) == false)
                    {
                        // The OCR item is looked up before desc.Text is changed, because the
                        // starred token is still present in the OCR text at this point.
                        var item = desc.LinkedOcrItem.InnerItems.FirstOrDefault(c => c.Text.IndexOf(artText) > -1);
                        
                        // For example "*4711234*" becomes "4711234". The description loses the
                        // whole starred token, and the remaining text is trimmed.
                        art.Text = artText.Replace("*", "");
                        desc.Text = desc.Text.Replace(artText, "").Trim();
                        // The article cell takes over the region of the OCR word that held the
                        // number, so it points at the right place on the page. If no OCR word
                        // contains the token, the old region stays.
                        if (item != null)
                            art.Region = item.Region;
                    }
                }
                // This also runs on a number just written by the first pass. That number has no
                // parentheses or space, so it does not match again.
                if (art != null)
                {
                    var artText = GetArtText2(art.Text);
                    if (string.IsNullOrEmpty(artText) == false)
                    {
                        var item = desc != null ? desc.LinkedOcrItem.InnerItems.FirstOrDefault(c => c.Text.IndexOf(artText) > -1) : null;
                      
                        // For example "(123456)" becomes "123456". In the space-separated form the
                        // match is already just the second group.
                        art.Text = artText.Replace("(", "").Replace(")", "");
                    }
                }


            }

        }

        /// <summary>
        /// Two accepted forms: 5 to 8 digits in parentheses anywhere, such as "(12345)", returned
        /// with the parentheses. Or the whole text is 4 to 9 digits, a space, then 5 to 8 digits,
        /// such as "1234 56789", which returns "56789". Anything else returns null.
        /// </summary>
        private string GetArtText2(string input)
        {
            Match m = System.Text.RegularExpressions.Regex.Match(input, @"\(\d{5,8}\)");
            if (m.Success)
            {
                return m.Value;
            }
            else
            {
           

                m = System.Text.RegularExpressions.Regex.Match(input, @"^\d{4,9} (?<g1>\d{5,8})$");
                if (m.Success)
                {
                    return m.Groups["g1"].Value;
                }
                else
                    return null;
            }
        }

        /// <summary>
        /// Returns the first 5 to 8 digit run enclosed in asterisks, asterisks included, for
        /// example "*1234567*". Otherwise it returns null.
        /// </summary>
        private string GetArtText(string input)
        {
            Match m = System.Text.RegularExpressions.Regex.Match(input, @"\*\d{5,8}\*");
            if (m.Success)
            {
                return m.Value;
            }
            else
                return null;
        }
    }
}

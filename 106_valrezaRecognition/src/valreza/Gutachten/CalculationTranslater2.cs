/*
 * Turns a parsed final-sum calculation, stored under the "Kalkulation" variable of a recognition
 * result set, into named sum fields and line-item tables. Translate is the entry point. It cleans
 * the OCR tables (renaming, removing duplicates and subtotals), derives EUR cells from AW counts,
 * builds one calculation table per block for the DAT, Audatex or DAT3 layout, adds sum and
 * net/VAT/gross fields, and then sets text-status fields and runs lookup rules.
 * _destinationDocument is set by Translate and read by FillLineItemsWithColumns and
 * AddResultToDocument, so those only work inside a Translate call. Amount texts are parsed with
 * ConvertAmount and culture 1031 throughout.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using valreza.AF.Common;
using valreza.AF.Common.Extensions;
using valreza.AF.Common.IoC_Kernel;
using valreza.AF.Common.PageOcr;
using valreza.AF.Common.Recognition;
using valreza.CaptureIntelligence.Services;
using valreza.CaptureThis.Common.Extensions;
using valreza.CaptureThis.Common.Recognition;
using valreza.CaptureThis.Common.Recognition.LineItems;
using valreza.Learning.Core.Services;
using valreza.Learning.Core.IServices.Lookup;
using valreza.Learning.Domain.Entities.CI;
using valreza.Learning.Domain.Entities.Lookup;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.Domain.Entities.Recognition.LineItems;
using valreza.Learning.Domain.ValueObjects;
using valreza.Learning.Domain.ValueObjects.Recognition;
using valreza.Recognition;
using valreza.Recognition.LineItems;
using valreza.Recognition.Recognition.Analyzer;
using valreza.Recognition.Recognition.LineItems;
using valreza.Recognition.Recognition.PostScriptActions.AOTemp;
using Ninject;
using Translater;
using Field = valreza.Learning.Domain.Entities.Recognition.Field;

namespace valreza.Gutachten
{
    public class CalculationTranslater2
    {
        private int _clientId = -1;
        /// <summary>
        /// Result set being filled by the current Translate call. FillLineItemsWithColumns appends
        /// new tables to it, and AddResultToDocument adds fields to it.
        /// </summary>
        private RecognitionResultSet _destinationDocument;
        private int _synonymColumn;
        private int _valueColumn;
        /// <summary>
        /// Reset to -1 at the start of Translate and set to the calculation's page once a
        /// calculation is found.
        /// </summary>
        private int _calculationPage;

        /// <summary>
        /// Keywords that MergeGaHonorar looks for as substrings of the lowercased row description
        /// to recognise a fee row.
        /// </summary>
        private string[] valuesForHonorarIndexOf = new string[] { "honorar", "gebühren", "gebuhren", "haftpflicht" };
        /// <summary>
        /// Whole-text matches against the lowercased description. Because of the empty entry, a row
        /// with an empty description text also matches.
        /// </summary>
        private string[] valuesForHonorarComplete = new string[] { "bearbeitung", "" };




        /// <summary>
        /// Order matters here. Tables are renamed and deduplicated first, then EUR cells are
        /// derived, then calculation tables and sum fields are built, then net, gross and sum
        /// fields are merged, and only then are the status fields and lookups run on the finished
        /// tables. The text-status fields, the bill company and the lookups run even when no
        /// calculation is present.
        /// </summary>
        public void Translate(RecognitionResultSet document, MultiPageResultReader multiPageResultReader, string scriptName, valreza.CaptureThis.Common.Classification.IClassificationResult classi, valreza.Learning.Domain.Entities.Profiles.Profile profile)
        {

            if (document == null) throw new ArgumentNullException("document");
            _destinationDocument = document;
            // Set when Sonstiges takes over the Nebenkosten name. It is later passed as
            // translatedAdditionalCosts, which suppresses the separate "Summe Sonstiges" field so
            // those costs are not counted twice.
            bool kickHeader = false;
            _calculationPage = -1;
            if (document != null)
            {
                var destinationResultSt = document;
                Endsummenkalkulation calculation;
                // profile is dereferenced here without a check, so callers must pass a non-null
                // profile.
                if (profile.DisplayName == "ExpertiseCheck")
                {
                    var table = destinationResultSt.GetTable("Nebenkosten");
                    var tableOthers = destinationResultSt.GetTable("Sonstiges");
                    // Applies only when Nebenkosten is missing or has no rows while Sonstiges has
                    // rows. An existing empty Nebenkosten table is removed first so that only one
                    // table carries the name after the rename.
                    if ((table == null || table.Rows.Count == 0) && tableOthers != null && tableOthers.Rows.Count > 0)
                    {
                        if (table != null)
                        {
                            destinationResultSt.DataTables.Remove(table);
                        }
                        kickHeader = true;
                        tableOthers.TableName = "Nebenkosten";
                    }

                }

                calculation = null;
                // Everything that depends on the calculation runs only when the variables contain
                // "Kalkulation". Otherwise the method goes straight to the status fields and
                // lookups.
                if (destinationResultSt.Variables != null &&
                    destinationResultSt.Variables.ContainsKey("Kalkulation"))
                {
                    calculation = destinationResultSt.Variables["Kalkulation"] as Endsummenkalkulation;
                    // Duplicates are removed before any AW or EUR sums are formed. Doubled rows
                    // would otherwise double the table sums and break the exact comparisons with
                    // the calculation totals below.
                    KickOutDuplicates(destinationResultSt.GetTable("Lackierung"));
                    KickOutDuplicates(destinationResultSt.GetTable("Arbeitslohn"));
                    KickOutDuplicates(destinationResultSt.GetTable("Ersatzteile"));
                    KickOutDuplicates(destinationResultSt.GetTable("Nebenkosten"));
                    KickOutDuplicates(destinationResultSt.GetTable("Sonstiges"));
                    // Sonstiges gets its columns renamed through the line-item mapping. The other
                    // tables are renamed later inside TranslateBlock.
                    TranslateTableColumns(destinationResultSt.GetTable("Sonstiges"),
                        MappingFactory.GetColumnsSonstiges().ColumnMappingsForLineItems);


                    // Must run before TranslateTableLackierung. That method returns as soon as any
                    // paint row already has EUR text, so rows priced here are not recalculated.
                    TranslateLackierzeit(calculation, destinationResultSt, destinationResultSt.GetTable("Lackierung"), multiPageResultReader, profile);
                    // Lackier-Null-Zeit-Positionen kicken
                    KickOutSubTotalLackierung(destinationResultSt.GetTable("Lackierung"));



                    // Both calls only fill EUR cells when the table has no prices yet and the AW
                    // sum matches the calculation exactly.
                    TranslateTableArbeitslohn(destinationResultSt.GetTable("Arbeitslohn"), calculation);

                    TranslateTableLackierung(destinationResultSt.GetTable("Lackierung"), calculation);


                    // The calculation system decides which column mappings build the calculation
                    // tables. For any other Typ no calculation tables are created, but the sum
                    // fields below are still produced.
                    _calculationPage = calculation.Page;
                    if (calculation.Typ == Typ.DAT)
                    {
                        TranslateDAT(calculation, destinationResultSt);
                    }
                    else if (calculation.Typ == Typ.Audatex)
                    {
                        TranslateAudatex(calculation, destinationResultSt);
                    }
                    else if (calculation.Typ == Typ.DAT3)
                    {
                        TranslateDat3(calculation, destinationResultSt);
                    }
                    // Empty suffix, so the fields get their plain names. kickHeader prevents
                    // "Summe Sonstiges" after Sonstiges was renamed to Nebenkosten.
                    TranslateCalculationFields(calculation, destinationResultSt, multiPageResultReader, profile, "", kickHeader);
                    // Net, VAT and gross are merged before the block sums. Both steps rename
                    // results in place through AddResult.
                    MergeNetCashField(calculation, destinationResultSt);
                    MergeFinalSums(calculation, destinationResultSt);

                    // Runs last so that the paint-text fields and the calculation's Lackierung
                    // block are both available to the rules.
                    SetLackiersystemByRules(document, calculation);
                }
            }
            // Runs whether or not a calculation was found. Fields that already exist under these
            // names are never overwritten.
            SetNotTextBasedField(document, multiPageResultReader);
            MergeBillCompany(document, multiPageResultReader);

            // The new document gets its own list, but that list holds the same table objects as
            // the result set, so the lookup rules see the translated tables. ProfileId is fixed to
            // 5.
            var rd = new RecognitionDocument();
            rd.DataTables.AddRange(_destinationDocument.DataTables.Select(c => c).ToList());
            rd.ProfileId = 5;
            // Lookup rules are resolved through the IoC kernel and are skipped entirely in offline
            // runs.
            if (!ScriptProcessor.RunOffline)
            {
                var lookups = IoC_Kernel.Kernel.Instance.Get<ILookupRecognitionService>();
                lookups.RecognizeLookupRules(rd, multiPageResultReader);
            }
        }

        /// <summary>
        /// Fills the EUR column of the Arbeitslohn table from AW counts. It only does so when the
        /// table has no prices at all, every sub-type of the calculation uses one rate, and the
        /// table's AW total equals the calculation's. Example: sub-types with AnzahlZe 10 and 5 and
        /// Gesamt 100 and 50 give an AW sum of 15 and a price of 10 per AW. Table rows with AW 8
        /// and 7 then sum to 15 and receive EUR 80 and 70.
        /// </summary>
        private void TranslateTableArbeitslohn(LineItemDataTable table, Endsummenkalkulation calc)
        {
            if (table == null) return;
            if (calc == null) return;
            if (!calc.Valid) return;
            if (calc.Arbeitslohn == null) return;
            if (calc.Arbeitslohn.Untertypen == null) return;
            if (calc.Arbeitslohn.Untertypen.Count == 0) return;
            if (!calc.Arbeitslohn.Valid) return;
            if (table.Columns["AW"] == null) return;
            bool allEqual = true;

            // Distinct rates are counted over Verrechnungssatz. A null rate counts as one more
            // distinct value, so a null next to a real rate also aborts.
            if (calc.Arbeitslohn.Untertypen.Count > 1)
            {
                var valueDictionary = calc.Arbeitslohn.Untertypen.Select(c => c.Verrechnungssatz).Distinct();
                if (valueDictionary.Count() > 1)
                {
                    // ungleiche Satze in der Kalkulation im Arbeitslohn
                    allEqual = false;
                }
            }

            if (!allEqual)
            {
                return;
            }
            decimal summOfAWs = default(decimal);
            foreach (var row in table.Rows)
            {
                var awCell = row["AW"];
                // AW text is parsed only once. A value set earlier, for example by
                // TranslateLackierzeit, is kept, and '*', space and 'P' are stripped before
                // parsing.
                if (awCell != null && awCell.InternalValue == null && !string.IsNullOrEmpty(awCell.Text))
                {
                    var awAmount = awCell.Text.Trim('*', ' ', 'P').ConvertAmount(new CultureInfo(1031));
                    awCell.InternalValue = awAmount;
                }
                if (awCell != null && awCell.InternalValue != null && awCell.InternalValue is decimal)
                {
                    summOfAWs += (decimal)awCell.InternalValue;
                }
                var eurCell = row["EUR"];
                // This return sits inside the loop, so one priced row anywhere ends the whole
                // method before any cell is written.
                if (eurCell != null && !string.IsNullOrEmpty(eurCell.Text))
                {
                    // es ist schon ein Preis vorhanden - wir koennen uns alles andere sparen
                    return;
                }
            }
            if (summOfAWs > Decimal.Zero)
            {
                decimal awSumFromCalc = default(decimal);
                decimal pricePerAw = default(decimal);
                foreach (var item in calc.Arbeitslohn.Untertypen)
                {
                    if (item.AnzahlZe != null && item.Gesamt != null)
                    {
                        awSumFromCalc += item.AnzahlZe.Value;
                        // The zero check guards the division. Each qualifying sub-type overwrites
                        // pricePerAw, so the last one sets the price per AW.
                        if (item.AnzahlZe != default && item.AnzahlZe != decimal.Zero)
                        {
                            pricePerAw = item.Gesamt.Value / item.AnzahlZe.Value;
                        }
                    }
                }
                // If the Arbeitslohn counts alone do not match, AnzahlZe values of the Nebenkosten
                // grandchildren are added. This lets AWs booked there, as in the table, be
                // included before the second comparison.
                if (!awSumFromCalc.Equals(summOfAWs))
                {
                    if (calc.Nebenkosten != null && calc.Nebenkosten.Valid && calc.Nebenkosten.Untertypen != null)
                    {
                        foreach (var sub in calc.Nebenkosten.Untertypen)
                        {
                            if (sub.Untertypen != null)
                            {
                                foreach (var item in sub.Untertypen)
                                {
                                    if (item.AnzahlZe != null)
                                    {
                                        awSumFromCalc += item.AnzahlZe.Value;
                                    }
                                }
                            }
                        }
                    }
                }

                // The comparison is exact decimal equality. A table total of 15.0 against a
                // calculation total of 15.1 leaves every row without EUR.
                if (awSumFromCalc.Equals(summOfAWs) && pricePerAw > decimal.Zero)
                {
                    foreach (var row in table.Rows)
                    {
                        var awCell = row["AW"];
                        if (awCell != null && awCell.InternalValue != null && awCell.InternalValue is decimal)
                        {
                            decimal total = (decimal)awCell.InternalValue * pricePerAw;
                            // The EUR column is created on demand. Each cell is marked
                            // SafeByCalculation with Rectangle.Empty regions, and its
                            // InternalValue is set again as the decimal so later sums can cast it.
                            if (table.Columns["EUR"] == null) table.Columns.Add("EUR");
                            row.AddDataCell("EUR", total.ToString("N2", new CultureInfo(1031)), total,
                                Rectangle.Empty, Rectangle.Empty, ValidityContainer.SafeByCalculation, row.Page, true);
                            row["EUR"].InternalValue = total;
                        }
                    }
                }
            }
        }


        /// <summary>
        /// Same procedure as TranslateTableArbeitslohn for the paint table. The differences: the
        /// price per AW comes only from sub-types whose name contains "lohn" in any case, and there
        /// is no Nebenkosten fallback, so the AW totals must match on the first try.
        /// </summary>
        private void TranslateTableLackierung(LineItemDataTable table, Endsummenkalkulation calc)
        {
            if (table == null) return;
            if (calc == null) return;
            if (!calc.Valid) return;
            if (calc.Lackierung == null) return;
            if (calc.Lackierung.Untertypen == null) return;
            if (calc.Lackierung.Untertypen.Count == 0) return;
            if (!calc.Lackierung.Valid) return;
            if (table.Columns["AW"] == null) return;
            bool allEqual = true;

            if (calc.Lackierung.Untertypen.Count > 1)
            {
                var valueDictionary = calc.Lackierung.Untertypen.Select(c => c.Verrechnungssatz).Distinct();
                if (valueDictionary.Count() > 1)
                {
                    // ungleiche Satze in der Kalkulation in der Lackierung
                    allEqual = false;
                }
            }

            if (!allEqual)
            {
                return;
            }
            decimal summOfAWs = default(decimal);
            foreach (var row in table.Rows)
            {
                var awCell = row["AW"];
                if (awCell != null && awCell.InternalValue == null && !string.IsNullOrEmpty(awCell.Text))
                {
                    var awAmount = awCell.Text.Trim('*', ' ', 'P').ConvertAmount(new CultureInfo(1031));
                    awCell.InternalValue = awAmount;
                }
                if (awCell != null && awCell.InternalValue != null && awCell.InternalValue is decimal)
                {
                    summOfAWs += (decimal)awCell.InternalValue;
                }
                var eurCell = row["EUR"];
                if (eurCell != null && !string.IsNullOrEmpty(eurCell.Text))
                {
                    // es ist schon ein Preis vorhanden - wir koennen uns alles andere sparen
                    return;
                }
            }
            if (summOfAWs > Decimal.Zero)
            {
                decimal awSumFromCalc = default(decimal);
                decimal pricePerAw = default(decimal);
                foreach (var item in calc.Lackierung.Untertypen)
                {
                    // item.Name is lowercased without a null check, so every counted paint
                    // sub-type needs a name. Material lines such as Lackiermaterial have no "lohn"
                    // and do not affect the price.
                    if (item.AnzahlZe != null && item.Gesamt != null && item.Name.ToLower().Contains("lohn"))
                    {
                        awSumFromCalc += item.AnzahlZe.Value;
                        if (item.AnzahlZe != default && item.AnzahlZe != decimal.Zero)
                        {
                            pricePerAw = item.Gesamt.Value / item.AnzahlZe.Value;
                        }
                    }
                }
                if (awSumFromCalc.Equals(summOfAWs) && pricePerAw > decimal.Zero)
                {
                    foreach (var row in table.Rows)
                    {
                        var awCell = row["AW"];
                        if (awCell != null && awCell.InternalValue != null && awCell.InternalValue is decimal)
                        {
                            decimal total = (decimal)awCell.InternalValue * pricePerAw;
                            if (table.Columns["EUR"] == null) table.Columns.Add("EUR");
                            row.AddDataCell("EUR", total.ToString("N2", new CultureInfo(1031)), total,
                                Rectangle.Empty, Rectangle.Empty, ValidityContainer.SafeByCalculation, row.Page, true);
                            row["EUR"].InternalValue = total;
                        }
                    }
                }
            }


        }


        /// <summary>
        /// Copies the BillCompany result of each OCR page recognised as a cover sheet of the
        /// calculation into the document-level fields, replacing any existing entry. When several
        /// pages qualify, the last one in reader order wins.
        /// </summary>
        private void MergeBillCompany(RecognitionResultSet document, MultiPageResultReader ocrResults)
        {
            foreach (var reader in ocrResults)
            {
                if (SimpleDmsChecker.IsDeckblattZurKalkulation(reader))
                {
                    if (document.PageResults.ContainsKey(reader.Page) && document.PageResults[reader.Page].ContainsKey("BillCompany"))
                    {
                        var result = document.PageResults[reader.Page]["BillCompany"];
                        if (document.Fields.ContainsKey(result.ItemName))
                        {
                            document.Fields.Remove(result.ItemName);
                        }
                        document.Fields.Add(result.ItemName, result);
                    }
                }
            }
        }




        /// <summary>
        /// Sets Lacksystem only when it is not already present. The first rule wins with "Eurolack"
        /// when the final-sum paint text contains " MP " surrounded by spaces. The second sets
        /// "Hersteller" only when several conditions hold together: both table texts are present, a
        /// Lackiermaterial sub-type has a percentage, the header mentions neither "urolack" nor
        /// "azt", and the calculation is Audatex or is DAT without "arbeitsaufwand" in the table
        /// text. Both results are put on page 1.
        /// </summary>
        private void SetLackiersystemByRules(RecognitionResultSet document, Endsummenkalkulation kalkulation)
        {
            if (!document.Fields.ContainsKey("Lacksystem"))
            {
                if (document.Fields.ContainsKey("Lackierungstext Endsummenkalkulation"))
                {
                    if (kalkulation.Lackierung != null && kalkulation.Lackierung.Valid)
                    {
                        var lackierungstext = document.Fields["Lackierungstext Endsummenkalkulation"].Text;
                        if (lackierungstext.Contains(" MP "))
                        {
                            RecognitionResult rr = new RecognitionResult();
                            rr.Page = 1;
                            rr.ItemName = "Lacksystem";
                            rr.Text = "Eurolack";
                            rr.Valid = true;
                            document.Fields.Add(rr.ItemName, rr);
                            // The return keeps the second rule from also adding Lacksystem, which
                            // would throw on the duplicate key.
                            return;
                        }
                    }
                }
                if (document.Fields.ContainsKey("Lackierungstext Tabellenkopf"))
                {
                    if (kalkulation.Lackierung != null && kalkulation.Lackierung.Valid)
                    {
                        if (document.Fields.ContainsKey("Lackierungstext Tabelle"))
                        {
                            var stextTableHeader = document.Fields["Lackierungstext Tabellenkopf"].Text;
                            var stextTable = document.Fields["Lackierungstext Tabelle"].Text;
                            if (kalkulation.Lackierung.Untertypen != null && kalkulation.Lackierung.Untertypen.Any(c => c.Name == "Lackiermaterial" && c.Prozent != null))
                            {
                                if (!string.IsNullOrEmpty(stextTableHeader) && !string.IsNullOrEmpty(stextTable))
                                {
                                    if (!stextTableHeader.ToLower().Contains("urolack") && !stextTableHeader.ToLower().Contains("azt"))
                                    {
                                        if (kalkulation.Typ == Typ.Audatex || (kalkulation.Typ == valreza.Recognition.Recognition.Analyzer.Typ.DAT && !stextTable.ToLower().Contains("arbeitsaufwand")))
                                        {
                                            RecognitionResult rr = new RecognitionResult();
                                            rr.Page = 1;
                                            rr.ItemName = "Lacksystem";
                                            rr.Text = "Hersteller";
                                            rr.Valid = true;
                                            document.Fields.Add(rr.ItemName, rr);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Always sets Textstatus unless one exists, from whether any OCR page has words.
        /// Textsystem is marked as an invalid format only when the document has no calculation and
        /// the OCR text shows the price-column pattern that IsWrongFormat looks for.
        /// </summary>
        private void SetNotTextBasedField(RecognitionResultSet document, MultiPageResultReader multiPageResultReader)
        {
            try
            {
                if (!HasOcr(multiPageResultReader))
                {
                    var rr = new RecognitionResult();
                    rr.Page = 1;
                    rr.ItemName = "Textstatus";
                    rr.Text = "Nicht textbasiert";
                    rr.Valid = true;
                    if (!document.Fields.ContainsKey(rr.ItemName))
                    {
                        document.Fields.Add(rr.ItemName, rr);
                    }
                }
                else
                {
                    var rr = new RecognitionResult();
                    rr.Page = 1;
                    rr.ItemName = "Textstatus";
                    rr.Text = "Textbasiert";
                    rr.Valid = true;
                    if (!document.Fields.ContainsKey(rr.ItemName))
                    {
                        document.Fields.Add(rr.ItemName, rr);
                    }
                }
                if (!CalculationSystemHelper.HasCalculation(document))
                {
                    if (IsWrongFormat(multiPageResultReader))
                    {
                        var rr = new RecognitionResult();
                        rr.Page = 1;
                        rr.ItemName = "Textsystem";
                        rr.Text = "Ungültiges Format";
                        rr.Valid = true;
                        if (!document.Fields.ContainsKey(rr.ItemName))
                        {
                            document.Fields.Add(rr.ItemName, rr);
                        }
                    }
                }
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Counts every line that contains one of the four price-header spellings. Each spelling
        /// found on a line adds one, and the matching is case-sensitive. The count carries across
        /// pages and is checked after each page, so one hit on page 1 plus two on page 2 returns
        /// true after page 2. A reader without pages returns false.
        /// </summary>
        public static bool IsWrongFormat(MultiPageResultReader reader)
        {
            if (reader.OcrPages == null || reader.OcrPages.Count == 0)
            {
                return false;
            }
            string[] searchValues =
                    new string[] { "Preis-€", "Preis-Eur", "Preis-EUR", "PREIS-EUR" };
            int found = 0;
            foreach (var page in reader.OcrPages)
            {
                foreach (var line in page.OcrLines)
                {
                    foreach (var searchValue in searchValues)
                    {
                        if (line.Text.Contains(searchValue))
                        {
                            found++;
                        }
                    }
                }
                if (found >= 3) return true;
            }
            return false;
        }

        /// <summary>
        /// True as soon as any page has at least one recognised word. A reader with no pages, or
        /// only empty pages, counts as image-only.
        /// </summary>
        public static bool HasOcr(MultiPageResultReader reader)
        {
            if (reader.OcrPages == null || reader.OcrPages.Count == 0)
            {
                return false;
            }
            foreach (var page in reader.OcrPages)
            {
                if (page != null && page.Words != null && page.Words.Any())
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Each page's results are copied to an array before the loop because MergeField can remove
        /// and re-add entries in that same page dictionary through AddResult.
        /// </summary>
        private void MergeFinalSums(Endsummenkalkulation calc, RecognitionResultSet resultSt)
        {
            if (calc == null) return;
            if (!calc.Valid) return;

            foreach (var page in resultSt.PageResults)
            {
                foreach (RecognitionResult recognitionResult in page.Value.Values.ToArray())
                {
                    MergeField(resultSt, calc.Nebenkosten, recognitionResult, "Summe Nebenkosten");
                    MergeField(resultSt, calc.Ersatzteile, recognitionResult, "Summe Ersatzteile");
                    MergeField(resultSt, calc.Arbeitslohn, recognitionResult, "Summe Lohnkosten");
                    MergeField(resultSt, calc.Lackierung, recognitionResult, "Summe Lackkosten");
                }

            }
        }

        /// <summary>
        /// Re-registers a result named like the sum field as that document field when its amount
        /// lies within tolerance 0.04 of the calculation block's Gesamt, as judged by IsSimilar.
        /// Blocks that are invalid or have no Gesamt leave the result untouched.
        /// </summary>
        private void MergeField(RecognitionResultSet resultSt, Kalkulationstyp typ, RecognitionResult recognitionResult, string fieldName)
        {
            if (recognitionResult == null) return;
            if (typ == null) return;
            if (typ.Valid && typ.Gesamt != null)
            {
                if (recognitionResult.ItemName == fieldName)
                {
                    var val = recognitionResult.Text.ConvertAmount(new CultureInfo(1031));
                    if (val != null && val.IsSimilar(typ.Gesamt, 0.04m))
                    {
                        AddResult(resultSt, recognitionResult, fieldName);
                    }
                }
            }

        }

        /// <summary>
        /// Looks in the expert's invoice line items for the first fee row whose amount is at least
        /// 100 and below the expert's net value, and stores it as "Gutachter Honorar". A row
        /// qualifies by its description matching one of the keyword lists. Example: net 1500 with a
        /// row "Honorar" at 800 is taken, while a row at 50 is skipped. The cast requires
        /// InternalValue to be a decimal, and any exception is swallowed, leaving earlier changes
        /// in place.
        /// </summary>
        private void MergeGaHonorar(RecognitionResultSet resultSt, RecognitionResult netResultGutachter)
        {
            try
            {
                if (netResultGutachter == null) return;
                if (netResultGutachter.InternalValue == null) return;

                var invoice = resultSt.GetTable("Invoice Line Items_Gutachter");
                if (invoice != null && invoice.Rows.Count > 0)
                {
                    foreach (var row in invoice.Rows)
                    {
                        var totalPriceCell = row["TotalPrice"];

                        if (totalPriceCell != null && totalPriceCell.LinkedOcrItem != null)
                        {
                            var descCell = row["Description"];
                            if (descCell != null && descCell.Text != null &&
                                (valuesForHonorarIndexOf.Any(c => descCell.Text.ToLower().Contains(c)) ||
                                 valuesForHonorarComplete.Any(c => descCell.Text.ToLower() == c)))
                            {
                                var amount = totalPriceCell.Text.ConvertAmount(new CultureInfo(1031));
                                if (amount != null && amount < ((decimal)netResultGutachter.InternalValue) && amount >= 100)
                                {
                                    RecognitionResult rr = totalPriceCell.LinkedOcrItem.ToRecognitionResult("Gutachter Honorar", 100);
                                    AddResult(resultSt, rr, "Gutachter Honorar");
                                    return;
                                }
                            }
                        }
                    }
                }

            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// Looks for a NetCash or Nettobetrag result whose amount lies within 0.04 of the
        /// calculation's Gesamt. It then derives gross and VAT from it with a rate argument of 19
        /// and looks for Gross and VAT results that carry those amounts.
        /// </summary>
        private void MergeNetCashField(Endsummenkalkulation calc, RecognitionResultSet resultSt)
        {
            if (calc == null) return;
            if (!calc.Valid) return;
            var sum = calc.Gesamt;
            foreach (var page in resultSt.PageResults)
            {
                foreach (var recognitionResult in page.Value.Values)
                {
                    if (recognitionResult.ItemName == "NetCash" || recognitionResult.ItemName == "Nettobetrag")
                    {

                        var val = recognitionResult.Text.ConvertAmount(new CultureInfo(1031));
                        if (val != null && val.IsSimilar(sum, 0.04m))
                        {
                            // Only the first matching net result is used. The return after the
                            // renames also ends the loop over a page dictionary that AddResult has
                            // just changed.
                            var gross = val.CalcGrossFromNet(19);
                            var vat = val.CalcVatFromNet(19);
                            var grossResult = GetByValue(resultSt, gross.Value, "Gross");
                            var vatResult = GetByValue(resultSt, vat.Value, "VAT");
                            if (vatResult != null)
                            {
                                AddResult(resultSt, vatResult, "Mehrwertsteuer");
                            }
                            if (grossResult != null)
                            {
                                AddResult(resultSt, grossResult, "Endbetrag");
                            }
                            AddResult(resultSt, recognitionResult, "Nettobetrag");
                            return;
                        }

                    }

                }

            }
        }

        /// <summary>
        /// Stores result under newName both in the document fields and in its page, replacing
        /// entries of that name. The optional old name is dropped from the same page, and from the
        /// fields only when that field sits on the same page. Example: "Summe Lohnkosten" on page 3
        /// renamed with suffix "_R" becomes "Summe Lohnkosten_R", and the plain key disappears from
        /// page 3. PageResults must already contain result.Page, or the indexer fails.
        /// </summary>
        private static void AddResult(RecognitionResultSet results, RecognitionResult result, string newName, string resultToRemoveFromPage = "")
        {
            if (results.Fields.ContainsKey(newName))
            {
                results.Fields.Remove(newName);
            }
            if (results.PageResults[result.Page].ContainsKey(newName))
            {
                results.PageResults[result.Page].Remove(newName);
            }

            if (!string.IsNullOrEmpty(resultToRemoveFromPage))
            {
                if (results.PageResults[result.Page].ContainsKey(resultToRemoveFromPage))
                {
                    results.PageResults[result.Page].Remove(resultToRemoveFromPage);
                }
                var innerResult = results.GetResult(resultToRemoveFromPage);
                if (innerResult != null && innerResult.Page == result.Page)
                {
                    results.Fields.Remove(resultToRemoveFromPage);
                }

            }
            results.PageResults[result.Page].Add(newName, result);
            results.Fields.Add(newName, result);
            // ItemName is changed last, after both dictionaries have the new key, so the stored
            // result and its keys agree.
            result.ItemName = newName;
        }

        /// <summary>
        /// Returns the first result, in page order, whose ItemName or OriginalName equals name and
        /// whose parsed amount lies within 0.04 of value. If none matches it returns null.
        /// </summary>
        private RecognitionResult GetByValue(RecognitionResultSet resultSet, decimal value, string name)
        {
            foreach (var page in resultSet.PageResults)
            {
                foreach (var result in page.Value.Values)
                {
                    if (result.ItemName == name || result.OriginalName == name)
                    {
                        var val = result.Text.ConvertAmount(new CultureInfo(1031));
                        if (val != null && val.IsSimilar(value, 0.04m))
                        {
                            return result;
                        }
                    }

                }

            }
            return null;
        }

        /// <summary>
        /// Removes subtotal rows from the paint table. A row is dropped when its EUR value equals
        /// the running sum of all EUR values above it, it has AW text, and it has exactly two
        /// linked cells. Example: 10, 20, then 30 drops the 30, while a following 60 is compared
        /// with 60 because removed rows still count in the sum. A first row with EUR 0 equals the
        /// starting sum and is dropped too.
        /// </summary>
        private void KickOutSubTotalLackierung(valreza.CaptureThis.Common.Recognition.LineItems.LineItemDataTable lineItemDataTable)
        {

            if (lineItemDataTable == null) return;
            List<LineItemDataRow> removes = new List<LineItemDataRow>();
            decimal oldValue = default(decimal);
            foreach (var row in lineItemDataTable.Rows)
            {
                var eurCell = row["EUR"];
                if (eurCell != null && eurCell.InternalValue == null && !string.IsNullOrEmpty(eurCell.Text))
                {
                    var eurAmount = eurCell.Text.Trim('*', ' ', 'P').ConvertAmount(new CultureInfo(1031));
                    eurCell.InternalValue = eurAmount;
                }

                if (row["EUR"] != null && row["EUR"].InternalValue != null)
                {
                    // Equals on the boxed value only matches when InternalValue is a decimal. Rows
                    // are gathered first and removed after the loop so the enumeration is not
                    // changed while running.
                    if (row["EUR"].InternalValue.Equals(oldValue) && row["AW"] != null
                        && !string.IsNullOrEmpty(row["AW"].Text) && row.LinkedDataCells.Count == 2)
                    {
                        removes.Add(row);
                    }
                    oldValue += (decimal)row["EUR"].InternalValue;
                }
            }
            foreach (var rm in removes)
            {
                lineItemDataTable.Rows.Remove(rm);
            }

        }

        /// <summary>
        /// Produces the named sum and AW fields from the calculation blocks, each with the given
        /// suffix. Every call appends to the page results, but only the first call that produces a
        /// name enters it into Fields. The call order therefore decides which variant wins. calc
        /// must not be null.
        /// </summary>
        public static void TranslateCalculationFields(Endsummenkalkulation calc, RecognitionResultSet resultSt,
            MultiPageResultReader ocrResults, valreza.Learning.Domain.Entities.Profiles.Profile profile, string suffix = "",
            bool translatedAdditionalCosts = false)
        {
            TranslateLackMaterial(calc, resultSt, ocrResults);


            TranslateTotalInCalculation(calc.Ersatzteile, resultSt, "Summe Kleinersatzteile" + suffix, ocrResults,
                new string[] { "Kleinersatzteile" });
            TranslateTotalInCalculation(calc.Ersatzteile, resultSt, "Summe Schwemmmaterial" + suffix, ocrResults,
                new string[] { "Schwemm-Material" });

            TranslateTotalInCalculation(calc.Nebenkosten, resultSt, "Summe Fahrzeugverbringung" + suffix, ocrResults,
                new string[] { "Fahrzeugverbringung" });
            TranslateTotalInCalculation(calc.Nebenkosten, resultSt, "Summe Material Hohlraumkonservierung" + suffix,
                ocrResults,
                new string[] { "Hohlraumkonservierung" }, new string[] { "Material" });
            TranslateTotalInCalculation(calc.Nebenkosten, resultSt, "Summe Material Unterbodenschutz" + suffix,
                ocrResults,
                new string[] { "Unterbodenschutz" }, new string[] { "Material" });


            // These repeat the two field names without the "Material" sub-name. They supply the
            // field only when the sub-name variant produced nothing, because otherwise the name is
            // already in Fields.
            TranslateTotalInCalculation(calc.Nebenkosten, resultSt, "Summe Material Hohlraumkonservierung" + suffix,
                ocrResults,
                new string[] { "Hohlraumkonservierung" });
            TranslateTotalInCalculation(calc.Nebenkosten, resultSt, "Summe Material Unterbodenschutz" + suffix,
                ocrResults,
                new string[] { "Unterbodenschutz" });


            TranslateTotalInCalculation(calc.Nebenkosten, resultSt, "Summe KlebeUndDichtMaterial" + suffix, ocrResults,
                new string[] { "Klebe-/Dichtmaterial" });


            // When Sonstiges already took the Nebenkosten role, no separate Sonstiges sum is made.
            // Otherwise the sum is dropped again from Fields when a non-empty Sonstiges table
            // exists, leaving only the line items.
            if (!translatedAdditionalCosts)
            {
                TranslateTotalInCalculation(calc.Nebenkosten, resultSt, "Summe Sonstiges" + suffix, ocrResults,
                    new string[] { "SUMME SONSTIGES", "Summe Sonstiges" });
                if (resultSt.Fields.ContainsKey("Summe Sonstiges" + suffix))
                {
                    var table = resultSt.GetTable("Sonstiges");
                    if (table != null && table.Rows.Count > 0)
                    {
                        resultSt.Fields.Remove("Summe Sonstiges" + suffix);
                    }
                }
            }
            // The same FIXLOHN and ABZUG names are looked up in different blocks. Which block is
            // passed decides the field, so identical labels in separate blocks never mix.
            TranslateTotalInCalculation(calc.Arbeitslohn, resultSt, "Summe Fixlohn Arbeitslohn" + suffix, ocrResults,
                new string[] { "FIXLOHN" });
            TranslateTotalInCalculation(calc.Nebenkosten, resultSt, "Summe Fixlohn Nebenkosten" + suffix, ocrResults,
                new string[] { "FIXLOHN" });


            TranslateTotalInCalculation(calc.Ersatzteile, resultSt, "Summe Rabatt Ersatzteile" + suffix, ocrResults,
                new string[] { "ABZUG" });
            TranslateTotalInCalculation(calc.Nebenkosten, resultSt, "Summe Rabatt Nebenkosten" + suffix, ocrResults,
                new string[] { "ABZUG" });
            TranslateTotalInCalculation(calc.Arbeitslohn, resultSt, "Summe Rabatt Arbeitslohn" + suffix, ocrResults,
                new string[] { "ABZUG" });
            TranslateTotalInCalculation(calc.Lackierung, resultSt, "Summe Rabatt Lackierung" + suffix, ocrResults,
                new string[] { "ABZUG" });
            TranslateTotalInCalculation(calc.Ersatzteile, resultSt, "Summe UPE Ersatzteile" + suffix, ocrResults,
                new string[] { "Aufschlag" });


            // Passing setValid true lets the result be marked SafeByCalculation when every summed
            // entry was valid. The AW variants below always do this, since
            // TranslateAwInCalculation has no switch for it.
            TranslateTotalInCalculation(calc.Lackierung, resultSt, "Summe Lacklohn" + suffix, ocrResults,
                new string[] { "LOHN", "ARBEITSLOHN" }, null, true);

            //Anzahl AWs
            TranslateAwInCalculation(calc.Lackierung, resultSt, "AWs Lacklohn" + suffix, ocrResults,
                new string[] { "LOHN", "ARBEITSLOHN" });

            // The plain "GESAMT" label is accepted only for class 1, so a single undifferentiated
            // total always lands in the class 1 fields.
            TranslateAwInCalculation(calc.Arbeitslohn, resultSt, "AWs Lohn Klasse 1" + suffix, ocrResults,
                new string[] { "Rep. Stufe 1", "GESAMT KL 1", "GESAMT" });
            TranslateAwInCalculation(calc.Arbeitslohn, resultSt, "AWs Lohn Klasse 2" + suffix, ocrResults,
                new string[] { "Rep. Stufe 2", "GESAMT KL 2" });
            TranslateAwInCalculation(calc.Arbeitslohn, resultSt, "AWs Lohn Klasse 3" + suffix, ocrResults,
                new string[] { "Rep. Stufe 3", "GESAMT KL 3" });

            TranslateAwInCalculation(calc.Arbeitslohn, resultSt, "AWs Vermessen Klasse 1" + suffix, ocrResults,
                new string[] { "VERMESSEN KL 1", "VERMESSEN" });
            TranslateAwInCalculation(calc.Arbeitslohn, resultSt, "AWs Vermessen Klasse 2" + suffix, ocrResults,
                new string[] { "VERMESSEN KL 2" });
            TranslateAwInCalculation(calc.Arbeitslohn, resultSt, "AWs Vermessen Klasse 3" + suffix, ocrResults,
                new string[] { "VERMESSEN KL 3" });




            // With no profile or with InvoiceCheck, "Rep. Stufe n" is read as a top-level label
            // for the class totals. For other profiles it is used as a sub-name below Karosserie,
            // Mechanik and Elektrik instead.
            if (profile == null || profile.DisplayName == "InvoiceCheck")
            {
                TranslateTotalInCalculation(calc.Arbeitslohn, resultSt, "Summe Lohn Klasse 1" + suffix, ocrResults,
                            new string[] { "Rep. Stufe 1", "GESAMT KL 1", "GESAMT" }, null, true);
                TranslateTotalInCalculation(calc.Arbeitslohn, resultSt, "Summe Lohn Klasse 2" + suffix, ocrResults,
                    new string[] { "Rep. Stufe 2", "GESAMT KL 2" }, null, true);
                TranslateTotalInCalculation(calc.Arbeitslohn, resultSt, "Summe Lohn Klasse 3" + suffix, ocrResults,
                    new string[] { "Rep. Stufe 3", "GESAMT KL 3" }, null, true);
            }
            else
            {
                TranslateTotalInCalculation(calc.Arbeitslohn, resultSt, "Summe Lohn Klasse 1" + suffix, ocrResults,
                    new string[] { "GESAMT KL 1", "GESAMT" }, null, true);
                TranslateTotalInCalculation(calc.Arbeitslohn, resultSt, "Summe Lohn Klasse 2" + suffix, ocrResults,
                    new string[] { "GESAMT KL 2" }, null, true);
                TranslateTotalInCalculation(calc.Arbeitslohn, resultSt, "Summe Lohn Klasse 3" + suffix, ocrResults,
                    new string[] { "GESAMT KL 3" }, null, true);
                //Lohn
                TranslateTotalInCalculation(calc.Arbeitslohn, resultSt, "Summe Karosserie Klasse 1" + suffix, ocrResults,
                    new string[] { "Karosserie" }, new string[] { "Rep. Stufe 1" }, true);
                TranslateTotalInCalculation(calc.Arbeitslohn, resultSt, "Summe Karosserie Klasse 2" + suffix, ocrResults,
                    new string[] { "Karosserie" }, new string[] { "Rep. Stufe 2" }, true);
                TranslateTotalInCalculation(calc.Arbeitslohn, resultSt, "Summe Karosserie Klasse 3" + suffix, ocrResults,
                    new string[] { "Karosserie" }, new string[] { "Rep. Stufe 3" }, true);
                TranslateTotalInCalculation(calc.Arbeitslohn, resultSt, "Summe Mechanik Klasse 1" + suffix, ocrResults,
                    new string[] { "Mechanik" }, new string[] { "Rep. Stufe 1" }, true);
                TranslateTotalInCalculation(calc.Arbeitslohn, resultSt, "Summe Mechanik Klasse 2" + suffix, ocrResults,
                    new string[] { "Mechanik" }, new string[] { "Rep. Stufe 2" }, true);
                TranslateTotalInCalculation(calc.Arbeitslohn, resultSt, "Summe Mechanik Klasse 3" + suffix, ocrResults,
                    new string[] { "Mechanik" }, new string[] { "Rep. Stufe 3" }, true);
                TranslateTotalInCalculation(calc.Arbeitslohn, resultSt, "Summe Elektrik Klasse 1" + suffix, ocrResults,
                    new string[] { "Elektrik" }, new string[] { "Rep. Stufe 1" }, true);
                TranslateTotalInCalculation(calc.Arbeitslohn, resultSt, "Summe Elektrik Klasse 2" + suffix, ocrResults,
                    new string[] { "Elektrik" }, new string[] { "Rep. Stufe 2" }, true);
                TranslateTotalInCalculation(calc.Arbeitslohn, resultSt, "Summe Elektrik Klasse 3" + suffix, ocrResults,
                    new string[] { "Elektrik" }, new string[] { "Rep. Stufe 3" }, true);



            }

            TranslateTotalInCalculation(calc.Arbeitslohn, resultSt, "Summe Vermessen Klasse 1" + suffix, ocrResults,
                new string[] { "VERMESSEN KL 1", "VERMESSEN" }, null, true);
            TranslateTotalInCalculation(calc.Arbeitslohn, resultSt, "Summe Vermessen Klasse 2" + suffix, ocrResults,
                new string[] { "VERMESSEN KL 2" }, null, true);
            TranslateTotalInCalculation(calc.Arbeitslohn, resultSt, "Summe Vermessen Klasse 3" + suffix, ocrResults,
                new string[] { "VERMESSEN KL 3" }, null, true);
        }

        /// <summary>
        /// Sums Gesamt over the block's sub-types whose name is in names. With subNames, only
        /// matching grandchildren are summed, and sub-types without children add nothing. Without
        /// subNames, only sub-types that have no children are summed. Page, line and region come
        /// from the last match. A zero total creates nothing, but negative totals are kept, so two
        /// ABZUG entries of -10 and -5 yield -15.
        /// </summary>
        public static void TranslateTotalInCalculation(Kalkulationstyp typ, RecognitionResultSet resultSt,
            string destinationFieldName,
            MultiPageResultReader ocrResults, string[] names, string[] subNames = null, bool setValid = false)
        {
            decimal total = default(decimal);
            int page = 0;
            int line = 0;
            Rectangle region = Rectangle.Empty;
            bool allValid = true;
            if (typ != null && typ.Untertypen != null)
            {
                foreach (var item in typ.Untertypen)
                {
                    if (names.Contains(item.Name) && item.Gesamt != null)
                    {
                        if (subNames != null)
                        {
                            if (item.Untertypen != null && item.Untertypen.Any())
                            {
                                foreach (var sub in item.Untertypen)
                                {
                                    if (subNames.Contains(sub.Name) && sub.Gesamt != null)
                                    {
                                        total += sub.Gesamt.Value;
                                        page = item.Page;
                                        // Page comes from the parent sub-type while line and
                                        // region come from the grandchild. The OCR lookup below
                                        // therefore searches the grandchild's line on the parent's
                                        // page.
                                        line = sub.Line;
                                        region = sub.Region;
                                        if (!sub.Valid) allValid = false;
                                    }
                                }
                            }
                        }
                        else if (item.Untertypen == null || item.Untertypen.Count == 0)
                        {
                            total += (decimal)item.Gesamt;
                            page = item.Page;
                            line = item.Line;
                            region = item.Region;
                            if (!item.Valid) allValid = false;
                        }

                    }
                }
            }
            if (total != Decimal.Zero)
            {
                var rr = new RecognitionResult();
                rr.Page = page;
                rr.InternalValue = total;
                if (setValid)
                {
                    if (allValid)
                    {
                        rr.Validity = ValidityContainer.SafeByCalculation;
                    }
                }
                // Links the result to the first short group on the source line whose amount lies
                // within 0.02 of the total. When no group matches, the stored region is used
                // instead.
                if (line > 0 && page > 0 && ocrResults != null)
                {
                    var pagex = ocrResults.GetPage(page);
                    if (pagex != null)
                    {
                        var linex = pagex.GetLine(line);
                        if (linex != null)
                        {
                            foreach (var item in linex.InnerShortGroups)
                            {
                                var valuex = item.Text.ConvertAmount(new CultureInfo(1031));
                                if (valuex != null && valuex.IsSimilar(total, 0.02m))
                                {
                                    rr.LinkedOcrItem = item;
                                    break;
                                }
                            }
                        }
                    }
                }
                if (rr.LinkedOcrItem == null)
                {
                    rr.Region = region;
                }
                rr.ItemName = destinationFieldName;
                rr.Text = total.ToString("N", new CultureInfo(1031));
                // The result always goes into the page results, but only enters Fields when the
                // name is still free, so an earlier call with the same name keeps the field.
                resultSt.AddResult(rr);
                if (!resultSt.Fields.ContainsKey(rr.ItemName))
                {
                    resultSt.Fields.Add(rr.ItemName, rr);
                }
            }
        }

        /// <summary>
        /// Same structure as TranslateTotalInCalculation, but it sums AnzahlZe instead of Gesamt. A
        /// sub-type needs its own AnzahlZe even when only its grandchildren are summed. The result
        /// is marked SafeByCalculation whenever all summed entries were valid.
        /// </summary>
        public static void TranslateAwInCalculation(Kalkulationstyp typ, RecognitionResultSet resultSt, string destinationFieldName,
          MultiPageResultReader ocrResults, string[] names, string[] subNames = null)
        {
            decimal total = default(decimal);
            int page = 0;
            int line = 0;
            Rectangle region = Rectangle.Empty;
            bool allValid = true;
            if (typ != null && typ.Untertypen != null)
            {
                foreach (var item in typ.Untertypen)
                {
                    if (names.Contains(item.Name) && item.AnzahlZe != null)
                    {
                        if (subNames != null)
                        {
                            if (item.Untertypen != null && item.Untertypen.Any())
                            {
                                foreach (var sub in item.Untertypen)
                                {
                                    if (subNames.Contains(sub.Name) && sub.AnzahlZe != null)
                                    {
                                        total += sub.AnzahlZe.Value;
                                        page = item.Page;
                                        line = sub.Line;
                                        region = sub.Region;
                                        if (!sub.Valid) allValid = false;
                                    }
                                }
                            }
                        }
                        else if (item.Untertypen == null || item.Untertypen.Count == 0)
                        {
                            if (item.AnzahlZe != null)
                            {
                                total += item.AnzahlZe.Value;
                                page = item.Page;
                                line = item.Line;
                                region = item.Region;
                                if (!item.Valid) allValid = false;
                            }
                        }

                    }
                }
            }
            if (total != Decimal.Zero)
            {
                var rr = new RecognitionResult();
                rr.Page = page;
                rr.InternalValue = total;
                if (allValid) rr.Validity = ValidityContainer.SafeByCalculation;
                if (line > 0 && page > 0 && ocrResults != null)
                {
                    var pagex = ocrResults.GetPage(page);
                    if (pagex != null)
                    {
                        var linex = pagex.GetLine(line);
                        if (linex != null)
                        {
                            foreach (var item in linex.InnerShortGroups)
                            {
                                var valuex = item.Text.ConvertAmount(new CultureInfo(1031));
                                if (valuex != null && valuex.IsSimilar(total, 0.02m))
                                {
                                    rr.LinkedOcrItem = item;
                                    break;
                                }
                            }
                        }
                    }
                }
                if (rr.LinkedOcrItem == null)
                {
                    rr.Region = region;
                }
                rr.ItemName = destinationFieldName;
                rr.Text = total.ToString("N", new CultureInfo(1031));
                resultSt.AddResult(rr);
                if (!resultSt.Fields.ContainsKey(rr.ItemName))
                {
                    resultSt.Fields.Add(rr.ItemName, rr);
                }
            }
        }

        /// <summary>
        /// Sums Gesamt of all Lackiermaterial sub-types of the paint block into "Summe
        /// Lackmaterial" plus suffix. Only a positive total creates the field, and no validity is
        /// set. calc itself must not be null.
        /// </summary>
        public static void TranslateLackMaterial(valreza.Recognition.Recognition.Analyzer.Endsummenkalkulation calc,
            RecognitionResultSet resultSt,
            MultiPageResultReader ocrResults, string suffix = "")
        {
            decimal total = default(decimal);
            int page = 0;
            int line = 0;
            Rectangle region = Rectangle.Empty;
            if (calc.Lackierung != null && calc.Lackierung.Untertypen != null)
            {
                foreach (var item in calc.Lackierung.Untertypen)
                {
                    if (item.Name == "Lackiermaterial" && item.Gesamt != null)
                    {
                        total += item.Gesamt.Value;
                        page = item.Page;
                        line = item.Line;
                        region = item.Region;
                    }
                }
            }
            if (total > Decimal.Zero)
            {
                var rr = new RecognitionResult();
                rr.Page = page;
                rr.InternalValue = total;
                if (line > 0 && page > 0 && ocrResults != null)
                {
                    var pagex = ocrResults.GetPage(page);
                    if (pagex != null)
                    {
                        var linex = pagex.GetLine(line);
                        if (linex != null)
                        {
                            foreach (var item in linex.InnerShortGroups)
                            {
                                var valuex = item.Text.ConvertAmount(new CultureInfo(1031));
                                if (valuex != null && valuex.IsSimilar(total, 0.02m))
                                {
                                    rr.LinkedOcrItem = item;
                                    break;
                                }
                            }
                        }
                    }
                }
                if (rr.LinkedOcrItem == null)
                {
                    rr.Region = region;
                }
                rr.ItemName = "Summe Lackmaterial" + suffix;
                rr.Text = total.ToString("N", new CultureInfo(1031));
                resultSt.AddResult(rr);
                if (!resultSt.Fields.ContainsKey(rr.ItemName))
                {
                    resultSt.Fields.Add(rr.ItemName, rr);
                }
            }
        }

        /// <summary>
        /// Creates a new, empty calculation table with the mapping's destination name and one
        /// column per mapped name, without duplicates. Online it attaches each column's field id.
        /// The table is appended to _destinationDocument, so each call adds one more table.
        /// </summary>
        private void FillLineItemsWithColumns(out LineItemDataTable tCalc, FieldAndTableMapping mapping)
        {
            tCalc = new LineItemDataTable(mapping.CalculationTableMapping.DestinationName);

            foreach (var col in mapping.ColumnMappingForCalculation)
            {
                if (tCalc.Columns[col.CaptureThisColumn] == null) tCalc.Columns.Add(col.CaptureThisColumn);

                if (!ScriptProcessor.RunOffline)
                {
                    var field = IoC_Kernel.Kernel.Instance.Get<valreza.Learning.Core.IServices.IFieldService>().GetField(col.CaptureThisColumn);

                    if (field != null)
                    {
                        tCalc.Columns[col.CaptureThisColumn].FieldId = field.Id;
                    }
                }
            }
            _destinationDocument.DataTables.Add(tCalc);
        }


        /// <summary>
        /// Prices the paint rows from the separate Lackierzeit table. Example: paint rows AW 6 and
        /// 4 match the LACKIERZEIT row's 10. Other Lackierzeit rows add 5, and the total row shows
        /// AW 15 and EUR 120, so the factor is 120 / 15 = 8. Unpriced paint rows get EUR 48 and 32
        /// with EP 8. A Zeitbasis of 10 gives a basis of 80, which also yields "Zeitbasis
        /// Lackierlohn" and "SVSLack".
        /// </summary>
        public static void TranslateLackierzeit(Endsummenkalkulation calc,
            RecognitionResultSet resultSt, LineItemDataTable tableLackierung, MultiPageResultReader reader, valreza.Learning.Domain.Entities.Profiles.Profile profile, string suffix = "")
        {

            // Plausibility limits. A factor above 50 stops everything. Only basis AWs of 100, 10
            // or 12 produce the Zeitbasis field, and SVSLack needs a basis strictly between 30 and
            // 200.
            int maxFaktor = 50;
            int maxZeitBasis = 100;
            int minZeitBasis = 10;
            int minZeitBasisZols = 12;
            int maxFaktorZols = 30;
            int maxFAktorToGrow = 200;
            var tLackzeit = resultSt.GetTable("Lackierzeit" + suffix);
            if (tLackzeit == null) return;
            if (tableLackierung == null) return;
            var lackierzeitRow = GetRowByDescription("LACKIERZEIT", tLackzeit);
            if (lackierzeitRow == null) return;
            if (lackierzeitRow["AW"] == null) return;
            var lacklohnAw = lackierzeitRow["AW"].Text.Trim('*', ' ', 'P').ConvertAmount(new CultureInfo(1031));
            if (lacklohnAw == null) return;
            // A total row that has EUR text is preferred. Otherwise the last GESAMT-LACKIERZEIT
            // row is taken, and its price then comes from the calculation.
            var totalInLackierzeit = GetRowByDescription("GESAMT-LACKIERZEIT", tLackzeit, "EUR") ?? GetRowByDescription("GESAMT-LACKIERZEIT", tLackzeit);
            if (totalInLackierzeit == null) return;
            decimal summOfAws = default(decimal);
            foreach (var row in tableLackierung.Rows)
            {
                var awCell = row["AW"]?.Text;
                if (!string.IsNullOrEmpty(awCell) && row["AW"]?.InternalValue == null)
                {
                    row["AW"].InternalValue = awCell.Trim('*', ' ', 'P').ConvertAmount(new CultureInfo(1031));
                }
                if (row["AW"]?.InternalValue != null)
                {
                    summOfAws += (decimal)row["AW"].InternalValue;
                }
            }

            decimal summOfAwsLackierzeit = default(decimal);
            LineItemDataRow totalLzRow = null;
            // Sums the AW of the remaining Lackierzeit rows. The chosen total and LACKIERZEIT rows
            // are skipped, and another row with the exact text GESAMT-LACKIERZEIT is kept as
            // totalLzRow, whose AW may hold the real total when columns are swapped.
            foreach (var row in tLackzeit.Rows)
            {
                if (row == totalInLackierzeit)
                {
                    continue;
                }
                if (row == lackierzeitRow)
                {
                    continue;
                }
                if (row["Description"] != null && row["Description"].Text == "GESAMT-LACKIERZEIT")
                {
                    totalLzRow = row;
                    continue;
                }
                if (row["Description"] != null && row["Description"].Text == "LACKIERZEIT")
                {
                    continue;
                }
                if (row["AW"] != null)
                {
                    if (row["AW"].InternalValue == null)
                    {
                        row["AW"].InternalValue = row["AW"].Text.Trim('*', ' ', 'P').ConvertAmount(new CultureInfo(1031));
                    }
                    if (row["AW"].InternalValue != null)
                    {
                        summOfAwsLackierzeit += (decimal)row["AW"].InternalValue;
                    }
                }
            }

            // The paint table must carry exactly the AW stated in the LACKIERZEIT row. Otherwise
            // rows are missing or extra, and nothing is priced.
            if (!summOfAws.Equals(lacklohnAw))
            {
                return;
            }
            // wir muessen einen der werte finden - und dann berechnen
            var totalInCalculationEUR = default(decimal?);
            // Without EUR text on the total row, the wage total of the calculation's paint block
            // stands in. If neither is available, the method stops.
            if (string.IsNullOrEmpty(totalInLackierzeit["EUR"]?.Text))
            {
                totalInCalculationEUR = GetTotalByCalculation(calc);
            }
            else
            {
                totalInCalculationEUR = totalInLackierzeit["EUR"].Text.Trim('*', ' ', 'P')
                                .ConvertAmount(new CultureInfo(1031));
            }
            if (totalInCalculationEUR == null)
                return;
            var totalInLackierzeitAw = totalInLackierzeit["AW"]?.Text.Trim('*', ' ', 'P').ConvertAmount(new CultureInfo(1031));
            if (totalInLackierzeitAw == null) return;
            decimal? zeitBasis = default(decimal?);
            if (totalLzRow?["AW"] != null)
            {
                zeitBasis = totalLzRow["AW"].Text.Trim('*', ' ', 'P').ConvertAmount(new CultureInfo(1031));
            }
            var faktor = default(decimal?);
            var totalLackBasis = default(decimal?);
            var totalLackBasisAw = default(decimal?);
            var totalLackBasisLackzeitRow = default(LineItemDataRow);

            // Normal case: the total row's AW equals the AW of the Lackierzeit rows plus the paint
            // rows. The factor is euros per AW, and a Zeitbasis on the total row gives the basis
            // value as factor times Zeitbasis.
            if (totalInLackierzeitAw.Equals(summOfAwsLackierzeit + summOfAws))
            {
                faktor = totalInCalculationEUR / totalInLackierzeitAw.Value;
                if (totalInLackierzeit["Zeitbasis"] != null && !string.IsNullOrEmpty(totalInLackierzeit["Zeitbasis"].Text))
                {
                    var zbw = totalInLackierzeit["Zeitbasis"].Text.Trim('*', ' ', 'P').ConvertAmount(new CultureInfo(1031));
                    totalLackBasis = faktor * zbw;
                    totalLackBasisAw = zbw;
                    totalLackBasisLackzeitRow = totalInLackierzeit;
                }
            }
            else if (zeitBasis != null && zeitBasis.Equals(summOfAwsLackierzeit + summOfAws))
            {
                // hier ist die Lackierzeit versehentlich vertauscht - damit muessen wir reagieren
                if (totalInLackierzeit["Zeitbasis"] == null) return;
                if (totalLzRow["Zeitbasis"] == null) return;

                var value = totalInLackierzeit["Zeitbasis"].Text.Trim('*', ' ', 'P')
                    .ConvertAmount(new CultureInfo(1031));
                var valueTotalLzRow = totalLzRow["Zeitbasis"].Text.Trim('*', ' ', 'P')
                                        .ConvertAmount(new CultureInfo(1031));
                if (valueTotalLzRow == null) return;
                if (value == null) return;
                // Swapped case: the second total row's AW holds the sum, so the factor divides by
                // it and the basis uses that row's Zeitbasis. If neither case fits, the method
                // stops without changes.
                faktor = totalInCalculationEUR / zeitBasis.Value;
                totalLackBasis = faktor * valueTotalLzRow;
                totalLackBasisAw = valueTotalLzRow;
                totalLackBasisLackzeitRow = totalLzRow;

            }
            else
            {
                return;
            }
            // nur mit plausiblem Faktor weitermachen
            if (faktor > maxFaktor)
            {
                // A factor above maxFaktor is treated as implausible, and the method stops before
                // any cell is written.
                return;
            }
            // pricePerAw
            foreach (var row in tableLackierung.Rows)
            {
                // Only paint rows that have a parsed AW and no EUR cell at all are priced. A row
                // with an empty EUR cell is left alone.
                if (row["AW"] != null && row["AW"].InternalValue != null)
                {
                    if (row["EUR"] == null)
                    {
                        CalculateCells(faktor, row);
                    }
                }
            }
            // Filled by the copy loop below. Its EP text, when present, must agree with the
            // computed basis before SVSLack is set.
            LineItemDataRow faktorRow = null;
            // dann mal sehen wie wir von der Lackierzeit zum Faktor kommen
            if (totalLackBasisAw != null && totalLackBasisAw > decimal.Zero)
            {
                // wenn Zeitbasis Gültig
                if (totalLackBasisAw == maxZeitBasis ||
                    totalLackBasisAw == minZeitBasis
                    || totalLackBasisAw == minZeitBasisZols)
                {
                    // The field takes the Zeitbasis cell's region when there is one, else the
                    // region of the whole row. Its InternalValue is replaced by the field
                    // service's value for that text, and only then is it marked SafeByCalculation.
                    var rr = new RecognitionResult();
                    var reg = totalLackBasisLackzeitRow["Zeitbasis"];
                    if (reg != null && reg.Region != Rectangle.Empty)
                    {
                        rr.Region = reg.Region;
                    }
                    else
                    {
                        rr.Region = totalLackBasisLackzeitRow.Region(totalLackBasisLackzeitRow.Page);
                    }
                    rr.Page = totalLackBasisLackzeitRow.Page;
                    rr.ItemName = "Zeitbasis Lackierlohn";
                    rr.Valid = true;
                    rr.Text = totalLackBasisAw.ToZeitEinheit();
                    rr.InternalValue = totalLackBasisAw;
                    var field = IoC_Kernel.Kernel.Instance.Get<valreza.Learning.Core.IServices.IFieldService>().GetField(rr.ItemName);
                    if (field != null)
                    {
                        var iv = IoC_Kernel.Kernel.Instance.Get<valreza.Learning.Core.IServices.IValueService>().GetInternalValue(field, rr.Text);
                        if (iv != null)
                        {
                            rr.InternalValue = iv;
                            rr.Validity = ValidityContainer.SafeByCalculation;
                        }
                    }
                    if (!resultSt.Fields.ContainsKey(rr.ItemName))
                    {
                        resultSt.Fields.Add(rr.ItemName, rr);
                    }
                }
            }

            // For ExpertiseCheck the Lackierzeit rows are not copied into the paint table, and no
            // SVSLack field is made.
            if (profile?.DisplayName == "ExpertiseCheck")
            {
                return;
            }

            // Copies each remaining Lackierzeit row that has AW and a description into the paint
            // table. Total, LACKIERZEIT and FAKTOR rows are not copied, and the FAKTOR row is only
            // remembered.
            foreach (var row in tLackzeit.Rows)
            {
                if (row == totalInLackierzeit)
                {
                    continue;
                }
                if (row == lackierzeitRow)
                {
                    continue;
                }
                if (row["AW"] == null)
                {
                    continue;
                }
                if (row["Description"] == null)
                {
                    continue;
                }
                if (row["Description"].Text == "FAKTOR")
                {
                    faktorRow = row;
                    continue;
                }
                if (row["Description"].Text == "GESAMT-LACKIERZEIT")
                {
                    continue;
                }
                if (row["Description"].Text == "LACKIERZEIT")
                {
                    continue;
                }

                // The row is added to the table before GetDescriptionFieldName runs, because that
                // method reads the columns through the row's DataTable.
                var addRow = new LineItemDataRow();
                tableLackierung.Rows.Add(addRow);
                var descFieldName = GetDescriptionFieldName(addRow);
                addRow.AddDataCell(descFieldName, (LineItemDataCell)row["Description"].Clone(), true);
                addRow.AddDataCell("AW", (LineItemDataCell)row["AW"].Clone(), true);
                if (row["AW"] != null)
                {
                    // A '*' in the AW text is moved into a Sonderzeichen cell, and the column is
                    // created on demand, so the AW text keeps only the number.
                    if (row["AW"].Text.Contains("*"))
                    {
                        addRow["AW"].Text = addRow["AW"].Text.Replace("*", "");
                        if (tableLackierung.Columns["Sonderzeichen"] == null)
                        {
                            tableLackierung.Columns.Add("Sonderzeichen");
                        }
                        addRow.AddDataCell("Sonderzeichen", (LineItemDataCell)row["AW"].Clone(), true);
                        addRow["Sonderzeichen"].Text = "*";
                    }
                    if (row["AW"].InternalValue != null)
                    {
                        CalculateCells(faktor, addRow);
                    }
                }
            }

            // When the FAKTOR row has a parseable EP, the computed basis must lie within 0.02 of
            // it. In that case the EP value and the FAKTOR row's position are used. Without an EP,
            // the computed basis and the total row are used.
            if (totalLackBasis.HasValue && totalLackBasis > maxFaktorZols && totalLackBasis < maxFAktorToGrow)
            {
                decimal? totalLackBasisOld = null;
                if (faktorRow?["EP"] != null && !string.IsNullOrEmpty(faktorRow["EP"].Text))
                {
                    totalLackBasisOld = faktorRow["EP"].Text.Trim('*', ' ', 'P')
                        .ConvertAmount(new CultureInfo(1031));
                    if (totalLackBasisOld != null) totalLackBasisLackzeitRow = faktorRow;
                }
                if (totalLackBasisOld == null || totalLackBasisOld.IsSimilar(totalLackBasis, 0.02m))
                {
                    if (totalLackBasisOld != null)
                    {
                        totalLackBasis = totalLackBasisOld;
                    }
                    var rr = new RecognitionResult();
                    rr.Region = totalLackBasisLackzeitRow.Region(totalLackBasisLackzeitRow.Page);
                    rr.Page = totalLackBasisLackzeitRow.Page;
                    rr.ItemName = "SVSLack";
                    rr.Valid = true;
                    rr.Text = totalLackBasis.ToString();
                    rr.InternalValue = totalLackBasis;
                    if (!resultSt.Fields.ContainsKey(rr.ItemName))
                    {
                        resultSt.Fields.Add(rr.ItemName, rr);
                    }
                }
            }
        }


        /// <summary>
        /// Picks the first description column the paint table has, in this order:
        /// Arbeitsgang-Benennung, Teile-Benennung, Bezeichnung, Benennung. It falls back to
        /// "Bezeichnung". The row must already belong to a table.
        /// </summary>
        private static string GetDescriptionFieldName(LineItemDataRow row)
        {
            var table = row.DataTable;
            if (table.Columns["Arbeitsgang-Benennung"] != null) return "Arbeitsgang-Benennung";
            else if (table.Columns["Teile-Benennung"] != null) return "Teile-Benennung";
            else if (table.Columns["Bezeichnung"] != null) return "Bezeichnung";
            else if (table.Columns["Benennung"] != null) return "Benennung";
            return "Bezeichnung";
        }


        /// <summary>
        /// Gesamt of the first sub-type named ARBEITSLOHN or LOHN in a valid paint block, used when
        /// the Lackierzeit total row has no EUR text. It returns null if that entry is missing or
        /// invalid.
        /// </summary>
        private static decimal? GetTotalByCalculation(valreza.Recognition.Recognition.Analyzer.Endsummenkalkulation calc)
        {

            if (calc != null && calc.Lackierung != null && calc.Lackierung.Untertypen.Any() && calc.Lackierung.Valid)
            {
                var item = calc.Lackierung.Untertypen.FirstOrDefault(c => c.Name == "ARBEITSLOHN" || c.Name == "LOHN");
                if (item != null && item.Valid)
                {
                    return item.Gesamt;
                }
            }
            return default(decimal?);
        }

        /// <summary>
        /// EUR is rate times AW, rounded by the Round extension to 3 places, and shown with two
        /// decimals. InternalValue keeps the rounded total. EP shows the rate with three decimals.
        /// Example: rate 8 and AW 6 give EUR 48 and EP 8. Both columns are created on demand.
        /// </summary>
        private static void CalculateCells(decimal? pricePerAw, LineItemDataRow row)
        {

            decimal? total = pricePerAw * (decimal)row["AW"].InternalValue;

            decimal? totalRounded = total.Round(3);
            if (row.DataTable.Columns["EUR"] == null)
            {
                row.DataTable.Columns.Add("EUR");
            }
            row.AddDataCell("EUR", totalRounded.Value.ToString("N2", new CultureInfo(1031)),
                Rectangle.Empty, true, row.Page, true);
            row["EUR"].InternalValue = totalRounded;
            if (row.DataTable.Columns["EP"] == null)
            {
                row.DataTable.Columns.Add("EP");
            }
            row.AddDataCell("EP", pricePerAw.Value.ToString("N3", new CultureInfo(1031)),
                Rectangle.Empty, true, row.Page, true);
            row["EP"].InternalValue = pricePerAw;
        }



        /// <summary>
        /// Scans from the last row upward, so the lowest matching row wins. Spaces and case are
        /// ignored, so "Gesamt-Lackierzeit" matches "GESAMT-LACKIERZEIT". When a column name is
        /// given, that column must also have text.
        /// </summary>
        private static LineItemDataRow GetRowByDescription(string text, LineItemDataTable table, string mustBeFilleColumn = null)
        {
            foreach (var row in table.Rows.AsEnumerable().Reverse())
            {
                if (row["Description"] != null && row["Description"].Text.Replace(" ", "").ToLower() == text.Replace(" ", "").ToLower())
                {
                    if (string.IsNullOrEmpty(mustBeFilleColumn)) return row;
                    if (row[mustBeFilleColumn] != null && !string.IsNullOrEmpty(row[mustBeFilleColumn].Text))
                    {
                        return row;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Builds one calculation table per block with the Audatex mappings. Each block creates a
        /// fresh table, fills it from the calculation, and renames the matching OCR table's
        /// columns. Only the wage table is then reduced to rows that have a total price.
        /// </summary>
        private void TranslateAudatex(Endsummenkalkulation calculation, RecognitionResultSet resultSet)
        {
            var table = calculation.Ersatzteile;
            var map = MappingFactory.GetColumnsErsatzteileAudatex();

            LineItemDataTable tCalc = null;
            FillLineItemsWithColumns(out tCalc, map);
            TranslateBlock(table, tCalc, map.ColumnMappingForCalculation, map.ZeitbasisDestinationName, resultSet.GetTable("Ersatzteile"), map.ColumnMappingsForLineItems);

            table = calculation.Lackierung;
            map = MappingFactory.GetColumnsLackierungAudatex();
            tCalc = null;
            FillLineItemsWithColumns(out tCalc, map);
            TranslateBlock(table, tCalc, map.ColumnMappingForCalculation, map.ZeitbasisDestinationName, resultSet.GetTable("Lackierung"), map.ColumnMappingsForLineItems);

            table = calculation.Nebenkosten;
            map = MappingFactory.GetColumnsNebenkostenAudatex();
            tCalc = null;
            FillLineItemsWithColumns(out tCalc, map);
            TranslateBlock(table, tCalc, map.ColumnMappingForCalculation, map.ZeitbasisDestinationName, resultSet.GetTable("Nebenkosten"), map.ColumnMappingsForLineItems);

            table = calculation.Arbeitslohn;
            map = MappingFactory.GetColumnsArbeitslohnAudatex();
            tCalc = null;
            FillLineItemsWithColumns(out tCalc, map);
            TranslateBlock(table, tCalc, map.ColumnMappingForCalculation, map.ZeitbasisDestinationName, resultSet.GetTable("Arbeitslohn"), map.ColumnMappingsForLineItems);
            CorrectArbeitslohnTable(tCalc);
        }

        /// <summary>
        /// Same as TranslateDAT except for the wage block, which goes through the generic
        /// TranslateBlock rather than the per-area TranslateArbeitsLohnDat.
        /// </summary>
        private void TranslateDat3(Endsummenkalkulation calculation, RecognitionResultSet resultSet)
        {
            var table = calculation.Ersatzteile;
            var map = MappingFactory.GetColumnsErsatzteileDAT();

            LineItemDataTable tCalc = null;
            FillLineItemsWithColumns(out tCalc, map);
            TranslateBlock(table, tCalc, map.ColumnMappingForCalculation, map.ZeitbasisDestinationName, resultSet.GetTable("Ersatzteile"), map.ColumnMappingsForLineItems);

            table = calculation.Lackierung;
            map = MappingFactory.GetColumnsLackierungDAT();
            tCalc = null;
            FillLineItemsWithColumns(out tCalc, map);
            TranslateBlock(table, tCalc, map.ColumnMappingForCalculation, map.ZeitbasisDestinationName, resultSet.GetTable("Lackierung"), map.ColumnMappingsForLineItems);

            table = calculation.Nebenkosten;
            map = MappingFactory.GetColumnsNebenkostenDAT();
            tCalc = null;
            FillLineItemsWithColumns(out tCalc, map);
            TranslateBlock(table, tCalc, map.ColumnMappingForCalculation, map.ZeitbasisDestinationName, resultSet.GetTable("Nebenkosten"), map.ColumnMappingsForLineItems);

            table = calculation.Arbeitslohn;
            map = MappingFactory.GetColumnsArbeitslohnDAT();
            tCalc = null;
            FillLineItemsWithColumns(out tCalc, map);
            TranslateBlock(table, tCalc, map.ColumnMappingForCalculation, map.ZeitbasisDestinationName, resultSet.GetTable("Arbeitslohn"), map.ColumnMappingsForLineItems);
            CorrectArbeitslohnTable(tCalc);
        }
        /// <summary>
        /// Removes wage rows that have no Gesamtpreis text, unless that would empty the table.
        /// Example: of three rows, the one without a price goes, but if all three lack a price all
        /// stay. Without a Gesamtpreis column nothing is removed.
        /// </summary>
        private void CorrectArbeitslohnTable(LineItemDataTable tCalc)
        {
            var colName = "Gesamtpreis";
            if (tCalc != null && tCalc.Rows.Any())
            {
                List<LineItemDataRow> removeList = new List<LineItemDataRow>();
                foreach (var row in tCalc.Rows)
                {
                    if (tCalc.Columns[colName] != null)
                    {
                        var cell = row[colName];
                        if (cell == null || string.IsNullOrEmpty(cell.Text))
                        {
                            removeList.Add(row);
                        }
                    }
                }
                if (removeList.Count != tCalc.Rows.Count)
                {
                    foreach (var item in removeList)
                    {
                        tCalc.Rows.Remove(item);
                    }
                }
            }
        }
        /// <summary>
        /// DAT variant. The wage block is split by work area in TranslateArbeitsLohnDat, while the
        /// other three blocks use the generic TranslateBlock.
        /// </summary>
        private void TranslateDAT(Endsummenkalkulation calculation, RecognitionResultSet resultSet)
        {
            var table = calculation.Ersatzteile;
            var map = MappingFactory.GetColumnsErsatzteileDAT();

            LineItemDataTable tCalc = null;
            FillLineItemsWithColumns(out tCalc, map);
            TranslateBlock(table, tCalc, map.ColumnMappingForCalculation, map.ZeitbasisDestinationName, resultSet.GetTable("Ersatzteile"), map.ColumnMappingsForLineItems);

            table = calculation.Lackierung;
            map = MappingFactory.GetColumnsLackierungDAT();
            tCalc = null;
            FillLineItemsWithColumns(out tCalc, map);
            TranslateBlock(table, tCalc, map.ColumnMappingForCalculation, map.ZeitbasisDestinationName, resultSet.GetTable("Lackierung"), map.ColumnMappingsForLineItems);

            table = calculation.Nebenkosten;
            map = MappingFactory.GetColumnsNebenkostenDAT();
            tCalc = null;
            FillLineItemsWithColumns(out tCalc, map);
            TranslateBlock(table, tCalc, map.ColumnMappingForCalculation, map.ZeitbasisDestinationName, resultSet.GetTable("Nebenkosten"), map.ColumnMappingsForLineItems);

            table = calculation.Arbeitslohn;
            map = MappingFactory.GetColumnsArbeitslohnDAT();
            tCalc = null;
            FillLineItemsWithColumns(out tCalc, map);
            TranslateArbeitsLohnDat(table, tCalc, map.ColumnMappingForCalculation, map.ZeitbasisDestinationName, resultSet.GetTable("Arbeitslohn"), map.ColumnMappingsForLineItems);
            CorrectArbeitslohnTable(tCalc);
        }
        /// <summary>
        /// Only the Elektrik, Karosserie and Mechanik sub-types are turned into rows, and other
        /// wage entries are not carried over. The calculation table is both target and destination,
        /// so each row that CreatePos adds is already present and is not inserted a second time.
        /// </summary>
        private void TranslateArbeitsLohnDat(Kalkulationstyp kalk, LineItemDataTable tableCalculation, List<ColumnMapping> columnMappingForCalculation, string zeFieldName, LineItemDataTable table, List<ColumnMapping> columnMappingsForTable)
        {
            foreach (var item in kalk?.Untertypen ?? new List<Untertyp>())
            {
                if (item.Name == "Elektrik")
                {
                    TranslatekDATBlock(tableCalculation, item, columnMappingForCalculation, "Elektrik", zeFieldName,
                        tableCalculation);
                }
                if (item.Name == "Karosserie")
                {
                    TranslatekDATBlock(tableCalculation, item, columnMappingForCalculation, "Karosserie", zeFieldName,
                        tableCalculation);
                }
                if (item.Name == "Mechanik")
                {
                    TranslatekDATBlock(tableCalculation, item, columnMappingForCalculation, "Mechanik", zeFieldName,
                        tableCalculation);
                }

            }

            TranslateTableColumns(table, columnMappingsForTable);
            TranslateTableColumns(tableCalculation, columnMappingForCalculation);

        }

        /// <summary>
        /// First converts each row's cells on their free-form column names, then renames those
        /// columns to the target names. Online, field ids are attached only for fields that belong
        /// to the known line-item table, or to any table when none is known. Columns left without a
        /// field id are then removed. Offline, columns are renamed but never removed.
        /// </summary>
        private void TranslateTableColumns(LineItemDataTable table, List<ColumnMapping> columnMappingsForTable)
        {
            if (table != null)
            {
                LineItemTable calcTable = null;
                List<Field> columnsOfTable = null;
                if (!ScriptProcessor.RunOffline)
                {
                    calcTable = IoC_Kernel.Kernel.Instance.Get<valreza.Learning.Core.IServices.ILineItemService>().GetTable(table.TableName);
                    if (calcTable != null)
                    {
                        columnsOfTable = calcTable.GetColumns();
                    }
                }

                foreach (var row in table.Rows)
                {
                    // TranslateRow runs before the rename because it looks cells up by the
                    // free-form column names.
                    TranslateRow(row, columnMappingsForTable);
                }




                foreach (var map in columnMappingsForTable)
                {
                    foreach (var col in map.FreeFormColumns)
                    {
                        var lc = table.Columns[col];
                        if (lc != null)
                        {


                            lc.ColumnName = map.CaptureThisColumn;
                            if (!ScriptProcessor.RunOffline)
                            {

                                var field = IoC_Kernel.Kernel.Instance.Get<valreza.Learning.Core.IServices.IFieldService>().GetField(lc.ColumnName);
                                if (field != null && (columnsOfTable == null || columnsOfTable.Any(c => c.Id == field.Id)))
                                {
                                    lc.FieldId = field.Id;
                                    lc.InternalNameOfField = field.InternalName;
                                    lc.InternalNameOfFieldType = field.FieldTypes.Select(x => x.InternalName).ToList();
                                }
                            }
                        }
                    }
                }
                if (!ScriptProcessor.RunOffline)
                {
                    List<LineItemDataColumn> removeCols = new List<LineItemDataColumn>();
                    foreach (var column in table.Columns)
                    {
                        if (column.FieldId < 1)
                        {
                            removeCols.Add(column);
                        }
                    }
                    foreach (var removeCol in removeCols)
                    {
                        table.Columns.Remove(removeCol);
                    }
                }
            }
        }


        /// <summary>
        /// Applies replacements written as "a=b|c=d" in order. Parts that do not split into exactly
        /// two pieces at '=' are ignored. Example: "O=0" turns "1O0" into "100". Empty text yields
        /// an empty string.
        /// </summary>
        private string Normalize(string text, string normalizations)
        {
            if (string.IsNullOrEmpty(text)) return "";
            if (!string.IsNullOrEmpty(normalizations))
            {
                var norms = normalizations.Split('|');

                foreach (var norm in norms)
                {
                    var splitted = norm.Split('=');
                    if (splitted.Count() == 2)
                    {
                        text = text.Replace(splitted[0], splitted[1]);
                    }
                }
            }
            return text;
        }



        /// <summary>
        /// Fills the calculation table from the block first, then renames the columns of both the
        /// OCR table and the calculation table.
        /// </summary>
        private void TranslateBlock(Kalkulationstyp kalk, LineItemDataTable tableCalculation, List<ColumnMapping> columnMappingForCalculation, string zeFieldName, LineItemDataTable table, List<ColumnMapping> columnMappingForTable)
        {
            TranslateEndsummenBlock(tableCalculation, kalk, columnMappingForCalculation, zeFieldName);

            TranslateTableColumns(table, columnMappingForTable);
            TranslateTableColumns(tableCalculation, columnMappingForCalculation);
        }

        /// <summary>
        /// Inserts a comma before the last two digits of EUR texts made of four to six digits
        /// ending in 0, with an optional trailing dot. Example: "12340" and "12340." both become
        /// "123,40".
        /// </summary>
        private void Normalize(LineItemDataTable sourceTable)
        {
            if (sourceTable != null && sourceTable.Rows.Count > 0)
            {
                foreach (var row in sourceTable.Rows)
                {
                    var cell = row["EUR"];
                    if (cell != null && !string.IsNullOrEmpty(cell.Text))
                    {
                        if (Regex.IsMatch(cell.Text, @"^\d{3,5}0$"))
                        {
                            cell.Text =
                              cell.Text.Substring(0, cell.Text.Length - 2) + "," +
                              cell.Text.Substring(cell.Text.Length - 2);
                        }
                        if (Regex.IsMatch(cell.Text, @"^\d{3,5}0[.]$"))
                        {
                            var text = cell.Text.TrimEnd('.');
                            cell.Text =
                                text.Substring(0, text.Length - 2) + "," +
                                text.Substring(text.Length - 2);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Drops rows whose AW text is longer than eight characters.
        /// </summary>
        private void KickoutBadRows(LineItemDataTable sourceTable)
        {
            if (sourceTable != null && sourceTable.Rows.Count > 0)
            {
                var toRemove = new List<LineItemDataRow>();
                foreach (var row in sourceTable.Rows)
                {
                    var cell = row["AW"];
                    if (cell != null && !string.IsNullOrEmpty(cell.Text) && cell.Text.Length > 8)
                    {
                        toRemove.Add(row);
                    }
                }
                foreach (var lineItemDataRow in toRemove)
                {
                    sourceTable.Rows.Remove(lineItemDataRow);
                }

            }
        }

        /// <summary>
        /// Compares row i with row i + n/2 when the row count is even and the two halves share no
        /// page. A pair counts as duplicate when every column agrees (both cells missing or equal
        /// text), or when at least two of checkCols have equal non-empty text. The second half is
        /// removed only if every pair is a duplicate. Example: rows on pages 1,1,2,2 with matching
        /// EUR and Bezeichnung lose rows 3 and 4.
        /// </summary>
        private void KickOutDuplicates(LineItemDataTable sourceTable)
        {
            // bei vorder und hintergrunddruck kommt es zu doppelten Datensaetzen
            if (sourceTable != null && sourceTable.Rows.Count > 1 && sourceTable.Rows.Count % 2 == 0)
            {
                var firstHalf = sourceTable.Rows.Take((sourceTable.Rows.Count / 2)).ToList();
                var secondHalf = sourceTable.Rows.Skip((sourceTable.Rows.Count / 2)).ToList();
                var firstPages = firstHalf.Select(c => c.Page);
                var lastPages = secondHalf.Select(c => c.Page);
                if (firstPages.Any(c => lastPages.Contains(c)))
                {
                    // wir koennen die Duplizate nicht an der Seite erkennen
                    return;
                }


                int pointer = 0;
                int dubCount = 0;
                var checkCols = new string[] { "EUR", "Bezeichnung", "Arbeitsgang-Benennung", "Teile-Nummer", "DVN", "Teile-Nummer", "Leit-Nr", "Benennung", "AW" };

                foreach (var row in firstHalf)
                {
                    var parallelRow = secondHalf.ElementAt(pointer);
                    int eqCols = 0;
                    int eqsColsWithValue = 0;
                    foreach (LineItemDataColumn column in sourceTable.Columns)
                    {
                        var cellFirstHalf = row[column.ColumnName];
                        var cellSecondHalf = parallelRow[column.ColumnName];
                        if (cellFirstHalf == null && cellSecondHalf == null)
                        {
                            eqCols++;
                            continue;
                        }
                        if (cellFirstHalf != null && cellSecondHalf != null)
                        {
                            if (cellFirstHalf.Text == cellSecondHalf.Text)
                            {
                                eqCols++;
                                if (!string.IsNullOrEmpty(cellFirstHalf.Text) && checkCols.Contains(column.ColumnName))
                                {
                                    eqsColsWithValue++;
                                }
                            }
                        }
                    }
                    if ((eqCols == sourceTable.Columns.Count) || eqsColsWithValue >= 2)
                    {
                        dubCount++;
                    }
                    pointer++;
                }

                if (dubCount == firstHalf.Count())
                {
                    foreach (var row in secondHalf.ToArray())
                    {
                        sourceTable.Rows.Remove(row);
                    }
                }


            }
        }

        /// <summary>
        /// Translates an data row from source format into destination format
        /// </summary>
        /// <param name="sourceRow">The source row.</param>
        /// <param name="columnsFrom">The columns from.</param>
        /// <returns>true if translation was done</returns>
        private bool TranslateRow(LineItemDataRow sourceRow, List<ColumnMapping> columnsFrom)
        {
            int maxEurOcr = 10000;
            var addedColumns = new List<string>();
            // For each mapping, the first free-form column with text is used. If none has text,
            // cellOCR ends as the last column's cell, which may exist with empty text.
            foreach (var mapping in columnsFrom)
            {
                LineItemDataCell cellOCR = null;
                foreach (var columnName in mapping.FreeFormColumns)
                {
                    cellOCR = sourceRow[columnName];
                    if (cellOCR != null && !string.IsNullOrEmpty(cellOCR.Text))
                    {
                        break;
                    }
                }
                if (cellOCR != null)
                {
                    var text = cellOCR.Text;
                    // A trailing X, L or P on the quantity is split off into a Unit cell. Example:
                    // "2L" becomes Anz "2" and Unit "L". The cell uses the inner OCR item that
                    // carries the letter when the linked item has more than one part.
                    if (cellOCR.ParentColumn.ColumnName == "Anz")
                    {
                        string regex = "[XLP]$";
                        var match = Regex.Match(cellOCR.Text, regex);
                        if (match.Success)
                        {
                            OcrItem foundOcr = null;

                            if (cellOCR.LinkedOcrItem != null && cellOCR.LinkedOcrItem.InnerItems != null && cellOCR.LinkedOcrItem.InnerItems.Count > 1)
                            {
                                foundOcr =
                                    cellOCR.LinkedOcrItem.InnerItems.FirstOrDefault(c => Regex.IsMatch(c.Text, regex));
                            }
                            if (foundOcr == null)
                            {
                                foundOcr = cellOCR.LinkedOcrItem;
                            }

                            cellOCR.Text = Regex.Replace(cellOCR.Text, regex, "").Trim();
                            text = cellOCR.Text;
                            if (foundOcr != null)
                            {
                                if (sourceRow.DataTable.Columns["Unit"] == null)
                                {
                                    sourceRow.DataTable.Columns.Add("Unit");
                                }
                                sourceRow.AddDataCell("Unit", foundOcr.CreateDataCell(match.Value), true);
                            }
                        }
                    }
                    // Only when the mapping asks for it and the mapping list has a Sonderzeichen
                    // target. A '*' at the start is moved out first, otherwise one at the end, so
                    // "*12,5" leaves "12,5". Texts of one character are left alone.
                    if (mapping.ExtractSpecialChar && columnsFrom.Any(c => c.CaptureThisColumn == "Sonderzeichen") &&
                        !string.IsNullOrEmpty(text) && text.Length > 1)
                    {
                        // kicke ggf Sonderzeichen
                        // davor
                        var charFound = GetSpecialChar(text.Substring(0, 1));
                        if (charFound != null && charFound.Count == 1)
                        {
                            if (sourceRow.DataTable.Columns["Sonderzeichen"] == null)
                            {
                                sourceRow.DataTable.Columns.Add("Sonderzeichen");
                            }
                            sourceRow.AddDataCell("Sonderzeichen", text.Substring(0, 1), cellOCR.Region, true, cellOCR.Page, true);
                            text = text.Substring(1);
                        }
                        else
                        {
                            charFound = GetSpecialChar(text.Substring((text.Length - 1), 1));
                            if (charFound != null && charFound.Count == 1)
                            {
                                if (sourceRow.DataTable.Columns["Sonderzeichen"] == null)
                                {
                                    sourceRow.DataTable.Columns.Add("Sonderzeichen");
                                }
                                sourceRow.AddDataCell("Sonderzeichen", text.Substring(text.Length - 1, 1), cellOCR.Region, true, cellOCR.Page, true);
                                text = text.Substring(0, text.Length - 1);

                            }
                        }

                    }
                    if (!string.IsNullOrEmpty(mapping.Normalizations))
                    {
                        var norms = mapping.Normalizations.Split('|');

                        foreach (var norm in norms)
                        {
                            var splitted = norm.Split('=');
                            if (splitted.Count() == 2)
                            {
                                text = text.Replace(splitted[0], splitted[1]);
                            }
                        }
                    }
                    // A trailing '*' on EUR is always removed, and every '*' in the text goes,
                    // while a Sonderzeichen cell is only added when such a target is mapped.
                    if (cellOCR.FieldName == "EUR")
                    {
                        if (text != null && text.EndsWith("*"))
                        {
                            text = text.Replace("*", "");
                            if (columnsFrom.Any(c => c.CaptureThisColumn == "Sonderzeichen"))
                            {
                                if (sourceRow.DataTable.Columns["Sonderzeichen"] == null)
                                {
                                    sourceRow.DataTable.Columns.Add("Sonderzeichen");
                                }
                                sourceRow.AddDataCell("Sonderzeichen", "*", cellOCR.Region, true, cellOCR.Page, true);
                            }
                        }
                    }
                    if (mapping.NormalizeAmount)
                    {
                        if (text != null && text.EndsWith("*"))
                        {
                            text = text.Replace("*", "");
                            if (columnsFrom.Any(c => c.CaptureThisColumn == "Sonderzeichen"))
                            {
                                if (sourceRow.DataTable.Columns["Sonderzeichen"] == null)
                                {
                                    sourceRow.DataTable.Columns.Add("Sonderzeichen");
                                }
                                sourceRow.AddDataCell("Sonderzeichen", "*", cellOCR.Region, true, cellOCR.Page, true);
                            }
                        }

                        if (!string.IsNullOrEmpty(text))
                        {
                            // Trailing zeros after two decimals are cut, so "12,500" becomes
                            // "12,5". A text of up to four digits, a comma and exactly three
                            // decimals, such as "7,125", is parsed directly with culture 1031, and
                            // everything else goes through ConvertAmount.
                            if (Regex.IsMatch(text, @"\,\d{2}0"))
                            {
                                text = text.TrimEnd('0');
                            }
                            decimal? value = default(decimal?);
                            if (Regex.IsMatch(text, @"^\d{1,4},\d{3}$"))
                            {
                                value = decimal.Parse(text, new CultureInfo(1031));
                            }
                            else
                            {
                                value = text.Trim('*', ' ', 'P')
                                            .ConvertAmount(new CultureInfo(1031));
                            }


                            // Values of 10000 or more leave InternalValue unchanged and only the
                            // text is updated.
                            if (value != null && value < maxEurOcr)
                            {
                                cellOCR.InternalValue = value;
                            }
                        }
                    }
                    else
                    {
                        // Non-amount mappings store the cleaned text itself as InternalValue.
                        cellOCR.InternalValue = text;

                    }

                    cellOCR.Text = text.Trim();
                    addedColumns.Add(cellOCR.ArrayName);
                }
            }
            bool tranlated = true;
            return tranlated;
        }

        /// <summary>
        /// Only '*' is recognised. It returns a one-element list when p starts or ends with it,
        /// else null. Callers pass a single character.
        /// </summary>
        private List<string> GetSpecialChar(string p)
        {
            if (p != null)
            {

                {
                    if (p.EndsWith("*") || p.StartsWith("*"))
                    {
                        return new List<string>() { "*" };
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// A sub-type with AnzahlZe and no children becomes one row for itself. Each child then
        /// becomes a row, except children without Gesamt and without children of their own while
        /// the parent is valid.
        /// </summary>
        private void TranslatekDATBlock(LineItemDataTable destinationTable, Untertyp kalkTyp, List<ColumnMapping> columnMappings, string name, string zeFieldName, LineItemDataTable table)
        {
            if (kalkTyp.AnzahlZe != null && (kalkTyp.Untertypen == null || kalkTyp.Untertypen.Count == 0))
            {
                var newPos = CreatePos(kalkTyp, columnMappings, name, zeFieldName, table);
                if (newPos != null && !destinationTable.Rows.Contains(newPos)) destinationTable.Add(newPos);
            }
            if (kalkTyp != null && kalkTyp.Untertypen != null)
            {
                foreach (var item in kalkTyp.Untertypen)
                {
                    if ((item.Gesamt == null && (item.Untertypen == null || !item.Untertypen.Any())) && kalkTyp.Valid)
                    {
                        continue;
                    }
                    var newPos = CreatePos(item, columnMappings, name, zeFieldName, table);
                    if (newPos != null && !destinationTable.Rows.Contains(newPos)) destinationTable.Add(newPos);
                }
            }
        }



        /// <summary>
        /// Emits the Zeiteinheit as a document field when a field name is given, then builds a row
        /// that is already added to table. Each mapping copies one property, chosen by its first
        /// free-form column. Names get the prefix as "prefix_name" unless the prefix is empty or
        /// equal to the name. A rate above 1000 is divided by 100 on the item itself, so 4550
        /// becomes 45.50 for later readers too.
        /// </summary>
        private LineItemDataRow CreatePos(Untertyp item, List<ColumnMapping> columnMappings, string prefix, string zeFieldName, LineItemDataTable table)
        {
            int maxFaktor = 1000;
            int minFaktorToCorrect = 100;
            if (!string.IsNullOrEmpty(zeFieldName) && item.Zeiteinheit != null)
            {
                var zeText = item.Zeiteinheit.ToZeitEinheit();
                if (!string.IsNullOrEmpty(zeText))
                {
                    var rr = new RecognitionResult();
                    rr.ItemName = zeFieldName;
                    rr.Region = item.Region;
                    if (item.ZeiteinheitRegion != Rectangle.Empty)
                    {
                        rr.Region = item.ZeiteinheitRegion;
                    }
                    rr.Page = item.Page;
                    var field = IoC_Kernel.Kernel.Instance.Get<valreza.Learning.Core.IServices.IFieldService>().GetField(zeFieldName);
                    if (field != null)
                    {
                        object iv =
                            IoC_Kernel.Kernel.Instance.Get<valreza.Learning.Core.IServices.IValueService>()
                                .GetInternalValue(field,
                                    zeText.RemoveNonNumberChars().Trim());
                        // The Zeiteinheit field gets an InternalValue only when the field service
                        // resolves the digits of the text, and it is marked SafeByCalculation only
                        // if the item is also valid.
                        if (iv != null)
                        {
                            rr.InternalValue = iv;
                            if (item.Valid)
                            {
                                rr.Validity = ValidityContainer.SafeByCalculation;
                            }
                        }
                    }
                    rr.Text = zeText;
                    AddResultToDocument(rr, -1);
                }
            }
            var addRow = new LineItemDataRow();
            table.Rows.Add(addRow);
            foreach (var map in columnMappings)
            {
                if (map.FreeFormColumns[0] == "Bezeichnung" && !string.IsNullOrEmpty(item.Name))
                {
                    var name = item.Name;
                    if (!string.IsNullOrEmpty(prefix) && prefix != name)
                    {
                        name = prefix + "_" + name;
                    }
                    addRow.AddDataCell(map.CaptureThisColumn, name, item.Region, item.Valid, item.Page, true);
                }
                if (map.FreeFormColumns[0] == "Anzahl" && item.AnzahlZe != null)
                {

                    addRow.AddDataCell(map.CaptureThisColumn, item.AnzahlZe.ToString(),
                        item.Region, item.Valid, item.Page, true);
                }
                if (map.FreeFormColumns[0] == "Verrechnungssatz" && item.Verrechnungssatz != null)
                {
                    if (item.Verrechnungssatz > maxFaktor)
                    {
                        item.Verrechnungssatz = item.Verrechnungssatz / minFaktorToCorrect;
                    }
                    addRow.AddDataCell(map.CaptureThisColumn, item.Verrechnungssatz.ToString(),
                       item.Region, item.Valid, item.Page, true);
                }
                if (map.FreeFormColumns[0] == "Gesamt" && item.Gesamt != null)
                {
                    addRow.AddDataCell(map.CaptureThisColumn, item.Gesamt.ToString(),
                     item.Region, item.Valid, item.Page, true);
                }
                if (map.FreeFormColumns[0] == "Prozent" && item.Prozent != null)
                {
                    addRow.AddDataCell(map.CaptureThisColumn, item.Prozent.ToString(),
                     item.Region, item.Valid, item.Page, true);
                }
                if (map.FreeFormColumns[0] == "Zeiteinheit" && item.Zeiteinheit != null)
                {
                    addRow.AddDataCell(map.CaptureThisColumn, item.Zeiteinheit.ToString(),
                                  item.Region, item.Valid, item.Page, true);
                }
            }
            return addRow;
        }
        /// <summary>
        /// A result on page -1 throws. A positive minLength drops shorter texts, and CreatePos
        /// passes -1, so no length check applies there. Existing fields of the same name are kept.
        /// </summary>
        private void AddResultToDocument(RecognitionResult r, int minLength)
        {
            if (r.Page == -1) throw new Exception("Das sollte nicht sein");
            if (minLength > 0 && r.Text.Length < minLength) return;

            _destinationDocument.AddResult(r);
            if (!_destinationDocument.Fields.ContainsKey(r.ItemName))
            {
                _destinationDocument.Fields.Add(r.ItemName, r);
            }
        }

        /// <summary>
        /// Sub-types with children yield one row per child, prefixed with the sub-type's name, so
        /// children "B" and "C" of "A" become "A_B" and "A_C". Childless sub-types yield one
        /// unprefixed row. Entries without Gesamt and without children are skipped when they are
        /// themselves valid.
        /// </summary>
        private void TranslateEndsummenBlock(LineItemDataTable destinationTable, Kalkulationstyp kalkTyp, List<ColumnMapping> mappings, string zeFieldName)
        {
            if (kalkTyp == null || kalkTyp.Untertypen == null) return;
            foreach (var download in kalkTyp.Untertypen)
            {
                if (download.Untertypen != null && download.Untertypen.Count > 0)
                {
                    foreach (var item in download.Untertypen)
                    {
                        if ((item.Gesamt == null && (item.Untertypen == null || !item.Untertypen.Any())) && item.Valid)
                        {
                            continue;
                        }

                        var newPos = CreatePos(item, mappings, download.Name, zeFieldName, destinationTable);
                    }
                }
                else
                {
                    if ((download.Gesamt == null && (download.Untertypen == null || !download.Untertypen.Any())) && download.Valid)
                    {
                        continue;
                    }
                    var newPos = CreatePos(download, mappings, "", zeFieldName, destinationTable);
                }
            }
        }

        /// <summary>
        /// Renames the four block-sum fields by appending the suffix, taking each from the
        /// calculation page or from the listed pages.
        /// </summary>
        internal static void TranslateEskFieldsForInvoice(valreza.Recognition.Recognition.Analyzer.Endsummenkalkulation calc, RecognitionResultSet results, MultiPageResultReader reader, string suffix, List<int> pageList)
        {
            CheckFieldByPages(calc, results, suffix, pageList, "Summe Lohnkosten");
            CheckFieldByPages(calc, results, suffix, pageList, "Summe Lackkosten");
            CheckFieldByPages(calc, results, suffix, pageList, "Summe Nebenkosten");
            CheckFieldByPages(calc, results, suffix, pageList, "Summe Ersatzteile");
        }

        /// <summary>
        /// The result on the calculation's own page is preferred. Without one, every listed page
        /// that has the field is renamed in turn, and each rename replaces the previous suffixed
        /// field, so the last page in pageList wins.
        /// </summary>
        private static void CheckFieldByPages(Endsummenkalkulation calc, RecognitionResultSet results, string suffix, List<int> pageList, string fieldName)
        {
            RecognitionResult result = null;
            if (calc != null && calc.Page > 0)
            {
                result = results.GetResult(fieldName, calc.Page);
            }
            if (result != null)
            {
                AddResult(results, result, fieldName + suffix, fieldName);
            }
            else
            {
                foreach (var page in pageList)
                {
                    result = results.GetResult(fieldName, page);
                    if (result != null)
                    {
                        AddResult(results, result, fieldName + suffix, fieldName);
                    }
                }
            }
        }
    }
}

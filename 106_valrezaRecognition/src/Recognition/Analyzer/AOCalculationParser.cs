/*
 * Builds an Endsummenkalkulation from OCR recognition results by reading section totals for labour
 * (Arbeitslohn), paint (Lackierung), ancillary costs (Nebenkosten) and parts (Ersatzteile), then
 * writes derived fields and page doctypes back into the result set. Process picks the page sets to
 * search and calls RecognizeCalculation once per set. RecognizeCalculation scores pages by known
 * labels, decides the calculation system, and runs the Analyze* methods, which gather OCR lines
 * with CollectLines and parse them through AnalyzeOcrLines and the recursive AnalyzeLinkedLine and
 * AnalyzeLine regex matching. Matching shares instance state: allowedPages, plus the OcrItem
 * fields that mark words already used on the current line, which AnalyzeLinkedLine resets per line
 * and RecognizeCalculation clears at its end. After validation, FillFields turns subtype rates
 * into SVS fields, the chosen page is tagged with the calculation doctype, and line-item rows at
 * or below a matched section line are removed.
 */
using valreza.AF.Common.Extensions;
using valreza.AF.Common.PageOcr;
using valreza.CaptureThis.Common.Classification;
using valreza.CaptureThis.Common.Recognition;
using valreza.CaptureThis.Common.Recognition.LineItems;
using valreza.Recognition.Analyzer;
using valreza.Recognition.LineItems.LineItemRules;
using valreza.Recognition.PostScriptActions;
using valreza.Recognition.PostScriptActions.AOTemp;
using valreza.Recognition.Recognition.PostScriptActions.AOTemp;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;

namespace valreza.Recognition.Recognition.Analyzer
{
    /// <summary>
    /// Post-script action whose entry point is Process; the private fields declared near the end of
    /// the class are scratch state shared by the analysis methods during one RecognizeCalculation
    /// run, so calls must not overlap on one instance.
    /// </summary>
    [Serializable]
    public class AOCalculationParser : PostScriptActionBase
    {
        /// <summary>
        /// OCR word last matched as a time-base (AW) value; fillType copies its region into
        /// ZeiteinheitRegion, so it can point at a word on an earlier line when aw was handed down
        /// through the AnalyzeLinkedLine recursion. AnalyzeOcrLines resets it per section and
        /// RecognizeCalculation clears it at the end.
        /// </summary>
        private OcrItem lastFoundAwItem = null;

        public override string ToString()
        {
            return "Endummen Kalkulation analysieren";
        }

        /// <summary>
        /// Scores every page by how many of fourteen summary and section fields have a result on
        /// it, one point per field with no weighting, and returns the best page via GetMax.
        /// Example: page 3 holds five of the fields, page 4 holds two, so 3 is returned. The result
        /// is 0 when no page scores.
        /// </summary>
        public static int GetCalculationPage(RecognitionResultSet results, List<int> allowedPages = null)
        {
            var counter = new Dictionary<int, int>();
            foreach (var pageres in results.PageResults)
            {
                // A null list means every page is scored; otherwise pages outside the list get no
                // entry in counter and cannot win.
                if (allowedPages != null)
                {
                    if (!allowedPages.Contains(pageres.Key))
                    {
                        continue;
                    }
                }
                int page = pageres.Key;
                int count = 0;
                // Each field name that GetResult finds on this page adds one point; the same
                // lookup pattern repeats for all fourteen names.
                var sk = results.GetResult("Summe Lackkosten", page);

                if (sk != null) count++;

                sk = results.GetResult("Summe Lohnkosten", page);

                if (sk != null) count++;

                sk = results.GetResult("Summe Nebenkosten", page);

                if (sk != null) count++;

                sk = results.GetResult("Summe Ersatzteile", page);

                if (sk != null) count++;

                sk = results.GetResult("Schlusskalkulation", page);

                if (sk != null) count++;

                sk = results.GetResult("NetCash", page);

                if (sk != null) count++;

                sk = results.GetResult("ARBEITSLOHN", page);

                if (sk != null) count++;

                sk = results.GetResult("LACKIERUNG", page);

                if (sk != null) count++;

                sk = results.GetResult("NEBENKOSTEN", page);

                if (sk != null) count++;

                sk = results.GetResult("ERSATZTEILE", page);

                if (sk != null) count++;

                sk = results.GetResult("GESAMTSUMME ARBEITSLOHN", page);

                if (sk != null) count++;

                sk = results.GetResult("GESAMTSUMME NEBENKOSTEN", page);

                if (sk != null) count++;

                sk = results.GetResult("GESAMTSUMME LACKIERUNG", page);

                if (sk != null) count++;

                sk = results.GetResult("GESAMTSUMME ERSATZTEILE", page);

                if (sk != null) count++;

                // PageResults is keyed by page number, so each page is added once and Add never
                // meets a duplicate key.
                counter.Add(page, count);
            }

            var calcPage = GetMax(counter);

            return calcPage;
        }

        /// <summary>
        /// Returns the key with the largest value; because max starts at 0 and the comparison is
        /// strict, a page needs at least one point to be chosen and ties keep the earliest entry.
        /// Example: {2:3, 5:3, 6:1} gives 2; {2:0, 5:0} gives 0, which GetKalkulationstyp maps
        /// straight to Audatex.
        /// </summary>
        private static int GetMax(Dictionary<int, int> dict)
        {
            int max = 0;

            int result = 0;

            foreach (var item in dict)
            {
                if (item.Value > max)
                {
                    max = item.Value;
                    result = item.Key;
                }
            }

            return result;
        }

        /// <summary>
        /// Decides which pages are searched: all OCR pages by default, while pages of classified
        /// invoices that have an Audatex invoice are taken out and analysed one invoice at a time;
        /// the profile named "ExpertiseCheck" skips that split. The main pass stores its result
        /// under "Kalkulation", invoice passes under "Kalkulation_Invoice".
        /// </summary>
        public override void Process()
        {
            // Any exception thrown during analysis is caught and discarded here, so a failing pass
            // keeps whatever variables and fields were written before the throw.
            try
            {
                var profile = this.FindMainScriptProcessor().RecognitionContainer.Profile;

                // Candidate pages start as every page number in the OCR result.
                var calcSearchPages = ocrResults.OcrPages.Select(c => c.Page).ToList();

                List<Invoice> classifiedInvoices = null;

                // The stored value is cast straight to List<Invoice>, so the variable must hold
                // that type when present.
                if (Results.Variables != null && Results.Variables.ContainsKey("ClassifiedInvoices") && profile.DisplayName != "ExpertiseCheck")
                {
                    classifiedInvoices = (List<Invoice>)Results.Variables["ClassifiedInvoices"];

                    classifiedInvoices = classifiedInvoices.Where(c => c.HasAudatexInvoice).ToList();

                    if (classifiedInvoices.Any())
                    {
                        List<int> invoicePages = classifiedInvoices.SelectMany(c => c.Pages).ToList();
                        // Except also removes duplicate page numbers from the candidate list.
                        calcSearchPages = calcSearchPages.Except(invoicePages).ToList();
                    }
                }

                // The main pass runs first, so it claims "Kalkulation" and its SVS fields before
                // any invoice pass writes fields of the same names.
                RecognizeCalculation("Kalkulation", calcSearchPages);

                if (classifiedInvoices != null && classifiedInvoices.Any())
                {
                    foreach (var classifiedInvoice in classifiedInvoices)
                    {
                        // RecognizeCalculation adds the variable only when the name is absent, so
                        // only the first invoice's result is stored under "Kalkulation_Invoice";
                        // later invoices still add fields, retag pages and remove rows.
                        RecognizeCalculation("Kalkulation_Invoice", classifiedInvoice.Pages);
                    }
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Runs one full recognition over allowedPages: find the summary page, read global amounts,
        /// pick the calculation system, analyse each section, fill default time units, post-correct
        /// DAT3, validate with a retry on an alternative total, then write fields, retag pages,
        /// drop rows below the sections and clear shared state.
        /// </summary>
        private void RecognizeCalculation(string variableName, List<int> allowedPages)
        {
            // Default time unit written into subtypes that lack a Zeiteinheit when a time-base
            // field exists.
            var multiplineFactor = 1;


            // CollectLines filters by this field, so it has to be assigned before any Analyze*
            // call below.
            this.allowedPages = allowedPages;

            // May be 0 when no page has any of the scored fields.
            int calcPage = GetCalculationPage(Results, this.allowedPages);

            var summenkalkulation = new Endsummenkalkulation();

            summenkalkulation.Page = calcPage;

            // Disposal and discount totals are looked up without a page argument, independent of
            // calcPage; a missing field sets 0.
            var ent = Results.GetResult("Summe Entsorgung");

            if (ent != null)
            {
                summenkalkulation.Entsorgung = ent.Text.ConvertAmount(GetCulture());
            }
            else
            {
                summenkalkulation.Entsorgung = 0;
            }

            var rabatt = Results.GetResult("Summe Rabatt");

            if (rabatt != null)
            {
                summenkalkulation.Rabatt = rabatt.Text.ConvertAmount(GetCulture());
            }
            else
            {
                summenkalkulation.Rabatt = 0;
            }

            // A second discount value, when found and convertible, is added to Rabatt.
            var rabatt2 = Results.GetResult("Summe Rabatt2");

            if (rabatt2 != null)
            {
                var r = rabatt2.Text.ConvertAmount(GetCulture());
                if (r != null)
                {
                    summenkalkulation.Rabatt += r;
                }
            }

            // The net total is tried on calcPage, then the next page, then without a page, then
            // under the field "Nettobetrag". A hit moves calcPage to the total's own page, so the
            // later section analysis, the type decision and the page tagging use it. Example:
            // labels score highest on page 4 but NetCash sits on page 5, so calcPage becomes 5.
            var summenkalkulationgesamt = Results.GetResult("NetCash", calcPage);

            if (summenkalkulationgesamt == null)
                summenkalkulationgesamt = Results.GetResult("NetCash", calcPage + 1);

            if (summenkalkulationgesamt == null)
                summenkalkulationgesamt = Results.GetResult("NetCash");

            if (summenkalkulationgesamt == null)
                summenkalkulationgesamt = Results.GetResult("Nettobetrag");

            if (summenkalkulationgesamt != null)
            {
                summenkalkulation.Gesamt = summenkalkulationgesamt.Text.ConvertAmount(GetCulture());

                calcPage = summenkalkulationgesamt.Page;

                summenkalkulation.Page = calcPage;
            }

            // Read after calcPage may have moved; it is kept as the alternative overall total for
            // the validation retry further down.
            var summenkalkulationgesamt2 = Results.GetResult("NetCash", calcPage + 1);

            // The type has to be known first because every Analyze* method picks its parsing
            // configuration from it.
            var typ = this.GetKalkulationstyp(calcPage);

            // AnalayzeAzt reads kalkulation.Lackierung.Untertypen, so AnalyzeLackierung must run
            // before it.
            this.AnalyzeArbeitslohn(summenkalkulation, typ, calcPage);

            this.AnalyzeLackierung(summenkalkulation, typ, calcPage);

            this.AnalayzeAzt(summenkalkulation, typ, calcPage);

            this.AnalyzeNebenkosten(typ, summenkalkulation, calcPage);

            this.AnalyzeErsatzteile(summenkalkulation, typ, calcPage);

            // When a time-base field exists anywhere, labour subtypes with no Zeiteinheit get the
            // default of 1; ancillary subtypes and their children get it only when their name
            // contains "lohn" in any case.
            var confAwField = Results.GetResult("ZeitbasisArbeitslohn");

            if (confAwField != null)
            {
                if (summenkalkulation.Arbeitslohn != null && summenkalkulation.Arbeitslohn.Untertypen != null)
                {
                    foreach (var untertyp in summenkalkulation.Arbeitslohn.Untertypen)
                    {
                        if (untertyp.Zeiteinheit == null)
                        {
                            untertyp.Zeiteinheit = multiplineFactor;
                        }
                    }
                }

                if (confAwField != null)
                {
                    if (summenkalkulation.Nebenkosten != null && summenkalkulation.Nebenkosten.Untertypen != null)
                    {
                        foreach (var untertyp in summenkalkulation.Nebenkosten.Untertypen)
                        {
                            if (untertyp.Zeiteinheit == null && untertyp.Name.ToLower().Contains("lohn"))
                            {
                                untertyp.Zeiteinheit = multiplineFactor;
                            }

                            if (untertyp.Untertypen != null)
                            {
                                foreach (var utmissing in untertyp.Untertypen)
                                {
                                    if (utmissing.Zeiteinheit == null && utmissing.Name.ToLower().Contains("lohn"))
                                    {
                                        utmissing.Zeiteinheit = multiplineFactor;
                                    }
                                }
                            }
                        }
                    }
                }
            }

            // Typ is set before PostCorrectDat3, which checks kalkulation.Typ to decide whether to
            // act.
            summenkalkulation.Typ = typ;

            this.PostCorrectDat3(summenkalkulation);

            summenkalkulation.Validate();

            // When the whole calculation fails validation and a NetCash value exists on the page
            // after calcPage, that value is tried as Gesamt; it is kept only if validation then
            // passes, otherwise the previous total is restored.
            if (!summenkalkulation.Valid)
            {
                if (summenkalkulationgesamt2 != null)
                {
                    var bef = summenkalkulation.Gesamt;

                    summenkalkulation.Gesamt = summenkalkulationgesamt2.Text.ConvertAmount(GetCulture());

                    summenkalkulation.Validate();

                    if (!summenkalkulation.Valid)
                    {
                        summenkalkulation.Gesamt = bef;
                    }
                }
            }

            // Runs after validation so CreateSVSField and the subtype lookups see the final Valid
            // flags.
            this.FillFields(summenkalkulation, typ);

            // The first pass to use a variable name keeps it; a later pass with the same name does
            // not overwrite it.
            if (!Results.Variables.ContainsKey(variableName)) Results.Variables.Add(variableName, summenkalkulation);

            // The condition reduces to "any of Arbeitslohn, Ersatzteile, Lackierung or Nebenkosten
            // is valid"; only then is the page tagged as the calculation.
            if (!(!summenkalkulation.Arbeitslohn.Valid && !summenkalkulation.Ersatzteile.Valid
                && !summenkalkulation.Lackierung.Valid) || summenkalkulation.Nebenkosten.Valid)
            {
                if (this.ClassificationResult != null)
                {
                    var page = this.ClassificationResult.PageResults.FirstOrDefault(c => c.Page == summenkalkulation.Page);

                    // The calculation page gets the doctype through ClassificationHelper, and
                    // every other page loses "Endsummenkalkulation" from its candidate doctypes,
                    // so at most one page keeps that candidate.
                    foreach (var clasres in this.ClassificationResult.PageResults)
                    {
                        if (clasres.Page == summenkalkulation.Page)
                        {
                            ClassificationHelper.SetDoctypeToPage(clasres.Page, "Endsummenkalkulation", Results, this.ClassificationResult);
                            continue;
                        }
                        else
                        {
                            var docty = clasres.PossibleDoctypes.FirstOrDefault(c => c.DocType == "Endsummenkalkulation");

                            if (docty != null)
                            {
                                clasres.PossibleDoctypes.Remove(docty);
                            }
                        }
                    }
                }
            }

            // Line-item rows lying at or below a matched section line are taken out of the tables.
            this.RemoveRowsBelowEsk(summenkalkulation);

            // Cleared so the next pass, for example an invoice pass, does not exclude words
            // claimed in this one; the other claimed-word fields are reset at the start of each
            // AnalyzeLinkedLine call.
            lastFoundAwItem = null;
            this.awItem = null;
            this.anzahlZeItem = null;
            this.discountItem = null;
        }

        /// <summary>
        /// Applies RemoveRows to the five line-item tables, each decided against the same
        /// calculation.
        /// </summary>
        private void RemoveRowsBelowEsk(Endsummenkalkulation calc)
        {
            string tableName = "Sonstiges";

            RemoveRows("Sonstiges", calc);
            RemoveRows("Ersatzteile", calc);
            RemoveRows("Lackierung", calc);
            RemoveRows("Arbeitslohn", calc);
            RemoveRows("Nebenkosten", calc);
        }

        /// <summary>
        /// Removes from one named table every row that IsBelowEsk flags; a missing table is a
        /// no-op.
        /// </summary>
        private void RemoveRows(string tableName, Endsummenkalkulation calc)
        {
            var table = Results.DataTables.FirstOrDefault(c => c.TableName == tableName);

            if (table == null) return;

            // Rows are collected first and removed afterwards, because removing from table.Rows
            // inside the foreach would break the enumeration.
            var toRemove = new List<LineItemDataRow>();

            foreach (var row in table.Rows)
            {
                if (IsBelowEsk(row, Results, this.ocrResults, calc))
                {
                    toRemove.Add(row);
                }
            }

            foreach (var row in toRemove)
            {
                table.Rows.Remove(row);
            }
        }

        /// <summary>
        /// A row counts as below the calculation when it lies at or below a subtype line of any
        /// valid section among Ersatzteile, Nebenkosten, Lackierung or Arbeitslohn; with no
        /// calculation it is never below.
        /// </summary>
        public static bool IsBelowEsk(LineItemDataRow row, RecognitionResultSet results, MultiPageResultReader reader, Endsummenkalkulation calc = null)
        {
            if (calc != null)
            {
                if (IsBelow(calc.Ersatzteile, row, reader))
                {
                    return true;
                }

                if (IsBelow(calc.Nebenkosten, row, reader))
                {
                    return true;
                }

                if (IsBelow(calc.Lackierung, row, reader))
                {
                    return true;
                }

                if (IsBelow(calc.Arbeitslohn, row, reader))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Checks one section: it must exist and be valid, and only subtypes with a positive Page
        /// and Line are used. A subtype's line is looked up in the OCR page, and the row is below
        /// when it is on that same page and its FirstLine is at or after that line's index.
        /// Example: subtype on page 3 whose OCR line has LineIndex 40; a row on page 3 with
        /// FirstLine 42 is below, a row on page 2 never is.
        /// </summary>
        public static bool IsBelow(Kalkulationstyp kalkulationstyp, LineItemDataRow row, MultiPageResultReader ocrResults)
        {
            if (kalkulationstyp == null) return false;

            if (!kalkulationstyp.Valid) return false;

            if (kalkulationstyp.Untertypen != null)
            {
                foreach (var sub in kalkulationstyp.Untertypen)
                {
                    if (sub.Page > 0 && sub.Line > 0)
                    {
                        var r = ocrResults.GetPage(sub.Page);

                        if (r != null)
                        {
                            var l = r.GetLine(sub.Line);

                            if (l != null && row.Page == sub.Page)
                            {
                                if (row.FirstLine >= l.LineIndex)
                                {
                                    return true;
                                }
                            }
                        }
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// DAT documents use the DAT configuration; every other type, DAT3 included, uses the
        /// Audatex one. After parsing, the section can be marked valid without any parsed lines.
        /// </summary>
        private void AnalyzeNebenkosten(Typ typ, Endsummenkalkulation kalkulation, int page)
        {
            UntertypKonfiguration config = null;

            if (typ == Typ.DAT)
            {
                config = GetXml.GetNebenkostenDat();
            }
            else
            {
                config = GetXml.GetNebenkostenAudatex();
            }

            kalkulation.Nebenkosten = this.AnalyzeOcrLines(this.CollectLines(VehicleAmountType.Nebenkosten), config, VehicleAmountType.Nebenkosten, page, typ);

            // With no lines at all, the section is valid when a total exists and any page has the
            // "LabelNebenkostenEinzelaufstellung" field; for DAT3 it is valid regardless of the
            // total.
            if (kalkulation.Nebenkosten.LinkedLines == null || kalkulation.Nebenkosten.LinkedLines.Count == 0)
            {
                foreach (var pageResult in Results.PageResults)
                {
                    if (pageResult.Value.ContainsKey("LabelNebenkostenEinzelaufstellung") && kalkulation.Nebenkosten.Gesamt.HasValue)
                    {
                        kalkulation.Nebenkosten.Valid = true;
                    }
                }

                if (typ == Typ.DAT3)
                {
                    kalkulation.Nebenkosten.Valid = true;
                }
            }
            else if (kalkulation.Nebenkosten.LinkedLines != null && kalkulation.Nebenkosten.LinkedLines.Count == 1)
            {
                if (kalkulation.Nebenkosten.LinkedLines.First().Text.IsSimilar("Gesamtpreis", 80, true) && kalkulation.Nebenkosten.Gesamt.HasValue)
                {
                    kalkulation.Nebenkosten.Valid = true;
                }
            }
        }

        /// <summary>
        /// Parts section: DAT, DAT3 and Audatex each have their own configuration; DAT3
        /// additionally gets the line of its parts grand total appended, and a zero total can be
        /// accepted explicitly.
        /// </summary>
        private void AnalyzeErsatzteile(Endsummenkalkulation kalkulation, Typ typ, int page)
        {
            UntertypKonfiguration config = null;

            if (typ == Typ.DAT)
            {
                config = GetXml.GetErsatzteileDat();
            }
            else if (typ == Typ.DAT3)
            {
                config = GetXml.GetErsatzteileDat3();
            }
            else
            {
                config = GetXml.GetErsatzteileAudatex();
            }

            var lines = this.CollectLines(VehicleAmountType.Ersatzteile);

            // For DAT3 the line of the first "GESAMTSUMME ERSATZTEILE" result is appended, so it
            // is parsed after the collected lines; this only happens when other lines were
            // collected.
            if (typ == Typ.DAT3 && lines != null && lines.Any())
            {
                var sumResult = Results.GetFirstFoundResult("GESAMTSUMME ERSATZTEILE");

                if (sumResult != null && sumResult.Page > 0)
                {
                    var sumLine = this.OcrResults.GetPage(sumResult.Page).GetLine(sumResult.Line);

                    if (sumLine != null)
                    {
                        lines.Add(sumLine);
                    }
                }
            }

            kalkulation.Ersatzteile = this.AnalyzeOcrLines(lines, config, VehicleAmountType.Ersatzteile, page, typ);

            var linkedLines = kalkulation.Ersatzteile.LinkedLines;

            if (linkedLines == null || linkedLines.Count == 0
                || (linkedLines.Count == 1 && linkedLines[0].Text.RemoveSpecialChars(true).ToLower() == "ersatzteile"))
            {
                foreach (var pageResult in Results.PageResults)
                {
                    if (pageResult.Value.ContainsKey("Summe Ersatzteile") && pageResult.Value.ContainsKey("Ersatzteile") && kalkulation.Ersatzteile.Gesamt.HasValue)
                    {
                        var label = pageResult.Value["Ersatzteile"];
                        var sum = pageResult.Value["Summe Ersatzteile"];

                        if (label.Line == sum.Line - 1)
                        {
                            var amount = sum.Text.ConvertAmount(new CultureInfo(1031));

                            if (amount.HasValue && MathExtensions.IsSimilar(amount, kalkulation.Ersatzteile.Gesamt, 0.01m))
                            {
                                kalkulation.Ersatzteile.Valid = true;
                            }
                        }
                    }

                    // The same check for the upper-case label field.
                    if (pageResult.Value.ContainsKey("Summe Ersatzteile") && pageResult.Value.ContainsKey("ERSATZTEILE") && kalkulation.Ersatzteile.Gesamt.HasValue)
                    {
                        var label = pageResult.Value["ERSATZTEILE"];
                        var sum = pageResult.Value["Summe Ersatzteile"];

                        if (label.Line == sum.Line - 1)
                        {
                            var amount = sum.Text.ConvertAmount(new CultureInfo(1031));

                            if (amount.HasValue && MathExtensions.IsSimilar(amount, kalkulation.Ersatzteile.Gesamt, 0.01m))
                            {
                                kalkulation.Ersatzteile.Valid = true;
                            }
                        }
                    }
                }
            }

            // A zero total printed as 0,00 or 0.00: subtypes named "ABZUG" whose amount equals
            // their percentage in magnitude have the amount cleared, for example Prozent 5 with
            // Gesamt -5; the section is then valid when no subtype has a non-zero amount left.
            if (kalkulation.Ersatzteile.Gesamt == 0 && kalkulation.Ersatzteile.TotalItem != null && Regex.IsMatch(kalkulation.Ersatzteile.TotalItem.Text, "0[,.]00"))
            {
                if (kalkulation.Ersatzteile.Untertypen != null)
                {
                    foreach (var untertyp in kalkulation.Ersatzteile.Untertypen)
                    {
                        if (untertyp.Gesamt.HasValue && untertyp.Prozent.HasValue
                            && Math.Abs(untertyp.Gesamt.Value) == Math.Abs(untertyp.Prozent.Value)
                            && untertyp.Name == "ABZUG")
                        {
                            untertyp.Gesamt = null;
                        }
                    }
                }

                if (kalkulation.Ersatzteile.Untertypen == null || kalkulation.Ersatzteile.Untertypen.All(c => !c.Gesamt.HasValue || c.Gesamt == 0))
                {
                    kalkulation.Ersatzteile.Valid = true;
                }
            }
        }

        /// <summary>
        /// Paint section: DAT3 splits into two configurations depending on IsDat3_2, and the table
        /// variant is flattened by PostCorrectDat3_2 after parsing.
        /// </summary>
        private void AnalyzeLackierung(Endsummenkalkulation kalkulation, Typ typ, int page)
        {
            UntertypKonfiguration config = null;

            var lines = this.CollectLines(VehicleAmountType.Lackkosten);

            bool isDat3_2 = false;

            if (typ == Typ.DAT)
            {
                config = GetXml.GetLackierungDat();
            }
            else if (typ == Typ.DAT3)
            {
                isDat3_2 = this.IsDat3_2(lines);

                if (isDat3_2)
                {
                    config = GetXml.GetLackierungDat3_2();
                }
                else
                {
                    config = GetXml.GetLackierungDat3();
                }
            }
            else
            {
                config = GetXml.GetLackierungAudatex();
            }

            kalkulation.Lackierung = this.AnalyzeOcrLines(lines, config, VehicleAmountType.Lackkosten, page, typ);

            if (typ == Typ.DAT3 && isDat3_2)
            {
                this.PostCorrectDat3_2(kalkulation.Lackierung);
            }

            // When exactly two subtypes both carry the section total, for example 812.40 twice,
            // the second is dropped and the section revalidated.
            if (kalkulation.Lackierung.Untertypen != null)
            {
                if (kalkulation.Lackierung.Untertypen.Count == 2)
                {
                    if (kalkulation.Lackierung.Untertypen[0].Gesamt == kalkulation.Lackierung.Gesamt
                        && kalkulation.Lackierung.Untertypen[1].Gesamt == kalkulation.Lackierung.Gesamt)
                    {
                        kalkulation.Lackierung.Untertypen.Remove(kalkulation.Lackierung.Untertypen[1]);
                        kalkulation.Lackierung.Validate();
                    }
                }
            }
        }

        /// <summary>
        /// Labour section: any type other than DAT and Audatex is handled as DAT3, choosing between
        /// the two DAT3 configurations with IsDat3_2.
        /// </summary>
        private void AnalyzeArbeitslohn(Endsummenkalkulation kalkulation, Typ typ, int page)
        {
            UntertypKonfiguration config = null;

            var lines = this.CollectLines(VehicleAmountType.Lohnkosten);

            bool isDat3_2 = false;

            if (typ == Typ.DAT)
            {
                config = GetXml.GetArbeitslohnDat();
            }
            else if (typ == Typ.Audatex)
            {
                config = GetXml.GetArbeitslohnAudatex();
            }
            else
            {
                isDat3_2 = this.IsDat3_2(lines);

                if (isDat3_2)
                {
                    config = GetXml.GetArbeitslohnDat3_2();
                }
                else
                {
                    config = GetXml.GetArbeitslohnDat3();
                }
            }

            // For DAT3 the line right after the first "GESAMTSUMME ARBEITSLOHN" result is put at
            // the front of the list, unless its lower-cased text contains "su"; it is therefore
            // parsed before all collected lines.
            if (typ == Typ.DAT3 && lines != null && lines.Any())
            {
                var sumResult = Results.GetFirstFoundResult("GESAMTSUMME ARBEITSLOHN");

                if (sumResult != null && sumResult.Page > 0)
                {
                    var nextLine = this.OcrResults.GetPage(sumResult.Page).GetLine(sumResult.Line + 1);

                    if (nextLine != null && !nextLine.Text.ToLower().Contains("su"))
                    {
                        lines.Insert(0, nextLine);
                    }
                }
            }

            kalkulation.Arbeitslohn = this.AnalyzeOcrLines(lines, config, VehicleAmountType.Lohnkosten, page, typ);

            if (typ == Typ.DAT3 && isDat3_2)
            {
                this.PostCorrectDat3_2(kalkulation.Arbeitslohn);
            }
            else if (typ == Typ.Audatex)
            {
                // Audatex uses lines from the position-head fields, which CollectLinesPositionHead
                // gathers without the allowedPages filter.
                this.CompleteTypArbeitslohnAudatex(this.CollectLinesPositionHead(VehicleAmountType.Lohnkosten), kalkulation.Arbeitslohn);
            }
        }

        /// <summary>
        /// Flattens the table form of DAT3 rows: each child named "Arbeitszeit", "Preis" or
        /// "Gesamtpreis" moves its amount into the parent's AnzahlZe, Verrechnungssatz or Gesamt,
        /// and "Prozentsatz Lackmaterial" turns the parent into a percentage row with no amount.
        /// Children are processed in order, so a later child overwrites an earlier one, and the
        /// child list is then cleared.
        /// </summary>
        private void PostCorrectDat3_2(Kalkulationstyp kalkulationstyp)
        {
            if (kalkulationstyp == null) return;

            if (kalkulationstyp.Untertypen == null) return;

            var toRemove = new List<Untertyp>();

            foreach (var untertyp in kalkulationstyp.Untertypen)
            {
                if (untertyp.Untertypen != null && untertyp.Untertypen.Count > 0)
                {
                    foreach (var sub in untertyp.Untertypen)
                    {
                        if (sub.Name == "Arbeitszeit" && sub.Gesamt.HasValue)
                        {
                            untertyp.AnzahlZe = sub.Gesamt;
                        }

                        if (sub.Name == "Preis" && sub.Gesamt.HasValue)
                        {
                            untertyp.Verrechnungssatz = sub.Gesamt;
                        }

                        if (sub.Name == "Gesamtpreis" && sub.Gesamt.HasValue)
                        {
                            untertyp.Gesamt = sub.Gesamt;
                        }

                        if (sub.Name == "Prozentsatz Lackmaterial" && sub.Gesamt.HasValue)
                        {
                            untertyp.Gesamt = null;
                            untertyp.Prozent = sub.Gesamt;
                        }
                    }

                    untertyp.Untertypen.Clear();
                }
            }

            // A separate "Lackiermaterial-Betrag" row gives its amount to "Lackiermaterial" and is
            // removed; both rows must exist for this.
            var material = kalkulationstyp.Untertypen.FirstOrDefault(c => c.Name == "Lackiermaterial");

            var materialAmount = kalkulationstyp.Untertypen.FirstOrDefault(c => c.Name == "Lackiermaterial-Betrag");

            if (materialAmount != null && material != null)
            {
                material.Gesamt = materialAmount.Gesamt;
                toRemove.Add(materialAmount);
            }

            foreach (var untertyp in toRemove)
            {
                kalkulationstyp.Untertypen.Remove(untertyp);
            }

            kalkulationstyp.Validate();
        }

        /// <summary>
        /// True when any line looks like a column header of the table variant, either at least 70
        /// percent similar to one or starting with one after leading spaces; it relies on a
        /// non-null list, which CollectLines always returns.
        /// </summary>
        private bool IsDat3_2(List<OcrLine> lines)
        {
            return lines.Any(c => c != null
                && (c.Text.IsSimilar("Preis je Stunde", 70, true)
                    || c.Text.IsSimilar("Korr. Gesamtpreis", 70, true)
                    || c.Text.IsSimilar("Arbeitszeit in Stunden", 70, true)
                    || c.Text.TrimStart().StartsWith("Arbeitszeit in Stunden")
                    || c.Text.TrimStart().StartsWith("Preis je Stunde")
                    || c.Text.TrimStart().StartsWith("Preis je AW")
                    || c.Text.TrimStart().StartsWith("Korr. Gesamtpreis")));
        }

        /// <summary>
        /// Paint-time rows: when more than one subtype is parsed, a row that has a rate but no
        /// amount lends its rate to rows without one, processed by descending Zeiteinheit. Each
        /// such row then copies units, hours, rate and time unit onto a paint labour subtype,
        /// preferring one named "ARBEITSLOHN" whose amount is within IsSimilar's 0.03 tolerance of
        /// the row, otherwise the first with "LOHN" in its name and an amount; the loop stops once
        /// that subtype validates.
        /// </summary>
        private void AnalayzeAzt(Endsummenkalkulation kalkulation, Typ typ, int page)
        {
            UntertypKonfiguration config = null;

            if (typ == Typ.DAT)
            {
                config = GetXml.GetLackierungAZTAudatex();
            }
            else
            {
                config = GetXml.GetLackierungAZTAudatex();
            }

            kalkulation.LackierungAzt = this.AnalyzeOcrLines(this.CollectLines(VehicleAmountType.LackierungAzt), config, VehicleAmountType.LackierungAzt, page, typ);

            if (kalkulation.LackierungAzt.Untertypen != null)
            {
                if (kalkulation.LackierungAzt.Untertypen.Count > 1)
                {
                    var withSatz = kalkulation.LackierungAzt.Untertypen.FirstOrDefault(c => !c.Gesamt.HasValue && c.Verrechnungssatz.HasValue);

                    var withoutSatz = kalkulation.LackierungAzt.Untertypen.Where(c => !c.Verrechnungssatz.HasValue).OrderByDescending(c => c.Zeiteinheit);

                    foreach (var row in withoutSatz)
                    {
                        if (withSatz != null)
                        {
                            row.Verrechnungssatz = withSatz.Verrechnungssatz;
                        }

                        var lohn = kalkulation.Lackierung.Untertypen.FirstOrDefault(c => c.Name == "ARBEITSLOHN" && MathExtensions.IsSimilar(c.Gesamt, row.Gesamt, 0.03m) && c.Gesamt.HasValue);

                        if (lohn == null)
                        {
                            lohn = kalkulation.Lackierung.Untertypen.FirstOrDefault(c => c.Name.ToUpper().Contains("LOHN") && c.Gesamt.HasValue);
                        }

                        if (lohn != null)
                        {
                            lohn.AnzahlZe = row.AnzahlZe;
                            lohn.Std = row.Std;
                            lohn.Verrechnungssatz = row.Verrechnungssatz;
                            lohn.Zeiteinheit = row.Zeiteinheit;

                            lohn.Validate();

                            if (lohn.Valid)
                            {
                                break;
                            }
                        }
                    }
                }
            }

            // Set on every pass, null when no material amount could be read.
            kalkulation.CalculatedPaintMaterial = this.GetCalculatedMaterial();
        }

        /// <summary>
        /// Sums the material amounts on the material label lines. Each line is tried with
        /// regexGesamt, then regexGesamtSimple, and an amount counts only when GetItem maps it to a
        /// word on the line. Example: amounts 120,50 and 30,00 give 150.50. Returns null when there
        /// are no lines or none yields an amount.
        /// </summary>
        private decimal? GetCalculatedMaterial()
        {
            var lines = this.CollectLines(VehicleAmountType.MaterialAzt);

            if (lines == null || lines.Count == 0)
            {
                return null;
            }

            var amounts = new List<decimal?>();

            foreach (var line in lines)
            {
                var text = line.Text;

                OcrItem item = null;

                string amount = "";

                // Scanned left to right, so the first amount on the line is taken, unlike the
                // total search in AnalyzeLine which scans right to left.
                var match = Regex.Match(text, this.regexGesamt);

                if (match.Success)
                {
                    var group = match.Groups["BETRAG"];

                    // GetItem still applies the claimed-word fields left over from the last parsed
                    // line, so a word claimed there is skipped here.
                    item = GetItem(group.Value, line);

                    if (item != null) amount = group.Value;
                }

                if (string.IsNullOrEmpty(amount))
                {
                    match = Regex.Match(text, this.regexGesamtSimple);

                    if (match.Success)
                    {
                        var group = match.Groups["BETRAG"];

                        item = GetItem(group.Value, line);

                        if (item != null) amount = group.Value;
                    }
                }

                if (!string.IsNullOrEmpty(amount))
                {
                    var value = amount.ConvertAmount(new CultureInfo(1031));

                    if (value.HasValue)
                    {
                        amounts.Add(value);
                    }
                }
            }

            if (amounts.Count == 0)
            {
                return null;
            }

            return amounts.Sum();
        }

        /// <summary>
        /// Decides the calculation system in fixed order: the "IsDAT3" variable; page 0 gives
        /// Audatex; the page's classified doctype; the wording of the "Schlusskalkulation" field; a
        /// grand-total field whose text is exactly "Gesamt"; otherwise Audatex.
        /// </summary>
        public Typ GetKalkulationstyp(int page)
        {
            if (Results.Variables.ContainsKey("IsDAT3") && (bool)Results.Variables["IsDAT3"])
            {
                return Typ.DAT3;
            }

            if (page == 0) return Typ.Audatex;

            if (this.ClassificationResult != null)
            {
                // Classification page results are indexed by page - 1, so this assumes one entry
                // per page in page order starting at 1.
                if (this.ClassificationResult.PageResults.Count > page - 1)
                {
                    var docType = this.ClassificationResult.PageResults[page - 1].DocType.DocType.ToUpper();

                    // A doctype containing "_DAT" is checked before "_AUDATEX", so the first of
                    // the two substrings found decides.
                    if (docType.IndexOf("_DAT") > -1)
                    {
                        return Typ.DAT;
                    }

                    if (docType.IndexOf("_AUDATEX") > -1)
                    {
                        return Typ.Audatex;
                    }
                }
            }

            // The field on the given page is preferred; otherwise a result without a page is used.
            var schluss = Results.GetResult("Schlusskalkulation", page);

            if (schluss == null)
            {
                schluss = Results.GetResult("Schlusskalkulation");
            }

            if (schluss != null)
            {
                // At least 85 percent similarity to either summary wording means DAT, and to
                // "SCHLUSSKALKULATION" means Audatex; the DAT wordings are tested first.
                if (schluss.Text.IsSimilar("ENDSUMMENKALKULATION", 85, true) || schluss.Text.IsSimilar("SUMMENKALKULATION", 85, true))
                {
                    return Typ.DAT;
                }

                if (schluss.Text.IsSimilar("SCHLUSSKALKULATION", 85, true))
                {
                    return Typ.Audatex;
                }
            }

            // Any of the three grand-total fields whose text is exactly "Gesamt" marks DAT.
            if (Results.PageResults.ContainsKey(page))
            {
                var result = Results.GetResult("GESAMTSUMME LACKIERUNG", page);

                if (result != null && result.Text == "Gesamt")
                {
                    return Typ.DAT;
                }

                result = Results.GetResult("GESAMTSUMME ARBEITSLOHN", page);

                if (result != null && result.Text == "Gesamt")
                {
                    return Typ.DAT;
                }

                result = Results.GetResult("GESAMTSUMME ERSATZTEILE", page);

                if (result != null && result.Text == "Gesamt")
                {
                    return Typ.DAT;
                }
            }

            return Typ.Audatex;
        }

        /// <summary>
        /// Gathers the linked OCR lines of the position-head fields for one section over every
        /// page, with no allowedPages filter and no removal of empty lines.
        /// </summary>
        private List<OcrLine> CollectLinesPositionHead(VehicleAmountType amountType)
        {
            var fieldNames = this.GetRelatedFieldnamesPositionHeads(amountType);

            var lines = new List<OcrLine>();

            if (fieldNames != null)
            {
                foreach (var fieldName in fieldNames)
                {
                    foreach (var pageResult in Results.PageResults.Values)
                    {
                        if (pageResult.ContainsKey(fieldName))
                        {
                            var linkedLines = pageResult[fieldName].LinkedLines;

                            if (linkedLines != null)
                            {
                                lines.AddRange(linkedLines);
                            }
                        }
                    }
                }
            }

            return lines;
        }

        /// <summary>
        /// Only DAT3 calculations are corrected, and only their labour and paint sections.
        /// </summary>
        private void PostCorrectDat3(Endsummenkalkulation kalkulation)
        {
            if (kalkulation.Typ == Typ.DAT3)
            {
                this.PostCorrectDat3(kalkulation.Arbeitslohn);
                this.PostCorrectDat3(kalkulation.Lackierung);
            }
        }

        /// <summary>
        /// A single row named "Zeitbasis" hands its Std and Zeiteinheit to every other row and is
        /// then removed, for example Std 1 and Zeiteinheit 10 copied to each row. Afterwards every
        /// row with a Dat3Number gets it appended to its name, with or without a Zeitbasis row.
        /// </summary>
        private void PostCorrectDat3(Kalkulationstyp kalkulationstyp)
        {
            if (kalkulationstyp == null) return;

            if (kalkulationstyp.Untertypen == null) return;

            var zeitbasis = kalkulationstyp.Untertypen.Where(c => c.Name == "Zeitbasis");

            // With zero or several "Zeitbasis" rows nothing is copied or removed.
            if (zeitbasis.Count() == 1)
            {
                var basis = zeitbasis.First();

                foreach (var untertyp in kalkulationstyp.Untertypen)
                {
                    if (untertyp != basis)
                    {
                        untertyp.Std = basis.Std;
                        untertyp.Zeiteinheit = basis.Zeiteinheit;
                    }
                }

                kalkulationstyp.Untertypen.Remove(basis);
                kalkulationstyp.Validate();
            }

            foreach (var untertyp in kalkulationstyp.Untertypen)
            {
                // The appended number gives names such as "Karosserie 2", the form
                // TryToCreateSVSField searches as name plus class number.
                if (!string.IsNullOrEmpty(untertyp.Dat3Number))
                {
                    untertyp.Name = untertyp.Name + " " + untertyp.Dat3Number;
                }
            }
        }

        /// <summary>
        /// Gathers the linked OCR lines of the section's fields, field names in the outer loop and
        /// pages in PageResults order, keeping only fields whose page is in allowedPages. A null
        /// allowedPages would make the Contains call throw, which is why RecognizeCalculation sets
        /// it first.
        /// </summary>
        private List<OcrLine> CollectLines(VehicleAmountType amountType)
        {
            var fieldNames = this.GetRelatedFieldnames(amountType);

            var lines = new List<OcrLine>();

            if (fieldNames != null)
            {
                foreach (var fieldName in fieldNames)
                {
                    foreach (var pageResult in Results.PageResults.Values)
                    {
                        if (pageResult.ContainsKey(fieldName))
                        {
                            if (!this.allowedPages.Contains(pageResult[fieldName].Page))
                            {
                                continue;
                            }

                            var linkedLines = pageResult[fieldName].LinkedLines;

                            if (linkedLines != null)
                            {
                                lines.AddRange(linkedLines);
                            }
                        }
                    }
                }
            }

            // Null lines and lines made only of dashes and spaces are dropped; for example "-----"
            // goes, "- 12,00" stays.
            return lines.Where(c => c != null && c.Text.Replace("-", "").Trim() != string.Empty).ToList();
        }

        /// <summary>
        /// Maps a section to its position-head field names; types without a mapping return null,
        /// which the caller turns into an empty list.
        /// </summary>
        private List<string> GetRelatedFieldnamesPositionHeads(VehicleAmountType amountType)
        {
            switch (amountType)
            {
                case VehicleAmountType.Lohnkosten:
                    return new List<string>() { "Arbeitslohn" };
                case VehicleAmountType.Nebenkosten:
                    return new List<string>() { "Nebenkosten" };
                case VehicleAmountType.Lackkosten:
                    return new List<string>() { "Lackierung" };
                case VehicleAmountType.SonstigeKosten:
                    break;
                case VehicleAmountType.Ersatzteile:
                    return new List<string>() { "Ersatzteile" };
            }

            return null;
        }

        /// <summary>
        /// Maps a section to the field names whose linked lines hold its rows; Nebenkosten reads
        /// two fields, and types without a mapping return null, giving an empty line list.
        /// </summary>
        private List<string> GetRelatedFieldnames(VehicleAmountType amountType)
        {
            switch (amountType)
            {
                case VehicleAmountType.Lohnkosten:
                    return new List<string>() { "ARBEITSLOHN" };
                case VehicleAmountType.Nebenkosten:
                    return new List<string>() { "NEBENKOSTEN", "SONSTIGEKOSTEN" };
                case VehicleAmountType.Lackkosten:
                    return new List<string>() { "LACKIERUNG" };
                case VehicleAmountType.SonstigeKosten:
                    break;
                case VehicleAmountType.Ersatzteile:
                    return new List<string>() { "ERSATZTEILE" };
                case VehicleAmountType.LackierungAzt:
                    return new List<string>() { "Label_Faktor" };
                case VehicleAmountType.MaterialAzt:
                    return new List<string>() { "Label_LackierMaterialkosten" };
            }

            return null;
        }

        private void CompleteTypArbeitslohnAudatex(List<OcrLine> lines, Kalkulationstyp typ)
        {
            if (lines == null) return;

            if (typ.Untertypen == null) return;

            var svs1Regexes = new string[] { "PRE(I|l)(S|5)\\/?( )?(K|E)(L|I|t)( )?(1|i)" };

            var svs1 = typ.Untertypen.FirstOrDefault(c => c.Name == "SVS1");

            if (svs1 == null)
            {
                var svs1Lines = lines.Where(c => c.Text.IsMatch(svs1Regexes, RegexOptions.IgnoreCase));
            }
        }

        /// <summary>
        /// Builds a rate field for one subtype or returns null, trying the rules in order; products
        /// are compared with IsSimilar at 0.04. For DAT and DAT3, a rate between 40 and 200 is
        /// accepted when units times rate matches the amount, for example 8.5 × 120.00 = 1020.00;
        /// if that product does not match, the general rules below are still tried.
        /// </summary>
        private RecognitionResult CreateSVSField(string fieldName, Untertyp typ, Endsummenkalkulation kalkulation)
        {
            if (kalkulation.Typ == Typ.DAT3 || kalkulation.Typ == Typ.DAT)
            {
                if (typ.AnzahlZe.HasValue && typ.Verrechnungssatz.HasValue && typ.Verrechnungssatz > 40 && typ.Verrechnungssatz < 200)
                {
                    // Without an amount, units × rate cannot be checked, so no field is built.
                    if (typ.Gesamt.HasValue && MathExtensions.IsSimilar(typ.AnzahlZe.Value * typ.Verrechnungssatz.Value, typ.Gesamt.Value, 0.04m))
                    {
                        var result = new RecognitionResult();
                        result.Region = typ.Region;
                        result.Page = typ.Page;
                        result.ItemName = fieldName;
                        result.Valid = typ.Valid;
                        result.Text = typ.Verrechnungssatz.ToString();
                        result.InternalValue = typ.Verrechnungssatz;

                        return result;
                    }
                }
                else if (typ.AnzahlZe.HasValue && typ.Verrechnungssatz.HasValue && typ.Verrechnungssatz < 2 && typ.Verrechnungssatz > 0)
                {
                    if (MathExtensions.IsSimilar(typ.AnzahlZe.Value * typ.Verrechnungssatz.Value, typ.Gesamt.Value, 0.04m)
                        && kalkulation.Arbeitslohn.LinkedLines.Any(c => c.Text.Contains("ZE")))
                    {
                        var result = new RecognitionResult();
                        result.Region = typ.Region;
                        result.Page = typ.Page;
                        result.ItemName = fieldName;
                        result.Valid = typ.Valid;
                        result.Text = (typ.Verrechnungssatz * 100).ToString();
                        result.InternalValue = typ.Verrechnungssatz * 100;

                        typ.Zeiteinheit = 100;

                        return result;
                    }
                }
            }

            // Any type: complete valid values, a labour line matching "EUR.ST", a matching product
            // and a rate between 30 and 200 give the rate itself and set Zeiteinheit to 1.
            if (typ.AnzahlZe.HasValue && typ.Gesamt.HasValue && typ.Verrechnungssatz.HasValue && typ.Valid
                && kalkulation.Arbeitslohn.LinkedLines.Any(c => c.Text != null && Regex.IsMatch(c.Text, "EUR.ST")))
            {
                if (MathExtensions.IsSimilar(typ.AnzahlZe.Value * typ.Verrechnungssatz.Value, typ.Gesamt.Value, 0.04m)
                    && typ.Verrechnungssatz > 30 && typ.Verrechnungssatz < 200)
                {
                    var result = new RecognitionResult();
                    result.Region = typ.Region;
                    result.Page = typ.Page;
                    result.ItemName = fieldName;
                    result.Valid = typ.Valid;
                    result.InternalValue = typ.Verrechnungssatz;

                    typ.Zeiteinheit = 1;

                    result.Text = typ.Verrechnungssatz.ToString();

                    return result;
                }
            }

            // With a time unit, units times rate divided by it must match the amount. Example: 120
            // units × 95.00 / 10 = 1140.00.
            if (typ.AnzahlZe.HasValue && typ.Gesamt.HasValue && typ.Verrechnungssatz.HasValue && typ.Zeiteinheit.HasValue)
            {
                if (MathExtensions.IsSimilar(typ.AnzahlZe.Value * typ.Verrechnungssatz.Value / typ.Zeiteinheit.Value, typ.Gesamt.Value, 0.04m))
                {
                    var result = new RecognitionResult();
                    result.Region = typ.Region;
                    result.Page = typ.Page;
                    result.ItemName = fieldName;
                    result.Valid = typ.Valid;
                    result.InternalValue = typ.Verrechnungssatz;
                    result.Text = typ.Verrechnungssatz.ToString();

                    return result;
                }
            }

            // With one hour per block and a rate under 20, the field is time unit times rate, for
            // example 10 × 9.50 = 95.00.
            if (typ.Zeiteinheit.HasValue && typ.Verrechnungssatz.HasValue && typ.Std == 1)
            {
                if (typ.Verrechnungssatz < 20)
                {
                    var result = new RecognitionResult();
                    result.Region = typ.Region;
                    result.Page = typ.Page;
                    result.ItemName = fieldName;
                    result.Valid = typ.Valid;
                    result.InternalValue = typ.Zeiteinheit * typ.Verrechnungssatz;
                    result.Text = (typ.Zeiteinheit * typ.Verrechnungssatz).ToString();

                    return result;
                }
            }
            else if (typ.Zeiteinheit.HasValue && !typ.Verrechnungssatz.HasValue && typ.Untertypen != null)
            {
                if (this.CheckAllEqual(typ.Untertypen))
                {
                    foreach (var sub in typ.Untertypen)
                    {
                        if (sub.Verrechnungssatz.HasValue)
                        {
                            var result = new RecognitionResult();
                            result.Region = sub.Region;
                            result.Page = sub.Page;
                            result.InternalValue = typ.Zeiteinheit * sub.Verrechnungssatz;
                            result.Text = (typ.Zeiteinheit * sub.Verrechnungssatz).ToString();
                            result.ItemName = fieldName;
                            result.Valid = typ.Valid;

                            return result;
                        }
                    }
                }
            }
            else if (typ.Untertypen != null && typ.AnzahlZe.HasValue && typ.AnzahlZe == 100)
            {
                if (this.CheckAllEqual(typ.Untertypen))
                {
                    foreach (var sub in typ.Untertypen)
                    {
                        if (sub.Verrechnungssatz.HasValue && sub.Gesamt.HasValue && sub.AnzahlZe.HasValue)
                        {
                            if (sub.AnzahlZe.Value * sub.Verrechnungssatz.Value == sub.Gesamt.Value)
                            {
                                var result = new RecognitionResult();
                                result.Region = sub.Region;
                                result.Page = sub.Page;
                                result.InternalValue = typ.AnzahlZe * sub.Verrechnungssatz;
                                result.Text = (typ.AnzahlZe * sub.Verrechnungssatz).ToString();
                                result.ItemName = fieldName;
                                result.Valid = typ.Valid;

                                return result;
                            }
                        }
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// False when any subtype lacks a rate; among subtypes with non-zero units, every rate must
        /// equal the first one seen. Subtypes with no or zero units are not compared, and an empty
        /// list returns true. Example: 9.5 (12 units), 9.5 (4 units), 11.0 (0 units) gives true. A
        /// first rate of 0 leaves the reference unset, so the next rate becomes the reference.
        /// </summary>
        private bool CheckAllEqual(List<Untertyp> list)
        {
            bool allEqual = true;

            decimal satz = 0;

            foreach (var untertyp in list)
            {
                if (!untertyp.Verrechnungssatz.HasValue)
                {
                    allEqual = false;
                    break;
                }

                if (untertyp.AnzahlZe.HasValue && untertyp.AnzahlZe != 0)
                {
                    if (satz == 0)
                    {
                        satz = untertyp.Verrechnungssatz.Value;
                    }

                    if (satz != untertyp.Verrechnungssatz.Value)
                    {
                        allEqual = false;
                        break;
                    }
                }
            }

            return allEqual;
        }

        /// <summary>
        /// Derives result fields after validation: the calculation-system helper runs first, then
        /// paint gives SVSLack and LackmaterialProzent, labour gives SVS1 to SVS3, and per-class
        /// rates are searched for Karosserie, Mechanik and Elektrik. Fields are only added, never
        /// replaced.
        /// </summary>
        private void FillFields(Endsummenkalkulation kalkulation, Typ typ)
        {
            if (kalkulation != null)
            {
                CalculationSystemHelper.GetCalculationsystem(kalkulation, ocrResults, Results);
            }

            if (kalkulation != null && kalkulation.Lackierung != null && kalkulation.Lackierung.Untertypen != null)
            {
                // A valid paint row named "ARBEITSLOHN" or "LOHN" is preferred; the "GESAMT"
                // fallback does not need to be valid and is revalidated before use.
                var lohn = kalkulation.Lackierung.Untertypen.FirstOrDefault(c => c.Valid && (c.Name.ToUpper() == "ARBEITSLOHN" || c.Name.ToUpper() == "LOHN"));

                if (lohn == null)
                {
                    lohn = kalkulation.Lackierung.Untertypen.FirstOrDefault(c => c.Name.ToUpper() == "GESAMT");
                }

                if (lohn != null)
                {
                    lohn.Validate();

                    var svsLack = this.CreateSVSField("SVSLack", lohn, kalkulation);

                    if (svsLack != null)
                    {
                        this.AddSvsResult(svsLack);
                    }
                }

                var material = kalkulation.Lackierung.Untertypen.FirstOrDefault(c => c.Valid && c.Name.ToUpper() == "LACKIERMATERIAL" && c.Prozent.HasValue);

                if (material != null)
                {
                    var result = new RecognitionResult();
                    result.Region = material.Region;
                    result.Page = material.Page;
                    result.ItemName = "LackmaterialProzent";
                    result.Valid = material.Valid;
                    result.Text = material.Prozent.ToString();
                    result.InternalValue = material.Prozent;

                    if (!Results.Fields.ContainsKey(result.ItemName))
                    {
                        Results.Fields.Add(result.ItemName, result);
                    }
                }
            }

            if (kalkulation != null && kalkulation.Arbeitslohn != null && kalkulation.Arbeitslohn.Untertypen != null)
            {
                RecognitionResult svs1 = null;
                RecognitionResult svs2 = null;
                RecognitionResult svs3 = null;

                // SVS2 and SVS3 come from valid rows named "GESAMT KL 2" and "GESAMT KL 3"; SVS1
                // prefers a valid "GESAMT KL 1" and falls back to any row named "gesamt" in any
                // case, valid or not.
                var untertyp = kalkulation.Arbeitslohn.Untertypen.FirstOrDefault(c => c.Valid && c.Name == "GESAMT KL 2");

                if (untertyp != null)
                {
                    svs2 = this.CreateSVSField("SVS2", untertyp, kalkulation);

                    if (svs2 != null)
                    {
                        this.AddSvsResult(svs2);
                    }
                }

                untertyp = kalkulation.Arbeitslohn.Untertypen.FirstOrDefault(c => c.Valid && c.Name == "GESAMT KL 3");

                if (untertyp != null)
                {
                    svs3 = this.CreateSVSField("SVS3", untertyp, kalkulation);

                    if (svs3 != null)
                    {
                        this.AddSvsResult(svs3);
                    }
                }

                untertyp = kalkulation.Arbeitslohn.Untertypen.FirstOrDefault(c => c.Valid && c.Name == "GESAMT KL 1");

                if (untertyp == null)
                {
                    untertyp = kalkulation.Arbeitslohn.Untertypen.FirstOrDefault(c => c.Name.ToLower() == "gesamt");
                }

                if (untertyp != null)
                {
                    svs1 = this.CreateSVSField("SVS1", untertyp, kalkulation);

                    if (svs1 != null)
                    {
                        this.AddSvsResult(svs1);
                    }
                }

                // Classes 1 to 3 for the three row groups, nine lookups in all; each adds an SVS
                // field and, on success, an "AWs Lohn" units field.
                for (int classNumber = 1; classNumber <= 3; classNumber++)
                {
                    this.TryToCreateSVSField(kalkulation.Arbeitslohn, classNumber, "Karosserie", "Karosserie", kalkulation);
                    this.TryToCreateSVSField(kalkulation.Arbeitslohn, classNumber, "Mechanik", "Mechanik", kalkulation);
                    this.TryToCreateSVSField(kalkulation.Arbeitslohn, classNumber, "Elektrik", "Elektrik", kalkulation);
                }
            }
        }

        /// <summary>
        /// Adds the field only when no field of that name exists yet and its value lies strictly
        /// between 30 and 200; a null result or a value outside that range is dropped.
        /// CreateSVSField sets InternalValue from decimal? values, which box as decimal, so the
        /// cast holds for its results.
        /// </summary>
        private void AddSvsResult(RecognitionResult svs2Result)
        {
            if (svs2Result == null) return;

            if (!Results.Fields.ContainsKey(svs2Result.ItemName))
            {
                if (svs2Result.InternalValue != null && (decimal)svs2Result.InternalValue > 30 && (decimal)svs2Result.InternalValue < 200)
                {
                    Results.Fields.Add(svs2Result.ItemName, svs2Result);
                }
            }
        }

        /// <summary>
        /// Finds the row for one class of one group: first a valid child "Rep. Stufe N" under a row
        /// named after the group, then a valid row "Name N", and for class 1 also a valid row named
        /// just "Name". Example: "Karosserie", class 2 gives field "SVSKarosserie2" and units field
        /// "AWs Lohn Karosserie 2".
        /// </summary>
        private void TryToCreateSVSField(Kalkulationstyp kalkulationstyp, int classNumber, string name, string destinationName, Endsummenkalkulation kalkulation)
        {
            if (kalkulationstyp == null) return;

            if (kalkulationstyp.Untertypen == null) return;

            var untertyp = this.GetBySubtypeName(kalkulationstyp, new string[] { "Rep. Stufe " + classNumber.ToString() }, name);

            if (untertyp == null)
            {
                untertyp = kalkulationstyp.Untertypen.FirstOrDefault(c => c.Valid && c.Name == name + " " + classNumber.ToString());
            }

            if (classNumber == 1 && untertyp == null)
            {
                untertyp = kalkulationstyp.Untertypen.FirstOrDefault(c => c.Valid && c.Name == name);
            }

            if (untertyp != null)
            {
                var svsResult = this.CreateSVSField("SVS" + destinationName + classNumber.ToString(), untertyp, kalkulation);

                // The units field is added whenever a rate field was built, even if AddSvsResult
                // then rejects the rate for its range.
                if (svsResult != null)
                {
                    var awResult = new RecognitionResult();
                    awResult.Region = untertyp.Region;
                    awResult.Page = untertyp.Page;
                    awResult.ItemName = "AWs Lohn " + destinationName + " " + classNumber.ToString();
                    awResult.Valid = untertyp.Valid;
                    awResult.Text = untertyp.AnzahlZe.ToString();
                    awResult.InternalValue = untertyp.AnzahlZe;

                    if (!Results.Fields.ContainsKey(awResult.ItemName))
                    {
                        Results.Fields.Add(awResult.ItemName, awResult);
                    }
                }

                this.AddSvsResult(svsResult);
            }
        }

        /// <summary>
        /// Looks through the children of rows named mainName and returns the first valid child
        /// whose name is in p; each child is revalidated on the way, which updates its Valid flag
        /// as a side effect.
        /// </summary>
        private Untertyp GetBySubtypeName(Kalkulationstyp kalkulationstyp, string[] p, string mainName)
        {
            if (kalkulationstyp != null && kalkulationstyp.Untertypen != null)
            {
                foreach (var untertyp in kalkulationstyp.Untertypen)
                {
                    if (untertyp.Untertypen != null && untertyp.Name == mainName)
                    {
                        foreach (var sub in untertyp.Untertypen)
                        {
                            sub.Validate();

                            if (p.Contains(sub.Name) && sub.Valid)
                            {
                                return sub;
                            }
                        }
                    }
                }
            }

            return null;
        }

        private void FinalizeSVS(RecognitionResult svs1Result, RecognitionResult svs2Result, RecognitionResult svs3Result, Kalkulationstyp typ)
        {
            decimal? svs1 = null;
            decimal? svs2 = null;
            decimal? svs3 = null;

            if (svs1Result != null) svs1 = svs1Result.Text.ConvertAmount(GetCulture());
            if (svs2Result != null) svs2 = svs2Result.Text.ConvertAmount(GetCulture());
            if (svs3Result != null) svs3 = svs3Result.Text.ConvertAmount(GetCulture());

            int count = 0;

            if (svs1.HasValue) count++;
            if (svs2.HasValue) count++;
            if (svs3.HasValue) count++;

            if (typ.Valid && count > 1)
            {
                if (!svs1.HasValue && svs2.HasValue && svs3.HasValue)
                {
                    if (svs2 > svs3)
                    {
                        svs1Result = (RecognitionResult)svs2Result.Clone();
                        svs1 = svs2;
                    }
                    else
                    {
                        svs1Result = (RecognitionResult)svs3Result.Clone();
                        svs1 = svs3;
                    }
                }

                if (!svs2.HasValue && svs1.HasValue && svs3.HasValue)
                {
                    if (svs1 > svs3)
                    {
                        svs2Result = (RecognitionResult)svs1Result.Clone();
                        svs2 = svs1;
                    }
                    else
                    {
                        svs2Result = (RecognitionResult)svs3Result.Clone();
                        svs2 = svs3;
                    }
                }

                if (!svs3.HasValue && svs1.HasValue && svs2.HasValue)
                {
                    if (svs1 > svs2)
                    {
                        svs3Result = (RecognitionResult)svs1Result.Clone();
                        svs3 = svs1;
                    }
                    else
                    {
                        svs3Result = (RecognitionResult)svs2Result.Clone();
                        svs3 = svs2;
                    }
                }
            }

            var values = new List<ValueItemname>();

            if (svs1Result != null)
            {
                svs1Result.ItemName = "SVS1";
                svs1Result.InternalValue = svs1.Value;
                values.Add(new ValueItemname(svs1.Value, "SVS1", svs1Result));
            }

            if (svs2Result != null)
            {
                svs2Result.ItemName = "SVS2";
                svs2Result.InternalValue = svs2.Value;
                values.Add(new ValueItemname(svs2.Value, "SVS2", svs2Result));
            }

            if (svs3Result != null)
            {
                svs3Result.ItemName = "SVS3";
                svs3Result.InternalValue = svs3.Value;
                values.Add(new ValueItemname(svs3.Value, "SVS3", svs3Result));
            }

            var ordered = values.OrderBy(c => c.Value);

            var fieldNames = values.Select(c => c.Fieldname);

            if (ordered.Any() && typ.Untertypen != null && typ.Untertypen.Count > 0)
            {
                var first = typ.Untertypen.First();

                if (first.Zeiteinheit.HasValue)
                {
                    if (first.Zeiteinheit == 10 || first.Zeiteinheit == 12)
                    {
                        var zeitbasis = new RecognitionResult();
                        zeitbasis.Page = first.Page;
                        zeitbasis.Region = first.Region;
                        zeitbasis.Text = first.Zeiteinheit.ToString();
                        zeitbasis.ItemName = "Zeitbasis";

                        Results.AddResult(zeitbasis, false);
                        Results.Fields.Add(zeitbasis.ItemName, zeitbasis);
                    }
                }
                else if (first.Std.HasValue && first.AnzahlZe.HasValue)
                {
                    var zeitbasis = new RecognitionResult();
                    zeitbasis.Page = first.Page;
                    zeitbasis.Region = first.Region;
                    zeitbasis.Text = "1";
                    zeitbasis.ItemName = "Zeitbasis";

                    Results.AddResult(zeitbasis, false);
                    Results.Fields.Add(zeitbasis.ItemName, zeitbasis);
                }
            }

            for (int i = 0; i < ordered.Count(); i++)
            {
                var result = ordered.ElementAt(i).Result;

                result.ItemName = fieldNames.ElementAt(i);

                Results.AddResult(result, false);
                Results.Fields.Add(result.ItemName, result);
            }
        }

        /// <summary>
        /// Prefers the field on the given page and falls back to a lookup without a page.
        /// </summary>
        private RecognitionResult GetAmountResult(string fieldName, int page)
        {
            var result = Results.GetResult(fieldName, page);

            if (result != null)
            {
                return result;
            }

            return Results.GetResult(fieldName);
        }

        /// <summary>
        /// Parses one section: reads its total from the "Summe ..." field, then walks the lines,
        /// letting AnalyzeLinkedLine match the configuration tree at each start index and stopping
        /// as soon as the section validates, so later lines are left unparsed. Types without a sum
        /// field keep no total.
        /// </summary>
        private Kalkulationstyp AnalyzeOcrLines(List<OcrLine> linkedLines, UntertypKonfiguration config, VehicleAmountType amountType, int calculationPage, Typ t)
        {
            var kalkulationstyp = new Kalkulationstyp();

            kalkulationstyp.LinkedLines = linkedLines;

            RecognitionResult sumResult = null;

            switch (amountType)
            {
                case VehicleAmountType.Lohnkosten:
                    sumResult = this.GetAmountResult("Summe Lohnkosten", calculationPage);
                    break;
                case VehicleAmountType.Nebenkosten:
                    sumResult = this.GetAmountResult("Summe Nebenkosten", calculationPage);
                    break;
                case VehicleAmountType.Lackkosten:
                    sumResult = this.GetAmountResult("Summe Lackkosten", calculationPage);
                    break;
                case VehicleAmountType.SonstigeKosten:
                    break;
                case VehicleAmountType.Ersatzteile:
                    sumResult = this.GetAmountResult("Summe Ersatzteile", calculationPage);
                    break;
            }

            if (sumResult != null)
            {
                kalkulationstyp.Gesamt = sumResult.Text.ConvertAmount(GetCulture());

                // Page here is the action's own inherited property, not a local, so each section
                // with a sum result moves it to that sum's page.
                Page = sumResult.Page;

                kalkulationstyp.TotalItem = sumResult.LinkedOcrItem;
            }

            this.lastFoundAwItem = null;

            if (linkedLines != null)
            {
                for (int i = 0; i < linkedLines.Count; i++)
                {
                    int nextStep = 0;

                    this.AnalyzeLinkedLine(linkedLines, config, i, kalkulationstyp.Untertypen, ref nextStep, "", "", t);

                    if (nextStep != 0)
                    {
                        i += nextStep - 1;
                    }

                    kalkulationstyp.Validate();

                    if (kalkulationstyp.Valid)
                    {
                        return kalkulationstyp;
                    }
                }
            }

            return kalkulationstyp;
        }

        /// <summary>
        /// Returns the label or pattern that identifies the line, or null. Order: the start pattern
        /// on the whole line; the configured patterns on the word items and then the line,
        /// returning the first pattern whatever matched; then for each label in turn exact word
        /// matches, digit-ending labels as substrings, whole words, and with fuzzy on, similarity
        /// checks.
        /// </summary>
        private string findBezeichner(IEnumerable<OcrItem> items, OcrLine line, string[] bezeichner, string[] regexes, string startRegex, bool fuzzy)
        {
            if (!string.IsNullOrEmpty(startRegex))
            {
                if (Regex.IsMatch(line.Text, startRegex))
                {
                    return startRegex;
                }
            }

            if (regexes != null)
            {
                var matchingItem = items.FirstOrDefault(c => c.Text.IsMatch(regexes, RegexOptions.IgnoreCase));

                if (matchingItem != null)
                {
                    return regexes.ElementAt(0);
                }

                if (line.Text.IsMatch(regexes, RegexOptions.IgnoreCase))
                {
                    return regexes.ElementAt(0);
                }
            }

            foreach (var item in bezeichner)
            {
                // Only items longer than one character count; a match may ignore one leading
                // character or all spaces.
                var longItems = items.Where(c => c.Text.Length > 1).ToList();

                var found = longItems.FirstOrDefault(c => c.Text.ToUpper() == item.ToUpper()
                    || c.Text.Substring(1).ToUpper() == item.ToUpper()
                    || c.Text.Replace(" ", "").ToUpper() == item.Replace(" ", "").ToUpper());

                if (found != null)
                {
                    return item;
                }

                // A label ending in a digit is also found anywhere in the line text as a plain
                // substring.
                if (Regex.IsMatch(item, "\\d$"))
                {
                    if (line.Text.IndexOf(item) > -1)
                    {
                        return item;
                    }
                }

                var words = line.Text.Split(' ');

                if (words != null)
                {
                    foreach (var word in words)
                    {
                        if (word.ToUpper() == item.ToUpper())
                        {
                            return item;
                        }
                    }
                }

                // Fuzzy compares the start of the space-free line, cut to the label's length, at
                // 79 percent similarity. Example: label "Karosserie 2" against line "Karosserie 3
                // ..." compares "Karosserie2" with "Karosserie3", which may pass similarity but is
                // rejected because the last characters differ.
                if (fuzzy)
                {
                    string compare = null;

                    var itemWithoutSpaces = item.Replace(" ", "");

                    var length = itemWithoutSpaces.Length;

                    if (length >= line.Text.Replace(" ", "").Length)
                    {
                        compare = line.Text.Replace(" ", "");
                    }
                    else
                    {
                        compare = line.Text.Replace(" ", "").Substring(0, length);
                    }

                    if (compare.IsSimilar(itemWithoutSpaces, 79, true))
                    {
                        if (Regex.IsMatch(itemWithoutSpaces, "\\d$"))
                        {
                            // compare may be shorter than the label, so its own last character
                            // is compared with the label's last digit.
                            if (itemWithoutSpaces.Substring(itemWithoutSpaces.Length - 1) == compare.Substring(compare.Length - 1))
                            {
                                return item;
                            }
                        }
                        else
                        {
                            return item;
                        }
                    }

                    // Last fuzzy step: any item at least 85 percent similar to the label, again
                    // requiring the same final digit when the label ends in one.
                    found = items.FirstOrDefault(c => c.Text.IsSimilar(item, 85, true));

                    if (found != null)
                    {
                        if (Regex.IsMatch(item, "\\d$"))
                        {
                            if (item.Substring(item.Length - 1) == found.Text.Substring(found.Text.Length - 1))
                            {
                                return item;
                            }
                        }
                        else
                        {
                            return item;
                        }
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Class prefix shared by the three class-aware unit patterns: a class token, optional
        /// space, a digit 1 to 3, then a space.
        /// </summary>
        public static string classes = "(KL|KI|Kt|EL|ML|XL|KR) ?(1|2|3) ";
        /// <summary>
        /// Unit-token alternation embedded in the time-base and rate patterns below.
        /// </summary>
        public static string zeShort = "(AW|AR|AM|AN|AH|AVV?|Z(E|B)|ZR|ZZ|EE|ZR|ALL|AII|Al|AU|AX|Ai)";
        /// <summary>
        /// Same alternation with STD and STE added, used by stdSatzRegexDAT.
        /// </summary>
        public static string zeShortStd = "(AW|AR|AM|AN|AVV?|AH|Z(E|B)|ZR|STD|STE|ZZ|EE|ZR|ALL|AII|AU|AX|Ai)";

        /// <summary>
        /// Units times rate with a per-unit currency suffix; groups ZE and SATZ. Example: "12,5 AW
        /// X 9,80 EUR/AW" gives ZE "12,5" and SATZ "9,80".
        /// </summary>
        private string zeRegex = "(?<ZE>\\d{1,4}((,|\\.)\\d{1,2})?)( )?(AW|AM|AN|AVV?|Z(E|B)|ZR|EE|ALL|AII|AU|AX)( )?X?.?( )?(?<SATZ>\\d{1,3}(,|\\.)\\d{1,2})( )?(E.{1,3}(ZR|ZE|EE|ZZ|ST.|AW|AM|AN|AVV?|AU|AX))";

        /// <summary>
        /// Like zeRegexWithClass, but SATZ is four or five digits without a decimal separator;
        /// tried last in AnalyzeLine.
        /// </summary>
        private string zeRegexWithClassUnsafe = classes + "(?<ZE>(\\d{1,2} ?)\\d{1,4}((,|\\.)\\d{1,2})?)( )?(AW|AM|AN|AVV?|Z(E|B)|ZR|EE|ALL|AII|AU|AX|Ai)( )?X?[^0-9]?( )?(?<SATZ>\\d{4,5})\\.?( )?(E.{1,3}(ZR|ZE|EE|ZZ|ST.|AW|AM|AN|AVV?|AU|AX|Ai))";

        /// <summary>
        /// Class prefix, then units that may start with one or two extra digits, then a rate with
        /// one or two decimals and a per-unit suffix.
        /// </summary>
        private string zeRegexWithClass = classes + "(?<ZE>(\\d{1,2} ?)\\d{1,4}((,|\\.)\\d{1,2})?)( )?(AW|AM|AN|AVV?|Z(E|B)|ZR|EE|ALL|AII|AU|AX|Ai)( )?X?[^0-9]?( )?(?<SATZ>\\d{1,3}(,|\\.)\\d{1,2})( )?(E.{1,3}(ZR|ZE|EE|ZZ|ST.|AW|AM|AN|AVV?|AU|AX|Ai))";

        /// <summary>
        /// Class prefix with the letters "SI" in place of a unit count; a match makes AnalyzeLine
        /// replace the units with a fixed value.
        /// </summary>
        private string zeRegexWithClassSi = classes + "(?<ZE>SI)( )?(AW|AM|AN|AVV?|Z(E|B)|ZR|EE|ALL|AII|AU|Ai)( )?X?[^0-9]?( )?(?<SATZ>\\d{1,3}(,|\\.)\\d{1,2})( )?(E.{1,3}(ZR|ZE|EE|ZZ|ST.|AW|AM|AN|AVV?|AU|Ai))";
        private string zeitBasisRegex = "(ZE.TBAS.S|EITBASI|ZEIT.?.?S.?S)( )?\\'?(?<AW>\\d{1,2})( )?(AW|AM|AN|AVV?|A.|Z(E|B)|ZR|ZZ|EE|ALL|AII|AU|AX|Ai)( )?.?( )?(?<STD>(\\d|l|I))";
        /// <summary>
        /// Hours-equals-units form. Example: "1 STD = 10 AW" gives STD "1" and AW "10".
        /// </summary>
        private string zeitBasisRegex2 = "(?<STD>\\d{1,2})( )?STD( )?=( )?(?<AW>\\d{2,3})( )?" + zeShort + "";
        /// <summary>
        /// Same as zeitBasisRegex2 with "STUNDE" in place of "STD".
        /// </summary>
        private string zeitBasisRegexDat3 = "(?<STD>\\d{1,2})( )?STUNDE( )?=( )?(?<AW>\\d{2,3})( )?" + zeShort + "";
        /// <summary>
        /// Percentage followed later by an amount; groups PROZENT and BETRAG, as in "5,0 % 12,34".
        /// </summary>
        private string prozentRegex = "(?<PROZENT>\\d{1,2} ?(,|\\.) ?\\d{1,2})( )?( )?[^0-9]*?(?<BETRAG>-?\\d{1,3}(,|\\.)\\d{1,2})";
        /// <summary>
        /// Amount with two decimals, optionally preceded by a thousands group separated by an
        /// optional space, as in "1 234,56" or "234,56".
        /// </summary>
        private string regexGesamt = "[^0-9]*(?<BETRAG>-?((\\d{1,2}( )?\\d{3})|\\d{1,3})(,|\\.)\\d{1,2})";
        /// <summary>
        /// DAT3 variant that also allows a comma or dot as thousands separator, as in "1.234,56".
        /// </summary>
        private string regexGesamtDat3 = "[^0-9]*(?<BETRAG>-?((\\d{1,2}[,. ]?\\d{3})|\\d{1,3})(,|\\.)\\d{1,2})";
        /// <summary>
        /// Amount whose integer part has at most three digits.
        /// </summary>
        private string regexGesamtSimple = "[^0-9]*(?<BETRAG>-?((\\d{3})|\\d{1,3})(,|\\.)\\d{1,2})";
        /// <summary>
        /// Units with a unit token but no rate; used when none of the units-times-rate patterns
        /// matches.
        /// </summary>
        private string awRegex = "(?<ZE>\\d{1,4}((,|\\.)\\d{1,2})?)( )?(AW|AM|AR|AN|AVV?|Z(E|B)|ZR|AH|ME|NE|ZZ|EE|ZR|ALL|AII|AU|Ai)";
        /// <summary>
        /// Pages the current pass may read, set by RecognizeCalculation.
        /// </summary>
        private List<int> allowedPages = null;
        /// <summary>
        /// Page width stored before GetAmountItemOnLine runs, which uses half of it as the default
        /// left limit for amounts.
        /// </summary>
        private int imageWidth = 0;
        /// <summary>
        /// The OCR words already claimed on the current line as total, discount, rate, time base,
        /// units and hours. GetItem skips words overlapping them so one word does not feed two
        /// values; AnalyzeLinkedLine resets all six for each line.
        /// </summary>
        private OcrItem totalItem = null;
        private OcrItem discountItem = null;
        private OcrItem verrechnungssatzItem = null;
        private OcrItem awItem = null;
        private OcrItem anzahlZeItem = null;
        private OcrItem stdItem = null;

        /// <summary>
        /// Hours, any separator between spaces, then units, as in "1 STD = 10 AW"; groups STD and
        /// AW.
        /// </summary>
        private string stdZeRegex = "((?<STD>(\\d|l|I))( )?STD)( ).( )(?<AW>\\d{1,3})( )?(AW|AM|AN|AH|AVV?|A.|Z(E|B)|ZR|ME|NE|ZZ|EE|ZR|ALL|AII|AU|AX|Ai)";
        /// <summary>
        /// Units times rate followed by a currency token, as in "8 AW x 12,50 EUR"; groups AW and
        /// Satz.
        /// </summary>
        private string stdSatzRegexDAT = "((?<AW>(\\d|l|I){1,3}((\\.|,)\\d{1,2})?)( )?" + zeShortStd + ")( )?x( )?(?<Satz>((\\d( )?\\d{3})|\\d{1,3})( )?(,|\\.)\\d{1,4})( )?(((E|F|K)(U|H)(R|F))|[A-Za-z]{3}\\/[A-Za-z]{2}|EU.{1,5}T(D|O|0))";
        /// <summary>
        /// Rate after a literal "x" followed by a currency or per-unit token, as in "x 95,00 EUR".
        /// </summary>
        private string satzRegex = "x( )?(?<Satz>((\\d( )?\\d{3})|\\d{1,3})( )?(,|\\.)\\d{1,4})( )?[,.]?(((E|F|K)(U|H)R)|[A-Za-z]{3}\\/" + zeShort + "|EU.{1,5}T(D|O|0))";
        /// <summary>
        /// Rate followed by a currency token beginning with E or K; used for paint-time lines.
        /// </summary>
        private string satzAzt = "(?<Satz>((\\d( )?\\d{3})|\\d{1,3})( )?(,|\\.)\\d{1,4})( )?[,.]?((E|K)U.{1,5}(T(D|O|0)|" + zeShort + ")?)";
        /// <summary>
        /// Paint-time line: a time base with unit token, "STD", an optional colon, the AW value and
        /// an optional total; groups Zeitbasis, AW and Gesamt.
        /// </summary>
        private string lackierZeitAzt = "((?<Zeitbasis>(\\d|l|I){1,3}((\\.|,)\\d{1,2})?)( )?(AW|AR|AU|AM|AN|AVV?|AH|Z(E|B)|ZR|.TD|STE|ZZ|EE|ZR|ALL|AII|AU|Al|AX|Ai)).?(S|N)T(D|O|0) ?\\:? ?(?<AW>\\d{1,3}([,.]\\d{1,2})?)( (AW|AR|AM|AN|AVV?|AH|Z(E|B)|ZR|STD|STE|ZZ|EE|ZR|ALL|AII|Ai))?( (?<Gesamt>((\\d( )?\\d{3})|\\d{1,3})( )?(,|\\.) ?\\d{1,4}))?";

        /// <summary>
        /// Same as lackierZeitAzt, but any two to five characters and a colon stand between the
        /// time base and the AW value.
        /// </summary>
        private string lackierZeitAzt2 = "((?<Zeitbasis>(\\d|l|I){1,3}((\\.|,)\\d{1,2})?)( )?(AW|AR|AU|AM|AN|AVV?|AH|Z(E|B)|ZR|.TD|STE|ZZ|EE|ZR|ALL|AII|AU|Al|AX|Ai)).{2,5} ?\\: ?(?<AW>\\d{1,3}([,.]\\d{1,2})?)( (AW|AR|AM|AN|AVV?|AH|Z(E|B)|ZR|STD|STE|ZZ|EE|ZR|ALL|AII|Ai))?( (?<Gesamt>((\\d( )?\\d{3})|\\d{1,3})( )?(,|\\.) ?\\d{1,4}))?";

        /// <summary>
        /// Two-digit percentage from 30, 35, 40 or 45 followed within five characters by " von".
        /// </summary>
        private string prozentRegex2 = "(?<Prozent>(3|4)(5|0)).{1,5} von";
        /// <summary>
        /// The fixed percentage "2,00" or "2.00" before "Kleiner" or "einersa".
        /// </summary>
        private string prozentRegex3 = "(?<Prozent>(2)(\\,|\\.)(00)).{1,6} ?(Kleiner|einersa)";
        /// <summary>
        /// "MATERIAL" or "MATERIALKOSTEN", then a percentage and an amount; groups PROZENT and
        /// BETRAG.
        /// </summary>
        private string prozentRegex4 = "MATERIAL(KOSTEN)? ?(?<PROZENT>\\d{1,2} ?(,|\\.) ?\\d{1,2})( )?( )?(96)?[^0-9]*?(?<BETRAG>-?\\d{1,3}(,|\\.)\\d{1,2})";

        /// <summary>
        /// Finds the total by position instead of by text: word groups on the line, one below or up
        /// to three above, starting more than 100 units right of the line's left edge, minus the
        /// claimed discount and rate words. Candidates must lie right of a left limit, be longer
        /// than one character and have a bottom within two thirds of their height of the reference
        /// bottom; they are taken right to left, and the first amount combination under 30000 is
        /// returned.
        /// </summary>
        private ItemAmountCombination GetAmountItemOnLine(SinglePageResultReader reader, OcrLine line)
        {
            if (line.InnerItems != null && line.InnerItems.Count > 0)
            {
                var itemsOnLine = reader.WordGroups.Where(v => (v.Line == line.LineIndex - 1 || v.Line == line.LineIndex + 1 || v.Line == line.LineIndex - 2 || v.Line == line.LineIndex - 3 || v.Line == line.LineIndex) && v.Region.Left > line.Region.Left + 100);

                if (this.discountItem != null)
                {
                    itemsOnLine = itemsOnLine.Where(c => !c.Region.IntersectsWith(this.discountItem.Region));
                }

                if (this.verrechnungssatzItem != null)
                {
                    itemsOnLine = itemsOnLine.Where(c => !c.Region.IntersectsWith(this.verrechnungssatzItem.Region));
                }

                if (itemsOnLine.Any())
                {
                    // The widest word on the line sets the reference bottom unless a rate word was
                    // already claimed; ElementAt(0) cannot fail because of the count check above.
                    var deviatedItem = line.InnerItems.OrderByDescending(v => v.Region.Width).ElementAt(0);

                    var bottom = deviatedItem.Region.Bottom;

                    if (this.verrechnungssatzItem != null)
                    {
                        bottom = this.verrechnungssatzItem.Region.Bottom;
                    }

                    // Integer division gives half the page width. Example: width 2480 gives 2480 /
                    // 8 * 4 = 1240. A word matching EUR/STD moves the limit to the right edge of
                    // the rightmost such word.
                    var left = imageWidth / 8 * 4;

                    var delim = line.InnerItems.Where(v => v.Text.IsMatch(this.GetRegexesForRightBorder(line), RegexOptions.IgnoreCase)).OrderByDescending(c => c.Region.Right);

                    if (delim.Any())
                    {
                        left = delim.ElementAt(0).Region.Right;
                    }


                    var elementsOnRight = itemsOnLine.Where(v => v.Region.Left > left && v.Text.Length > 1 && v.Region.Bottom.IsSimilar(bottom, v.Region.Height / 3 * 2)).OrderByDescending(m => m.Region.Right);

                    var results = elementsOnRight.ExtractAmountCombinations(GetCulture());

                    if (results != null)
                    {
                        results = results.Where(c => c.Value < 30000);
                    }

                    if (results != null && results.Any())
                    {
                        return results.ElementAt(0);
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Returns the single EUR/STD pattern whether or not the line matches it.
        /// </summary>
        private string[] GetRegexesForRightBorder(OcrLine line)
        {
            var partnerNumberRegex = new string[] { "EUR\\/STD" };

            if (line.Text.IsMatch(partnerNumberRegex, RegexOptions.IgnoreCase))
            {
                return partnerNumberRegex;
            }

            return partnerNumberRegex;
        }

        /// <summary>
        /// Maps a matched substring back to an OCR word. Inner items are searched first, skipping
        /// words overlapping any claimed word and words shaped like digit.digits.digit; an equal,
        /// ending or starting match wins, then a containing one. Short groups are then checked for
        /// an exact match only. Example: "9,80" finds the item "9,80EUR" by its start.
        /// </summary>
        private OcrItem GetItem(string text, OcrLine line)
        {
            var items = line.InnerItems.AsEnumerable();
            var items2 = line.InnerShortGroups.AsEnumerable();

            if (line.InnerItems != null)
            {
                if (this.awItem != null)
                {
                    items = items.Where(c => !c.Region.IntersectsWith(this.awItem.Region));
                }

                if (this.totalItem != null)
                {
                    items = items.Where(c => !c.Region.IntersectsWith(this.totalItem.Region));
                }

                if (this.verrechnungssatzItem != null)
                {
                    items = items.Where(c => !c.Region.IntersectsWith(this.verrechnungssatzItem.Region));
                }

                if (this.totalItem != null)
                {
                    items = items.Where(c => !c.Region.IntersectsWith(this.totalItem.Region));
                }

                if (this.anzahlZeItem != null)
                {
                    items = items.Where(c => !c.Region.IntersectsWith(this.anzahlZeItem.Region));
                }

                if (this.stdItem != null)
                {
                    items = items.Where(c => !c.Region.IntersectsWith(this.stdItem.Region));
                }

                // Words such as "3.10.2" are never returned.
                items = items.Where(c => !Regex.IsMatch(c.Text, @"\d\.\d{1,2}\.\d"));

                var result2 = items.FirstOrDefault(c => c.Text == text || c.Text.EndsWith(text) || c.Text.StartsWith(text));

                if (result2 != null)
                {
                    return result2;
                }

                result2 = items.FirstOrDefault(c => c.Text.IndexOf(text) > -1);

                if (result2 != null)
                {
                    return result2;
                }
            }

            if (line.InnerShortGroups != null)
            {
                if (this.awItem != null)
                {
                    items2 = items2.Where(c => !c.Region.IntersectsWith(this.awItem.Region));
                }

                if (this.totalItem != null)
                {
                    items2 = items2.Where(c => !c.Region.IntersectsWith(this.totalItem.Region));
                }

                if (this.verrechnungssatzItem != null)
                {
                    items2 = items2.Where(c => !c.Region.IntersectsWith(this.verrechnungssatzItem.Region));
                }

                if (this.totalItem != null)
                {
                    items2 = items2.Where(c => !c.Region.IntersectsWith(this.totalItem.Region));
                }

                if (this.anzahlZeItem != null)
                {
                    items2 = items2.Where(c => !c.Region.IntersectsWith(this.anzahlZeItem.Region));
                }

                if (this.stdItem != null)
                {
                    items2 = items2.Where(c => !c.Region.IntersectsWith(this.stdItem.Region));
                }

                items2 = items2.Where(c => !Regex.IsMatch(c.Text, @"\d\.\d{1,2}\.\d"));

                var result = items2.FirstOrDefault(v => v.Text == text);

                if (result != null)
                {
                    return result;
                }
            }

            return null;
        }

        /// <summary>
        /// Fills the ref strings for one line. Each value is kept only when GetItem maps it to a
        /// word, which also claims that word so later patterns skip it. Pattern order is: time
        /// base, units times rate, units alone, DAT rate forms, time base again with
        /// hours-equals-units, percentages, total, the fixed "2,0" percentage, and fuzzy percent
        /// with amount. found starts true and nothing here sets it false, so callers always get
        /// true.
        /// </summary>
        private bool AnalyzeLine(ref string gesamt, ref string verrechnungssatz, ref string anzahlZe, ref string prozent, ref string std, ref string aw, OcrLine line, UntertypKonfiguration config, Typ typ)
        {
            Match match = null;
            Group group = null;

            var found = true;

            var text = line.Text;

            // The replacements change only the local copy; GetItem still searches the original
            // word texts, which is why the units and rate steps look up "SAW" and "1L9,00"
            // themselves when the raw line contains them.
            text = text.Replace("SAW X", "5AW X");
            text = text.Replace("SAW x", "5AW x");
            text = text.Replace("1L9,00", "119,00");

            // First time-base pass: hours and AW are filled only when still empty, and AW is taken
            // only when the hours word was mapped too.
            if (config.Zeitbasis)
            {
                match = Regex.Match(text, this.zeitBasisRegex2, RegexOptions.IgnoreCase);

                if (!match.Success)
                {
                    match = Regex.Match(text, this.zeitBasisRegexDat3, RegexOptions.IgnoreCase);
                }

                if (match.Success)
                {
                    group = match.Groups["STD"];
                    if (group != null && string.IsNullOrEmpty(std))
                    {
                        stdItem = GetItem(group.Value, line);

                        if (stdItem == null)
                        {
                            std = null;
                        }
                        else
                        {
                            std = group.Value.Replace("l", "1").Replace("I", "1");
                        }
                    }

                    group = match.Groups["AW"];
                    if (group != null && string.IsNullOrEmpty(aw))
                    {
                        this.awItem = GetItem(group.Value, line);

                        if (awItem != null)
                        {
                            lastFoundAwItem = awItem;
                        }

                        if (stdItem != null)
                        {
                            aw = group.Value;
                        }
                    }
                }
            }

            bool foundsafeZe = false;

            // Tried in order: class with decimal rate, class with "SI", plain units times rate,
            // class with a four- or five-digit rate. foundsafeZe is set only by the "SI" variant.
            match = Regex.Match(text, this.zeRegexWithClass, RegexOptions.IgnoreCase);

            if (!match.Success)
            {
                match = Regex.Match(text, this.zeRegexWithClassSi, RegexOptions.IgnoreCase);

                if (!match.Success)
                {
                    match = Regex.Match(text, this.zeRegex, RegexOptions.IgnoreCase);

                    if (!match.Success)
                    {
                        match = Regex.Match(text, this.zeRegexWithClassUnsafe, RegexOptions.IgnoreCase);
                    }
                }
                else
                {
                    foundsafeZe = true;
                }
            }

            if (match.Success)
            {
                if (config.Verrechnungssatz)
                {
                    group = match.Groups["ZE"];
                    if (group != null)
                    {
                        anzahlZe = group.Value;

                        if (line.Text.Contains("SAW"))
                        {
                            anzahlZeItem = this.GetItem("SAW", line);
                        }

                        if (anzahlZeItem == null)
                        {
                            anzahlZeItem = this.GetItem(anzahlZe, line);
                        }

                        // For the "SI" variant the units become the fixed string below, after the
                        // word lookup ran on the matched text.
                        if (foundsafeZe)
                        {
                            anzahlZe = "51";
                        }

                        if (anzahlZeItem == null)
                        {
                            anzahlZe = null;
                        }
                    }

                    group = match.Groups["SATZ"];
                    if (group != null)
                    {
                        verrechnungssatz = group.Value;

                        if (line.Text.Contains("1L9,00"))
                        {
                            verrechnungssatzItem = GetItem("1L9,00", line);
                        }

                        if (verrechnungssatzItem == null)
                        {
                            verrechnungssatzItem = GetItem(verrechnungssatz, line);
                        }

                        if (verrechnungssatzItem == null)
                        {
                            verrechnungssatz = null;
                        }
                    }
                }

                if (config.Gesamt)
                {
                    group = match.Groups["BETRAG"];
                    if (group != null)
                    {
                        gesamt = group.Value;

                        this.totalItem = this.GetItem(gesamt, line);

                        if (this.totalItem == null)
                        {
                            gesamt = null;
                        }
                    }
                }
            }
            else if (config.Verrechnungssatz)
            {
                // Fallback when no units-times-rate form matched: units alone.
                match = Regex.Match(text, this.awRegex, RegexOptions.IgnoreCase);

                group = null;
                if (match.Success)
                {
                    group = match.Groups["ZE"];
                    if (group != null)
                    {
                        anzahlZe = group.Value;
                        anzahlZeItem = GetItem(anzahlZe, line);

                        if (anzahlZeItem == null)
                        {
                            anzahlZe = null;
                        }
                    }
                }
            }

            // DAT rate forms fill only values that are still empty, with satzRegex as the last
            // fallback for the rate.
            if (config.Verrechnungssatz)
            {
                match = Regex.Match(text, this.stdSatzRegexDAT, RegexOptions.IgnoreCase);

                group = null;
                if (match.Success)
                {
                    group = match.Groups["AW"];
                    if (group != null && string.IsNullOrEmpty(anzahlZe))
                    {
                        anzahlZe = group.Value;
                        anzahlZeItem = GetItem(anzahlZe, line);

                        if (anzahlZeItem == null)
                        {
                            anzahlZe = null;
                        }
                    }

                    group = match.Groups["Satz"];
                    if (group != null && string.IsNullOrEmpty(verrechnungssatz))
                    {
                        verrechnungssatz = group.Value;

                        if (line.Text.Contains("1L9,00"))
                        {
                            verrechnungssatzItem = GetItem("1L9,00", line);
                        }

                        if (verrechnungssatzItem == null)
                        {
                            verrechnungssatzItem = GetItem(verrechnungssatz, line);
                        }

                        if (verrechnungssatzItem == null)
                        {
                            verrechnungssatz = null;
                        }
                    }
                }

                match = Regex.Match(text, this.satzRegex, RegexOptions.IgnoreCase);

                group = null;

                if (match.Success)
                {
                    group = match.Groups["Satz"];
                    if (group != null && string.IsNullOrEmpty(verrechnungssatz))
                    {
                        verrechnungssatz = group.Value;

                        verrechnungssatzItem = GetItem(verrechnungssatz, line);

                        if (verrechnungssatzItem == null)
                        {
                            verrechnungssatz = null;
                        }
                    }
                }
            }

            // Second time-base pass, then the hours-equals-units form, which sets units only when
            // no units word has been claimed on this line yet.
            if (config.Zeitbasis)
            {
                match = Regex.Match(text, this.zeitBasisRegex2, RegexOptions.IgnoreCase);

                if (!match.Success)
                {
                    match = Regex.Match(text, this.zeitBasisRegexDat3, RegexOptions.IgnoreCase);
                }

                if (match.Success)
                {
                    group = match.Groups["STD"];
                    if (group != null && string.IsNullOrEmpty(std))
                    {
                        stdItem = GetItem(group.Value, line);

                        if (stdItem == null)
                        {
                            std = null;
                        }
                        else
                        {
                            std = group.Value.Replace("l", "1").Replace("I", "1");
                        }
                    }

                    group = match.Groups["AW"];
                    if (group != null && string.IsNullOrEmpty(aw))
                    {
                        this.awItem = GetItem(group.Value, line);

                        if (awItem != null)
                        {
                            lastFoundAwItem = awItem;
                        }

                        if (stdItem != null)
                        {
                            aw = group.Value;
                        }
                    }
                }


                match = Regex.Match(text, this.stdZeRegex, RegexOptions.IgnoreCase);

                if (match.Success)
                {
                    group = null;

                    group = match.Groups["AW"];
                    if (this.anzahlZeItem == null)
                    {
                        anzahlZe = group.Value;
                        anzahlZeItem = GetItem(anzahlZe, line);

                        if (anzahlZeItem == null)
                        {
                            anzahlZe = null;
                        }
                    }

                    group = match.Groups["STD"];
                    if (group != null && string.IsNullOrEmpty(std))
                    {
                        stdItem = GetItem(group.Value, line);

                        if (stdItem == null)
                        {
                            std = null;
                        }
                        else
                        {
                            std = group.Value.Replace("l", "1").Replace("I", "1");
                        }
                    }
                }
            }

            // Percentages: dashes are removed, a number before "%" is taken and trailing "%",
            // space, comma and dot are trimmed. Three or four bare digits get a point after the
            // second digit. Example: "195%" becomes "19.5" and "1950%" becomes "19.50".
            if (config.Prozent)
            {
                match = Regex.Match(text.Replace("-", ""), @"\d{1,2} ?((,|\.)? ?\d{1,2})?(,|\.)?( )?\%");

                if (match.Success)
                {
                    discountItem = GetItem(match.Value, line);

                    prozent = match.Value;
                    prozent = prozent.TrimEnd('%');
                    prozent = prozent.TrimEnd(' ');

                    if (discountItem == null)
                    {
                        discountItem = GetItem(prozent, line);
                    }

                    prozent = prozent.TrimEnd(',');
                    prozent = prozent.TrimEnd('.');

                    if (Regex.IsMatch(prozent, @"^\d{3}$"))
                    {
                        prozent = prozent.Substring(0, 2) + "." + prozent.Substring(2);
                    }

                    if (Regex.IsMatch(prozent, @"^\d{4}$"))
                    {
                        prozent = prozent.Substring(0, 2) + "." + prozent.Substring(2);
                    }
                }

                // The fixed-form percentages are tried only when nothing was read yet, and only
                // kept when their word is found.
                if (string.IsNullOrEmpty(prozent))
                {
                    match = Regex.Match(text, this.prozentRegex2);

                    if (match.Success)
                    {
                        group = match.Groups["Prozent"];

                        if (group != null)
                        {
                            discountItem = GetItem(group.Value, line);

                            prozent = group.Value;
                            prozent = prozent.TrimEnd('%');
                            prozent = prozent.TrimEnd(' ');

                            if (discountItem == null)
                            {
                                prozent = null;
                            }
                        }
                    }
                }

                if (string.IsNullOrEmpty(prozent))
                {
                    match = Regex.Match(text, this.prozentRegex3);

                    if (match.Success)
                    {
                        group = match.Groups["Prozent"];

                        if (group != null)
                        {
                            discountItem = GetItem(group.Value, line);

                            prozent = group.Value;
                            prozent = prozent.TrimEnd('%');
                            prozent = prozent.TrimEnd(' ');

                            if (discountItem == null)
                            {
                                prozent = null;
                            }
                        }
                    }
                }
            }

            // Total: first by position with GetAmountItemOnLine, storing the absolute value so a
            // negative amount becomes positive; then by regex scanned right to left so the last
            // amount wins. Example: "8,0 AW x 95,00 EUR 760,00" gives "760,00".
            if (config.Gesamt && string.IsNullOrEmpty(gesamt))
            {
                SinglePageResultReader pageResultReader = null;

                if (line.InnerItems != null && line.InnerItems.Count > 0)
                {
                    pageResultReader = ocrResults.GetPage(line.InnerItems.ElementAt(0).Page);
                }

                if (pageResultReader != null)
                {
                    this.imageWidth = pageResultReader.ImageWidth;

                    var itemAmount = GetAmountItemOnLine(pageResultReader, line);

                    if (itemAmount != null)
                    {
                        gesamt = Math.Abs(itemAmount.Value).ToString();

                        this.totalItem = itemAmount.Item;

                        if (this.totalItem == null)
                        {
                            gesamt = null;
                        }
                    }
                }

                if (string.IsNullOrEmpty(gesamt))
                {
                    string regex = this.regexGesamt;

                    if (Typ.DAT3 == typ)
                    {
                        regex = this.regexGesamtDat3;
                    }

                    match = Regex.Match(text, regex, RegexOptions.IgnoreCase | RegexOptions.RightToLeft);

                    if (match.Success)
                    {
                        group = match.Groups["BETRAG"];
                        if (group != null)
                        {
                            gesamt = group.Value;

                            this.totalItem = this.GetItem(gesamt, line);

                            if (this.totalItem == null)
                            {
                                gesamt = null;
                            }
                        }
                    }
                    else
                    {
                        // Last fallback when the regex finds no amount: items with Left beyond
                        // 8000 whose text starts with two or three digits, reduced to their
                        // digits.
                        foreach (var item in line.InnerItems)
                        {
                            if (item.Region.Left > 8000)
                            {
                                if (Regex.IsMatch(item.Text, @"^\d{2,3}"))
                                {
                                    gesamt = item.Text.RemoveNonNumberChars();
                                    this.totalItem = this.GetItem(gesamt, line);

                                    if (this.totalItem == null)
                                    {
                                        gesamt = null;
                                    }
                                }
                            }
                        }
                    }
                }
            }

            // Lines mentioning "klein" or "ersatzteil" with a "2,0" form get the percentage "2,0",
            // but only when one of the spellings below maps to a word.
            if (config.Prozent && string.IsNullOrEmpty(prozent))
            {
                if (!Regex.IsMatch(prozent ?? string.Empty, @"^\d(\,|\.)00$"))
                {
                    if (Regex.IsMatch(text, "klein", RegexOptions.IgnoreCase) || Regex.IsMatch(text, "ersatzteil", RegexOptions.IgnoreCase))
                    {
                        if (Regex.IsMatch(text, @"2(\.|\,)0") || Regex.IsMatch(text, @"2 0\%"))
                        {
                            this.discountItem = null;
                            this.discountItem = this.GetItem("2,0", line);
                            if (this.discountItem == null) this.discountItem = this.GetItem("2.0", line);
                            if (this.discountItem == null) this.discountItem = this.GetItem("2.010", line);
                            if (this.discountItem == null) this.discountItem = this.GetItem("2.0%", line);
                            if (this.discountItem == null) this.discountItem = this.GetItem("2 0%", line);
                            if (this.discountItem == null) this.discountItem = this.GetItem("2 0%", line);

                            if (this.discountItem != null)
                            {
                                prozent = "2,0";
                            }
                        }
                    }
                }
            }

            // Fuzzy percentage with amount: the amount fills only an empty total, while the
            // percentage overwrites any earlier one and is cleared again when neither it nor it
            // with "%" maps to a word.
            if (config.Prozent)
            {
                if (config.ProzentFuzzy)
                {
                    match = Regex.Match(text, this.prozentRegex, RegexOptions.IgnoreCase);

                    if (!match.Success)
                    {
                        match = Regex.Match(text, this.prozentRegex4, RegexOptions.IgnoreCase);
                    }

                    if (match.Success)
                    {
                        found = true;

                        group = match.Groups["BETRAG"];

                        if (group != null && string.IsNullOrEmpty(gesamt))
                        {
                            gesamt = group.Value;
                            this.totalItem = GetItem(gesamt, line);

                            if (this.totalItem == null)
                            {
                                gesamt = null;
                            }
                        }

                        group = match.Groups["PROZENT"];

                        if (group != null)
                        {
                            prozent = group.Value;
                            this.discountItem = GetItem(prozent, line);

                            if (this.discountItem == null)
                            {
                                this.discountItem = GetItem(prozent + "%", line);
                            }

                            if (this.discountItem == null)
                            {
                                this.discountItem = GetItem(prozent, line);
                                prozent = null;
                            }
                        }
                    }
                }
            }

            return found;
        }

        /// <summary>
        /// Matches one configuration node against linkedLines[index + nextStep] and recurses into
        /// its child nodes. A label hit parses the line with AnalyzeLine or the DAT3 table parser,
        /// and paint-time or time-base patterns can also mark a hit. A hit creates an Untertyp
        /// added to attachTo: if it validates, one line is consumed and it is returned; otherwise
        /// the children try the following lines and attach to it. Without a hit the children try
        /// the same line and attach to attachTo.
        /// </summary>
        private Untertyp AnalyzeLinkedLine(List<OcrLine> linkedLines, UntertypKonfiguration config, int index, List<Untertyp> attachTo, ref int nextStep, string std, string aw, Typ typ)
        {
            this.totalItem = null;
            this.discountItem = null;
            this.verrechnungssatzItem = null;
            this.awItem = null;
            this.anzahlZeItem = null;
            this.stdItem = null;

            bool found = false;

            // Returns null for a missing node, for a node that already matched and is not
            // Multiple, and when index + nextStep runs past the list.
            if (config == null) return null;

            // Found stays set on the configuration object, so a non-Multiple node matches at most
            // once for the lifetime of that object.
            if (config.Found && !config.Multiple) return null;

            // Example: 5 lines, index 3, nextStep 2 gives 5 < 6, so there is no line left.
            if (linkedLines.Count < index + nextStep + 1)
            {
                return null;
            }

            OcrLine line = linkedLines[index + nextStep];

            string gesamt = "";
            string verrechnungssatz = "";
            string anzahlZe = "";
            string prozent = "";

            // A line matching any configured bad pattern is rejected before any label search.
            if (config.BadRegex != null && line != null)
            {
                foreach (var ss in config.BadRegex)
                {
                    if (Regex.IsMatch(line.Text, ss))
                    {
                        return null;
                    }
                }
            }

            var dat3Anzahl = string.Empty;

            if (config.Bezeichner != null && config.Bezeichner.Length > 0)
            {
                // Labels are searched only among the first eight short word groups of the line.
                var bezeichners = line.InnerShortGroups.Take(8);

                var fb = this.findBezeichner(bezeichners, line, config.Bezeichner, config.Regex, config.StartRegex, config.Fuzzy);

                if (!string.IsNullOrEmpty(fb))
                {
                    if (!config.Dat3TableParsing)
                    {
                        found = this.AnalyzeLine(ref gesamt, ref verrechnungssatz, ref anzahlZe, ref prozent, ref std, ref aw, line, config, typ);
                    }
                    else
                    {
                        // Table-style rows go to Dat3LineParser; its speicherCompare output serves
                        // as the unit count when no count was read.
                        var parser = new Dat3LineParser();

                        string speicherCompare = null;

                        found = parser.Parse(line, ref gesamt, ref verrechnungssatz, ref anzahlZe, ref speicherCompare, ref dat3Anzahl);

                        if (string.IsNullOrEmpty(anzahlZe))
                        {
                            anzahlZe = speicherCompare;
                        }
                    }
                }
            }

            string text = line.Text;

            Match match = null;

            Group group = null;

            // Paint-time parsing runs even without a label match and marks a hit when either
            // pattern matches.
            if (config.AnalyzeAzt)
            {
                match = Regex.Match(text, this.satzAzt, RegexOptions.IgnoreCase);

                if (match.Success)
                {
                    found = true;

                    group = match.Groups["Satz"];
                    if (group != null && string.IsNullOrEmpty(verrechnungssatz))
                    {
                        verrechnungssatz = group.Value;

                        this.verrechnungssatzItem = GetItem(verrechnungssatz, line);

                        if (this.verrechnungssatzItem == null)
                        {
                            verrechnungssatz = null;
                        }
                    }
                }

                match = Regex.Match(text, this.lackierZeitAzt, RegexOptions.IgnoreCase);

                if (!match.Success)
                {
                    match = Regex.Match(text, this.lackierZeitAzt2, RegexOptions.IgnoreCase);
                }

                if (match.Success)
                {
                    found = true;

                    group = match.Groups["Zeitbasis"];
                    if (group != null && string.IsNullOrEmpty(aw))
                    {
                        aw = group.Value;

                        this.awItem = GetItem(group.Value, line);

                        if (awItem != null)
                        {
                            lastFoundAwItem = awItem;
                        }

                        if (awItem == null)
                        {
                            aw = null;
                        }
                        else
                        {
                            aw = group.Value.Replace("l", "1").Replace("I", "1");
                        }
                    }

                    group = match.Groups["AW"];
                    if (group != null && string.IsNullOrEmpty(anzahlZe))
                    {
                        anzahlZe = group.Value;

                        this.anzahlZeItem = GetItem(anzahlZe, line);

                        if (anzahlZeItem == null)
                        {
                            anzahlZe = null;
                        }
                    }

                    group = match.Groups["Gesamt"];
                    if (group != null)
                    {
                        gesamt = group.Value;

                        this.totalItem = GetItem(gesamt, line);

                        if (this.totalItem == null)
                        {
                            gesamt = null;
                        }
                    }
                }
            }

            // A time-base line consumes one line even without a hit; its hours and AW are passed
            // on to the child nodes, and for DAT3 the line itself becomes a row.
            if (config.Zeitbasis)
            {
                match = Regex.Match(line.Text, this.zeitBasisRegex, RegexOptions.IgnoreCase);

                if (!match.Success)
                {
                    match = Regex.Match(line.Text, this.zeitBasisRegexDat3, RegexOptions.IgnoreCase);
                }

                if (match.Success)
                {
                    group = null;

                    if (match.Success)
                    {
                        nextStep = nextStep + 1;

                        group = match.Groups["AW"];

                        aw = group.Value;

                        if (!string.IsNullOrEmpty(aw))
                        {
                            var awitem = GetItem(aw, line);

                            if (awitem != null)
                            {
                                lastFoundAwItem = awitem;
                            }
                        }

                        group = match.Groups["STD"];

                        std = group.Value.Replace("l", "1").Replace("I", "1");

                        if (typ == Typ.DAT3)
                        {
                            found = true;
                        }
                    }
                }
            }

            Untertyp result = null;

            if (found)
            {
                config.Found = true;

                result = new Untertyp();

                // Page and line come from the first word item, so a matched line must have at
                // least one.
                result.Page = line.InnerItems.ElementAt(0).Page;
                result.Line = line.InnerItems.ElementAt(0).Line;
                result.Region = line.Region;
                result.Name = config.Name;
                result.Strong = config.Strong;

                if (config.Dat3TableParsing)
                {
                    if (!string.IsNullOrEmpty(dat3Anzahl))
                    {
                        result.Dat3Number = dat3Anzahl;
                    }
                }

                // The row is added even when invalid, so partial rows remain in the section.
                fillType(result, gesamt, verrechnungssatz, anzahlZe, prozent, aw, std, line);

                result.Validate();

                attachTo.Add(result);

                if (result.Valid)
                {
                    nextStep = nextStep + 1;

                    return result;
                }

                nextStep = nextStep + 1;
            }

            // Children start on the line after this node's hit, since nextStep was already
            // advanced.
            var foundSubtypes = false;
            if (config.Untertypen != null)
            {
                foreach (var confSubType in config.Untertypen)
                {
                    if (result != null)
                    {
                        var subtype = AnalyzeLinkedLine(linkedLines, confSubType, index, result.Untertypen, ref nextStep, std, aw, typ);

                        if (subtype != null)
                        {
                            foundSubtypes = true;
                        }
                    }
                    else
                    {
                        var subtype = AnalyzeLinkedLine(linkedLines, confSubType, index, attachTo, ref nextStep, std, aw, typ);

                        if (subtype != null)
                        {
                            foundSubtypes = true;
                        }
                    }
                }
            }

            // When the node matched but no child did and the line gave no rate, amount or
            // percentage, the next line in list order is parsed with a copy holding only the
            // fuzzy, total, rate and percent flags; if it yields a value, that line is consumed
            // too.
            if (!foundSubtypes && config.SearchInNextLine && found)
            {
                var conf = new UntertypKonfiguration();
                conf.Fuzzy = config.Fuzzy;
                conf.Gesamt = config.Gesamt;
                conf.Verrechnungssatz = config.Verrechnungssatz;
                conf.Prozent = config.Prozent;
                conf.ProzentFuzzy = config.ProzentFuzzy;

                bool found2 = false;
                OcrLine nextline = null;

                foreach (var vvv in linkedLines)
                {
                    if (found2)
                    {
                        nextline = vvv;
                        break;
                    }

                    if (vvv == line)
                    {
                        found2 = true;
                    }
                }

                if (nextline != null)
                {
                    if (result != null)
                    {
                        if (string.IsNullOrEmpty(verrechnungssatz) && string.IsNullOrEmpty(gesamt) && string.IsNullOrEmpty(prozent))
                        {
                            var foundnextline = AnalyzeLine(ref gesamt, ref verrechnungssatz, ref anzahlZe, ref prozent, ref std, ref aw, nextline, conf, typ);

                            if (this.fillType(result, gesamt, verrechnungssatz, anzahlZe, prozent, aw, std, nextline))
                            {
                                nextStep = nextStep + 1;
                            }
                        }
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Converts the strings with GetCulture into the subtype and returns true when any amount,
        /// rate, unit count or percentage was set; time base and hours do not count. Empty strings
        /// leave the earlier values untouched, and the line is always added to Lines.
        /// </summary>
        private bool fillType(Untertyp type, string gesamt, string verrechnungssatz, string anzahlZe, string prozent, string aw, string std, OcrLine line)
        {
            if (type == null) return false;

            bool found = false;

            if (!string.IsNullOrEmpty(gesamt))
            {
                found = true;
                type.Gesamt = gesamt.ConvertAmount(GetCulture());
            }

            if (!string.IsNullOrEmpty(verrechnungssatz))
            {
                found = true;
                type.Verrechnungssatz = verrechnungssatz.ConvertAmount(GetCulture());
            }

            if (!string.IsNullOrEmpty(anzahlZe))
            {
                found = true;
                type.AnzahlZe = anzahlZe.ConvertAmount(GetCulture());
            }

            if (!string.IsNullOrEmpty(prozent))
            {
                found = true;
                type.Prozent = prozent.ConvertAmount(GetCulture());
            }

            if (!string.IsNullOrEmpty(aw))
            {
                // The region comes from the last mapped AW word, which may be on an earlier line
                // than the one passed in.
                type.Zeiteinheit = aw.ConvertAmount(GetCulture());

                if (this.lastFoundAwItem != null)
                {
                    type.ZeiteinheitRegion = this.lastFoundAwItem.Region;
                }
            }

            if (!string.IsNullOrEmpty(std))
            {
                type.Std = std.ConvertAmount(GetCulture());
            }

            type.Lines.Add(line);

            return found;
        }
    }
}

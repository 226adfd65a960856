/*
 * Regroups OCR'd, pre-classified pages into invoices and rewrites page doctypes in the
 * classification result. Classify first remaps some Audatex and cost-estimate pages that the
 * recognition script marked as invoices or credit notes. PostAnalyzeClassification then builds one
 * DoctypeAnalyzingContainer per OCR page, filled with flags from the page text and recognized
 * fields. It widens Audatex runs, then walks the pages in order; GetCorrespondingInvoice decides
 * whether each invoice page joins the open invoice or starts a new one. The resulting invoices are
 * typed, gaps are filled, classifier replacements run, and each invoice's type is written to its
 * pages through SetDoctypeToPages.
 */
using valreza.AF.Common.Extensions;
using valreza.AF.Common.Levensthein;
using valreza.AF.Common.PageOcr;
using valreza.CaptureThis.Common.Classification;
using valreza.Recognition.Recognition.LineItems;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Text.RegularExpressions;

namespace valreza.Recognition.Recognition.PostScriptActions.AOTemp
{
    /// <summary>
    /// Holds no instance state. Every helper is static and communicates only through the
    /// containers, the invoice list and the mutated IClassificationResult and RecognitionResultSet.
    /// </summary>
    public class InvoiceClassifier
    {
        /// <summary>
        /// Runs the pre-correction before the analysis, so any doctypes it writes into classi
        /// already exist when the analysis reads classi. Replacement doctypes are always enabled on
        /// this path.
        /// </summary>
        public void Classify(MultiPageResultReader ocr, RecognitionResultSet resultSet, IClassificationResult classi)
        {
            // Only pages whose script DocType field reads exactly "INVOICE" or "CREDIT NOTE" are
            // touched. Pages without a DocType field, or without a classification entry, are
            // skipped.
            PreCorrectClassification(classi, resultSet);
            PostAnalyzeClassification(ocr, classi, resultSet, true);
        }

        /// <summary>
        /// Corrects the classifier errors so we get wrong pages in the classification results.
        /// This method is not very generic, so please don't use it for anythong different: some parts are hardcoded for the AO scenario.
        /// that means more or less that it will not impact products other than AO.
        /// </summary>
        private void PreCorrectClassification(IClassificationResult classificationResult, RecognitionResultSet resultSet)
        {
            foreach (var page in resultSet.PageResults)
            {
                if (page.Value.ContainsKey("DocType"))
                {
                    if ((page.Value["DocType"].Text == "INVOICE" || page.Value["DocType"].Text == "CREDIT NOTE") == false) continue;

                    var cpResult = classificationResult.PageResults.FirstOrDefault(c => c.Page == page.Key);

                    if (cpResult == null) continue;

                    // Only the top classifier result is compared, and the comparison is exact and
                    // case-sensitive. An empty result list yields null, which matches neither
                    // branch.
                    var firstResult = cpResult.ClassifierResults.FirstOrDefault();

                    if (firstResult == "KV_KSR" || firstResult == "KV_Frei")
                        SetDoctypeToPage(page.Key, "Rechnung_Allgemein", resultSet, classificationResult);
                    if (firstResult == "Gutachten_Audatex" || firstResult == "KV_Audatex")
                        SetDoctypeToPage(page.Key, "Rechnung_Audatex", resultSet, classificationResult);
                }
            }
        }

        /// <summary>
        /// Returns without changes when the classification or the reader is null; resultSet is not
        /// checked. The containers are built strictly in reader.OcrPages order, and
        /// ProcessAnalyzingContainer depends on that order, because each page can only join the
        /// invoice opened by an earlier page.
        /// </summary>
        public static void PostAnalyzeClassification(MultiPageResultReader reader, IClassificationResult classification, RecognitionResultSet resultSet, bool checkReplacementDoctypes)
        {
            if (classification == null) return;
            if (reader == null) return;

            var analyzingContainer = new List<DoctypeAnalyzingContainer>();
            foreach (var singlePageResultReader in reader.OcrPages)
            {
                // Lowercases the text and strips spaces before RemoveSpecialChars. Because of
                // this, the keyword checks that take normalizedFullText can only match terms that
                // contain no spaces.
                var normalizedFullText = singlePageResultReader.FullText.ToLower().Replace(" ", "").RemoveSpecialChars(true);
                var container = new DoctypeAnalyzingContainer();
                container.IsInvoiceType = CheckIfIsInvoiceType(singlePageResultReader, resultSet, normalizedFullText, classification);
                container.Page = singlePageResultReader.Page;
                container.PageFromImage = GetPageFromImage(singlePageResultReader, normalizedFullText, resultSet);
                container.PageToFromImage = GetPageToFromImage(singlePageResultReader, normalizedFullText, resultSet);
                container.InvoiceNumber = GetInvoiceNumberFromPage(singlePageResultReader, resultSet, normalizedFullText);
                container.HardCodedDoctype = GetHardCodedDoctypeFromPage(singlePageResultReader, resultSet, normalizedFullText);
                container.IsPossibleDuplicate = CheckIfIsPossibleDuplicate(singlePageResultReader, resultSet, normalizedFullText);
                container.IsPossibleGaInvoice = CheckIfIsPossibleGaRechnung(singlePageResultReader, resultSet, normalizedFullText);
                container.IsPossibleKostenvoranschlag = IsPossibleKostenvoranschlag(singlePageResultReader, resultSet, normalizedFullText);
                container.IsPossibleRentalCar = IsRentalCar(singlePageResultReader, resultSet, normalizedFullText);
                container.IsFromLawyer = CheckIsFromLawyer(singlePageResultReader, resultSet, normalizedFullText);
                // A page with no word list or fewer than 90 words counts as sparse. In
                // ProcessAnalyzingContainer, a sparse page can only open a new invoice if its
                // script DocType is "INVOICE".
                container.HasLowWordCount = singlePageResultReader.Words == null || singlePageResultReader.Words.Count() < 90;
                // Counts as low when the recognition result has no entry for the page or holds at
                // most two fields.
                container.HasLowFieldCount = resultSet.PageResults.ContainsKey(singlePageResultReader.Page) == false || resultSet.PageResults[singlePageResultReader.Page].Values.Count <= 2;
                container.DoctypeFromPage = GetDocTypeFromPage(singlePageResultReader, resultSet);
                container.DoctypeFromClassification = GetDocTypeFromClassification(singlePageResultReader, resultSet, classification);
                container.GrossAmount = GetGrossAmount(singlePageResultReader, resultSet);
                analyzingContainer.Add(container);
            }

            // Must run before grouping. It sets IsInvoiceType on the pages between Audatex invoice
            // pages, which lets ProcessAnalyzingContainer treat those pages as invoice pages.
            TryToCorrectAudatexClassification(analyzingContainer, resultSet, classification);

            ProcessAnalyzingContainer(analyzingContainer, resultSet, classification, checkReplacementDoctypes);
        }

        /// <summary>
        /// Candidates are Audatex-classified invoice pages that have a validated gross amount. For
        /// each candidate, it finds the nearest earlier Audatex invoice page, with or without an
        /// amount. If that page lies fewer than 4 scan pages back, every page strictly between the
        /// two is relabelled as an Audatex invoice. Example: anchor on page 3 and candidate on page
        /// 6 gives 3+4=7&gt;6, so pages 4 and 5 are relabelled; a candidate on page 7 is skipped.
        /// Relabelled pages can then serve as the anchor for later candidates.
        /// </summary>
        private static void TryToCorrectAudatexClassification(List<DoctypeAnalyzingContainer> analyzingContainer, RecognitionResultSet resultSet, IClassificationResult classi)
        {
            //get all doc types that should be from audatex or can be changend into audatex.
            var possibleAudatexRechnung = analyzingContainer.Where(c => c.IsInvoiceType && c.GrossAmount > 0 && c.DoctypeFromClassification.ToLower().Contains("audatex"));
            foreach (var doctypeAnalyzingContainer in possibleAudatexRechnung)
            {
                //we need the last one such doctype
                var model = analyzingContainer.LastOrDefault(c => c.Page < doctypeAnalyzingContainer.Page && 
                                c.DoctypeFromClassification.ToLower().Contains("audatex") && c.IsInvoiceType);
                if (model != null)
                {
                    if (model.Page + 4 <= doctypeAnalyzingContainer.Page)
                    {
                        continue;
                    }

                    // Pages missing from the container list are skipped silently. Each relabelled
                    // page is updated both in its container and in the classification result.
                    for (int pagenr = model.Page + 1; pagenr < doctypeAnalyzingContainer.Page; pagenr++)
                    {
                        var container = analyzingContainer.FirstOrDefault(c => c.Page == pagenr);
                        if (container != null)
                        {
                            container.IsInvoiceType = true;
                            container.DoctypeFromClassification = "Rechnung_Audatex";

                            SetDoctypeToPage(pagenr, "Rechnung_Audatex", resultSet, classi);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Makes one pass in page order and keeps lastInvoice as the only open invoice. A page with
        /// a hard-coded doctype is assigned directly and skips grouping. An invoice page, or an
        /// Audatex page that continues the previous one, is appended when GetCorrespondingInvoice
        /// finds a match. Otherwise it opens a new invoice, but only if it has enough words or a
        /// script DocType of "INVOICE". All other pages stay in no invoice.
        /// </summary>
        private static void ProcessAnalyzingContainer(List<DoctypeAnalyzingContainer> analyzingContainer, RecognitionResultSet resultSet, IClassificationResult classificationResult, bool checkRepalcementDoctypes)
        {
            if (analyzingContainer == null) return;
            if (classificationResult == null) return;

            var classifiedInvoices = new List<Invoice>();
            Invoice lastInvoice = null;
            foreach (var doctypeAnalyzingContainer in analyzingContainer)
            {
                try
                {
                    var addToLastInvoice = false;
                    var addToOtherInvoice = false;
                    Invoice corrInvoice = null;

                    // A hard-coded doctype wins over any grouping. The continue also skips
                    // CheckInvoiceComplete, and lastInvoice stays unchanged, so such a page does
                    // not break an open invoice.
                    if (string.IsNullOrEmpty(doctypeAnalyzingContainer.HardCodedDoctype) == false)
                    {
                        SetDoctypeToPage(doctypeAnalyzingContainer.Page, doctypeAnalyzingContainer.HardCodedDoctype,
                            resultSet, classificationResult);
                        continue;
                    }

                    if (doctypeAnalyzingContainer.IsInvoiceType ||
                        IsAudatexAndNextPage(doctypeAnalyzingContainer, lastInvoice))
                    {
                        // lastInvoice is set whenever an invoice is added, so it is null only
                        // while the list is empty. The fallback to the first invoice inside
                        // GetCorrespondingInvoice therefore never finds anything extra on this
                        // path.
                        var clinvoice = GetCorrespondingInvoice(classifiedInvoices, lastInvoice, analyzingContainer, doctypeAnalyzingContainer);
                        if (clinvoice != null)
                        {
                            addToOtherInvoice = true;
                            corrInvoice = clinvoice;
                        }
                        else
                        {
                            // An unmatched page with a low word count that is not a script
                            // "INVOICE" page opens nothing and is dropped from grouping.
                            if (doctypeAnalyzingContainer.HasLowWordCount == false)
                            {
                                addToLastInvoice = true;
                            }
                            else if (doctypeAnalyzingContainer.DoctypeFromPage == "INVOICE")
                            {
                                addToLastInvoice = true;
                            }
                        }
                    }

                    if (addToLastInvoice)
                    {
                        // A new invoice always starts with exactly one container and one page.
                        // Later code relies on this when it calls LastOrDefault() and Max()
                        // without checking for an empty list.
                        lastInvoice = new Invoice();
                        lastInvoice.InvoiceAnalyzingContainers.Add(doctypeAnalyzingContainer);
                        lastInvoice.Pages.Add(doctypeAnalyzingContainer.Page);
                        classifiedInvoices.Add(lastInvoice);
                    }

                    if (addToOtherInvoice && corrInvoice != null)
                    {
                        corrInvoice.Pages.Add(doctypeAnalyzingContainer.Page);
                        corrInvoice.InvoiceAnalyzingContainers.Add(doctypeAnalyzingContainer);
                    }

                    // Runs after every handled page. Once the printed page total is reached,
                    // IsComplete makes GetCorrespondingInvoice return null, so the next invoice
                    // page opens a new invoice.
                    CheckInvoiceComplete(lastInvoice);                
                }
                finally
                {
                }
            }

            // The same list instance is stored in the variable. Typing and page filling done
            // afterwards are therefore visible to anyone who reads "ClassifiedInvoices".
            if (resultSet.Variables == null) resultSet.Variables = new Dictionary<string, object>();

            if (resultSet.Variables.ContainsKey("ClassifiedInvoices") == false)
            {
                resultSet.Variables.Add("ClassifiedInvoices", classifiedInvoices);
            }
            else
            {
                resultSet.Variables["ClassifiedInvoices"] = classifiedInvoices;
            }

            // The order matters: types are computed first, then missing first pages are attached,
            // then classifier replacements run. Invoice types are written last, so they are
            // inserted after any replacement on the same page.
            ClassifyInvoiceTypes(classifiedInvoices);
            TryFillMissingPages(classifiedInvoices, analyzingContainer);
            RunReplacements(resultSet, classificationResult, checkRepalcementDoctypes);
            foreach (var ci in classifiedInvoices)
            {
                foreach (var d in ci.Pages)
                {
                    // Invoices whose Type is null or empty, such as those the Gutachter rule
                    // clears to "", leave their pages' doctypes unchanged.
                    if (string.IsNullOrEmpty(ci.Type) == false)
                    {
                        SetDoctypeToPage(d, ci.Type, resultSet, classificationResult);
                    }
                }
            }
        }

        /// <summary>
        /// Returns the open invoice when containerToCheck belongs to it, and null when
        /// containerToCheck should start a new invoice. It returns null at once when there is no
        /// invoice yet or the open one is complete. It compares the invoice numbers and the printed
        /// page numbers (PageFromImage) across all pages of the invoice, then applies the rules
        /// below in order, and the first rule that decides wins.
        /// </summary>
        private static Invoice GetCorrespondingInvoice(List<Invoice> classifiedInvoices, Invoice lastInvoice, List<DoctypeAnalyzingContainer> analyzingContainer, DoctypeAnalyzingContainer containerToCheck)
        {
            if (lastInvoice == null) lastInvoice = classifiedInvoices.FirstOrDefault();
            if (lastInvoice == null) return null; //no invoice yet
            if (lastInvoice.IsComplete) return null;

            if (containerToCheck != null)
            {
                bool sameInvoiceNumber = false;
                bool isPossibleOtherInvoice = true;
                bool numberSimilar = false;

                List<int> imagePosis = new List<int>();

                foreach (var doctypeAnalyzingContainer in lastInvoice.InvoiceAnalyzingContainers)
                {
                    imagePosis.Add(doctypeAnalyzingContainer.PageFromImage);
                    // Suffix match in either direction: "RE-4711" and "4711" count as the same
                    // number.
                    if (string.IsNullOrEmpty(containerToCheck.InvoiceNumber) == false && string.IsNullOrEmpty(doctypeAnalyzingContainer.InvoiceNumber) == false && (containerToCheck.InvoiceNumber.EndsWith(doctypeAnalyzingContainer.InvoiceNumber) 
                        || doctypeAnalyzingContainer.InvoiceNumber.EndsWith(containerToCheck.InvoiceNumber)))
                    {
                        sameInvoiceNumber = true;
                    }

                    if (string.IsNullOrEmpty(containerToCheck.EndOfInvoiceNumber) == false && string.IsNullOrEmpty(doctypeAnalyzingContainer.EndOfInvoiceNumber) == false && 
                        containerToCheck.EndOfInvoiceNumber == doctypeAnalyzingContainer.EndOfInvoiceNumber)
                    {
                        sameInvoiceNumber = true;
                    }

                    // A VectorLevenshtein result of 1 counts as the same number only when the
                    // final characters agree.
                    if (string.IsNullOrEmpty(containerToCheck.InvoiceNumber) == false && string.IsNullOrEmpty(doctypeAnalyzingContainer.InvoiceNumber) == false && 
                        containerToCheck.InvoiceNumber.VectorLevenshtein(doctypeAnalyzingContainer.InvoiceNumber) == 1)
                    {
                        var last0 = containerToCheck.InvoiceNumber.Substring(containerToCheck.InvoiceNumber.Length - 1);
                        var last1 = doctypeAnalyzingContainer.InvoiceNumber.Substring(doctypeAnalyzingContainer.InvoiceNumber.Length - 1);
                        if (last0 == last1)
                        {
                            sameInvoiceNumber = true;
                        }                      
                    }

                    // A prefix match in either direction does not count as the same number. It
                    // only sets numberSimilar, which is used by the page-proximity rule further
                    // down.
                    if (string.IsNullOrEmpty(containerToCheck.InvoiceNumber) == false && string.IsNullOrEmpty(doctypeAnalyzingContainer.InvoiceNumber) == false && 
                        (containerToCheck.InvoiceNumber.StartsWith(doctypeAnalyzingContainer.InvoiceNumber) || doctypeAnalyzingContainer.InvoiceNumber.StartsWith(containerToCheck.InvoiceNumber)))
                    {
                        numberSimilar = true;
                    }

                    //there is an invoice number recognized on the new page, so add this to the pages
                    if (string.IsNullOrEmpty(containerToCheck.InvoiceNumber) == false && string.IsNullOrEmpty(doctypeAnalyzingContainer.InvoiceNumber) == false)
                    {
                        isPossibleOtherInvoice = false;
                    }
                }

                var hasSimilarWithNextPage = false;
                var hasEqualWithNextPage = false;
                var hasNoPage = false;

                // Compares against the printed page number of the invoice's most recently added
                // page. An invoice always holds at least one container, so LastOrDefault() is not
                // null here.
                var last = lastInvoice.InvoiceAnalyzingContainers.LastOrDefault().PageFromImage;
                if (last > 0 && containerToCheck.PageFromImage > 0)
                {
                    // A neighbouring printed page number (similar within tolerance 1 per
                    // IsSimilar, but not equal) counts only if the invoice has not already used
                    // it. A printed number equal to the last one sets hasEqualWithNextPage
                    // instead.
                    if (last.IsSimilar(containerToCheck.PageFromImage, 1) && last != containerToCheck.PageFromImage)
                    {
                        if (lastInvoice.UsedPages.Contains(containerToCheck.PageFromImage) == false)
                        {
                            hasSimilarWithNextPage = true;
                        }
                        
                    }
                    else if (last == containerToCheck.PageFromImage)
                    {
                        hasEqualWithNextPage = true;
                    }
                }
                else
                {
                    // Set when either page lacks a positive printed number, meaning -1 from
                    // GetPageFromImage or zero.
                    hasNoPage = true;
                }

                // An expert (Gutachter) invoice is not extended by a page of another class unless
                // the numbers match or the printed page follows on.
                if (sameInvoiceNumber == false && lastInvoice.InvoiceAnalyzingContainers.LastOrDefault().DoctypeFromClassification == "Rechnung_Gutachter" &&
                    containerToCheck.DoctypeFromClassification != "Rechnung_Gutachter" && hasSimilarWithNextPage == false)
                {
                    return null;
                }

                // Same number on a page with the same printed page number and the same non-zero
                // gross starts a new invoice, even though the numbers match.
                if (sameInvoiceNumber && hasEqualWithNextPage)
                {
                    if (lastInvoice.GrossAmount != 0 && lastInvoice.GrossAmount == containerToCheck.GrossAmount)
                    {
                        return null;
                    }
                    
                }

                if (sameInvoiceNumber && hasSimilarWithNextPage)
                {
                    return lastInvoice;
                }

                // Without printed page numbers, the same number together with the same positive
                // gross also starts a new invoice.
                if (sameInvoiceNumber && lastInvoice.GrossAmount > 0 && lastInvoice.GrossAmount == containerToCheck.GrossAmount && hasNoPage)
                {
                    return null;
                }

                if (sameInvoiceNumber && hasNoPage)
                {
                    // Without printed page numbers, the same number joins only when both pages
                    // agree on the duplicate flag and the gross is unknown or differs.
                    if(lastInvoice.PossibleDuplicate == containerToCheck.IsPossibleDuplicate)
                        if (lastInvoice.GrossAmount == 0 || lastInvoice.GrossAmount != containerToCheck.GrossAmount)
                        {
                            return lastInvoice;
                        }
                }

                if (hasSimilarWithNextPage)
                {
                    return lastInvoice;
                }

                // Without printed page numbers and without a number pair, the page joins when it
                // directly follows the invoice's last page, when the amounts are unknown or equal,
                // and when this would not attach a Gutachter page to a non-Gutachter invoice.
                // Example: last page 5 joins new page 6, because 6 >= 6.
                if (hasNoPage && isPossibleOtherInvoice && ((lastInvoice.Pages.LastOrDefault() + 1) >= containerToCheck.Page))
                {
                    if ((lastInvoice.GrossAmount == 0 || containerToCheck.GrossAmount == 0) || (lastInvoice.GrossAmount == containerToCheck.GrossAmount))
                    {
                        if ((containerToCheck.DoctypeFromClassification != "Rechnung_Gutachter" || lastInvoice.InvoiceAnalyzingContainers.LastOrDefault().DoctypeFromClassification == "Rechnung_Gutachter"))
                            return lastInvoice;
                    }
                }

                // hasNoPage with a printed number above 1 means the open invoice lacks printed
                // numbers. The page joins when its printed number equals page count plus one; for
                // example, a "Seite 3" page joins a two-page invoice.
                if (hasNoPage && containerToCheck.PageFromImage > 1 && lastInvoice.Pages.Count == containerToCheck.PageFromImage - 1)
                {
                    return lastInvoice;
                }

                // A prefix-similar number joins only the directly following scan page: last page 5
                // accepts page 6 (7>6) but not page 7.
                if (hasNoPage && numberSimilar && (lastInvoice.Pages.LastOrDefault() + 2 > containerToCheck.Page))
                {
                    return lastInvoice;
                }

                if (sameInvoiceNumber && containerToCheck.PageFromImage == lastInvoice.Pages.Count + 1)
                {
                    return lastInvoice;
                }

                // Special case: printed page 6 joins a same-numbered invoice that currently has 7
                // pages.
                if (sameInvoiceNumber && containerToCheck.PageFromImage == 6 && lastInvoice.Pages.Count + 1 == 8)
                {
                    return lastInvoice;
                }

                // Last rule: same number and a printed page number that no page of the invoice has
                // used yet.
                if (sameInvoiceNumber && containerToCheck.PageFromImage > 0 && imagePosis.Any() && imagePosis.Contains(containerToCheck.PageFromImage) == false)
                    return lastInvoice;
            }


            return null;
        }

        /// <summary>
        /// Returns the gross only when the Gross and NetCash fields both parse under culture 1031
        /// (German). The gross must also match net.CalcGrossFromNet(19) within 0.02 per IsSimilar.
        /// Any missing, unparseable or inconsistent value gives 0, and the grouping and typing
        /// rules treat 0 as an unknown amount.
        /// </summary>
        private static decimal GetGrossAmount(SinglePageResultReader reader, RecognitionResultSet resultSet)
        {
            if (resultSet.PageResults.ContainsKey(reader.Page))
            {
                if (resultSet.PageResults[reader.Page].ContainsKey("Gross") && resultSet.PageResults[reader.Page].ContainsKey("NetCash"))
                {
                    var gross = resultSet.PageResults[reader.Page]["Gross"].Text;
                    var net = resultSet.PageResults[reader.Page]["NetCash"].Text;
                    if (string.IsNullOrEmpty(gross) == false && string.IsNullOrEmpty(net) == false)
                    {
                        var grossAmount = MathExtensions.ConvertAmount(gross, new System.Globalization.CultureInfo(1031));
                        var netAmount = MathExtensions.ConvertAmount(net, new System.Globalization.CultureInfo(1031));
                        if (netAmount != null && grossAmount != null)
                        {
                            var calcGross = netAmount.CalcGrossFromNet(19);
                            if (calcGross.IsSimilar(grossAmount, 0.02M))
                            {
                                return grossAmount.Value;
                            }
                        }
                    }
                }
            }

            return 0;
        }

        /// <summary>
        /// Returns the script's DocType field text, or an empty string when the page has no result
        /// or no such field.
        /// </summary>
        private static string GetDocTypeFromPage(SinglePageResultReader reader, RecognitionResultSet resultSet)
        {
            if (resultSet.PageResults.ContainsKey(reader.Page))
            {
                if (resultSet.PageResults[reader.Page].ContainsKey("DocType"))
                    return resultSet.PageResults[reader.Page]["DocType"].Text;
            }
            return string.Empty;
        }

        /// <summary>
        /// Uses the first classification page result with a matching page number; it returns an
        /// empty string when there is none.
        /// </summary>
        private static string GetDocTypeFromClassification(SinglePageResultReader singlePageResultReader, RecognitionResultSet resultSet, IClassificationResult classi)
        {
            foreach (var cresult in classi.PageResults)
            {
                if (cresult.Page == singlePageResultReader.Page)
                {
                    return cresult.DocType.DocType;
                }
            }

            return string.Empty;
        }

        /// <summary>
        /// Unlike the other keyword checks, this one searches raw OCR line text restricted to lines
        /// intersecting a horizontal band, so terms containing spaces can match. Matching is
        /// case-insensitive. A single hit from any term, or from the "Werkstattersatz...zeug"
        /// pattern, is enough.
        /// </summary>
        private static bool IsRentalCar(SinglePageResultReader reader, RecognitionResultSet results, string normalizedFullText)
        {
            var searchRegion = HorizontalLayer.CreateRegion(20, 70, reader);

            var searches = new[]
            {
                "mietwagen",
                "ersatzwagen",
                "Mietvertrag",
                "Werkstattersatzfahrzeug",
                "Vermietung Euromobil",
                "LEIHFAHRZEUG",
                "MIETFAHRZEUG",
                "Fahrzeugvermietung",
                "Leihwagen",
                "euromobil ink",
                "ersatzfahrzeug"
            };
            var found = 0;
            foreach (var singleSearch in searches)
            {
                foreach (var ocrLine in reader.OcrLines)
                {
                    if (ocrLine.Region.IntersectsWith(searchRegion))
                    {
                        if (ocrLine.Text.ToLower().Contains(singleSearch.ToLower()))
                        {
                            found++;
                        }
                        else if (Regex.IsMatch(ocrLine.Text, "Werkstattersatz.?.?.?.?zeug", RegexOptions.IgnoreCase))
                        {
                            found++;
                        }
                    }
                }
            }

            if (found < 1) return false;

            return true;
        }

        /// <summary>
        /// A single substring hit in the normalized page text is enough.
        /// </summary>
        public static bool IsPossibleKostenvoranschlag(SinglePageResultReader reader, RecognitionResultSet resultSet, string normalizedFullText)
        {
            var found = 0;
            var searches = new[]
           {
                "kostenvoranschlag"
            };
            foreach (var singleSearch in searches)
            {
                if (normalizedFullText.Contains(singleSearch.ToLower()))
                {
                    found++;
                }
            }

            if (found < 1) return false;

            return true;
        }

        /// <summary>
        /// True only when the page has recognition fields and a classification entry, and the top
        /// classifier result contains "rechnung" or "gutschrift" in any case.
        /// </summary>
        public static bool CheckIfIsInvoiceType(SinglePageResultReader reader, RecognitionResultSet resultSet,
            string normalizedFullText, IClassificationResult classification)
        {
            if (resultSet.PageResults.ContainsKey(reader.Page) && classification.PageResults.Any(c => c.Page == reader.Page))
            {
                var page = classification.PageResults.FirstOrDefault(c => c.Page == reader.Page);
                if (
                    page != null && 
                    page.ClassifierResults != null && 
                    page.ClassifierResults.Any() && 
                    (page.ClassifierResults.First().ToLower().Contains("rechnung") || 
                    page.ClassifierResults.First().ToLower().Contains("gutschrift")))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Returns the raw InvoiceNo field text. An empty string means no number, and
        /// GetCorrespondingInvoice skips all number comparisons for such pages.
        /// </summary>
        public static string GetInvoiceNumberFromPage(SinglePageResultReader reader, RecognitionResultSet resultSet, string normalizedFullText)
        {
            if (resultSet.PageResults.ContainsKey(reader.Page))
            {
                if (resultSet.PageResults[reader.Page].ContainsKey("InvoiceNo"))
                    return resultSet.PageResults[reader.Page]["InvoiceNo"].Text;
            }

            return string.Empty;
        }

        /// <summary>
        /// Reads the printed page total. A SeiteVon field is used when present, and if it does not
        /// parse the result is -1 without falling back to Seite. Otherwise a Seite value such as
        /// "2/3" yields 3, while "2/" or any non-numeric part yields -1.
        /// </summary>
        public static int GetPageToFromImage(SinglePageResultReader reader, string normalizedFullText, RecognitionResultSet resultSet)
        {
            if (resultSet.PageResults.ContainsKey(reader.Page))
            {
                if (resultSet.PageResults[reader.Page].ContainsKey("SeiteVon"))
                {
                    int pageTo;
                    return int.TryParse(resultSet.PageResults[reader.Page]["SeiteVon"].Text, out pageTo) ? pageTo : -1;
                }
                else if (resultSet.PageResults[reader.Page].ContainsKey("Seite")
                    && resultSet.PageResults[reader.Page]["Seite"].Text.Contains("/"))
                {
                    var to = resultSet.PageResults[reader.Page]["Seite"].Text;
                    if (to.IndexOf("/") > -1 && to.EndsWith("/") == false)
                    {
                        to = to.Substring(to.IndexOf("/") + 1);
                        int result = -1;
                        if (int.TryParse(to, out result))
                        {
                            return result;
                        }
                    }
                }
            }

            return -1;
        }

        /// <summary>
        /// Reads the printed page number. A numeric Seite field is used as is, and "2/3" yields 2.
        /// If the field is missing or unparseable, each OCR line is tried against three
        /// case-sensitive patterns, for example "Seite 2 von 4", "Seite: 3" or "BLATT 1". The first
        /// match on a line without "bertrag" (any case) wins; the result is -1 when nothing
        /// matches.
        /// </summary>
        public static int GetPageFromImage(SinglePageResultReader reader, string normalizedFullText, RecognitionResultSet resultSet)
        {
            if (resultSet.PageResults.ContainsKey(reader.Page))
            {
                if (resultSet.PageResults[reader.Page].ContainsKey("Seite"))
                {
                    var page = resultSet.PageResults[reader.Page]["Seite"].Text;
                    int result = -1;
                    if (int.TryParse(page, out result))
                    {
                        return result;
                    }
                    else if (page.IndexOf("/") > -1)
                    {
                        page = page.Substring(0, page.IndexOf("/"));
                        if (int.TryParse(page, out result))
                        {
                            return result;
                        }
                    }

                }
            }

            foreach (var ocrLine in reader.OcrLines)
            {
                var match = Regex.Match(ocrLine.Text, "Seite (?<g1>\\d{1,2})( von (?<g2>\\d{1,2}))?");
                if (match.Success)
                {
                    // A matching line that also contains "bertrag" is passed over, and the search
                    // moves on to the next pattern and the following lines.
                    if(Regex.IsMatch(ocrLine.Text, "bertrag", RegexOptions.IgnoreCase) == false)
                        return int.Parse(match.Groups["g1"].Value);
                }

                match = Regex.Match(ocrLine.Text, "Seite\\: ?(?<g1>\\d{1,2})( von (?<g2>\\d{1,2}))?");
                if (match.Success)
                {
                    if (Regex.IsMatch(ocrLine.Text, "bertrag", RegexOptions.IgnoreCase) == false)
                        return int.Parse(match.Groups["g1"].Value);
                }

                match = Regex.Match(ocrLine.Text, "BLATT\\:? ?(?<g1>\\d{1,2})( von (?<g2>\\d{1,2}))?");
                if (match.Success)
                {
                    if (Regex.IsMatch(ocrLine.Text, "bertrag", RegexOptions.IgnoreCase) == false)
                        return int.Parse(match.Groups["g1"].Value);
                }
            }

            return -1;
        }

        /// <summary>
        /// The checks run in a fixed order, and the first one that is true decides the result. A
        /// non-empty result takes the page out of invoice grouping in ProcessAnalyzingContainer.
        /// </summary>
        public static string GetHardCodedDoctypeFromPage(SinglePageResultReader reader, RecognitionResultSet resultSet, string normalizedFullText)
        {
            if (SimpleDmsChecker.IsDekraRechnung(reader))
            {
                return "Rechnung_Gutachter";
            }
            else if (SimpleDmsChecker.IsAuftragsdaten(reader))
            {
                return "Auftragsdaten";
            }
            else if (SimpleDmsChecker.IsEmail(reader))
            {
                return "Email";
            }
            else if (SimpleDmsChecker.IsAuftragAlteLeipziger(reader))
            {
                return "Anhang";
            }
            else if (SimpleDmsChecker.IsAudatexAusstattung(reader))
            {
                return "Anhang";
            }
            else if (SimpleDmsChecker.IsPrüfbericht(reader))
            {
                return "Anhang";
            }
            else if (SimpleDmsChecker.IsAllianzMeinFahrzeug(reader))
            {
                return "Anhang";
            }
            else if (SimpleDmsChecker.IsLvmVorblatt(reader))
            {
                return "Anschreiben";
            }
            else if (SimpleDmsChecker.IsGdvDocument(reader))
            {
                return "GDV";
            }
            else if (SimpleDmsChecker.IsAnhang(reader))
            {
                return "Anhang";
            }
            else if (SimpleDmsChecker.IsAtuAuftrag(reader))
            {
                return "ATU Auftragsbestätigung";
            }
            return string.Empty;
        }

        /// <summary>
        /// "kopie" alone already matches any text that contains "rechnungskopie" or any other word
        /// ending in it.
        /// </summary>
        public static bool CheckIfIsPossibleDuplicate(SinglePageResultReader reader, RecognitionResultSet results, string normalizedFullText)
        {
            var found = 0;
            var searches = new[]
           {
                "rechnungskopie",
                "duplikat",
                "kopie"
            };
            foreach (var singleSearch in searches)
            {
                if (normalizedFullText.Contains(singleSearch.ToLower()))
                {
                    found++;
                }
            }

            if (found < 1) return false;

            return true;
        }

        /// <summary>
        /// The mixed-case terms are lowercased before the search, so they compare correctly against
        /// the lowercased normalized text.
        /// </summary>
        public static bool CheckIfIsPossibleGaRechnung(SinglePageResultReader reader, RecognitionResultSet results, string normalizedFullText)
        {
            var found = 0;
            var searches = new[]
           {
                "Honorar",
                "Gutachtenerstellung",
                "SCHREIBKOSTEN",
                "FOTOSATZ"
            };
            foreach (var singleSearch in searches)
            {
                if (normalizedFullText.Contains(singleSearch.ToLower()))
                {
                    found++;
                }
            }

            if (found < 1) return false;

            return true;
        }

        /// <summary>
        /// "rechtsanwalt" is a prefix of "rechtsanwälte", so any text containing the longer term
        /// also matches the shorter one.
        /// </summary>
        public static bool CheckIsFromLawyer(SinglePageResultReader reader, RecognitionResultSet resultSet, string normalizedFullText)
        {
            var found = 0;
            var searches = new[]
           {
                "rechtsanwälte",
                "rechtsanwalt"
            };
            foreach (var singleSearch in searches)
            {
                if (normalizedFullText.Contains(singleSearch.ToLower()))
                {
                    found++;
                }
            }

            if (found < 1) return false;

            return true;
        }

        /// <summary>
        /// For an invoice that has a printed page 2 but no printed page 1, it attaches at most one
        /// ungrouped page printed as 1. That page must lie before the page-2 scan page and within 2
        /// per IsSimilar, for example scan page 3 or 4 when page 2 is at scan page 5. After adding
        /// it, Pages and the containers are re-sorted by scan page.
        /// </summary>
        private static void TryFillMissingPages(List<Invoice> classifiedInvoices, List<DoctypeAnalyzingContainer> analyzingContainer)
        {
            foreach (var invoice in classifiedInvoices)
            {
                if(invoice.InvoiceAnalyzingContainers.Any(c => c.PageFromImage == 2)
                    &&
                    invoice.InvoiceAnalyzingContainers.All(c => c.PageFromImage != 1))
                {
                    var cont = invoice.InvoiceAnalyzingContainers.FirstOrDefault(c => c.PageFromImage == 2);
                    if (cont != null)
                    {
                        var results = analyzingContainer.Where(c => c.PageFromImage == 1 && c.Page < cont.Page && c.Page.IsSimilar(cont.Page, 2));
                        if (results.Any())
                        {
                            foreach (var doctypeAnalyzingContainer in results)
                            {
                                // A page already owned by any invoice is never moved, which keeps
                                // each container in at most one invoice.
                                if (classifiedInvoices.Any(c => c.InvoiceAnalyzingContainers.Contains(doctypeAnalyzingContainer)) == false)
                                {
                                    invoice.Pages.Add(doctypeAnalyzingContainer.Page);
                                    invoice.InvoiceAnalyzingContainers.Add(doctypeAnalyzingContainer);
                                    invoice.Pages = invoice.Pages.OrderBy(c => c).ToList();
                                    invoice.InvoiceAnalyzingContainers = invoice.InvoiceAnalyzingContainers
                                        .OrderBy(c => c.Page).ToList();
                                    break;
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Lets a page that was not classified as an invoice continue an Audatex invoice. Both the
        /// printed and the scan page numbers must follow the invoice's last page by exactly one;
        /// for example, last page printed 2 at scan page 7, new page printed 3 at scan page 8. A
        /// negative printed number on either side rejects the page, but 0 passes.
        /// </summary>
        private static bool IsAudatexAndNextPage(DoctypeAnalyzingContainer container, Invoice lastInvoice)
        {
            if (container == null) return false;
            if (lastInvoice == null) return false;
            if (container.PageFromImage < 0) return false;
            if (lastInvoice.InvoiceAnalyzingContainers.LastOrDefault().DoctypeFromClassification.ToLower().Contains("audatex") == false)
            {
                return false;
            }

            if (lastInvoice.InvoiceAnalyzingContainers.LastOrDefault().PageFromImage < 0) return false;

            if (lastInvoice.InvoiceAnalyzingContainers.LastOrDefault().PageFromImage == (container.PageFromImage - 1)
                && lastInvoice.InvoiceAnalyzingContainers.LastOrDefault().Page == (container.Page - 1))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Assigns each invoice a type in list order. Rules that look at other invoices' Type see
        /// only the types already assigned earlier in this loop, so reordering the invoices can
        /// change the results. Post-passes then adjust rental, calculation and order invoices, mark
        /// repeated workshop invoices as copies, and rename copies of non-workshop originals.
        /// </summary>
        private static void ClassifyInvoiceTypes(List<Invoice> classifiedInvoices)
        {
            foreach (var invoice in classifiedInvoices)
            {
                // The lawyer, rental and cost-estimate branches require one of the invoice's own
                // pages to carry a number and another invoice to carry a different number, so a
                // document with a single invoice never reaches these branches.
                if (invoice.InvoiceAnalyzingContainers.Any(c => c.IsFromLawyer) &&
                       invoice.InvoiceAnalyzingContainers.Any(c => string.IsNullOrEmpty(c.InvoiceNumber) == false) &&
                       classifiedInvoices.Any(c => c != invoice && c.InvoiceNumber != invoice.InvoiceNumber))
                {
                    invoice.Type = "Anwalts-Rechnung";
                }
                else if (invoice.InvoiceAnalyzingContainers.Any(c => c.IsPossibleRentalCar) &&
                    invoice.InvoiceAnalyzingContainers.Any(c => string.IsNullOrEmpty(c.InvoiceNumber) == false) &&
                    classifiedInvoices.Any(c => c.InvoiceNumber != invoice.InvoiceNumber))
                {
                    invoice.Type = "Mietwagen-Rechnung";
                }
                else if (invoice.InvoiceAnalyzingContainers.Any(c => c.IsPossibleKostenvoranschlag) &&
                    invoice.InvoiceAnalyzingContainers.Any(c => string.IsNullOrEmpty(c.InvoiceNumber) == false) &&
                    classifiedInvoices.Any(c => c != invoice && c.InvoiceNumber != invoice.InvoiceNumber))
                {
                    invoice.Type = "Kostenvoranschlag";
                }
                else
                {
                    if (invoice.InvoiceAnalyzingContainers.Any(c => c.IsPossibleDuplicate))
                    {
                        // An invoice with a possible-duplicate page becomes a copy of the first
                        // other non-copy invoice with the same page count and the same non-empty
                        // number. Both invoices are linked through Original and Duplicate.
                        var original = classifiedInvoices.FirstOrDefault(c => c.Pages.Count == invoice.Pages.Count && c.Type != "Rechnungskopie" && c != invoice
                        && string.IsNullOrEmpty(c.InvoiceNumber) == false && c.InvoiceNumber == invoice.InvoiceNumber);

                        if (original != null)
                        {
                            original.Duplicate = invoice;
                            invoice.Type = "Rechnungskopie";
                            invoice.Original = original;
                            continue;
                        }
                    }

                    if (invoice.GrossAmount > 0)
                    {
                        // Without a copy marker, matching page count, number and positive gross
                        // are enough to mark the invoice as a copy.
                        var original = classifiedInvoices.FirstOrDefault(c => c.Pages.Count == invoice.Pages.Count && c.Type != "Rechnungskopie" && c != invoice
                        && string.IsNullOrEmpty(c.InvoiceNumber) == false && c.InvoiceNumber == invoice.InvoiceNumber && c.GrossAmount == invoice.GrossAmount);

                        if (original != null)
                        {
                            original.Duplicate = invoice;
                            invoice.Type = "Rechnungskopie";
                            invoice.Original = original;
                            continue;
                        }
                    }

                    if (invoice.InvoiceAnalyzingContainers.Any(c => c.DoctypeFromClassification == "Rechnung_Gutachter") &&
                        invoice.InvoiceAnalyzingContainers.Any(c => string.IsNullOrEmpty(c.InvoiceNumber) == false) &&
                        classifiedInvoices.Any(c => (c != invoice) && c.InvoiceNumber != invoice.InvoiceNumber))
                    {
                        invoice.Type = "Rechnung_Gutachter";
                    }
                    else if (invoice.InvoiceAnalyzingContainers.Any(c => c.DoctypeFromClassification == "Rechnung_Gutachter") &&
                        classifiedInvoices.Any(c => c.Type == "Werkstattrechnung"))
                    {
                        invoice.Type = "Rechnung_Gutachter";
                    }
                    else if (invoice.InvoiceAnalyzingContainers.Any(c => c.IsPossibleGaInvoice) && invoice.Pages.Count <= 2 &&
                       classifiedInvoices.Any(c => c.Type == "Werkstattrechnung") && classifiedInvoices.Any(c => c.Type == "Rechnung_Gutachter") == false)
                    {
                        invoice.Type = "Rechnung_Gutachter";
                    }
                    else if (invoice.InvoiceAnalyzingContainers.Any(c => c.IsPossibleGaInvoice) && invoice.Pages.Count <= 2
                        && invoice.InvoiceAnalyzingContainers.Any(c => c.DoctypeFromClassification == "Rechnung_Gutachter"))
                    {
                        invoice.Type = "Rechnung_Gutachter";
                    }
                    else if (invoice.Pages.Count <= 2 && invoice.InvoiceAnalyzingContainers.All(c => c.DoctypeFromClassification == "Rechnung_Gutachter") &&
                            classifiedInvoices.Any(c => c.Type == "Rechnung_Gutachter") && invoice.InvoiceAnalyzingContainers.All(x => x.DoctypeFromClassification != "INVOICE"))
                    {
                        // An empty type means ProcessAnalyzingContainer writes nothing for these
                        // pages, so their existing doctypes stay as they were.
                        invoice.Type = "";
                    }
                    else
                    {
                        invoice.Type = "Werkstattrechnung";
                    }
                }
            }

            // When no workshop invoice exists, rental-car invoices are promoted to workshop
            // invoices.
            if (classifiedInvoices.All(c => c.Type != "Werkstattrechnung"))
            {
                foreach (var invoice in classifiedInvoices)
                {
                    if (invoice.Type == "Mietwagen-Rechnung")
                    {
                        invoice.Type = "Werkstattrechnung";
                    }
                }
            }

            if(classifiedInvoices.Count>1)
            {
                // These post-passes run only with more than one invoice. They compare
                // DoctypeFromScript on the Invoice object.
                IEnumerable<Invoice> orderInvoices = classifiedInvoices.Where(c => c.Type == "Werkstattrechnung" && c.DoctypeFromScript == "INVOICE");
                //dann bestell und angeboten zurück
                if (orderInvoices.Any())
                {
                    IEnumerable<Invoice> calculateInvoices = classifiedInvoices.Where(c => c.Type == "Werkstattrechnung" && c.DoctypeFromScript == "CALCULATION");
                    foreach (var anbieten in calculateInvoices)
                    {
                        anbieten.Type = "Kostenvoranschlag";
                    }

                    IEnumerable<Invoice> bestellungInvoices = classifiedInvoices.Where(c => c.Type == "Werkstattrechnung" && c.DoctypeFromScript == "ORDER");
                    foreach(var bestel in bestellungInvoices)
                    {
                        bestel.Type = "Bestellung";
                    }

                }
            }



            // Among workshop invoices, any later one with the same non-empty number and the same
            // positive gross as an earlier one becomes its copy. Each invoice, including copies,
            // is added to rechnungenTemp, and FirstOrDefault links a third occurrence to the first
            // one.
            var rechnungen = classifiedInvoices.Where(c => c.Type == "Werkstattrechnung");

            if (rechnungen.Count() > 1)
            {
                List<Invoice> rechnungenTemp = new List<Invoice>();

                foreach (var wsInvoice in rechnungen)
                {
                    Invoice original = rechnungenTemp.FirstOrDefault(c =>
                        string.IsNullOrEmpty(c.InvoiceNumber) == false &&
                        c.GrossAmount > 0 &&
                        c.InvoiceNumber == wsInvoice.InvoiceNumber &&
                        c.GrossAmount == wsInvoice.GrossAmount);

                    if (original != null)
                    {
                        original.Duplicate = wsInvoice;
                        wsInvoice.Type = "Rechnungskopie";
                        wsInvoice.Original = original;
                    }

                    rechnungenTemp.Add(wsInvoice);
                }
            }

            //copies of other invoices will not be handdled correctly, so we generic convert rechnungskopie
            var copiedRechnungen = classifiedInvoices.Where(c => c.Type == "Rechnungskopie");
            foreach (var wsInvoice in copiedRechnungen)
            {
                // Copies of a non-workshop original get a prefixed type, for example "Kopie
                // Rechnung_Gutachter". Copies of workshop invoices keep "Rechnungskopie".
                if (wsInvoice.Original != null && wsInvoice.Original.Type != "Werkstattrechnung")
                {
                    wsInvoice.Type = "Kopie " + wsInvoice.Original.Type;
                }
            }
        }

        /// <summary>
        /// An invoice is complete when its page count equals the highest printed page total among
        /// its pages. For example, a "1/3" first page gives a total of 3, so the invoice completes
        /// when its third page joins. If no page shows a total (all -1), the invoice never
        /// completes. Max() is safe because an invoice always holds at least one container.
        /// </summary>
        private static void CheckInvoiceComplete(Invoice lastInvoice)
        {
            if (lastInvoice != null)
            {
                // is there are pages marked having, than the invoice is complete
                var max = lastInvoice.InvoiceAnalyzingContainers.Select(c => c.PageToFromImage).Distinct().Max();
                if (max > 0)
                {
                    if (lastInvoice.Pages.Count == max)
                    {
                        lastInvoice.IsComplete = true;
                    }
                }
            }
        }

        /// <summary>
        /// Shared static map from a top classifier result name to the doctype that replaces it.
        /// </summary>
        private static Dictionary<string, string> _replacementDoctypes = new Dictionary<string, string>()
        {
            { "Vorblatt_GVV", "Anschreiben" },
            { "Fahrzeugdaten_TUEV", "Anhang" }
        };

        /// <summary>
        /// Does nothing when the flag is false. Otherwise, each page whose top classifier result
        /// exactly equals a key in _replacementDoctypes gets the mapped doctype; pages with null
        /// results are skipped.
        /// </summary>
        public static void RunReplacements(RecognitionResultSet resultSet, IClassificationResult classificationResult, bool checkRepalcementDoctypes)
        {
            if (checkRepalcementDoctypes)
            {
                foreach (var cresult in classificationResult.PageResults)
                {
                    foreach (var rdt in _replacementDoctypes)
                    {
                        if (cresult != null && cresult.ClassifierResults != null)
                        {
                            var classificationResultName = cresult.ClassifierResults.FirstOrDefault();

                            if (classificationResultName == rdt.Key)
                            {
                                SetDoctypeToPage(cresult.Page, rdt.Value, resultSet, classificationResult);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Single-page shortcut for SetDoctypeToPages.
        /// </summary>
        public static void SetDoctypeToPage(int page, string dt, RecognitionResultSet container, IClassificationResult classi)
        {
            SetDoctypeToPages(new List<int> { page }, dt, container, classi);
        }

        /// <summary>
        /// Does nothing if any argument is null. Page numbers that have no classification page
        /// result are ignored. PossibleDoctypes is created first, so Insert always finds a list to
        /// work with.
        /// </summary>
        public static void SetDoctypeToPages(List<int> pages, string dt, RecognitionResultSet container, IClassificationResult classi)
        {
            if (container != null && pages != null && classi != null)
            {
                foreach (var page in classi.PageResults)
                {
                    if (pages.Contains(page.Page))
                    {
                        if (page.PossibleDoctypes == null) page.PossibleDoctypes = new List<IClassificationDocType>();
                        page.Insert(dt);
                    }
                }
            }
        }
    }
}

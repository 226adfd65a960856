/*
 * Fills the TaxRate1, TaxRate2 and TaxRate3 fields by locating the configured rate as a word in
 * the OCR text near tax amounts that are already recognized. FindTaxRateValues gets the rate
 * container for the profile and client, then tries each field with its primary rate and then its
 * alternative rate. For each attempt, FindTaxRate collects anchor results from the amount fields
 * and picks the page that holds the most anchors. The second FindTaxRate then takes the best OCR
 * word from FindPossibleTaxRateOcrItems, checks it and stores it as a final result. Both texts are
 * compared in their NormalizeTaxRate form, so separators, trailing zeros and a percent sign do not
 * block a match.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using Ninject;
using valreza.AF.Common.IoC_Kernel;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.Log;
using valreza.Learning.Domain.ValueObjects.Recognition;
using valreza.CaptureThis.Common.Extensions;
using valreza.AF.Common.Logging;
using valreza.Learning.Domain.ValueObjects;
using valreza.AF.Common.PageOcr;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.CaptureThis.Common.Recognition;

namespace valreza.Recognition.LearningSolution
{
    public class TaxRateOcrItemFinder
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(TaxRateOcrItemFinder));

        // Searching TaxRate in OCR-Field, Searches in Free-Mode:
        //  1) TaxRate for whole doc
        //  2) TaxRate for each co-ordinate
        public void FindTaxRateValues(RecognitionDocument currentDocument, valreza.Learning.Domain.Entities.Profiles.Profile currentProfile, bool usePossibleResults = false)
        {
            try
            {
                var sw = new Stopwatch();
                sw.Start();

                var taxRateService = Kernel.Instance.Get<ITaxRateService>();
                var container = taxRateService.GetTaxRateContainer(currentProfile, currentDocument.ClientId);

                // Primary rate first, then the alternative for the same field. The later call
                // returns early if GetFinalResult then reports a non-empty result for the field.
                // TaxRate3 also anchors on NetTotal.
                FindTaxRate(currentDocument, "TaxRate1", container.TaxRate1, usePossibleResults, "Gross", "VAT", "Net", "VatTotal");
                FindTaxRate(currentDocument, "TaxRate1", container.TaxRate1Alternative, usePossibleResults, "Gross", "VAT", "Net", "VatTotal");

                FindTaxRate(currentDocument, "TaxRate2", container.TaxRate2, usePossibleResults, "Gross", "VAT2", "Net2", "VatTotal");
                FindTaxRate(currentDocument, "TaxRate2", container.TaxRate2Alternative, usePossibleResults, "Gross", "VAT2", "Net2", "VatTotal");

                FindTaxRate(currentDocument, "TaxRate3", container.TaxRate3, usePossibleResults, "Gross", "VAT3", "Net3", "VatTotal", "NetTotal");
                FindTaxRate(currentDocument, "TaxRate3", container.TaxRate3Alternative, usePossibleResults, "Gross", "VAT3", "Net3", "VatTotal", "NetTotal");


                sw.Stop();

                var log = Kernel.Instance.Get<ILogService>();
                log.WriteLog(currentDocument, $"Run FindTaxRateValues in {sw.ElapsedMilliseconds}ms");
            }
            catch (Exception ex)
            {
                _log.Error(ex);
            }

        }

        /// <summary>
        /// Returns false without searching when no rate is configured or when the tax rate field
        /// already has a non-empty final result, so an existing value is not replaced.
        /// </summary>
        private bool FindTaxRate(RecognitionDocument currentDocument, string internalNameOfTaxRateField, decimal? taxRate, bool usePossibleResults, params string[] internalNamesForTaxAmountFields)
        {
            if (!taxRate.HasValue) return false;

            var fieldService = Kernel.Instance.Get<IFieldService>();
            var taxRateField = fieldService.GetFieldByInternalName(internalNameOfTaxRateField);

            var resultOfTaxRateField = currentDocument.GetFinalResult(internalNameOfTaxRateField);
            if (resultOfTaxRateField != null && !resultOfTaxRateField.IsEmpty)
            {
                return false;
            }

            // Find anchors...
            var recResults = new List<RecognitionResult>();
            foreach (var internalNameForTaxAmountField in internalNamesForTaxAmountFields)
            {
                var field = fieldService.GetFieldByInternalName(internalNameForTaxAmountField);
                if (field != null)
                {
                    var result = currentDocument.GetFinalResult(field);
                    // An anchor needs both a value and a region. Possible results are used only
                    // when the final result fails this test and usePossibleResults is set, and
                    // then every qualifying possible result is added.
                    if (result != null
                        && !result.IsEmpty
                        && !result.Region.IsEmpty)
                    {
                        recResults.Add(result);
                    }
                    else if (usePossibleResults)
                    {
                        var recResultsPossibles = currentDocument.GetPossibleResults(field);
                        if (recResultsPossibles.Any())
                        {
                            foreach (var rrr in recResultsPossibles)
                            {
                                if (rrr != null
                                    && !rrr.IsEmpty
                                    && !rrr.Region.IsEmpty)
                                {
                                    recResults.Add(rrr);
                                }
                            }
                        }
                    }
                }
            }

            if (!recResults.Any())
            {
                _log.InfoFormat("No Regions to find TaxRate - OCR-Item");
                return false;
            }

            // Takes the page with the largest group of anchors. On a tie, the page whose anchor
            // was collected first wins, because OrderByDescending keeps the original order.
            // Example: anchors on pages 2, 1, 1 give page 1; anchors on pages 2, 1 give page 2.
            var pageWithMostResults = recResults.GroupBy(x => x.Page).OrderByDescending(x => x.Count()).First().Key;
            var ocrPage = currentDocument.OcrResults.OcrPages.FirstOrDefault(x => x.Page == pageWithMostResults);
            if (ocrPage == null) return false;

            var existingRecResults = recResults.Where(x => x.Page == pageWithMostResults).ToList();
            var existingRegions = existingRecResults.Select(x => x.Region).ToList();
            var existingKeywordRegions = existingRecResults.Select(x => x.KeywordRegion).ToList();
            // Both the value regions and the keyword regions of the anchors on that page serve as
            // the reference regions for GetMinVector.
            existingRegions.AddRange(existingKeywordRegions);

            return FindTaxRate(currentDocument, internalNameOfTaxRateField, ocrPage, taxRate.Value, taxRateField, existingRegions);
        }

        /// <summary>
        /// Only the first candidate, which has the smallest GetMinVector value, is checked. If it
        /// fails any test, the method returns false without trying the next one.
        /// </summary>
        private bool FindTaxRate(RecognitionDocument currentDocument, string internalNameOfField, SinglePageResultReader ocrPage, decimal taxRate, Field field, List<Rectangle> existingRegions)
        {
            var possibleItems = FindPossibleTaxRateOcrItems(ocrPage, taxRate, existingRegions);
            var firstLine = possibleItems.FirstOrDefault();
            if (firstLine != null)
            {
                var nearestCoordinates = firstLine.Region.GetMinVector(existingRegions);
                // Rejects the best candidate when its GetMinVector value against the reference
                // regions is above 5500.
                if (nearestCoordinates > 5500)
                {
                    return false;
                }

                if (firstLine.Text == "%" || firstLine.Text == "0000" || firstLine.Text == "000" || firstLine.Text == "00")
                {
                    // Like WFTemp.000129259965
                    return false;
                }

                // The text without percent signs must parse as a decimal equal to the configured
                // rate. decimal.TryParse uses the current culture, so the accepted separator
                // depends on that culture.
                if (decimal.TryParse(firstLine.Text.Replace("%", ""), out var actual))
                {
                    if (actual != taxRate) return false;
                }
                else
                {
                    // Not a value like 19,9%
                    return false;
                }


                // The stored value is the configured rate, not the OCR text. Field metadata comes
                // from the field service when the field exists; otherwise the internal name also
                // serves as the field name.
                var recResult = firstLine.ToRecognitionResult(internalNameOfField, RecognitionType.TaxRate, ValidityContainer.Default);
                recResult.RecognitionSource = RecognitionSource.OcrItem;
                recResult.InternalValue = taxRate;

                if (field != null)
                {
                    recResult.InternalNameOfField = field.InternalName;
                    recResult.FieldName = field.Name;
                    recResult.FieldId = field.Id;
                }
                else
                {
                    recResult.InternalNameOfField = internalNameOfField;
                    recResult.FieldName = internalNameOfField;
                }

                // Finally add RecResult
                currentDocument.AddFinalResult(recResult.FieldName, recResult);
                
                _log.InfoFormat($"Taxrate Item for {taxRate}% found: {firstLine}");
                return true;
            }

            _log.InfoFormat($"Taxrate Item for {taxRate}% not found");
            return false;
        }

        /// <summary>
        /// Returns every word on the page whose normalized text equals the normalized rate, ordered
        /// by GetMinVector against the reference regions, smallest first; an empty list means no
        /// match. Example: 19.5 normalizes to 19,5 and matches words such as 19,50% or 19.5.
        /// </summary>
        public List<OcrItem> FindPossibleTaxRateOcrItems(SinglePageResultReader ocrPage, decimal taxRate, List<Rectangle> existingRegions)
        {
            //Gets Line Items for Regions, Page and TaxRate
            var searchValue = taxRate.ToString("#0.#");
            searchValue = NormalizeTaxRate(searchValue);

            var firstLineItems = ocrPage.Words
                .Where(x => TextEquals(x.Text, searchValue)) // Compare like 19,9% = 19.9
                .OrderBy(x => x.Region.GetMinVector(existingRegions)) //Must be near the found anchor co-ordinates
                .ToList();

            return firstLineItems;
        }

        /// <summary>
        /// Only the OCR text is normalized here; the search value arrives already normalized.
        /// </summary>
        private bool TextEquals(string textFromDocument, string searchValueFromDatabase)
        {
            textFromDocument = NormalizeTaxRate(textFromDocument);
            bool matches = string.Equals(textFromDocument, searchValueFromDatabase, StringComparison.OrdinalIgnoreCase);
            return matches;
        }


        //Entfernt den % Suffix und den , Suffix 
        public static string NormalizeTaxRate(string originalText)
        {
            // Strips trailing percent signs, splits at comma or period, and keeps the integer
            // part, a comma and the first fraction part without trailing zeros, dropping the comma
            // when no fraction remains. Examples: 19.00% gives 19, 7,50 gives 7,5, 1.234,5 gives
            // 1,234. A blank result, as for a lone %, returns the original text.
            var text = originalText.TrimEnd('%');
            string[] textArray = text.Split(new char[2] { ',', '.' });
            if (textArray.Length > 1)
            {
                text = textArray[0] + "," + textArray[1].TrimEnd('0');
                text = text.TrimEnd(',');
            }

            return string.IsNullOrWhiteSpace(text) ? originalText : text;
        }
    }
}

/*
 * Fills in address fields (country, zip, city, street, company) on a recognition document from the
 * OCR words of the given regions. It gathers the words of every passed region, sorts them by line
 * and then by left edge, and drops words already linked to safe results for those fields. A fixed
 * chain of steps then claims words from one shared list, each step removing what it used. The
 * order matters: city and street are located relative to the best zip result, company takes what
 * is left at the top, and keyword country search looks below the zip line. New results are added
 * as unsafe regex results, and any exception is logged and swallowed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using valreza.AF.Common.Extensions;
using valreza.AF.Common.Logging;
using valreza.AF.Common.PageOcr;
using valreza.CaptureThis.Common.Extensions;
using valreza.CaptureThis.Common.Recognition;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.Addresses;
using valreza.Learning.Core.IServices.Addresses.Recognition;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.Domain.ValueObjects.Recognition;

namespace valreza.Learning.Core.Services.Addresses.Recognition
{
    /// <summary>
    /// Stateless apart from the injected field service, so one instance can serve many documents;
    /// every step is static and works only on its arguments.
    /// </summary>
    public class AddressDataInRegionExtractor : IAddressDataInRegionExtractor
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(AddressDataInRegionExtractor));

        /// <summary>
        /// Supplies the set of address fields (Company, City, Zip, Street, Country) for a
        /// recognition target.
        /// </summary>
        private readonly IFieldService _fieldService;

        public AddressDataInRegionExtractor(IFieldService fieldService)
        {
            _fieldService = fieldService;
        }


        public void SetAddressDataByRegion(RecognitionDocument recognitionDocument, OrganizationvalreZaRecognitionTarget recognitionTarget, List<RecognitionResult> regions)
        {
            // Only used as a gate: the words themselves are collected from every region in the
            // list, not just the OCR or image ones.
            var regionsWithOcrItems =
                regions.Where(region => region.RecognitionSource == RecognitionSource.Ocr || region.RecognitionSource == RecognitionSource.Image);

            if (!regionsWithOcrItems.Any()) return;

            try
            {
                var addressDataFields = _fieldService.GetAddressDataFields(recognitionTarget);

                // Items come back ordered top-to-bottom and left-to-right, which later steps such
                // as company detection rely on.
                var wordsInRegion = GetOcrItemsInRegion(regions);

                if (wordsInRegion.Count == 0)
                {
                    _log.Warn("No OcrItems in Address Region");
                    return;
                }

                // Works on a copy, so the caller's region items are not modified by the removal
                // steps.
                var remainingOcrItems = RemoveUsedItems(recognitionDocument, wordsInRegion, addressDataFields);

                // Zip must follow country because country leaves its matched words in place for
                // zip to reuse; city and street must follow zip because both read the best zip
                // result from the document.
                RecognizeCountry(addressDataFields, recognitionDocument, remainingOcrItems);

                RecognizeZip(addressDataFields, recognitionDocument, remainingOcrItems);

                RecognizeCity(addressDataFields, recognitionDocument, remainingOcrItems);

                RecognizeStreet(addressDataFields, recognitionDocument, remainingOcrItems);

                RecognizeCompany(addressDataFields, recognitionDocument, remainingOcrItems);

                // Runs last so it can restrict its search to lines below the zip that was just
                // found.
                RecognizeCountryByKeyword(addressDataFields, recognitionDocument, remainingOcrItems);

                LogRemainingOcrItemsInRegion(remainingOcrItems);
            }
            catch (Exception ex)
            {
                _log.Error(ex);
            }
        }

        /// <summary>
        /// Collects the inner items of each region's linked OCR item, always skipping the first
        /// inner item; null regions or regions without a linked item contribute nothing.
        /// </summary>
        private static List<OcrItem> GetOcrItemsInRegion(List<RecognitionResult> regions)
        {
            var wordsInRegion = new List<OcrItem>();

            foreach (var region in regions)
            {
                var innerItemsWithoutFirstElement = region?.LinkedOcrItem?.InnerItems.Skip(1).ToArray();

                if (innerItemsWithoutFirstElement != null && innerItemsWithoutFirstElement.Length > 0)
                {
                    wordsInRegion.AddRange(innerItemsWithoutFirstElement);
                }
            }

            // Sort key is line first, then left edge, so "Main" at Left 40 comes before "Street"
            // at Left 90 in the same line.
            var sortedWordsInRegion = wordsInRegion.OrderBy(x => x.Line).ThenBy(x => x.Region.Left).ToList();

            return sortedWordsInRegion;
        }


        /// <summary>
        /// Diagnostic only: joins the unclaimed words in reading order into one log line.
        /// </summary>
        private static void LogRemainingOcrItemsInRegion(List<OcrItem> remainingOcrItems)
        {
            if (remainingOcrItems.Any())
            {
                var orderedWordsInRegion = remainingOcrItems.OrderBy(x => x.Line).ThenBy(x => x.Region.Left).Select(x => x.Text);

                var allRemainingWordsInRegion = string.Join(" ", orderedWordsInRegion);

                _log.InfoFormatOrConsole("Not used OCR Items in Region: {0}", allRemainingWordsInRegion);
            }
        }


        /// <summary>
        /// Searches single-line word combinations from the bottom line upward for a country prefix
        /// in front of a postal code, and records only the first match.
        /// </summary>
        private static void RecognizeCountry(AddressDataFields addressDataFields, RecognitionDocument recognitionDocument, List<OcrItem> remainingOcrItems)
        {
            if (!MustRecognize(recognitionDocument, addressDataFields.Country)) return;

            var remainingOcrCombinations = GetAllOcrItemCombinationsInSameLine(remainingOcrItems);

            foreach (var ocrCombination in remainingOcrCombinations.OrderByDescending(c => c.Line))
            {
                var normalizedText = ocrCombination.Text.TrimSpecialChars();

                // Case-sensitive: one or two capitals, optional space and hyphen, then 3 to 7
                // digits, e.g. "D-12345" or "CH 8001".
                if (Regex.IsMatch(normalizedText, @"^[A-Z][A-Z]?\s?[-]?\s?\d{3,7}$"))
                {
                    // Keeps only the capital letters, so "D-12345" becomes "D" and "CH 8001"
                    // becomes "CH".
                    var foundCountry = Regex.Replace(normalizedText, @"[^A-Z]+", string.Empty);

                    ocrCombination.Text = foundCountry;

                    AddPossibleResultToDocument(recognitionDocument, ocrCombination, addressDataFields.Country);

                    // The words stay for the zip step, which reads the digits of the same
                    // combination as the postal code.
                    break;
                }
            }
        }


        /// <summary>
        /// Looks for a written country name such as "Germany" or "Österreich" at the bottom of the
        /// address. There is no MustRecognize check here, so it runs even when a country result
        /// already exists.
        /// </summary>
        private static void RecognizeCountryByKeyword(AddressDataFields addressDataFields, RecognitionDocument recognitionDocument, List<OcrItem> remainingOcrItems)
        {
            var remainingOcrCombinations = GetAllOcrItemCombinationsInSameLine(remainingOcrItems);

            List<OcrItem> lastLinesInRegion;

            var possibleZipResults = RecognitionDocumentHelperExtension.GetPossibleResults(recognitionDocument, addressDataFields.Zip);

            if (possibleZipResults != null && possibleZipResults.Any())
            {
                // Max picks the greatest line number, i.e. the zip line lowest on the page when
                // several zip results exist.
                var lowestZipLine = possibleZipResults.Max(r => r.Line);

                // country has to be always in line after zip
                lastLinesInRegion =
                    remainingOcrCombinations.Where(c => !string.IsNullOrWhiteSpace(c.Text))
                                            .Where(c => c.Line > lowestZipLine)
                                            .ToList();
            }
            else
            {
                if (!remainingOcrItems.Any()) return;

                var lowestTwoLines = remainingOcrItems.Max(r => r.Line) - 2;

                lastLinesInRegion = remainingOcrCombinations.Where(c => !string.IsNullOrWhiteSpace(c.Text))
                                                            .Where(c => c.Line > lowestTwoLines)
                                                            .ToList();
            }

            if (!lastLinesInRegion.Any()) return;

            // Entries are compared as one flat list, so their grouping into pairs and any repeated
            // names make no difference to matching.
            var possibleCountries = new List<string>
            {
                "Bulgaria",
                "Bulgarien",

                "Belgium",
                "Belgien",

                "Malta",
                "Malta",

                "Germany",
                "Deutschland",

                "Austria",
                "Österreich",

                "Switzerland",
                "Schweiz",

                "Norway",
                "Norwegen",

                "Sweden",
                "Schweden",

                "Finland",
                "Finnland",

                "Denmark",
                "Dänemark",

                "France",
                "Frankreich",

                "Italy",
                "Italien",

                "Spain",
                "Spanien",

                "Portugal",
                "Portugal",

                "Poland",
                "Polen",

                "Czech Republic",
                "Tschechien",

                "Slovakia",
                "Slowakei",

                "Slovenia",
                "Slowenien",

                "Hungary",
                "Ungarn",

                "Ukraine",
                "Ukraine",

                "Greece",
                "Griechenland",

                "Malta",
                "Malta",

                "Belgium",
                "Belgien",

                "Netherlands",
                "Niederlande",

                "Luxenburg",
                "Luxenburg",

                "England",
                "England",

                "Wales",
                "Wales",

                "Scotland",
                "Schottland",

                "Northern Ireland",
                "Nordirland",

                "Ireland",
                "Irland",

                "Macedonia",
                "Mazedonien",

                "Bulgaria",
                "Bulgarien",

                "Estonia",
                "Estland",

                "Jordan",
                "Jordanien",

                "United States of America",
                "Vereinigte Staaten von Amerika",

                "USA",
                "Brasilien",

                "Brazil",
                "Russia",

                "Russland",
                "India",

                "Indien",
                "China",

                "China",
                "South Africa",

                "Südafrika",
            };

            foreach (var ocrCombination in lastLinesInRegion.OrderByDescending(c => c.Line))
            {
                var normalized = ocrCombination.Text.TrimSpecialChars();

                // Comparison is on the whole trimmed combination text, ignoring case, so "GERMANY"
                // matches but "Germany GmbH" does not.
                var matchingCountries = possibleCountries.Where(kw => kw.ToLower().Equals(normalized.ToLower())).ToList();

                // Repeated list entries can give several equal matches; Distinct collapses them,
                // so any single name counts as one match and the loop moves on only when nothing
                // matched.
                if (matchingCountries.Distinct().Count() != 1) continue;

                var foundCountry = ocrCombination.Text;

                ocrCombination.Text = foundCountry;

                AddPossibleResultToDocument(recognitionDocument, ocrCombination, addressDataFields.Country);

                // Unlike RecognizeCountry, the matched words are removed so no later step can
                // reuse them.
                new RemoveOcrItemsHelper().RemoveOcrItems(remainingOcrItems, new List<OcrItem> { ocrCombination });

                break;
            }
        }


        /// <summary>
        /// Tests every single-line combination against four postal code shapes and keeps the
        /// candidate with the longest resulting text.
        /// </summary>
        private static void RecognizeZip(AddressDataFields addressDataFields, RecognitionDocument recognitionDocument, List<OcrItem> remainingOcrItems)
        {
            if (!MustRecognize(recognitionDocument, addressDataFields.Zip)) return;

            var possibleZipResults = new List<OcrItem>();

            var remainingOcrCombinations = GetAllOcrItemCombinationsInSameLine(remainingOcrItems);

            foreach (var ocrCombination in remainingOcrCombinations)
            {
                var normalizedText = ocrCombination.Text.TrimSpecialChars().ToUpper();

                // Prefixed or plain numeric code after upper-casing, e.g. "d-12345" becomes
                // "D-12345" and matches.
                if (Regex.IsMatch(normalizedText, @"^[A-Z]?[A-Z]?\s?[-]?\s?\d{3,7}$"))
                {
                    var wordsInSameLine = remainingOcrItems.Where(x => x.Line == ocrCombination.Line);

                    var wordsInSameLineConnected = wordsInSameLine.ConnectItem();

                    var wordsInSameLineConnectedText = wordsInSameLineConnected.Text.ToUpper();

                    // Any word in the same line containing BOX or POSTFACH rejects the candidate,
                    // so post-box numbers are not taken as zip codes.
                    if (wordsInSameLineConnectedText.Contains("BOX") || wordsInSameLineConnectedText.Contains("POSTFACH"))
                    {
                        continue;
                    }

                    // Keeps only digits, so "D-12345" is stored as "12345".
                    var foundCountry = Regex.Replace(normalizedText, @"[^0-9]+", string.Empty);

                    ocrCombination.Text = foundCountry;

                    possibleZipResults.Add(ocrCombination);
                }
                else if (Regex.IsMatch(normalizedText, @"^[O][N]\s*[A-Z][0-9][A-Z]\s?[0-9][A-Z][0-9]$"))
                {
                    // A leading "ON" before a letter-digit-letter code is dropped: "ON K1A 0B1"
                    // becomes "K1A 0B1".
                    var replacedOrder = Regex.Replace(normalizedText, @"^[O][N]\s*", string.Empty);
                    ocrCombination.Text = replacedOrder;

                    possibleZipResults.Add(ocrCombination);
                }
                else if (Regex.IsMatch(normalizedText, @"^[A-Z][0-9][A-Z]\s?[0-9][A-Z][0-9]$"))
                {
                    // Letter-digit-letter, optional space, digit-letter-digit; the original text
                    // is kept unchanged.
                    possibleZipResults.Add(ocrCombination);
                }
                else if (Regex.IsMatch(normalizedText, @"^[0-9]{3,5}s?[-]\s?[0-9]{4}$"))
                {
                    // Digits, a hyphen, then four digits, e.g. "12345-6789"; the text is kept as
                    // found.
                    possibleZipResults.Add(ocrCombination);
                }
            }

            if (possibleZipResults.Any())
            {
                // Ties keep the earlier candidate because ordering is stable; "K1A 0B1" (7 chars)
                // beats "12345" (5 chars).
                var recognizedZip = possibleZipResults.OrderByDescending(x => x.Text.Length).FirstOrDefault();

                new RemoveOcrItemsHelper().RemoveOcrItems(remainingOcrItems, new List<OcrItem> { recognizedZip });
                AddPossibleResultToDocument(recognitionDocument, recognizedZip, addressDataFields.Zip);
            }
        }


        /// <summary>
        /// Takes the words beside the zip in the zip's line as the city, choosing the side with
        /// more text.
        /// </summary>
        private static void RecognizeCity(AddressDataFields addressDataFields, RecognitionDocument recognitionDocument,
                                          List<OcrItem> remainingOcrItems)
        {
            if (!MustRecognize(recognitionDocument, addressDataFields.City)) return;

            // Reads the document, so a zip found in an earlier pass or by this run's zip step both
            // count.
            var zipResult = GetBestResult(recognitionDocument, addressDataFields.Zip);

            if (zipResult.IsNullOrEmpty())
            {
                _log.Info("Keine Woerter für Stadt über");
                return;
            }

            var wordsInSameLine = remainingOcrItems.Where(x => x.Line == zipResult.Line)
                                                   .ToList();

            var wordsUnderZipLeft = wordsInSameLine.Where(x => x.Region.Right < zipResult.Region.Left)
                                                   .ToList();

            var wordsUnderZipRight = wordsInSameLine.Where(x => x.Region.Left > zipResult.Region.Right)
                                                    .ToList();

            // Width is counted in characters, not pixels: for "12345 Berlin" left is 0 and right
            // is 6, so the right side is used.
            var widthWordsUnderLeft = wordsUnderZipLeft.Any() ? wordsUnderZipLeft.Sum(x => x.Text.Length) : 0;
            var widthWordsUnderRight = wordsUnderZipRight.Any() ? wordsUnderZipRight.Sum(x => x.Text.Length) : 0;

            // A tie, including both sides empty, goes to the right-hand words.
            var wordsToUse = widthWordsUnderLeft > widthWordsUnderRight ? wordsUnderZipLeft : wordsUnderZipRight;
            if (wordsToUse.Any())
            {
                var city = wordsToUse.ConnectItem();
                // Strips separators left at the edges, e.g. "Berlin," becomes "Berlin".
                city.Text = city.Text.Trim(',', '-', ' ');

                AddPossibleResultToDocument(recognitionDocument, city, addressDataFields.City);
                new RemoveOcrItemsHelper().RemoveOcrItems(remainingOcrItems, wordsToUse);
            }

        }

        /// <summary>
        /// Picks one line above the zip as the street, preferring lines with street words, then
        /// digits, then the lowest line, then the rightmost word.
        /// </summary>
        private static void RecognizeStreet(AddressDataFields addressDataFields,
                                            RecognitionDocument recognitionDocument,
                                            List<OcrItem> remainingOcrItems)
        {
            if (!MustRecognize(recognitionDocument, addressDataFields.Street)) return;

            var zipResult = GetBestResult(recognitionDocument, addressDataFields.Zip);

            if (zipResult.IsNullOrEmpty())
            {
                _log.Info("Keine Woerter für Strasse über");
                return;
            }

            var countryResult = GetBestResult(recognitionDocument, addressDataFields.Country);
            // When no usable country result exists, the filter below drops the country-line bound;
            // the short-circuit also keeps a null result from being read.
            var countryMustBeRecognized = MustRecognize(countryResult);

            // Sorting descending on booleans puts true first, so a word like "Hauptstraße"
            // outranks a plain word even if it sits higher on the page.
            var possibleStreetCandidates = remainingOcrItems
                .Where(x => x.Line < zipResult.Line && (countryMustBeRecognized || x.Line > countryResult.Line))
                .OrderByDescending(x => ContainsStreetWord(x.Text))
                .ThenByDescending(x => ContainsHouseNo(x.Text))
                .ThenByDescending(x => x.Line)
                .ThenByDescending(x => x.Region.Right)
                .ToList();

            var lastLineOfStreet = possibleStreetCandidates.FirstOrDefault();
            if (lastLineOfStreet is null) return;

            // All candidate words in the winning line are joined, so the whole line becomes the
            // street, not only the top-ranked word.
            var streetLine = possibleStreetCandidates.Where(x => x.Line == lastLineOfStreet.Line).ToList();
            var street = streetLine.ConnectItem();

            // Collapses spaces around hyphens: "Karl - Marx - Allee 5" becomes "Karl-Marx-Allee
            // 5".
            var cleanStreetWithoutSpacesAroundHyphen = Regex.Replace(street.Text, @"\s*-\s*", "-");
            street.Text = cleanStreetWithoutSpacesAroundHyphen;

            AddPossibleResultToDocument(recognitionDocument, street, addressDataFields.Street);
            new RemoveOcrItemsHelper().RemoveOcrItems(remainingOcrItems, streetLine);
        }


        /// <summary>
        /// Takes the topmost remaining line as the company, extended down to the line of the first
        /// legal-form word if one exists.
        /// </summary>
        private static void RecognizeCompany(AddressDataFields addressDataFields,
                                             RecognitionDocument recognitionDocument,
                                             List<OcrItem> remainingOcrItems)
        {
            if (!MustRecognize(recognitionDocument, addressDataFields.Company)) return;

            var remainingOcrItemsInOrder = remainingOcrItems
                                          .OrderBy(x => x.Line).ThenBy(x => x.Region.Left)
                                          .ToList();

            if (!remainingOcrItemsInOrder.Any())
            {
                _log.Info("Keine Woerter für Firmenname über");
                return;
            }

            var firstLine = remainingOcrItemsInOrder.First().Line;

            int? lineEnd = null;

            var companyWord = remainingOcrItemsInOrder.FirstOrDefault(x => ContainsCompanyWord(x.Text));

            if (companyWord != null)
            {
                lineEnd = companyWord.Line;
            }

            var firstLineComplete = remainingOcrItems.Where(x => x.Line == firstLine || lineEnd.HasValue && x.Line <= lineEnd.Value).ToList();
            var company = firstLineComplete.ConnectItem();

            AddPossibleResultToDocument(recognitionDocument, company, addressDataFields.Company);
            new RemoveOcrItemsHelper().RemoveOcrItems(remainingOcrItems, firstLineComplete);
        }

        /// <summary>
        /// Any single digit satisfies the pattern, so this is effectively "contains a digit".
        /// </summary>
        private static bool ContainsHouseNo(string text)
        {
            var hasDigits = Regex.IsMatch(text, @"\d{1,4}");

            return hasDigits;
        }

        /// <summary>
        /// Most keywords match as substrings of the upper-cased text; "ST." and "NO." must equal
        /// the whole word.
        /// </summary>
        private static bool ContainsStreetWord(string text)
        {
            var normalizedText = text.ToUpper();

            var isStreet = normalizedText.Contains("STREET") ||
                           normalizedText.Contains("DRIVE") ||
                           normalizedText.Contains("STRAßE") ||
                           normalizedText.Contains("STRASSE") ||
                           normalizedText.Contains("ALLEE")  ||
                           normalizedText.Contains("WAY") ||
                           normalizedText.Contains("WEG") ||
                           normalizedText.Contains("GASSE") ||
                           normalizedText.Contains("AVENUE") ||
                           normalizedText.Contains("STR.") ||
                           normalizedText.Contains("ROAD") ||
                           normalizedText.Contains("BLVD.") ||
                           normalizedText.Contains("BOULEVARD") ||
                           normalizedText.Equals("ST.") ||
                           normalizedText.Equals("NO.");

            return isStreet;
        }

        /// <summary>
        /// Unlike the street check, each keyword must equal the whole trimmed word, so "GMBH,"
        /// matches after trimming but "GMBHX" does not.
        /// </summary>
        private static bool ContainsCompanyWord(string text)
        {
            var normalizedText = text.ToUpper().TrimSpecialChars();

            var isCompany = normalizedText.Equals("LTD") ||
                            normalizedText.Equals("LIMITED") ||
                            normalizedText.Equals("GMBH") ||
                            normalizedText.Equals("MBH") ||
                            normalizedText.Equals("OHG") ||
                            normalizedText.Equals("KG") ||
                            normalizedText.Equals("CO") ||
                            normalizedText.Equals("AKTIEN GESELLSCHAFT") ||
                            normalizedText.Equals("AG") ||
                            normalizedText.Equals("CORPORATION") ||
                            normalizedText.Equals("INCORPORATED") ||
                            normalizedText.Equals("INC");

            return isCompany;
        }


        /// <summary>
        /// Runs once before recognition so words already bound to safe results of any of the five
        /// fields are not claimed again.
        /// </summary>
        private static List<OcrItem> RemoveUsedItems(RecognitionDocument recognitionDocument, 
                                                     IEnumerable<OcrItem> wordsInRegion,
                                                     AddressDataFields addressDataFields)
        {
            var remainingOcrItems = new List<OcrItem>(wordsInRegion);

            RemoveUsedItems(remainingOcrItems, recognitionDocument, addressDataFields.Company);
            RemoveUsedItems(remainingOcrItems, recognitionDocument, addressDataFields.City);
            RemoveUsedItems(remainingOcrItems, recognitionDocument, addressDataFields.Zip);
            RemoveUsedItems(remainingOcrItems, recognitionDocument, addressDataFields.Street);
            RemoveUsedItems(remainingOcrItems, recognitionDocument, addressDataFields.Country);

            return remainingOcrItems;
        }

        private static void RemoveUsedItems(ICollection<OcrItem> remainingOcrItems, RecognitionDocument recognitionDocument, Field field)
        {
            // Only safe results with a linked OCR item count; both the item and each of its inner
            // items are removed.
            var possibleResults = recognitionDocument.GetPossibleResults(field).Where(possibleResult => possibleResult.Validity.IsSafe() && possibleResult.LinkedOcrItem != null);

            foreach (var possibleResult in possibleResults)
            {
                remainingOcrItems.Remove(possibleResult.LinkedOcrItem);
                if (possibleResult.LinkedOcrItem.InnerItems != null)
                {
                    foreach (var innerItem in possibleResult.LinkedOcrItem.InnerItems)
                    {
                        remainingOcrItems.Remove(innerItem);
                    }
                }
            }
        }

        /// <summary>
        /// A field still needs recognizing only if none of its existing results is safe or from
        /// learning; with no results at all it returns true.
        /// </summary>
        private static bool MustRecognize(RecognitionDocument recognitionDocument, Field field)
        {
            var possibleResults = recognitionDocument.GetPossibleResults(field);

            if (possibleResults.Any(result => !MustRecognize(result))) return false;

            return true;
        }

        /// <summary>
        /// A null or empty result always needs recognizing.
        /// </summary>
        private static bool MustRecognize(RecognitionResult addressResult)
        {
            if (addressResult.IsNullOrEmpty()) return true;

            return !addressResult.Validity.IsSafe() && !addressResult.RecognitionSource.IsLearning();
        }
        /// <summary>
        /// Returns the only result directly, otherwise the one with the highest validity state, or
        /// null when there are none.
        /// </summary>
        private static RecognitionResult GetBestResult(RecognitionDocument recognitionDocument, Field field)
        {
            var possibleResults = recognitionDocument.GetPossibleResults(field);

            if (possibleResults.Count == 1) return possibleResults.Single();

            return possibleResults.OrderByDescending(result => result.Validity.State).FirstOrDefault();
        }

        private static void AddPossibleResultToDocument(RecognitionDocument recognitionDocument, OcrItem ocrItemToSet, Field field)
        {
            // Every result added here is marked as regex-sourced and unsafe by format, so later
            // passes can still replace it.
            var result = ocrItemToSet.ToRecognitionResult(field.Name, RecognitionSource.Regex, ValidityContainer.UnsafeByFormat);
            result.FieldId = field.Id;
            result.InternalNameOfField = field.InternalName;
            // Trims surrounding whitespace left over from joining words.
            result.Set(result.Text.Trim());

            recognitionDocument.AddPossibleResult(result);

            // Arguments are swapped by index, giving output like "Found 12345 for Zip!".
            _log.InfoFormat("Found {1} for {0}!", field.Name, result.Text);
        }

        /// <summary>
        /// Determines remaining OCR items within a specified region by combining the given OCR items and separating them into individual lines.
        /// </summary>
        /// <param name="remainingOcrItems">List of remainingOcrItems (address fragments) to be analyzed.</param>
        /// <returns>List of OCR items, with items in each line separated.</returns>
        private static List<OcrItem> GetAllOcrItemCombinationsInSameLine(List<OcrItem> remainingOcrItems)
        {
            // Define settings for OCR item combination, specifying no multiline combinations or new line separators.
            var combinationSettings = new CaptureThis.Common.Extensions.GetOcrItemCombinationHelper.OcrItemCombinationSettings();
            // With multiline off, every combination lies in a single line, so callers can compare
            // its Line with other items.
            combinationSettings.AllowMultiline = false;
            combinationSettings.UseNewLineForMultiline = false;

            // Obtain a list of OCR items with combinations based on the specified settings.
            var remainingOcrCombinations = CaptureThis.Common.Extensions.GetOcrItemCombinationHelper.GetOcrItemCombinations(remainingOcrItems, combinationSettings);

            // Return the list of remaining OCR item combinations.
            return remainingOcrCombinations;
        }
    }
}

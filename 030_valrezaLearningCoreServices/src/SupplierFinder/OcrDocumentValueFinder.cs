/*
 * Collects candidate values from a document's OCR pages (companies, streets, zip codes, VAT IDs,
 * tax numbers and IBANs) and writes each list into the container's DocumentValues, replacing any
 * earlier list. Companies and streets are found by validating single OCR groups directly. The
 * other values go through FindMatchesByOcr, which runs a regex over each page's full text, filters
 * the hits with a validator and maps them back to OCR items on that page. One PageSkipChecker,
 * built from the settings, decides which pages every method may use.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using valreza.AF.Common.Extensions;
using valreza.AF.Common.Logging;
using valreza.AF.Common.PageOcr;
using valreza.Learning.Core.Services.Recognition;
using valreza.Learning.Core.Services.Sepa;
using valreza.Learning.Core.Services.SupplierFinder.TaxNo;
using valreza.Learning.Core.Services.SupplierFinder.Zip;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.ValueObjects.Recognition;
using valreza.CaptureThis.Common.Tools;

namespace valreza.Learning.Core.Services.SupplierFinder {
public class OcrDocumentValueFinder {
    private static readonly ILog _log = LogManager.GetLogger(typeof(OcrDocumentValueFinder));
    private readonly RecognitionSettings _recognitionSettings;
    private readonly PageSkipChecker _pageSkipChecker;

    public OcrDocumentValueFinder(Profile profile) : this(new RecognitionSettings(profile)) {}

    public OcrDocumentValueFinder() : this(new RecognitionSettings()) {}

    public OcrDocumentValueFinder(RecognitionSettings recognitionSettings) {
        _recognitionSettings = recognitionSettings;
        // The checker is built once from the settings' top and bottom page counts, so later
        // changes to those settings do not affect it.
        _pageSkipChecker = new PageSkipChecker(_recognitionSettings.CountOfTopPagesTosUse, _recognitionSettings.CountOfBottomPagesTosUse);
    }

    public void RecognizeCompaniesOnDocument(RecognitionContainer recognitionContainer) {
        DebugCTTools.WriteLine4Debug(nameof(RecognizeCompaniesOnDocument));

        List<OcrItem> companies = new List<OcrItem>();

        foreach (var page in recognitionContainer.MultiPageResultReader.OcrPages) {
            if (page == null) continue;
            if (page.LongGroups == null) continue;

            // The page is skipped unless it falls within the allowed top or bottom pages of the
            // whole document.
            if (_pageSkipChecker.MustSkip(page.Page, recognitionContainer.MultiPageResultReader.PageCount))
                continue;

            foreach (OcrItem ocrItem in page.ShortGroups) {
                // Groups shorter than 7 characters never reach the validator; for example, a
                // 4-character group is dropped here.
                if (ocrItem.Text.Length < 7)
                    continue;

                bool isCompany = Iban.IsCompany.Validate(ocrItem.Text);

                if (isCompany) {
                    companies.Add(ocrItem);
                }
            }

        }

        // This list is always assigned and never null; it is empty when nothing matched.
        recognitionContainer.RecognitionDocument.DocumentValues.Companies = companies;
    }

    public void RecognizeStreetsOnDocument(RecognitionContainer recognitionContainer) {
        DebugCTTools.WriteLine4Debug(nameof(RecognizeStreetsOnDocument));

        List<OcrItem> companies = new List<OcrItem>();
        foreach (var page in recognitionContainer.MultiPageResultReader.OcrPages) {
            if (page == null) continue;
            if (page.LongGroups == null) continue;

            if (_pageSkipChecker.MustSkip(page.Page, recognitionContainer.MultiPageResultReader.PageCount))
                continue;

            // Unlike the company search, this loop reads the long groups of each page.
            foreach (OcrItem ocrItem in page.LongGroups) {
                if (ocrItem.Text.Length < 7)
                    continue;

                bool isCompany = global::valreza.Recognition.Recognition.FieldValidator.IsStreetByRegex.Validate(ocrItem.Text);

                if (isCompany) {
                    companies.Add(ocrItem);
                }
            }

        }

        // Results are stored as Streets, even though the local list is named companies.
        recognitionContainer.RecognitionDocument.DocumentValues.Streets = companies;
    }

    public void RecognizeZipCodesOnDocument(RecognitionContainer recognitionContainer) {
        DebugCTTools.WriteLine4Debug(nameof(RecognizeZipCodesOnDocument));

        // Only the first two pages are searched, so FindMatchesByOcr compares its skip check
        // against a page count of 2, not the document's page count.
        List<SinglePageResultReader> pages = recognitionContainer.MultiPageResultReader.OcrPages.Take(2).ToList();

        // Spaces stay in the full text here, and the custom normalizer strips country prefixes.
        // For example, "D-80331" becomes "80331" through the "D-" replacement, and "DE-12345"
        // becomes "12345" through the "DE-" replacement.
        List<OcrItem> zipOcrs = FindMatchesByOcr(pages, new ZipRegex(), new ZipValidator(), false, s => s
            .Replace(" ", "")
            .Replace("0E", "DE")
            .Replace("OE", "DE")
            .Replace("DEU", "DE11")
            .Replace("D-", "")
            .Replace("0-", "")
            .Replace("DE-", "")
            .Replace("D", ""));

        // This second pass takes any word that ends in five digits from the same two pages,
        // without the page-skip check; pages whose Words is null are ignored.
        OcrItem[] zipItemFromAddress = pages
            .Where(c => c.Words != null)
            .SelectMany(x => x.Words)
            .Where(x => (x != null) && Regex.IsMatch(x.Text, @"\d{5}$")).ToArray();

        foreach (OcrItem ocrItem in zipItemFromAddress) {
            OcrItem zipItemAddress = ocrItem.Clone(false);

            // Only the trailing digits are kept; for example, "D-80331" becomes "80331", and the
            // word itself stays unchanged because a clone is edited.
            zipItemAddress.Text = Regex.Match(zipItemAddress.Text, @"\d{5}$").Value;

            zipOcrs.Add(zipItemAddress);
        }

        // Items from the second pass are appended without checking them against the first pass, so
        // the same zip code can appear twice.
        recognitionContainer.RecognitionDocument.DocumentValues.ZipCodes = zipOcrs;
    }

    public void RecognizeVatIdsOnDocument(RecognitionContainer recognitionContainer) {
        DebugCTTools.WriteLine4Debug(nameof(RecognizeVatIdsOnDocument));

        List<SinglePageResultReader> pages = recognitionContainer.MultiPageResultReader.OcrPages;

        // All pages are passed in, spaces are kept, and the default normalizer is used.
        List<OcrItem> ibanResult = FindMatchesByOcr(pages, new VatIdRegex(), new VatIdValidator(), false);

        recognitionContainer.RecognitionDocument.DocumentValues.VatIds = ibanResult;
    }

    public void RecognizeTaxNumbersOnDocument(RecognitionContainer recognitionContainer) {
        DebugCTTools.WriteLine4Debug(nameof(RecognizeTaxNumbersOnDocument));

        List<SinglePageResultReader> pages = recognitionContainer.MultiPageResultReader.OcrPages;

        List<OcrItem> ibanResult = FindMatchesByOcr(pages, new TaxNoRegex(), new TaxNoValidator(), false);

        recognitionContainer.RecognitionDocument.DocumentValues.TaxNumbers = ibanResult;
    }


    public void RecognizeIbansOnDocument(RecognitionContainer recognitionContainer) {
        DebugCTTools.WriteLine4Debug(nameof(RecognizeIbansOnDocument));

        List<SinglePageResultReader> pages = recognitionContainer.MultiPageResultReader.OcrPages;

        // Spaces are removed from the full text before the regex runs, because
        // removeSpacesFromFullText keeps its default of true.
        List<OcrItem> ibanResult = FindMatchesByOcr(pages, new IBANRegex(), new IbanValidator());

        recognitionContainer.RecognitionDocument.DocumentValues.Ibans = ibanResult;
    }

    /*
     * Die Suche erfolgt anhand des gesamten OCR-Textes.
     * Wird am Ende (Rückwärtssuche) z.B. der IBAN nicht aus einem einzelnen OCRItem zusammen gesetzt, so
     * wird anhand des Textes ein entsprechendes OCRItem gesucht.
     */
    public List<OcrItem> FindMatchesByOcr(
        List<SinglePageResultReader> pages,
        IRegexFinder regexFinder,
        ISenderAttributeValidator validator,
        bool removeSpacesFromFullText = true,
        Func<string, string> normalize = null
    ) {
        // The results from every page collect in this one list.
        List<OcrItem> arrTmpOcr = new List<OcrItem>();
        foreach (SinglePageResultReader page in pages) {
            if (_pageSkipChecker.MustSkip(page.Page, pages.Count))
                continue;

            // The regex finder always sees uppercase text.
            string text = page.FullText.ToUpper();

            if (removeSpacesFromFullText) {
                text = text.Replace(" ", "");
            }

            PossibleSenderAttribute[] possibleValues = regexFinder.Get(text);

            // A page whose finder returns null or no candidates adds nothing.
            if (possibleValues != null && possibleValues.Any()) {
                PossibleSenderAttribute[] items = possibleValues.Where(c => validator.IsMatch(c)).ToArray();

                if (items.Any()) {
                    foreach (PossibleSenderAttribute item in items) {
                        if (normalize == null) {
                            // The default is assigned to the parameter on first use and is kept
                            // for all later pages. For example, "0E123" becomes "DE123" and
                            // "G6123" becomes "GB123".
                            normalize = s => s
                                .Replace(" ", "")
                                .Replace("0E", "DE")
                                .Replace("OE", "DE")
                                .Replace("G6", "GB")
                                .Replace("DEU", "DE11"); // Wird zur Zeit so nur für die UID-Nummer gebraucht.
                        }

                        // OCR items are located by the candidate's OcrText, and normalize is
                        // applied to each item's uppercased text before the comparison.
                        List<OcrItem> foundOcrItems = page.GetItemsForText(item.OcrText, valFromImage => normalize(valFromImage.ToUpper()));

                        if (foundOcrItems != null && foundOcrItems.Any()) {
                            foreach (OcrItem foundOcrItem in foundOcrItems) {
                                OcrItem tmpOcrIban = foundOcrItem.Clone(false);
                                // Each copy carries the candidate's NormalizedText as its
                                // ModifiedText.
                                tmpOcrIban.ModifiedText = item.NormalizedText;
                                arrTmpOcr.Add(tmpOcrIban);
                            }
                        }
                    }

                    // The counts are cumulative over all pages so far, but items.Length counts
                    // only this page's candidates.
                    if (arrTmpOcr.Count == 0) {
                        _log.Warn("Kein OCR-Item aus dem Volltext in der Rückwärtssuche gefunden!");
                    } else if (arrTmpOcr.Count < items.Length) {
                        _log.Warn("Nicht alle OCR-Items in der Rückwärtssuche gefunden!");
                    }
                }
            }
        }

        // Duplicates are removed with OcrItem's default equality.
        List<OcrItem> ocrParent = arrTmpOcr.Distinct().ToList();
        return ocrParent;
    }
}
}

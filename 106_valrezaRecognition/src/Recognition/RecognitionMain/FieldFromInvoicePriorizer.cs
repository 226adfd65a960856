/*
 * Reconciles invoice recognition results after an InvoiceCheck run. For each classified invoice of
 * type Werkstattrechnung, taking those with more pages first, it looks for a page holding the
 * invoice number, the invoice date and the whole sender group, and promotes those page results
 * into the set's Fields while pruning disagreeing values on other pages. The pages of matching
 * invoices then go to TranslateReceiver, which finds a receiver block whose name and zip code are
 * left-aligned, copies it to the _Halter fields and splits the name with NameValidator. It keeps
 * receiver fields from one page only. Everything mutates the shared RecognitionResultSet, both
 * Fields and PageResults, so the order of calls decides which values survive.
 */
using valreza.AF.Common.Extensions;
using valreza.AF.Common.PageOcr;
using valreza.CaptureThis.Common.Recognition;
using valreza.Recognition.Names;
using valreza.Recognition.Recognition.PostScriptActions.AOTemp;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using valreza.CaptureThis.Common.Extensions;
using valreza.Translation;



namespace valreza.Recognition.Recognition.RecognitionMain;

/// <summary>
/// Holds no state apart from the two static field-name lists; every method works on the
/// RecognitionResultSet passed to it.
/// </summary>
public static class FieldFromInvoicePriorizer
{
    /// <summary>
    /// Sender group: PriorizeFieldGroup accepts it only when all six names have a result on the
    /// same page, so a page with five of them does not count.
    /// </summary>
    private static List<string> _senderFields = new List<string>()
    {
        "BillCompany",

        "BillCity",
        "BillStreet",
        "BillZipCode",

        "BillPhoneNo",
        "BillFaxNo"


    };
    /// <summary>
    /// Receiver names used both to count fields per page in GetPageWithmaxFields and to prune
    /// receiver entries from every page except the selected one.
    /// </summary>
    private static List<string> _receiverFields = new List<string>()
    {
        "RecCompany",
        "RecCity",
        "RecStreet",
        "RecZipCode",
        "RecSalutation",
        "RecFirstName",
        "RecLastName"

    };
    /// <summary>
    /// Does nothing unless scriptName is exactly "InvoiceCheck", a classification result is given
    /// and the "ClassifiedInvoices" variable, cast to List&lt;Invoice&gt;, is not null.
    /// </summary>
    public static void PriorizeFields(RecognitionResultSet results, MultiPageResultReader reader, string scriptName, valreza.CaptureThis.Common.Classification.IClassificationResult classi)
    {
        if (scriptName != "InvoiceCheck")
        {
                return;
        }

        if (classi == null)
        {
            return;
        }

        var invoices = (List<Invoice>)results.Variables["ClassifiedInvoices"];

        if (invoices != null)
        {
            List<int> pagesForReceiverFromCalculation = new List<int>();

            //get invoices 
            bool foundInvoice = false;
            // Declared outside the loop and never reset, so once one invoice has matched a group,
            // every later admitted invoice also adds its pages to the receiver candidates.
            bool invoiceFound = false;

            List<int> pagesForReceiverFromInvoice = new List<int>();
            List<int> pagesForReceiverCalculation = new List<int>();

            bool foundSender = false;
            bool foundInvoiceNo = false;
            bool foundInvoicedate = false;

            // Invoices with more pages are handled first; because AddResult replaces the Fields
            // entry on each promotion, the last admitted invoice that matches a group sets that
            // field's value.
            foreach (var invoice in invoices.OrderByDescending(c => c.Pages.Count()))
            {
                if (invoice.Type == "Werkstattrechnung")
                {
                    // InvoicePagesBelongToCalculation returns false for an empty calculation list,
                    // so with no calculation pages the second operand is what admits the invoice.
                    if (FieldFromInvoicePriorizer.InvoicePagesBelongToCalculation(invoice.Pages, pagesForReceiverFromCalculation, results) || pagesForReceiverFromCalculation.Count == 0)
                    {
                        foundInvoice = true;
                        // A single-name group succeeds on the first page of the invoice that has a
                        // result for that name.
                        if (PriorizeFieldGroup(new List<string>() { "InvoiceNo" }, invoice.Pages, results))
                        {
                            invoiceFound = true;
                            foundInvoiceNo = true;
                        }

                        if (PriorizeFieldGroup(new List<string>() { "InvoiceDate" }, invoice.Pages, results))
                        {
                            foundInvoicedate = true;
                            invoiceFound = true;
                        }

                        if (PriorizeFieldGroup(_senderFields, invoice.Pages, results))
                        {
                            invoiceFound = true;
                            foundSender = true;
                        }

                        if (invoiceFound)
                        {
                            // The invoice's pages become candidates for the receiver search, and
                            // the calculation pages are collected alongside for TranslateReceiver.
                            pagesForReceiverFromInvoice.AddRange(invoice.Pages);
                            pagesForReceiverCalculation.AddRange(pagesForReceiverFromCalculation);
                        }
                    }
                }
            }

            // When no admitted invoice page confirmed an invoice number, RemoveResult is called
            // for InvoiceNo; the invoice date is handled the same way below.
            if (!foundInvoiceNo)
            {
                results.RemoveResult("InvoiceNo");
            }
            if (!foundInvoicedate)
            {
                results.RemoveResult("InvoiceDate");
            }


            // Fallback when no group matched: the receiver is still searched on the pages of the
            // Werkstattrechnung invoice with the most pages, skipping invoices whose Pages is
            // null.
            if (pagesForReceiverFromInvoice.Count == 0)
            {
                var firstInvoice = invoices.Where(y => y.Pages != null).OrderByDescending(c => c.Pages.Count).Where(x => x.Type == "Werkstattrechnung").FirstOrDefault();
                if (firstInvoice != null)
                {
                    pagesForReceiverFromInvoice = firstInvoice.Pages;
                }
            }

            if (pagesForReceiverFromInvoice.Any())
            {
                TranslateReceiver(pagesForReceiverFromInvoice, pagesForReceiverCalculation, results);
            }

        }
    }



    #region Cannon Methods

    /// <summary>
    /// Scans candidate pages in order to pick the receiver block, copies it into the _Halter
    /// fields, splits the name into first and last name, and finally keeps receiver fields from one
    /// page only.
    /// </summary>
    private static void TranslateReceiver(List<int> pagesForReceiverFromInvoice, List<int> pagesForReceiverFromCalculation, RecognitionResultSet results)
    {
        List<int> pagesWithReceiver = new List<int>();
        bool foundName = false;
        foreach (var pageNo in pagesForReceiverFromInvoice)
        {
            var recNameResult = results.GetResult("RecCompany", pageNo);
            var recStreetResult = results.GetResult("RecStreet", pageNo);
            var recCityResult = results.GetResult("RecCity", pageNo);
            var recZipResult = results.GetResult("RecZipCode", pageNo);
            var recSaluationResult = results.GetResult("RecSalutation", pageNo);

            // A page qualifies only when company and zip code both exist with non-empty regions
            // and their left edges pass MathExtensions.IsSimilar with three times the company
            // region height as tolerance; for a 20-pixel-high name that tolerance is 60.
            if (recNameResult != null && recZipResult != null)
            {
                if (recNameResult.Region != Rectangle.Empty && recZipResult.Region != Rectangle.Empty)
                {
                    if (MathExtensions.IsSimilar(recNameResult.Region.Left, recZipResult.Region.Left, recNameResult.Region.Height * 3))
                    {
                        // Qualifying pages are recorded even when the name has a single word, so
                        // they still compete in GetPageWithmaxFields.
                        pagesWithReceiver.Add(pageNo);
                        var texte = recNameResult.Text;
                        if (!string.IsNullOrEmpty(texte))
                        {
                            var splits = texte.Split(new string[] { " " }, StringSplitOptions.RemoveEmptyEntries);
                            if (splits.Count() > 1)
                            {
                                bool isValidWords = true;
                                // Each word, trimmed of spaces and hyphens, must be a known first
                                // or last name; a single unknown word such as "GmbH" sets
                                // isValidWords to false.
                                foreach (var split in splits)
                                {
                                    var temp = split.Trim(new char[] { ' ', '-' });
                                    if (!NameValidator.IsFirstName(temp) && !NameValidator.IsLastName(temp))
                                    {
                                        isValidWords = false;
                                    }
                                }
                                // CloneAndAddResult runs case and umlaut correction on each source
                                // result in place before copying it, so the later steps here see
                                // the corrected text.
                                CloneAndAddResult(recNameResult, results, "Name_Halter");
                                CloneAndAddResult(recStreetResult, results, "Street_Halter");
                                CloneAndAddResult(recCityResult, results, "City_Halter");
                                CloneAndAddResult(recZipResult, results, "Zip_Halter");
                                CloneAndAddResult(recSaluationResult, results, "Anrede_Halter");


                                // Normalization comes after the Anrede_Halter copy is added; the
                                // normalized salutation is then written back under RecSalutation.
                                NormalizeSalutation(recSaluationResult);
                                CloneAndAddResult(recSaluationResult, results, "RecSalutation");

                                // foundName keeps the outcome of the last SplitName call, unless a
                                // page whose words are all known names sets it to true and stops
                                // the scan.
                                SplitName(recNameResult, "RecLastName", "RecFirstName", "RecCompany", results, out foundName);

                                // Only a fully valid name stops the scan; otherwise later pages
                                // are still tried and may overwrite the _Halter and name fields.
                                if (isValidWords)
                                {
                                    foundName = true;
                                    break;
                                }

                            }
                        }
                    }
                }
            }
        }

        // A recognised person name means RemoveResult is called for RecCompany.
        if (foundName)
        {
            results.RemoveResult("RecCompany");
        }

        // selectedPage is -1 when no page qualified, and then every receiver entry whose page is
        // not -1 is removed from Fields and from the page results.
        int selectedPage = GetPageWithmaxFields(_receiverFields, results, pagesWithReceiver);

        // Drops Fields entries for receiver names whose result came from a page other than the
        // selected one.
        foreach (var fName in _receiverFields)
        {
            if (results.Fields.ContainsKey(fName) && selectedPage != results.Fields[fName].Page)
            {
                results.Fields.Remove(fName);
            }
        }

        foreach (var pageResult in results.PageResults)
        {
            if (selectedPage != pageResult.Key)
            {
                foreach (var recFieldName in _receiverFields)
                {
                    pageResult.Value.Remove(recFieldName);
                }
            }
            else
            {
                // On the selected page, receiver results not yet in Fields are promoted from the
                // page results, so Fields ends up with receiver values from that page only.
                foreach (var recFieldName in _receiverFields)
                {
                    if (pageResult.Value.ContainsKey(recFieldName) && !results.Fields.ContainsKey(recFieldName))
                    {

                        results.Fields.Add(recFieldName, pageResult.Value[recFieldName]);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Maps by case-insensitive prefix: "herrn" becomes "Herr", "FIRMA" becomes "Firma" and "frau"
    /// becomes "Frau"; other text, for example "Dr.", is left unchanged, and a null result is
    /// ignored.
    /// </summary>
    private static void NormalizeSalutation(RecognitionResult salutationResult)
    {
        if (salutationResult != null)
        {
            if (salutationResult.Text.ToLower().StartsWith("her"))
            {
                salutationResult.Text = "Herr";
            }
            else if (salutationResult.Text.ToLower().StartsWith("fir"))
            {
                salutationResult.Text = "Firma";
            }
            else if (salutationResult.Text.ToLower().StartsWith("fra"))
            {
                salutationResult.Text = "Frau";
            }
        }
    }

    /// <summary>
    /// Counts how many _receiverFields names each page in PageResults holds, when that page is also
    /// in pagesWithReceiver, and returns the page with the highest count, or -1 if none. Example:
    /// page 1 with 4 names and page 3 with 6 gives 3. On a tie, OrderByDescending keeps enumeration
    /// order, so the page met first wins.
    /// </summary>
    private static int GetPageWithmaxFields(List<string> receiverFields, RecognitionResultSet results, List<int> pagesWithReceiver)
    {
        Dictionary<int, int> pageWithFieldCount = new Dictionary<int, int>();
        foreach (var page in results.PageResults)
        {
            int foundFields;
            if (pagesWithReceiver.Contains(page.Key))
            {
                foundFields = 0;
                foreach (var fname in _receiverFields)
                {
                    if (page.Value.ContainsKey(fname))
                    {
                        foundFields++;
                    }
                }
                pageWithFieldCount.Add(page.Key, foundFields);
            }
        }

        int selectedPage;
        if (pageWithFieldCount.Any())
        {
            var pageWithmax = pageWithFieldCount.OrderByDescending(c => c.Value).FirstOrDefault();
            selectedPage = pageWithmax.Key;
        }
        else
            selectedPage = -1;

        return selectedPage;
    }

    /// <summary>
    /// tries to split the name into first name and last name
    /// </summary>
    /// <param name="nameResult"></param>
    /// <param name="lastNameField"></param>
    /// <param name="firstNameField"></param>
    /// <param name="company"></param>
    /// <param name="results"></param>
    private static void SplitName(RecognitionResult nameResult, string lastNameField, string firstNameField, string company, RecognitionResultSet results, out bool foundName)
    {
        // Two words give first and last name; three words give the first two, joined, as first
        // name and the third as last name; any other count leaves both empty and falls through to
        // the company check.
        var splits = nameResult.Text.Split(new string[] { " " }, StringSplitOptions.RemoveEmptyEntries);
        foundName = false;
        //number of splits == 2 => take both // else take first and last 
        string firstName = GetPossibleFirstName(splits);
        string lastName = GetPossibleLastName(splits);

        // Without a linked OCR item that has at least two inner items, the method returns with
        // foundName false and skips the company fallback as well.
        if (nameResult.LinkedOcrItem == null)
            return;
        if (nameResult.LinkedOcrItem.InnerItems == null)
            return;
        if (nameResult.LinkedOcrItem.InnerItems.Count < 2)
        {
            return;
        }
        if (!string.IsNullOrEmpty(firstName) && !string.IsNullOrEmpty(lastName))
        {
            bool foundLastName = false;
            bool foundFirstName = false;
            bool foundContra = false;
            // Tries "first last" first, then the swapped order, so "Müller Hans" works when Hans
            // is only a known first name and Müller only a known last name.
            if (NameValidator.IsFirstName(firstName) && NameValidator.IsLastName(lastName))
            {
                CreateResultByText(nameResult, firstNameField, results, firstName);
                CreateResultByText(nameResult, lastNameField, results, lastName);
                foundLastName = true;
                foundFirstName = true;
                foundContra = true;
            }
            if (!foundFirstName && !foundContra && NameValidator.IsFirstName(lastName) && NameValidator.IsLastName(firstName))
            {
                CreateResultByText(nameResult, firstNameField, results, lastName);
                CreateResultByText(nameResult, lastNameField, results, firstName);
                foundLastName = true;
                foundFirstName = true;
                foundContra = true;
            }
            // Partial matches still produce a field: a known first name alone, or a known last
            // name alone.
            if (!foundFirstName && NameValidator.IsFirstName(firstName))
            {
                CreateResultByText(nameResult, firstNameField, results, firstName);
                foundLastName = true;
                foundFirstName = true;
            }

            if (!foundContra && NameValidator.IsLastName(lastName))
            {
                CreateResultByText(nameResult, lastNameField, results, lastName);
                foundLastName = true;
                foundContra = true;
            }

            // foundLastName is also set by the first-name-only branch, so any created name field
            // removes the company result on this page and reports foundName.
            if (foundLastName)
            {
                results.RemoveResult(company, nameResult.Page);
                foundName = true;
                return;
            }
        }

        // Otherwise the whole text is stored under the company field, but only if
        // IsCompany.Validate accepts it.
        if (valreza.Learning.Core.Services.SupplierFinder.Iban.IsCompany.Validate(nameResult.Text))
        {
            CloneAndAddResult(nameResult, results, company);
        }
    }


    /// <summary>
    /// Finds the OCR item for the name part through GetItem, falling back to the first inner item,
    /// passes 100 to ToRecognitionResult, then overwrites Text so the stored value is exactly the
    /// name part even when the region belongs to a larger item.
    /// </summary>
    private static void CreateResultByText(RecognitionResult nameResult, string fieldName, RecognitionResultSet results, string text)
    {
        var item = GetItem(text, nameResult.LinkedOcrItem.InnerItems);
        if (item == null)
        {
            item = nameResult.LinkedOcrItem.InnerItems.FirstOrDefault();
        }
        //create result for the field with split item
        var newResult = item.ToRecognitionResult(fieldName, 100);
        newResult.Text = text;
        CloneAndAddResult(newResult, results, fieldName);
    }

    /// <summary>
    /// Tries an exact text match first; otherwise it looks for consecutive items whose texts each
    /// occur inside value. Example: value "Hans-Peter" and items "Herr", "Hans-", "Peter" give
    /// "Hans-" then "Hans- Peter", which equals value once spaces are ignored, so the last two
    /// items are selected.
    /// </summary>
    public static OcrItem GetItem(string value, List<OcrItem> items)
    {
        if (items == null)
            return null;
        var result = items.FirstOrDefault(c => c.Text == value);
        if (result != null)
        {
            return result;
        }
        var selecteditems = new List<OcrItem>();
        var restoredValue = "";
        foreach (var i in items)
        {
            if (value.Contains(i.Text))
            {
                if (!string.IsNullOrEmpty(restoredValue))
                    restoredValue += " ";
                restoredValue += i.Text;
                selecteditems.Add(i);
            }
            else
            {
                // An item not contained in value ends the current run, so only consecutive items
                // are combined.
                restoredValue = "";
                selecteditems = new List<OcrItem>();
            }
            // Comparing without spaces also accepts runs where OCR split a word that value writes
            // as one.
            if (restoredValue == value || restoredValue.Replace(" ", "") == value.Replace(" ", ""))
            {
                break;
            }
        }

        // If the loop ended without a full match, selecteditems holds the last run of contained
        // items, which may cover only part of value.
        if (selecteditems.Any())
        {
            return GetConnectedItem(selecteditems);
        }

        return null;
    }

    /// <summary>
    /// A single item is returned as a copy made with Clone(false).
    /// </summary>
    public static OcrItem GetConnectedItem(this IEnumerable<OcrItem> items, bool singleLine = false)
    {
        if (items.Count() == 1)
        {
            return items.ElementAt(0).Clone(false);
        }

        var firstitem = items.ElementAt(0).Clone(false);

        var others = new List<OcrItem>();

        if (others.Count <= 0)
        {
            return firstitem;
        }

        var newRegion = firstitem.Region;
        var newOcrItem = new OcrItem
        {
            Line = firstitem.Line,
            Page = firstitem.Page,
            Region = newRegion
        };
        foreach (var other in others)
        {
            if (!string.IsNullOrEmpty(newOcrItem.Text))
            {
                newOcrItem.Text += singleLine ? "" : Environment.NewLine;
            }
            newOcrItem.Text += other.Text;
            newRegion = newRegion.ConnectRectangle(other.Region);
        }

        newOcrItem.Region = newRegion;

        return newOcrItem;
    }

    /// <summary>
    /// Returns the last word for two- or three-word names and an empty string otherwise.
    /// </summary>
    private static string GetPossibleLastName(string[] splitted)
    {
        if (splitted.Length == 2)
            return splitted.LastOrDefault();
        else if (splitted.Length == 3)
        {
            return splitted.LastOrDefault();
        }
        return string.Empty;
    }

    /// <summary>
    /// For three words it joins the first two: "Karl Heinz Schmidt" gives "Karl Heinz", and "Hans
    /// -Peter Müller" gives "Hans-Peter".
    /// </summary>
    private static string GetPossibleFirstName(string[] splitted)
    {
        if (splitted.Length == 2)
            return splitted.FirstOrDefault();
        else if (splitted.Length == 3)
        {
            var lastEntries = splitted.Take(2);
            var actualFirstName = "";
            foreach (var entry in lastEntries)
            {
                // No space is inserted when the text so far ends with a hyphen or the next word
                // starts with one.
                if (!actualFirstName.EndsWith("-") && !entry.StartsWith("-"))
                    if (!string.IsNullOrEmpty(actualFirstName))
                        actualFirstName += " ";
                actualFirstName += entry;

            }
            if (!string.IsNullOrEmpty(actualFirstName))
                return actualFirstName;
        }
        return string.Empty;
    }

    /// <summary>
    /// Changes the text in place; null results and empty texts are skipped.
    /// </summary>
    private static void CorrectCaseAndUmlaut(RecognitionResult recognitionResult)
    {
        if (recognitionResult == null)
            return;
        if (!string.IsNullOrEmpty(recognitionResult.Text))
        {
            if (recognitionResult.LinkedOcrItem != null)
            {
                //Only correct if the recognition result with restored umlauts matches the text of the linked item
                var ocrwithumlauttext = recognitionResult.Text.ToLower().RestoreUmlaut();
                var ocrlinkeditemtext = recognitionResult.LinkedOcrItem.Text.ToLower();
                // Restored umlauts are adopted only when their lowercase form equals the linked
                // OCR item's lowercase text; case correction then runs whether or not this
                // matched.
                if (ocrwithumlauttext == ocrlinkeditemtext)
                {
                    recognitionResult.Text = recognitionResult.Text.RestoreUmlaut();
                }
            }
            var correctCaseText = recognitionResult.Text.CorrectCase(true);
            recognitionResult.Text = correctCaseText;
        }
    }

    /// <summary>
    /// Null input is ignored. The clone is renamed to newFieldName, added with AddResult(…, false),
    /// and stored in Fields, overwriting an existing entry of that name.
    /// </summary>
    private static void CloneAndAddResult(RecognitionResult result, RecognitionResultSet results, string newFieldName)
    {
        if (result != null)
        {
            CorrectCaseAndUmlaut(result);
            var newResult = (RecognitionResult)result.Clone();
            newResult.OriginalName = newFieldName;
            newResult.ItemName = newFieldName;
            results.AddResult(newResult, false);
            CorrectCaseAndUmlaut(newResult);
            if (!results.Fields.ContainsKey(newFieldName))
            {
                results.Fields.Add(newFieldName, newResult);
            }
            else
            {
                results.Fields[newFieldName] = newResult;
            }
        }
    }

    #endregion

    #region Invoicing

    /// <summary>
    /// Returns true as soon as any pair passes EqualityChecker.Compare on internal value and text;
    /// an empty list on either side gives false.
    /// </summary>
    private static bool Compare(List<RecognitionResult> results1, List<RecognitionResult> results2)
    {
        foreach (var r1 in results1)
        {
            foreach (var r2 in results2)
            {
                var match = valreza.CaptureThis.Common.Recognition.EqualityChecker.Compare(r1.InternalValue, r2.InternalValue, r1.Text, r2.Text, false, new List<string>());
                if (match)
                    return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Collects, in page order, each page's result for fieldName and skips pages without one.
    /// </summary>
    private static List<RecognitionResult> GetResultFromPages(List<int> pages, string fieldName, RecognitionResultSet results)
    {
        List<RecognitionResult> result = new List<RecognitionResult>();

        foreach (int i in pages)
        {
            var foundResult = results.GetResult(fieldName, i);
            if (foundResult != null)
            {
                result.Add(foundResult);
            }
        }

        return result;
    }

    /// <summary>
    /// Walks pages in order and, at the first page holding a result for every name, promotes them
    /// all through AddResult and returns true. Exceptions are swallowed and give false. An empty
    /// name list matches the first page and promotes nothing.
    /// </summary>
    public static bool PriorizeFieldGroup(List<string> fieldNames, List<int> pages, RecognitionResultSet results)
    {
        try
        {
            foreach (var page in pages)
            {
                List<RecognitionResult> founds = new List<RecognitionResult>();
                foreach (var fieldName in fieldNames)
                {
                    var result = results.GetResult(fieldName, page);
                    if (result != null)
                    {
                        founds.Add(result);
                    }
                }

                if (founds.Count == fieldNames.Count)
                {
                    //transfer to page group results  
                    foreach (var found in founds)
                    {
                        FieldFromInvoicePriorizer.AddResult(results, found);
                    }
                    return true;
                }

            }
        }
        catch (Exception)
        {
        }
        return false;
    }

    /// <summary>
    /// Replaces the Fields entry with result, then removes from every page any other result of the
    /// same name whose value EqualityChecker.Compare rejects. Example: promoting "R-100" from page
    /// 2 removes a differing InvoiceNo on page 4, while an equal value on page 4 stays.
    /// </summary>
    private static void AddResult(RecognitionResultSet results, RecognitionResult result)
    {
        if (results.Fields.ContainsKey(result.ItemName))
        {
            results.Fields.Remove(result.ItemName);
        }
        foreach (var pageResult in results.PageResults)
        {
            if (pageResult.Value.ContainsKey(result.ItemName))
            {
                var other = pageResult.Value[result.ItemName];
                if (other != result)
                {
                    var isMatching = EqualityChecker.Compare(result.InternalValue, other.InternalValue, result.Text, other.Text, false, new List<string>());
                    if (!isMatching)
                    {
                        pageResult.Value.Remove(other.ItemName);
                    }
                }
            }
        }
        results.Fields.Add(result.ItemName, result);
    }


    /// <summary>
    /// returns true if the vin, first admission or licence number match.
    /// </summary>
    /// <param name="results"></param>
    /// <param name="invoicePages"></param>
    /// <param name="calculationPages"></param>
    /// <returns></returns>
    public static bool InvoicePagesBelongToCalculation(List<int> invoicePages, List<int> calculationPages, RecognitionResultSet results)
    {

        // An empty calculation page list gives false at once; otherwise a single matching pair in
        // any one of the three fields is enough.
        if (calculationPages.Count == 0)
            return false;

        //Vehicle and Calculation
        List<RecognitionResult> invoiceVins = GetResultFromPages(invoicePages, "Fahrgestellnummer", results);
        List<RecognitionResult> invoicePLs = GetResultFromPages(invoicePages, "Erste Zulassung", results);
        List<RecognitionResult> invoiceKFZs = GetResultFromPages(invoicePages, "KFZ Kennzeichen", results);


        List<RecognitionResult> calculationVins = GetResultFromPages(calculationPages, "Fahrgestellnummer", results);
        List<RecognitionResult> calculationPLs = GetResultFromPages(calculationPages, "Erste Zulassung", results);
        List<RecognitionResult> calculationKFZs = GetResultFromPages(calculationPages, "KFZ Kennzeichen", results);

        if (Compare(calculationVins, invoiceVins))
            return true;
        if (Compare(invoicePLs, calculationPLs))
            return true;
        if (Compare(invoiceKFZs, calculationKFZs))
            return true;

        return false;
    }

    #endregion
}

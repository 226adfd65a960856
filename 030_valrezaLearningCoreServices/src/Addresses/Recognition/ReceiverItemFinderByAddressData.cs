/*
 * Fills the receiver address fields (RecCompany, RecStreet, RecZipCode, RecCity, RecCountry) of a
 * recognition document in two passes. First it resolves a stored address for the current client,
 * either by the debitor number read from the document or as the client's first address. It then
 * hands each value of that address, with the OCR items already tied to receiver fields, to the
 * inherited page search. Then, if a receiver region was recognized, it reads the OCR lines of the
 * largest such region and fills country, zip, city, street and company, in that order, for fields
 * still needing recognition. That pass shares one shrinking list of unused OCR items, and city and
 * street are anchored on the zip result found before them.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

using Ninject;

using valreza.AF.Common;
using valreza.AF.Common.Extensions;
using valreza.AF.Common.Logging;
using valreza.AF.Common.PageOcr;
using valreza.CaptureThis.Common.Constants;
using valreza.CaptureThis.Common.Extensions;
using valreza.CaptureThis.Common.Profiles;
using valreza.CaptureThis.Common.Recognition;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.Addresses;
using valreza.Learning.Core.IServices.Addresses.Clients;
using valreza.Learning.Core.IServices.Log;
using valreza.Learning.Core.IServices.ValueLists;
using valreza.Learning.Domain.Entities.Addresses.Clients;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.ValueObjects.Recognition;


namespace valreza.Learning.Core.Services.Addresses.Recognition
{
  /// <summary>
  /// Findet Empfängerdaten. Zum einen per Komposition an anderen Feldern, zum anderen per
  /// Suche nach hinterlegten Daten.
  /// </summary>
  public class ReceiverItemFinderByAddressData : ItemFinderByAddressDataBase
  {
    /// <summary>
    /// Class-wide logger; the per-document timing below goes through ILogService instead, so that
    /// it is written against the recognition container.
    /// </summary>
    private static readonly ILog _log = LogManager.GetLogger(typeof(ReceiverItemFinderByAddressData)); //#B7159

    /// <summary>
    /// Writes its results into the container's recognition document and never throws, because every
    /// exception is caught and logged at the end. The stored-address search runs only when an
    /// address was resolved, and the region fallback only when a ReceiverRegion was recognized.
    /// Both can run in one call; the fallback then leaves alone fields whose final result no longer
    /// needs recognition according to MustRecognize.
    /// </summary>
    public void SearchForAddressValuesBySelectedReceiverData(RecognitionContainer recognitionContainer)
    {
      try
      {
        // Holds an Address entity; null means no stored address was found, and the page search
        // below is then skipped.
        Learning.Domain.Entities.Addresses.Address client = null;
        var profile = recognitionContainer.Profile;

        var fieldService = AF.Common.IoC_Kernel.Kernel.Instance.Get<IFieldService>();

        // Falls back to Client.ValbeNorlientId when the container has no client; a value of zero
        // or less skips the address lookup entirely, leaving client null.
        var clientId = recognitionContainer.Client?.Id ?? Client.ValbeNorlientId;
        if (clientId > 0)
        {
          // Profile setting, false when not configured: when true, the address is looked up by the
          // debitor number already recognized on the document instead of taking the client's
          // stored address.
          var receiverInsteadOfClientOnIncomingDocument = profile.GetCustomSettingValue(ProfileCustomSettingConstants.Recognition_UseReceiverInsteadOfClientOnIncomingDocuments4Values, false);
          if (receiverInsteadOfClientOnIncomingDocument)
          {
            var debitNumberField = fieldService.GetFieldByInternalName("DebitorNumber");
            // When the DebitorNumber field has no final result or its text is blank, no lookup is
            // done and client stays null without any log entry.
            var debitNumberResult = recognitionContainer.RecognitionDocument.GetFinalResult(debitNumberField);
            if (debitNumberResult != null)
            {
              var debitNumber = debitNumberResult.Text;
              if (!string.IsNullOrWhiteSpace(debitNumber))
              {
                // Searches addresses of type Client by the read external number, scoped to the
                // client id and the profile id.
                client =
                  AF.Common.IoC_Kernel.Kernel.Instance.Get<IAddressService>().GetAddressByExternalNumber(
                    debitNumber,
                    Learning.Domain.Entities.Addresses.AddressConnections.AddressType.Client,
                    CaptureThis.Common.Doctypes.DocumentInputType.OptimalRecognition4Values,
                    clientId,
                    profile.Id);

                if (client == null)
                {
                  _log.ErrorFormat("Keine Adresse für {0} gefunden!", debitNumber);
                }
              }
            }
          }
          else
          {
            var clientService =
              AF.Common.IoC_Kernel.Kernel.Instance.Get<IClientService>();

            var addresses = clientService.GetAddressesForClient(clientId);
            // Only the first address of the client is used; an empty list yields null and the
            // error below.
            client = addresses.FirstOrDefault();

            if (client == null)
            {
              // Logs the client's external number, or the numeric id when the container has no
              // client or the number is null.
              _log.ErrorFormat("Keine Adresse für {0} gefunden!",
                (object)recognitionContainer.Client?.ExternalNumber ?? clientId);
            }
          }
        }

        // get region for empfänger
        var field = fieldService.GetFieldByInternalName("ReceiverRegion");
        // Regions are fetched independently of the address lookup, so the region fallback at the
        // end still runs when no address was found.
        var recognizedRegions = FieldRegionRecognition.GetRecognizedRegions(recognitionContainer, field);

        if (client != null) //!#260910-99-5549
        {
          // Times only the stored-address search; the duration goes to the container's log with
          // level Debug.
          var sw = new Stopwatch();
          sw.Start();

          // ReceiverRegion is added so OCR items linked to the region are gathered too; Distinct
          // guards against it already being among the receiver names.
          var internalFieldNames = ReceiverConstantFieldNames.GetAllInternalNames();
          internalFieldNames.Add("ReceiverRegion");

          // get ocr items
          var existingOcrItems = GetExistingOcrItems(recognitionContainer, internalFieldNames.Distinct().ToArray());

          // Company and street are compared through normalizers, while zip, city and country are
          // passed without one.
          FindDataBySelectedAddressOnPages(recognitionContainer, "RecCompany",
            client.Name, existingOcrItems, NormalizeCompanyName);
          FindDataBySelectedAddressOnPages(recognitionContainer, "RecStreet",
            client.Street, existingOcrItems, NormalizeStreet);

          FindDataBySelectedAddressOnPages(recognitionContainer, "RecZipCode",
            client.Zip, existingOcrItems);
          FindDataBySelectedAddressOnPages(recognitionContainer, "RecCity",
            client.City, existingOcrItems);
          FindDataBySelectedAddressOnPages(recognitionContainer, "RecCountry",
            client.Country, existingOcrItems);

          sw.Stop();
          AF.Common.IoC_Kernel.Kernel.Instance.Get<ILogService>().WriteLog(recognitionContainer,
            string.Format("Run SearchForAddressValuesBySelectedReceiverData in {0}ms", sw.ElapsedMilliseconds), "Debug", null);
        }

        if (recognizedRegions.Any())
        {
          // clientId is passed on for the country value-list lookup.
          RecognizeMissingData(recognitionContainer, recognizedRegions, fieldService, clientId);
        }
      }
      catch (Exception ex)
      {
        _log.Error(ex);
      }
    }

    /// <summary>
    /// Reads receiver fields from the text of the largest recognized receiver region. Each result
    /// it adds is marked RecognitionSource.UnsafeByRecorded. City and street are skipped when no
    /// zip result exists.
    /// </summary>
    private static void RecognizeMissingData(RecognitionContainer recognitionContainer,
      List<RecognitionResult> receiverRegionResults, IFieldService fieldService, int clientId)
    {
      // Ordered by region area; every smaller region is ignored.
      var largestReceiverRegion =
        receiverRegionResults.OrderByDescending(x => x.Region.GetArea()).FirstOrDefault();

      // Nothing to work with when the region has no linked OCR item or that item has no inner
      // items.
      if (largestReceiverRegion == null || largestReceiverRegion.LinkedOcrItem == null ||
        largestReceiverRegion.LinkedOcrItem.InnerItems == null ||

        !largestReceiverRegion.LinkedOcrItem.InnerItems.Any()) return;

      var ocrItems = largestReceiverRegion.LinkedOcrItem.InnerItems;

      // Working copy sorted top to bottom, left to right; items are removed from it as fields
      // claim them, while ocrItems itself stays unchanged.
      var remainingOcrItems = ocrItems
             .OrderBy(x => x.Line)
             .ThenBy(x => x.Region.Left)
             .ToList();

      // find missing country
      const string invoiceAddressableFieldInternalName = "RecCompany";

      // get field
      var valueListRecognitionService =
        AF.Common.IoC_Kernel.Kernel.Instance.Get<IValueListRecognitionService>();

      // Existing final results; those that no longer need recognition keep their values, and their
      // OCR items are taken out of the working list before any search.
      var iasName = recognitionContainer.RecognitionDocument.GetFinalResult(invoiceAddressableFieldInternalName);
      var iasStreet = recognitionContainer.RecognitionDocument.GetFinalResult("RecStreet");
      var iasZip = recognitionContainer.RecognitionDocument.GetFinalResult("RecZipCode");
      var iasCity = recognitionContainer.RecognitionDocument.GetFinalResult("RecCity");
      var iasCountry = recognitionContainer.RecognitionDocument.GetFinalResult("RecCountry");

      RemoveUsedItems(remainingOcrItems, iasName, iasStreet, iasZip, iasCity, iasCountry);
                                                                     
      if (MustRecognize(iasCountry))
      {
        var countryField = fieldService.GetFieldByInternalName("ReceiverCountry");
        if (countryField != null)
        {
          // The country search runs over combinations of all inner items, not only unused ones,
          // starting at the bottom line and, within a line, with the item whose right edge is
          // leftmost.
          var ocrCombinations = ocrItems.GetOcrItemCombinations(false, 1000)
                                        .OrderByDescending(x => x.Line)
                                        .ThenBy(x => x.Region.Right);

          if (countryField.ValueLists.Any())
          {
            // Only the first value list of the field is consulted.
            var valueList = countryField.ValueLists[0]; // Must be any is checked above.

            foreach (var ocrItem in ocrCombinations)
            {
              // Only the first combination yielding any value-list match is used; the outer break
              // ends the search right after it.
              var vld = valueListRecognitionService.Recognize(ocrItem.Text, valueList, clientId);
              if (vld.Any())
              {
                // The longest matched key wins, e.g. a 14-character key beats a 7-character one;
                // the inner break stores only that single value.
                foreach (var valueRow in vld.OrderByDescending(x => x.Key.Length))
                {
                  var value = valueRow.Value;
                  // Created under the name RecCountry, then bound to the id and internal name of
                  // the field fetched as ReceiverCountry.
                  var result =
                    ocrItem.ToRecognitionResult("RecCountry",
                      RecognitionSource.UnsafeByRecorded, ValidityContainer.UnsafeByDatabase);
                  result.FieldId = countryField.Id;
                  result.InternalNameOfField = countryField.InternalName; //!
                  result.Set(value);

                  recognitionContainer.RecognitionDocument.AddFinalResult(result);

                  // Takes the matched combination out of the unused list so zip and later steps do
                  // not reuse its text.
                  new RemoveOcrItemsHelper(30000).RemoveOcrItem(remainingOcrItems, ocrItem);

                  break;
                }

                break;
              }
            }
          }
        }
        else
        {
          _log.WarnFormat("Feld {0} nicht vorhanden", "ReceiverCountry");
        }
      }

      if (MustRecognize(iasZip))
      {
        var zipItems = new List<OcrItem>();
        var zipResults = new List<OcrItem>();

        // Combinations are built from unused items only and never span more than one line.
        var ocrCombinationSettings = new CaptureThis.Common.Extensions.GetOcrItemCombinationHelper.OcrItemCombinationSettings(); //#151105-13-6117
        ocrCombinationSettings.AllowMultiline = false;
        ocrCombinationSettings.UseNewLineForMultiline = false;
        var ocrCombination = remainingOcrItems.GetOcrItemCombinations(ocrCombinationSettings);

        foreach (var innerItem in ocrCombination)
        {
          var indexText = innerItem.Text.TrimSpecialChars();
          // First pattern: up to two capital letters, optional space and hyphen, then 3 to 7
          // digits, e.g. D-12345 or 1010.
          if (System.Text.RegularExpressions.Regex.IsMatch(indexText, @"^[A-Z]?[A-Z]?\s?[-]?\s?\d{3,7}$"))
          {
            // Is probably index with 1-4 char prefix:
            var receiverIndexItemCombination = remainingOcrItems.Where(x => x.Line == innerItem.Line);
            var connectedItem = receiverIndexItemCombination.ConnectItem();
            var connectedItemText = connectedItem.Text.ToUpper();
            if (connectedItemText.Contains("BOX") ||
                connectedItemText.Contains("POSTFACH")) continue;
            
            zipResults.Add(innerItem);
          }
          else if (System.Text.RegularExpressions.Regex.IsMatch(indexText, @"^[A-Z][0-9][A-Z]\s?[0-9][A-Z][0-9]$")) //#150915-15-5886
          {
            // Reached for a letter-digit-letter, digit-letter-digit text such as K1A 0B1; unlike
            // the first pattern, no post-box check is made.
            zipResults.Add(innerItem);
          }
          else if (System.Text.RegularExpressions.Regex.IsMatch(indexText, @"^[0-9]{3,5}s?[-]\s?[0-9]{4}$")) //z.B. US-Ext 12345-6789 //#150915-15-5886
          {
            // Reached for 3 to 5 digits, a hyphen and four digits, e.g. 12345- 6789; no post-box
            // check here either.
            zipResults.Add(innerItem);
          }
        }

        if (zipResults.Any())
        {
          // The longest text wins, and among equal lengths the earliest combination is kept since
          // OrderByDescending is stable; e.g. with 12345 and D-12345 both matching, D-12345 is
          // taken.
          var zipOcrResult = zipResults.OrderByDescending(x => x.Text.Length).FirstOrDefault();

          // Reassigning iasZip makes city and street anchor on this new result; without a match
          // iasZip keeps the earlier result, which may be empty or unsafe.
          iasZip = zipOcrResult.ToRecognitionResult("RecZipCode", RecognitionSource.UnsafeByRecorded, ValidityContainer.Default);
          zipItems.Add(zipOcrResult);
          iasZip.Set(iasZip.Text.TrimSpecialChars());
          recognitionContainer.RecognitionDocument.AddFinalResult(iasZip);
          _log.InfoFormat("Found {1} for {0}!", iasZip.FieldName, iasZip.Text);
        }

        // remove
        new RemoveOcrItemsHelper(30000).RemoveOcrItems(remainingOcrItems, zipItems);
      }


      // get missing city
      if (MustRecognize(iasCity))
      {
        var cityItems = new List<OcrItem>();

        // Without a zip result the city stays unrecognized.
        if (!iasZip.IsNullOrEmpty())
        {
          // right collects unused items on the zip's line that end before the zip starts; left
          // collects those beginning after it ends.
          var right = remainingOcrItems
            .Where(x => x.Line == iasZip.Line) //#150909-09-5827
            .Where(x => x.Region.Right < iasZip.Region.Left)
            .ToList();

          var left = remainingOcrItems
           .Where(x => x.Line == iasZip.Line) //#150909-09-5827
           .Where(x => x.Region.Left > iasZip.Region.Right)
           .ToList();

          var rightSum = right.Any() ? right.Sum(x => x.Text.Length) : 0;
          var leftSum = left.Any() ? left.Sum(x => x.Text.Length) : 0;

          // The side with more characters becomes the city, and on a tie, including both empty,
          // left wins. E.g. "10115 Berlin": right sums to 0, left to 6, so the items after the zip
          // are taken.
          var cityAssignFile = rightSum > leftSum ? right : left;
          if (cityAssignFile.Any())
          {
            var cityOcrResult = cityAssignFile.ConnectItem();
            iasCity = cityOcrResult.ToRecognitionResult("RecCity", RecognitionSource.UnsafeByRecorded, ValidityContainer.Default);
            iasCity.Set(iasCity.Text.TrimSpecialChars());
            recognitionContainer.RecognitionDocument.AddFinalResult(iasCity);

            // remove
            foreach (var Item in cityAssignFile)
            {
                // Copied out before removal because cityAssignFile must be complete before the
                // helper edits remainingOcrItems.
                cityItems.Add(Item);
            }
          }
        }

        // remove
        new RemoveOcrItemsHelper(30000).RemoveOcrItems(remainingOcrItems, cityItems);
      }

      // get missing street
      if (MustRecognize(iasStreet))
      {
        var streetItems = new List<OcrItem>();

        if (!iasZip.IsNullOrEmpty())
        {
          // Get all remaining result from above the found Zip/City
          var streetCandidates = remainingOcrItems.Where(x => (x.Line < iasZip.Line) && (MustRecognize(iasName) || (x.Line > iasName.Line)))
            .OrderByDescending(x => ContainsStreetWord(x.Text))
            .ThenByDescending(x => ContainsHouseNo(x))
            .ThenByDescending(x => x.Line)
            .ThenByDescending(x => x.Region.Right); //!
          // Candidates are unused items above the zip line and, when a company result is kept,
          // below its line. The ordering prefers a street word, then any digit, then the line
          // nearest the zip, then the rightmost item.
          var streetItem = streetCandidates.FirstOrDefault();

          if (streetItem != null)
          {
            // The whole line of the winning item forms the street; streetCandidates is a deferred
            // query over remainingOcrItems and is re-evaluated here.
            var lastRowItems = streetCandidates.Where(x => (x.Line == streetItem.Line));

            var streetOcrResult = lastRowItems.ConnectItem();

            iasStreet = streetOcrResult.ToRecognitionResult("RecStreet", RecognitionSource.UnsafeByRecorded, ValidityContainer.Default);
            iasStreet.Set(iasStreet.Text.TrimSpecialChars());
            recognitionContainer.RecognitionDocument.AddFinalResult(iasStreet);

            // remove
            foreach (var sitem in lastRowItems)
            {
                // Items are copied into streetItems before removal because lastRowItems is a lazy
                // query over remainingOcrItems, which must not change while it is enumerated.
                streetItems.Add(sitem);
            }
          }

          // remove
          new RemoveOcrItemsHelper(30000).RemoveOcrItems(remainingOcrItems, streetItems);
        }
      }

      // get company                            
      if (MustRecognize(iasName))
      {
        var companyItems = new List<OcrItem>();

        // Ordered top to bottom so that First yields the topmost line.
        var orderedOcrItems = remainingOcrItems.OrderBy(x => x.Line).ThenBy(x => x.Region.Left);

        if (orderedOcrItems.Any())
        {
          var firstLine = orderedOcrItems.First().Line;
          int? lineEnd = null;
          // First item whose whole text, upper-cased and trimmed, is a legal-form word such as
          // GMBH; its line closes the company block.
          var limitOcrItem = orderedOcrItems.FirstOrDefault(x => ContainsCompanyWord(x.Text));
          if (limitOcrItem != null) lineEnd = limitOcrItem.Line;


          var receiverIndexItemCombination = remainingOcrItems.Where(x=> (x.Line == firstLine) || ((lineEnd != null) && (x.Line <= (int)lineEnd)));

          if (receiverIndexItemCombination.Any())
          {
            var companyOcrResult = receiverIndexItemCombination.ConnectItem();

            iasName = companyOcrResult.ToRecognitionResult("RecCompany", RecognitionSource.UnsafeByRecorded, ValidityContainer.Default);
            iasName.Set(iasName.Text.TrimSpecialChars());
            recognitionContainer.RecognitionDocument.AddFinalResult(iasName);

            // remove
            foreach (var sitem in receiverIndexItemCombination)
            {
                // Copied before removal for the same reason as the street items: the lazy query
                // reads remainingOcrItems.
                companyItems.Add(sitem);
            }
          }

          // remove
          new RemoveOcrItemsHelper(30000).RemoveOcrItems(remainingOcrItems, companyItems);
        }
      }

      // Whatever is still unused is only logged at debug level and assigned to no field.
      if (remainingOcrItems.Any())
      {
        // #150916-07-5895 debug "no used OCR items"
        var dbgText = string.Join(" ",
          remainingOcrItems.OrderBy(x => x.Line).ThenBy(x => x.Region.Left).Select(x => x.Text));
        _log.DebugFormat("No used OCR Items in Receiver Region: {0}", dbgText);
      }
    }

    /// <summary>
    /// True when the text contains any digit, since a single digit already satisfies \d{1,4}.
    /// </summary>
    private static bool ContainsHouseNo(OcrItem x)
    {
      var matched = System.Text.RegularExpressions.Regex.IsMatch(x.Text, @"\d{1,4}");
      return matched;
    }

    /// <summary>
    /// Case-insensitive substring test for street terms, except ST. and NO., which must be the
    /// entire text. Being a substring test, WAY also matches a text such as NORWAY.
    /// </summary>
    private static bool ContainsStreetWord(string argText)
    {
      var upperVer = argText.ToUpper();
      if (upperVer.Contains("STREET") ||
          upperVer.Contains("DRIVE") ||
          upperVer.Contains("STRAßE") ||
          upperVer.Contains("STRASSE") ||
          upperVer.Contains("ALLEE") ||
          upperVer.Contains("WAY") ||
          upperVer.Contains("WEG") || 
          upperVer.Contains("GASSE") || 
          upperVer.Contains("AVENUE") || 
          upperVer.Contains("STR.") || //19-03-01 avoid false match for Str in Sri Lanka : The added point need recheking the word "STR" with it
          upperVer.Contains("ROAD") ||
          upperVer.Contains("BLVD.") || //19-03-01 avoid false match for Str in Sri Lanka : The added point need recheking the word "BlVD" with it
          upperVer.Contains("BOULEVARD") ||
          upperVer.Equals("ST.") || // // avoid false match for Str in Sri Lanka : The added point need recheking the word "ST" with it because "STR" can be confusedw with it
          upperVer.Equals("NO."))
        return true;

      return false;
    }

    /// <summary>
    /// Exact match only, after upper-casing and trimming special characters, so an item GmbH
    /// qualifies but a single item Bau GmbH does not.
    /// </summary>
    private static bool ContainsCompanyWord(string argText)
    {
      var upperVer = argText.ToUpper().TrimSpecialChars();
      if (upperVer.Equals("LTD") ||
          upperVer.Equals("LIMITED") ||
          upperVer.Equals("GMBH") ||
          upperVer.Equals("OHG") ||
          upperVer.Equals("KG") ||
          upperVer.Equals("CO") ||
          upperVer.Equals("AKTIEN GESELLSCHAFT") ||
          upperVer.Equals("AG") ||
          upperVer.Equals("CORPORATION") ||
          upperVer.Equals("INCORPORATED") ||
          upperVer.Equals("INC"))
        return true;

      return false;
    }

    /// <summary>
    /// For each kept result, removes its linked OCR item and that item's inner items from the
    /// working list; results that still need recognition leave their items available. List.Remove
    /// takes out only the first equal occurrence.
    /// </summary>
    private static void RemoveUsedItems(List<OcrItem> remainingOcrItems, params RecognitionResult[] results)
    {
      foreach (var r in results)
      {
        if (MustRecognize(r)) continue;

        if (r.LinkedOcrItem != null)
        {
          remainingOcrItems.Remove(r.LinkedOcrItem);
          if (r.LinkedOcrItem.InnerItems != null)
          {
            foreach (var i in r.LinkedOcrItem.InnerItems)
            {
              remainingOcrItems.Remove(i);
            }
          }
        }
      }
    }



    /// <summary>
    /// True when the result is null or empty, or when it is neither safe by validity nor from a
    /// learning source; a safe or learned result is therefore never replaced by the region
    /// fallback.
    /// </summary>
    private static bool MustRecognize(RecognitionResult addressResult)
    {
      return ((addressResult == null) || addressResult.IsNullOrEmpty()) || 
        (!addressResult.Validity.IsSafe() && !addressResult.RecognitionSource.IsLearning());
    }
  }


}

/*
 * Fills the UserDefined2 final result of a recognition container with a row from that field's
 * value lists, by matching key values against recognized text. Three sources are tried in order,
 * and the first that yields a row wins: the supplier result RecCity, then the OCR words on the
 * line where RecZipCode was found, then the OCR words inside the region of the
 * ExternalClientNumber result. Keys are limited to the container's client, and CheckForEntry
 * matches them as case-insensitive substrings. Any exception is logged and reported as no match.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using valreza.AF.Common;
using valreza.AF.Common.IoC_Kernel;
using valreza.AF.Common.Logging;
using valreza.AF.Common.PageOcr;
using valreza.CaptureThis.Common.Recognition;
using valreza.Learning.Core.IServices;
using valreza.Learning.Domain.ValueObjects.Recognition;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.Domain.ValueObjects.Addresses;
using Ninject;

namespace valreza.Recognition.LearningSolution
{
    public class ReceiverLocationRecognition
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(ReceiverLocationRecognition));

        public bool RecognizeReceiverLocation(RecognitionContainer container)
        {
            try
            {
                var fieldService = Kernel.Instance.Get<IFieldService>();
                var field = fieldService.GetFieldByInternalName("UserDefined2");

                // Without value lists there is nothing to match against, so the method returns
                // false before touching the document.
                if (!field.ValueLists.Any()) //keine db gefunden
                {
                    return false;
                }
                //NOTE: Bis jetzt sind wir immer davon ausgegangen, dass die DB zu einem einzigen Mandanten gehört
                //Mit dem UserDefined2 sind wir nicht gezwungen dies zu tun. 
                var valueListService = Kernel.Instance.Get<IValueListService>();
                var clientId = new List<int> { container.ClientId };
                var databaseSearchCache = valueListService.CreateDatabaseSearchCache(field.ValueLists, false);
                // Candidate keys come only from the container's client, and the lookup later
                // passes the same client id again.
                var possibleKeys = databaseSearchCache.GetKeyValues(clientId);

                // Obtained once and handed to every check; the first check that finds a row sets
                // it.
                var result = container.RecognitionDocument.GetOrCreateFinalResult(field);

                // Bessere Stadt finden, da Postleitzahl oft schlecht erkannt wird
                if (container.RecognitionDocument.SupplierResults != null)
                {
                    // The city text is tried as one string, so a key found anywhere inside it
                    // counts as a match.
                    var result1 = container.RecognitionDocument.SupplierResults.GetResult("RecCity");
                    if (result1 != null)
                    {
                        if (CheckForEntry(databaseSearchCache, result, result1.Text, possibleKeys, container.ClientId)) return true;
                    }
                }

                //PLZ Von vorher abgleichen und dann abfragen
                if (container.RecognitionDocument.SupplierResults != null)
                {
                    var result1 = container.RecognitionDocument.SupplierResults.GetResult("RecZipCode");
                    if (result1 != null)
                    {
                        // Instead of the zip code's own text, every word on its OCR line is tried,
                        // so a city written beside the code can still match.
                        var page = container.MultiPageResultReader.GetPage(result1.Page);
                        var line = page.GetLine(result1.Line);
                        if (CheckItems(line.InnerItems, databaseSearchCache, result, possibleKeys, container.ClientId)) return true;
                    }
                }

                var fieldClientNumber = fieldService.GetFieldByInternalName("ExternalClientNumber");
                var resultCliNumber = container.RecognitionDocument.GetOrCreateFinalResult(fieldClientNumber);
                // Only a client number that is linked to an OCR item has a page and region worth
                // searching.
                if (resultCliNumber.LinkedOcrItem != null)
                {
                    var page = container.MultiPageResultReader.GetPage(resultCliNumber.Page);
                    if (page != null)
                    {
                        // The words inside that region, with matching edges allowed, are tried one
                        // by one.
                        var itemPE = page.GetItemsAtRectangleEqualAllowed(resultCliNumber.Region, AF.Common.PageOcr.WordType.Word);
                        if (CheckItems(itemPE, databaseSearchCache, result, possibleKeys, container.ClientId)) return true;
                    }
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
            }
            return false;
        }

        /// <summary>
        /// Stops at the first word for which CheckForEntry finds a row.
        /// </summary>
        private static bool CheckItems(ICollection<OcrItem> lineInnerItems, IDatabaseSearchCacheList databaseSearchCache, RecognitionResult result, List<string> possibleKeys, int clientId)
        {
            foreach (var innerWord in lineInnerItems)
            {
                if (CheckForEntry(databaseSearchCache, result, innerWord.Text, possibleKeys, clientId)) return true;
            }

            return false;
        }

        /// <summary>
        /// Keys are tried in the order the cache returned them, and the first key that appears in
        /// the text and resolves to a row is used. A shorter key contained in the text can
        /// therefore win over a longer key later in the list.
        /// </summary>
        private static bool CheckForEntry(IDatabaseSearchCacheList databaseSearchCache, RecognitionResult result, string possibleCity, List<string> possibleKeys, int clientId)
        {
            possibleCity = possibleCity.ToLower();
            IValueRow valueRow = null;
            foreach (var possibleKeyc in possibleKeys)
            {
                var possibleKey = possibleKeyc.ToLower();
                if (possibleCity.Contains(possibleKey))
                {
                    // The lookup uses the key in its original case, because only the comparison is
                    // done in lower case.
                    valueRow = databaseSearchCache.GetEntryByKey(possibleKeyc, clientId, null);
                    if (valueRow != null)
                    {
                        break;
                    }
                }

                // Also tries the text with oe written as ö. For example, koeln becomes köln and
                // then matches the key Köln, which is lowercased to köln.
                var possibleCorrectedCity = possibleCity.Replace("oe", "ö");
                if (possibleCorrectedCity != possibleCity)
                {
                    if (possibleCorrectedCity.Contains(possibleKey))
                    {
                        valueRow = databaseSearchCache.GetEntryByKey(possibleKeyc, clientId, null);
                        if (valueRow != null)
                        {
                            break;
                        }
                    }
                }
            }
            if (valueRow != null)
            {
                // A row is written only when one was found; otherwise the result keeps its earlier
                // value.
                result.Set(valueRow);
                return true;
            }
            return false;
        }
    }
}

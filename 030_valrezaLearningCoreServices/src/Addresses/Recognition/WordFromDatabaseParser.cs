/*
 * Fills a freeform recognition field from database address data when the supplier results hold
 * nothing for that field yet. Recognize checks the container, then InitializeSupplierConfiguration
 * looks up the client's sender address configuration. It allows the column step only when that
 * configuration is active, has a database connection and is not set to work without one. The
 * configuration and client id it finds are kept in instance fields, which Initialize later reads
 * to fetch a database search cache, so InitializeSupplierConfiguration must run first. The two
 * neighbour checks gather OCR words around a word, build combinations of them and keep those whose
 * normalized text matches a column value by Levenshtein comparison.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Ninject;
using valreza.AF.Common.Extensions;
using valreza.AF.Common.Logging;
using valreza.AF.Common.PageOcr;

namespace valreza.Learning.Core.Services.Addresses.Recognition
{
    public class WordFromDatabaseParser
    {
        /// <summary>
        /// Written by every InitializeSupplierConfiguration call and left null when no mapping or
        /// config is found; Initialize returns false while it is null.
        /// </summary>
        private Learning.Domain.Entities.Addresses.AddressConnections.AddressConfig _addressConfig;

        /// <summary>
        /// Client id from the latest InitializeSupplierConfiguration call; 0 when the container had
        /// no client.
        /// </summary>
        private int _clientId;
        

        public void Recognize(Learning.Domain.ValueObjects.Recognition.RecognitionContainer recognitionContainer, string column, string freeformFieldname)
        {
            // A null container is an error, but a missing RecognitionDocument or SupplierResults
            // just ends the call with nothing changed.
            if (recognitionContainer == null)
                throw new ArgumentNullException(nameof(recognitionContainer));

            if (recognitionContainer.RecognitionDocument != null)
            {
                CaptureThis.Common.Recognition.RecognitionResultSetBase results = recognitionContainer.RecognitionDocument.SupplierResults;
                if (results != null)
                {
                    Learning.Domain.Entities.Profiles.Profile profile = recognitionContainer.Profile;
                    CaptureThis.Common.Recognition.RecognitionResult rs = results.GetResult(freeformFieldname);
                    
                    // Nur ausführen, wenn noch kein Ergebnis vorhanden ist
                    if (rs == null)
                    {
                        // The column step runs only when the client's sender address configuration
                        // can be used for a database lookup; see InitializeSupplierConfiguration.
                        if (InitializeSupplierConfiguration(profile, recognitionContainer.Client))
                        {
                            RecognizeColumn(recognitionContainer, column, freeformFieldname);
                        }
                    }
                }
            }

        }

        /// <summary>
        /// Initializes the searchCache.
        /// </summary>
        private bool Initialize(Learning.Domain.Entities.Profiles.Profile profile, Learning.Domain.Entities.Addresses.Clients.Client client, out Learning.Domain.ValueObjects.Addresses.IDatabaseSearchCache searchCache, Learning.Domain.Entities.Addresses.AddressConnections.AddressType addressType)
        {
            // The out parameter must be assigned before the early return, so a caller that gets
            // false also gets a null cache.
            searchCache = null;
            // A missing client reaches the cache lookup as client id -1.
            int clientId = client != null ? client.Id : -1;
            // Depends on _addressConfig from an earlier InitializeSupplierConfiguration call;
            // profile must be non-null because its Id is read for the lookup.
            if (_addressConfig == null)
                return false;
            
            Learning.Core.IServices.Addresses.IAddressService addressService = AF.Common.IoC_Kernel.Kernel.Instance.Get<Learning.Core.IServices.Addresses.IAddressService>();
            searchCache = addressService.GetDatabaseSearchCacheForAddressConfig(_addressConfig.Id, addressType, clientId, true, profile.Id);
            return true;
        }
        
        private bool InitializeSupplierConfiguration(Learning.Domain.Entities.Profiles.Profile profile, Learning.Domain.Entities.Addresses.Clients.Client client)
        {
            Learning.Core.IServices.Addresses.IAddressService addressService = AF.Common.IoC_Kernel.Kernel.Instance.Get<Learning.Core.IServices.Addresses.IAddressService>();
            // Reset on every call so an id from a previous container does not carry over; without
            // a client it stays 0 for the mapping lookup.
            _clientId = 0;
            Learning.Domain.Entities.Addresses.AddressConnections.AddressConfigMapping addressConfigMapping;
            var addressConfigurationData = new Domain.Entities.Addresses.AddressConnectionConfiguration();
            // Starts inactive so that, when no mapping or config is found, the final check fails
            // and the method returns false.
            addressConfigurationData.Active = false;

            if (client != null)
            {
                _clientId = client.Id;
            }

            if (_clientId > 0)
            {
                addressConfigMapping = addressService.GetAddressConfigMapping(_clientId, profile.Id, Domain.Entities.Addresses.AddressConnections.AddressType.Sender);
            }
            else
            {
                addressConfigMapping = addressService.GetAddressConfigMapping(_clientId, profile.Id, Domain.Entities.Addresses.AddressConnections.AddressType.Sender );
            }

            // Cleared before the lookup so a failed lookup leaves null rather than the previous
            // container's config.
            _addressConfig = null;
            if (addressConfigMapping != null)
            {
                var addressConfig = addressService.GetAddressConfig(addressConfigMapping.AddressConfigId);

                if (addressConfig != null)
                {
                    // Data may itself be null; the null test in the final check covers that case.
                    addressConfigurationData = addressConfig.Data;
                }

                _addressConfig = addressConfig;
            }

            // Example: Active true, DBConnection set and UseWithoutConnection false give true; any
            // one of these failing, null data, or no mapping at all gives false.
            if(addressConfigurationData != null && addressConfigurationData.Active && addressConfigurationData.DBConnection != null && !addressConfigurationData.UseWithoutConnection)
            {
                return true;
            }
            else return false;
        }

        private void RecognizeColumn(Learning.Domain.ValueObjects.Recognition.RecognitionContainer container, string columnToCheck, string freeformFieldname)
        {
        }

        private static Services.Recognition.PageSkipChecker CreatePageSkipChecker(Learning.Domain.ValueObjects.Recognition.RecognitionContainer container)
        {
            // Settings are built from the container's profile, and the checker receives how many
            // top and how many bottom pages to use.
            var settings = new Learning.Domain.ValueObjects.Recognition.RecognitionSettings(container.Profile);
            var pageSkipChecker = new Services.Recognition.PageSkipChecker(settings.CountOfTopPagesTosUse, settings.CountOfBottomPagesTosUse);
            return pageSkipChecker;
        }

        private static void InsertFreeformField(Learning.Domain.ValueObjects.Recognition.RecognitionContainer container, OcrItem ocrItem, AF.Common.PageOcr.SinglePageResultReader page, string fieldName)
        {
            // Position, page and text are copied from the OCR item, and the result is tagged as
            // coming from the database before being added as a final result.
            var recognitionResult = new CaptureThis.Common.Recognition.RecognitionResult();
            recognitionResult.LinkedOcrItem = ocrItem;
            recognitionResult.FieldName = fieldName;
            recognitionResult.Region = ocrItem.Region;
            recognitionResult.Page = ocrItem.Page;
            recognitionResult.Text = ocrItem.Text;
            recognitionResult.RecognitionSource = CaptureThis.Common.Recognition.RecognitionSource.Database;
            container.RecognitionDocument.AddFinalResult(recognitionResult);
        }


        /// <summary>
        /// Pruefe Uebereinstimmung (ueber zaehlen) der OcrItems die das Wort enthalten (location)
        /// und des Zeilennachbarn (anchor) (labeling) der naeher an dem Wort ist (OcrItem)
        /// </summary>
        private List<ContactEntryMatchResult> CheckMatchingWordByLine(OcrItem ocrItem, Learning.Domain.ValueObjects.Addresses.IDatabaseSearchCache searchCache, AF.Common.PageOcr.SinglePageResultReader reader, string columnValue)
        {
            List<ContactEntryMatchResult> matchingKeyDescriptions = new List<ContactEntryMatchResult>();

            var line = reader.GetLine(ocrItem.Line);
            var allOcrItemsOfLine = new List<OcrItem>();

            // Neighbours are split by left edge, so an item on the line with exactly the word's
            // left edge falls into neither set.
            var itemsLeft = line.InnerItems.Where(c => c.Region.Left < ocrItem.Region.Left);
            var itemsRight = line.InnerItems.Where(c => c.Region.Left > ocrItem.Region.Left);

            // The word below is the first page word whose bottom is greater than this word's,
            // whose top is similar to this word's bottom (tolerance 200) and whose left edge is
            // similar (tolerance 100); null if there is none.
            var itemBelow = reader.Words.Where(c => c.Region.Bottom > ocrItem.Region.Bottom 
                                                && MathExtensions.IsSimilar(c.Region.Top, ocrItem.Region.Bottom, 200) 
                                                && MathExtensions.IsSimilar(c.Region.Left, ocrItem.Region.Left, 100)).FirstOrDefault();

            int counter = 0;
            foreach (var i in itemsLeft)
            {
                // The limit is checked before adding, so at most nine left items are taken
                // (counter 0 to 8), in the order InnerItems yields them.
                if (counter > 8)
                    break;
                allOcrItemsOfLine.Add(i);

                counter++;
            }

            allOcrItemsOfLine.Add(ocrItem);

            var last = ocrItem;
            counter = 0;
            foreach (var i in itemsRight)
            {
                // Stops at the first right item that starts too far after the previous accepted
                // item, allowing twice the word's own height plus 20. Example: height 30 and last
                // right edge 500 keep an item at left 580 (560 > 560 is false), while one at 581
                // ends the loop.
                if (i.Region.Left - 20 > last.Region.Right + ocrItem.Region.Height * 2)
                {
                    break;
                }
                last = i;
                allOcrItemsOfLine.Add(i);

                counter++;
            }

           
            //below
            if (itemBelow != null)
            {
                // The below word and every word to its right on its line are added, letting
                // combinations span two lines.
                var belowItems = reader.Words.Where(c => c.Line == itemBelow.Line && c.Region.Left > itemBelow.Region.Left);
                allOcrItemsOfLine.Add(itemBelow);
                foreach (var item in belowItems)
                {
                    allOcrItemsOfLine.Add(item);
                }
            }

            // Only the first 1000 items in insertion order (left, word, right, below) are
            // combined, and the combination list is then cut to 1000 the same way.
            if(allOcrItemsOfLine.Count > 1000)
            {
                allOcrItemsOfLine = allOcrItemsOfLine.Take(1000).ToList();
            }

            List<OcrItem> combinations = CaptureThis.Common.Extensions.GetOcrItemCombinationHelper.GetOcrItemCombinations(allOcrItemsOfLine, false, 1000);

            if(combinations.Count > 1000)
            {
                combinations = combinations.Take(1000).ToList();
            }

            // Each combination's text is normalized and compared with columnValue at threshold 75.
            // Every hit becomes a result built with an empty string, carrying that combination and
            // Points 75.
            var combinationsWithoutOrt = combinations.Where(c => NormalizerForAddressUstg14Check.NormalizeForAddressCheck(c.Text, true, true).AreWordsEqualByLevenshtein(columnValue, 75, true)).ToList();

            if (combinationsWithoutOrt.Any())
            {
                foreach (var item in combinationsWithoutOrt)
                {
                    ContactEntryMatchResult contactEntryMatchResult = new ContactEntryMatchResult(string.Empty);
                    contactEntryMatchResult.OcrItem = item;
                    contactEntryMatchResult.Points = 75;
                    matchingKeyDescriptions.Add(contactEntryMatchResult);
                }
            }

            // Distinct relies on ContactEntryMatchResult's equality to drop repeated results.
            return matchingKeyDescriptions.Distinct().ToList();
        }
        
        /// <summary>
        /// Nachbarn nach Unten.
        /// </summary>
        private List<ContactEntryMatchResult> CheckMatchingWordByBottom(OcrItem ocrItem, Learning.Domain.ValueObjects.Addresses.IDatabaseSearchCache searchCache, AF.Common.PageOcr.SinglePageResultReader reader, string columnValue)
        {
            List<ContactEntryMatchResult> matchingKeyDescriptions = new List<ContactEntryMatchResult>();

            var line = reader.GetLine(ocrItem.Line);
            var allOcrItemsOfLine = new List<OcrItem>();

            var itemsLeft = line.InnerItems.Where(c => c.Region.Left < ocrItem.Region.Left);
            // Unlike the line check, right neighbours come from all page words whose bottom is
            // similar to this word's bottom within the word's height, ordered by left edge.
            // Aligned words outside the OCR line therefore count too.
            var itemsRight = reader.Words.Where(c => c.Region.Left > ocrItem.Region.Left 
                                                && MathExtensions.IsSimilar(c.Region.Bottom, ocrItem.Region.Bottom, ocrItem.Region.Height)).OrderBy(c => c.Region.Left);

            var itemBelow = reader.Words.Where(c => c.Region.Bottom > ocrItem.Region.Bottom
                                                && MathExtensions.IsSimilar(c.Region.Top, ocrItem.Region.Bottom, 200)
                                                && MathExtensions.IsSimilar(c.Region.Left, ocrItem.Region.Left, 100)).FirstOrDefault();

            int counter = 0;
            foreach (var i in itemsLeft)
            {
                // At most three left items are taken here (counter 0 to 2).
                if (counter > 2)
                    break;
                allOcrItemsOfLine.Add(i);

                counter++;
            }

            allOcrItemsOfLine.Add(ocrItem);

            var last = ocrItem;
            counter = 0;
            foreach (var i in itemsRight)
            {
                if (i.Region.Left - 20 > last.Region.Right + ocrItem.Region.Height * 2)
                {
                    break;
                }
                last = i;
                allOcrItemsOfLine.Add(i);

                counter++;
            }


            //below
            if (itemBelow != null)
            {
                var belowItems = reader.Words.Where(c => c.Line == itemBelow.Line && c.Region.Left > itemBelow.Region.Left);
                allOcrItemsOfLine.Add(itemBelow);
                foreach (var item in belowItems)
                {
                    allOcrItemsOfLine.Add(item);
                }
            }

            if (allOcrItemsOfLine.Count > 1000)
            {
                allOcrItemsOfLine = allOcrItemsOfLine.Take(1000).ToList();
            }

            List<OcrItem> combinations = CaptureThis.Common.Extensions.GetOcrItemCombinationHelper.GetOcrItemCombinations(allOcrItemsOfLine, false, 1000);

            if (combinations.Count > 1000)
            {
                combinations = combinations.Take(1000).ToList();
            }

            // A stricter threshold of 90 is used and stored as Points, so hits from this check
            // score above the 75 of the line check.
            var combinationsWithoutOrt = combinations.Where(c => NormalizerForAddressUstg14Check.NormalizeForAddressCheck(c.Text, true, true).AreWordsEqualByLevenshtein(columnValue, 90, true)).ToList();

            if (combinationsWithoutOrt.Any())
            {
                foreach (var item in combinationsWithoutOrt)
                {
                    ContactEntryMatchResult contactEntryMatchResult = new ContactEntryMatchResult(string.Empty);
                    contactEntryMatchResult.Points = 90;
                    contactEntryMatchResult.OcrItem = item;

                    matchingKeyDescriptions.Add(contactEntryMatchResult);
                }
            }

            return matchingKeyDescriptions.Distinct().ToList();
        }

        private string GetZip(int index, List<string> cityEntires, List<string> zipEntires)
        {
            // zipEntires[index] is read first, so index must be valid for that list; cityEntires
            // is indexed only when the zip entry is null or empty.
            var zip = zipEntires[index];
            if (!string.IsNullOrEmpty(zip))
            {
                return zip;
            }

            var city = cityEntires[index];
            if (!string.IsNullOrEmpty(city))
            {
                // The pattern looks for one to three capital letters, an optional hyphen and
                // spaces, then an optional four- or five-digit ZIP and up to 50 more characters.
                // The match may start anywhere in the text. Example: "D-12345 Town" gives ZIP
                // "12345". A city text without a capital letter fails to match, and a match
                // without digits leaves ZIP empty, so string.Empty is returned.
                var cityZipMatch = Regex.Match(city, "(?<COUNTRY>[A-Z]{1,3})-?( )*(?<ZIP>[0-9]{4,5})?( )*(?<CITY>.{1,50})?");
                if (cityZipMatch.Success)
                {
                    var zipValue = cityZipMatch.Groups["ZIP"].Value;
                    if (!string.IsNullOrEmpty(zipValue))
                    {
                        return zipValue;
                    }
                }
            }

            return string.Empty;
        }

        #region logging

        private static readonly AF.Common.Logging.ILog _log = LogManager.GetLogger(typeof(WordFromDatabaseParser));

        #endregion logging

    }
}

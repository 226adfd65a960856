/*
 * Finds a supplier number for a recognized document by its zip codes. It loads master-data
 * candidates whose zip matches an OCR zip, then keeps a candidate only if its street matches OCR
 * street text. That text comes from the first two pages or from text next to a zip. The
 * candidate's name must then match OCR company text, or, for multi-word names, its name parts or
 * phone number must occur in the full OCR text. Candidates with placeholder values, or that
 * overlap the scanning client's own addresses, are dropped. Ties are broken by shared phone,
 * letter-window position and bottom-versus-top position, and the winner is optionally written to
 * the results and always to the BillZipCode field.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using valreza.AF.Common.Comparer;
using valreza.AF.Common.Extensions;
using valreza.AF.Common.Logging;
using valreza.AF.Common.PageOcr;
using valreza.AF.Common.Tools;
using valreza.AF.Common;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.Addresses;
using valreza.Learning.Core.IServices.Addresses.Clients;
using valreza.Learning.Core.IServices.Log;
using valreza.Learning.Core.ServiceBase;
using valreza.Learning.Core.Services.SupplierFinder;
using valreza.Learning.Domain.Entities.Addresses;
using valreza.Learning.Domain.Entities.Addresses.AddressConnections;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.ValueObjects.Recognition;
using valreza.CaptureThis.Common.Profiles;
using valreza.CaptureThis.Common.Recognition;
using Ninject;

namespace valreza.Learning.Core.Services
{
    /// <summary>
    /// Holds no instance state; each call creates its own comparers and SupplierFinderTools, and
    /// the only static member is the logger.
    /// </summary>
    public class ZipSupplierService : ServiceBase.ServiceBase, IZipSupplierService
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(ZipSupplierService));

        /// <summary>
        /// Returns the selected supplier number, or null when the setting is off, configuration or
        /// OCR data is missing, nothing matches, several matches stay tied, or writing results
        /// fails. When writeNumberToResults is false, results are not touched, but BillZipCode is
        /// still written for a selected number.
        /// </summary>
        public string GetSupplierNoByZip(MultiPageResultReader reader, Profile profile, RecognitionDocument document, List<OrganizationvalreZaAddressType> recognitionAddressTypes, int clientId, bool writeNumberToResults)
        {
            string returnValue = null;
            // The setting defaults to false, so the search runs only when the profile turns it on.
            bool isSenderSearchByZipEnabled = profile.GetCustomSettingValue(ProfileCustomSettingConstants.Recognition_UseSenderZipNameAndStreet, false);

            if (!isSenderSearchByZipEnabled)
            {
                _log.InfoFormat("Sender Search by Zip is disabled!");
            }
            else
            {
                try
                {
                    int scanningClientId = clientId;

                    IAddressService addressDataService = ServiceFactory.Get<IAddressService>();
                    // The lookup uses AddressType.Receiver, so its Data columns decide which
                    // master-data columns serve as name, street and zip.
                    AddressConfig supplierAddressConfig = addressDataService.GetAddressConfig(scanningClientId, profile.Id, AddressType.Receiver);

                    if (supplierAddressConfig == null)
                    {
                        return returnValue;
                    }

                    // All three columns, contact name, street and zip, must be configured; if any
                    // one is empty, the method returns null before any query.
                    if (string.IsNullOrEmpty(supplierAddressConfig.Data.ContactNameColumn))
                    {
                        return returnValue;
                    }
                    if (string.IsNullOrEmpty(supplierAddressConfig.Data.StreetColumn))
                    {
                        return returnValue;
                    }
                    if (string.IsNullOrEmpty(supplierAddressConfig.Data.ZipColumn))
                    {
                        return returnValue;
                    }

                    SupplierFinderTools supplierFinderTools = new SupplierFinderTools();

                    // Without OCR zip codes there is nothing to query, so an empty or missing list
                    // ends the search with null.
                    var foundZips = document.DocumentValues.ZipCodes;
                    if (foundZips == null || foundZips.Count == 0)
                    {
                        return returnValue;
                    }

                    RecognitionResult recognitionResult;
                    string mandatoryFilterClause;
                    // The bool result is ignored; the two out values are used later, the filter
                    // clause for the database query and recognitionResult when results are
                    // written.
                    supplierFinderTools.TryGetLocationFilter(profile, document, out recognitionResult, out mandatoryFilterClause);
                    // Starts empty and is passed to the query below. The loop reads it by supplier
                    // number and skips numbers that are not in it.
                    var addresses = new Dictionary<string, Address>();
                    // Keys are supplier numbers; each value is a list of OcrItem that the position
                    // checks below use as that candidate's zip items.
                    var possibleSupplierNumbersFromDatabase = supplierFinderTools.GetPossibleSupplierNumbersFromDatabase(foundZips,
                        supplierAddressConfig,
                        scanningClientId,
                        mandatoryFilterClause,
                        supplierAddressConfig.Data.ZipColumn,
                        false,
                        DateTime.MinValue,
                        document,
                        recognitionAddressTypes,
                        false, true, addresses);

                    if (possibleSupplierNumbersFromDatabase == null || possibleSupplierNumbersFromDatabase.Count == 0)
                    {
                        return returnValue;
                    }

                    // Text groups found around each OCR zip are added to both the street and the
                    // company candidates, so address lines next to the zip can match even if they
                    // were not classified as street or company.
                    var itemsLeftAndAbove = GetItemsLeftAndAboveFromItems(foundZips, reader);

                    // Only recognized streets and companies from pages 1 and 2 are used.
                    var possibleStreetItems = document.DocumentValues.Streets.Where(street => street.Page <= 2).ToList();
                    possibleStreetItems.AddRange(itemsLeftAndAbove);
                    var possibleCompanyItems = document.DocumentValues.Companies.Where(street => street.Page <= 2).ToList();
                    possibleCompanyItems.AddRange(itemsLeftAndAbove);

                    // Whitespace is removed here and duplicates are dropped; these lists serve the
                    // street check and the main name check.
                    var normalizedOcredStreetItems = possibleStreetItems.Select(c => NormalizeForCompare(c.Text)).Distinct().ToList();
                    var normalizedOcredCompanyItems = possibleCompanyItems.Select(c => NormalizeForCompare(c.Text)).Distinct().ToList();
                    // Keeps inner whitespace; used only by the 65% name fallback, which compares
                    // against the database name with spaces kept.
                    var oldMethodNormalizedOcredCompanyItems = possibleCompanyItems.Select(c => NormalizeForCompare(c.Text, false)).Distinct().ToList();

                    List<string> numbersWithMatch = new List<string>();

                    StreetComparer streetComparer = new StreetComparer();
                    CompanyComparer companyComparer = new CompanyComparer();

                    // The scanning client's own addresses are loaded so that a candidate
                    // resembling the client itself can be skipped below.
                    var clientService = IoC_Kernel.Kernel.Instance.Get<IClientService>();
                    var clientAddresses = clientService.GetAddressesForClient(clientId);
                    // These hold the normalized Name and Street of each client address, despite
                    // the variable names.
                    var vatIdsFromClientMasterdata = clientAddresses.Select(x => NormalizeForCompare(x.Name)).ToList();
                    var companiesFromClientMasterdata = clientAddresses.Select(x => NormalizeForCompare(x.Street)).ToList();

                    // Each candidate passes the same filters in order: name present and not a
                    // placeholder, not the client's name, street present and not a placeholder,
                    // not the client's street, then the street match and the name match.
                    foreach (var pnfd in possibleSupplierNumbersFromDatabase)
                    {
                        var supplierNumber = pnfd.Key;
                        if (!addresses.ContainsKey(supplierNumber))
                        {
                            continue;
                        }
                        var addressFromSearch = addresses[supplierNumber];
                        var nameFromDatabase = addressFromSearch.Name;

                        //Ignore where name not filled.
                        if (string.IsNullOrWhiteSpace(nameFromDatabase))
                        {
                            continue;
                        }

                        nameFromDatabase = NormalizeForCompare(nameFromDatabase);

                        // Comparison is done on normalized lower-case text. A name counts as a
                        // placeholder if it equals "unbekannt" or "unknown", or contains
                        // "deleted", "gelöscht" or "gesperrt".
                        if (nameFromDatabase == "unbekannt" || nameFromDatabase == "unknown" || nameFromDatabase.Contains("deleted") || nameFromDatabase.Contains("gelöscht") || nameFromDatabase.Contains("gesperrt"))
                        {
                            continue;
                        }

                        // Containment in either direction counts, so a database name "bakerygmbh"
                        // is skipped if a client name is "bakery" or "bakerygmbhberlin".
                        if (vatIdsFromClientMasterdata.Any(x => x.Contains(nameFromDatabase) || nameFromDatabase.Contains(x)))
                        {
                            continue;
                        }

                        var streetFromDatabase = addressFromSearch.Street;

                        //Ignore where street not filled.
                        if (string.IsNullOrWhiteSpace(streetFromDatabase))
                        {
                            continue;
                        }

                        streetFromDatabase = NormalizeForCompare(streetFromDatabase);

                        if (streetFromDatabase == "unbekannt" || streetFromDatabase == "unknown" || streetFromDatabase.Contains("deleted") || streetFromDatabase.Contains("gelöscht") || streetFromDatabase.Contains("gesperrt"))
                        {
                            continue;
                        }

                        // A street is also skipped if it is similar to a client street by
                        // CheckStreet, not only if one contains the other.
                        if (companiesFromClientMasterdata.Any() && companiesFromClientMasterdata.Any(clientStreet => clientStreet.Contains(streetFromDatabase) || streetFromDatabase.Contains(clientStreet) ||
                        CheckStreet(streetComparer, clientStreet, streetFromDatabase)))
                        {
                            continue;
                        }

                        // Holds the first OCR street that passes CheckStreet, not a company word;
                        // the candidate is accepted below only if this is non-empty.
                        var matchingCompanyWord = normalizedOcredStreetItems.FirstOrDefault(streetFromImage =>
                            CheckStreet(streetComparer, streetFromImage, streetFromDatabase)
                        );

                        // Candidates without a matching street are never added, whatever their
                        // name or phone.
                        if (!String.IsNullOrWhiteSpace(matchingCompanyWord))
                        {
                            //find best matching name from recognition.
                            var bestMatches =
                                normalizedOcredCompanyItems
                                    .Select(wordFromRecognition => new { PossibleName = wordFromRecognition, MatchingQuote = companyComparer.GetMatchingQuote(nameFromDatabase, wordFromRecognition), LengthDifference = Math.Abs(nameFromDatabase.Length - wordFromRecognition.Length) })
                                    .Where(x => x.MatchingQuote >= 80 && x.LengthDifference < 5)
                                    .OrderByDescending(x => x.MatchingQuote).ToArray();
                            // Only texts with a quote of at least 80 and a length difference under
                            // 5 qualify, sorted by quote. For example, "bakerygmbh" (10 chars)
                            // against "bakerygmb" (9 chars) qualifies if the quote is 80 or more.
                            var bestMatch = bestMatches.FirstOrDefault();


                            if (bestMatch != null)
                            {
                                WriteLog(document, $"Found Candidate {supplierNumber} by Name:'{addressFromSearch.Name}' vs '{bestMatch.PossibleName}' (with Quote {bestMatch.MatchingQuote}%), Street:'{addressFromSearch.Street}' vs '{matchingCompanyWord}'", "Debug");
                                numbersWithMatch.Add(supplierNumber);
                            }
                            else
                            {
                                // The fallback applies only to multi-word names; a single-word
                                // name without a strong direct match is dropped.
                                var nameFromDatabaseWithSpaces = NormalizeForCompare(addressFromSearch.Name, false);
                                if (nameFromDatabaseWithSpaces.Contains(" "))
                                {
                                    var phone = addressFromSearch.PhoneNo;
                                    // True only if every space- or hyphen-separated part of the
                                    // name occurs somewhere in the OCR text.
                                    var supplierNameWasFound = SearchForSplittedValuesInFullText(reader, nameFromDatabaseWithSpaces);
                                    // Phone numbers of 8 characters or fewer are not searched, so
                                    // short numbers never count as found.
                                    var phoneNoWasFound = !String.IsNullOrWhiteSpace(phone) && phone.Length > 8 && FindTextInOcr(phone, reader);


                                    if (supplierNameWasFound || phoneNoWasFound)
                                    {
                                        // A found phone number is enough if the whole name also
                                        // occurs in the OCR text with special characters removed.
                                        if (phoneNoWasFound && FindTextInOcr(nameFromDatabaseWithSpaces, reader))
                                        {
                                            WriteLog(document, $"Found Candidate {supplierNumber} by Name:'{ addressFromSearch.Name }' and Phone:'{ phone }'", "Debug");
                                            numbersWithMatch.Add(supplierNumber);
                                        }
                                        else if (phoneNoWasFound && phone.Length > 10)
                                        {
                                            WriteLog(document, $"Found Candidate {supplierNumber} Name:'{ addressFromSearch.Name }', Phone:'{ phone }'", "Debug");
                                            numbersWithMatch.Add(supplierNumber);
                                        }
                                        else
                                        {

                                            // DefaultIfEmpty(0) makes an empty company list give
                                            // quote 0, so the candidate is rejected instead of Max
                                            // throwing.
                                            var matchingCompanyWordMatchingQuote = oldMethodNormalizedOcredCompanyItems
                                                .Select(wordFromRecognition => companyComparer.GetMatchingQuote(nameFromDatabaseWithSpaces, wordFromRecognition))
                                                .DefaultIfEmpty(0)
                                                .Max();

                                            //Rule: Name from recogniton must be more than 65% similar with the name in database
                                            if (matchingCompanyWordMatchingQuote > 65)
                                            {
                                                WriteLog(document, $"Found Candidate {supplierNumber} by Name:'{nameFromDatabase}' (with Quote {matchingCompanyWordMatchingQuote}%), Street:'{streetFromDatabase}'", "Debug");
                                                numbersWithMatch.Add(supplierNumber);
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }

                    if (numbersWithMatch.Count == 0)
                    {
                        return returnValue;
                    }

                    //-- logic for more than one
                    var selectedNumber = "";
                    // When this setting is on, which is the default, numbers starting with the
                    // debitor prefix ("D" unless configured otherwise) are dropped. If every match
                    // is dropped, the search stops without a result.
                    var disableFfRecognition = profile.GetCustomSettingValue(ProfileCustomSettingConstants.Disable_FF_Recognition_For_Debitor, true);
                    if (disableFfRecognition)
                    {
                        string debitorPrefix = profile.GetCustomSettingValue(ProfileCustomSettingConstants.DEBITOR_PREFIX, "D");
                        // StartsWith is case-sensitive and uses the current culture, so only
                        // numbers beginning with the exact prefix text are dropped.
                        numbersWithMatch = numbersWithMatch.Where(x => !x.StartsWith(debitorPrefix)).ToList();
                    }
                    if (numbersWithMatch.Count == 0)
                    {
                        return returnValue;
                    }
                    // Three tie-breakers run in order, each only while no number has been chosen:
                    // a shared phone, the letter-window position, then bottom versus receiver
                    // position.
                    if (numbersWithMatch.Count > 1)
                    {
                        //-- check for unique number with phone number
                        var phoneAvailable = addresses.Where(c => numbersWithMatch.Contains(c.Key)).GroupBy(c => !String.IsNullOrWhiteSpace(c.Value.PhoneNo) ? c.Value.PhoneNo.RemoveSpecialChars() : "");
                        var phoneWithOnlyOne = phoneAvailable.ToList();
                        if (phoneWithOnlyOne.Count() == 1)
                        {
                            var findedRecord = phoneWithOnlyOne.ElementAt(0).FirstOrDefault();
                            if (findedRecord.Value != null && !String.IsNullOrWhiteSpace(findedRecord.Value.PhoneNo))
                            {
                                selectedNumber = findedRecord.Key;
                            }
                        }
                        //-- letter setting
                        if (String.IsNullOrEmpty(selectedNumber))
                        {
                            // Picks a number only if exactly one match has its zip in the
                            // letter-window position; two or more such matches leave the tie open.
                            var letterReceiverStyleAndLineLeftToIsMatching = numbersWithMatch.Where(number => IsInLetterSlot(possibleSupplierNumbersFromDatabase[number], reader, addresses[number], possibleStreetItems)).ToList();
                            if (letterReceiverStyleAndLineLeftToIsMatching.Count() == 1)
                            {
                                selectedNumber = letterReceiverStyleAndLineLeftToIsMatching.ElementAt(0);
                            }
                        }
                        //-- Receiver setting
                        if (String.IsNullOrEmpty(selectedNumber))
                        {
                            // Receiver style means a matching street on an earlier line with a
                            // similar left edge and the zip in the upper third of the page; bottom
                            // style means the zip starts below two thirds of the page height.
                            var receiverStyle = numbersWithMatch.Where(number => IsReceiverStyle(possibleSupplierNumbersFromDatabase[number], reader, addresses[number], possibleStreetItems)).ToList();
                            var bottomStyle = numbersWithMatch.Where(number => IsOnDocumentBottom(possibleSupplierNumbersFromDatabase[number], reader)).ToList();

                            // A number is chosen only when exactly one match is at the bottom and
                            // exactly one other match is receiver style; the bottom one wins.
                            if (bottomStyle.Count() == 1 && receiverStyle.Count() == 1 && bottomStyle.ElementAt(0) != receiverStyle.ElementAt(0))
                            {
                                selectedNumber = bottomStyle.ElementAt(0);
                            }
                        }

                        // If all tie-breakers fail, the result is null instead of a guess.
                        if (String.IsNullOrEmpty(selectedNumber))
                        {
                            return returnValue;
                        }
                    }
                    else
                    {
                        // A single remaining match is taken directly.
                        selectedNumber = numbersWithMatch.FirstOrDefault();
                    }

                    
                    // Reduces the dictionary to the chosen number, so the results write and
                    // First() below see only that entry.
                    possibleSupplierNumbersFromDatabase = possibleSupplierNumbersFromDatabase.Where(c => c.Key == selectedNumber).ToDictionary(x => x.Key, y => y.Value);

                    //Write the values into the document
                    if (writeNumberToResults)
                    {
                        // If writing fails, null is returned and BillZipCode is not written.
                        var success = supplierFinderTools.WriteFinalNumbersToResult(possibleSupplierNumbersFromDatabase, profile,
                            document, clientId, supplierAddressConfig.Data, "Zip", recognitionResult);
                        if (!success)
                        {
                            return returnValue;
                        }
                    }

                    // Cannot be empty: the chosen number always comes from the dictionary's own
                    // keys.
                    var pair = possibleSupplierNumbersFromDatabase.First();
                    // Writes the chosen candidate's zip OCR items to the BillZipCode field.
                    SupplierFinderTools.WriteFieldToDocument(pair.Value, document, "BillZipCode");

                    return selectedNumber;
                }
                finally
                {

                }
            }
            // Reached only when the setting is off; every other path returns inside the try block.
            return returnValue;
        }

        /// <summary>
        /// Inserts a message into the log service with the document's archive id, barcode, the
        /// current user and a station name derived from the document mode; blank messages are
        /// ignored.
        /// </summary>
        private static void WriteLog(RecognitionDocument document, string message, string logEntryType)
        {
            if (string.IsNullOrWhiteSpace(message)) return;

            var barcode = document.GetBarcode();
            var stationName = LogServiceStationNames.GetStationNameByManagerMode(document.Mode);
            var logService = IoC_Kernel.Kernel.Instance.Get<ILogService>();
            logService.Insert(document.ArchiveId, message, barcode, logEntryType, EnvironmentTools.UserName, stationName);
        }

        /// <summary>
        /// Lower-cases and trims, then removes special characters and also whitespace by default.
        /// The value must be non-null; the candidate loop checks name and street for blank before
        /// calling it.
        /// </summary>
        private string NormalizeForCompare(string value, bool removeWhitespaces = true)
        {
            value = value.ToLower().Trim();
            
            if (removeWhitespaces)
            {
                value = value.RemoveSpecialCharsAndWhitespaces();
            }
            else
            {
                value = value.RemoveSpecialCharsExceptWhitespaces();
            }

            return value;
        }

        /// <summary>
        /// True if any zip item whose page and line resolve starts below two thirds of the page
        /// height. The threshold uses integer division first: height 3001 gives 3001/3 = 1000,
        /// times 2 = 2000.
        /// </summary>
        private bool IsOnDocumentBottom(List<OcrItem> ocrItems, MultiPageResultReader reader)
        {
            foreach (var zipItem in ocrItems)
            {
                var page = reader.GetPage(zipItem.Page);
                if (page == null)
                    continue;
                var zipLine = page.GetLine(zipItem.Line);
                if (zipLine == null)
                    continue;
                if (zipItem.Region.Top > (page.ImageHeight / 3) * 2)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// For each resolvable zip item, a street item must lie on an earlier line with a left edge
        /// similar within the zip item's height, and the zip must start above one third of the page
        /// height; the address argument is not read.
        /// </summary>
        private bool IsReceiverStyle(List<OcrItem> ocrItems, MultiPageResultReader reader, Address address, List<OcrItem> streetItems)
        {
            foreach (var zipItem in ocrItems)
            {
                var page = reader.GetPage(zipItem.Page);
                if (page == null)
                    continue;
                var zipLine = page.GetLine(zipItem.Line);
                if (zipLine == null)
                    continue;

                var itemsAboveTheLeft = streetItems.Where(c => c.Line < zipItem.Line && MathExtensions.IsSimilar(c.Region.Left, zipItem.Region.Left, zipItem.Region.Height)).ToList();

                if (!itemsAboveTheLeft.Any())
                    continue;

                if (zipItem.Region.Top < page.ImageHeight / 3)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Street lengths differing by 4 or more never match. A quote of 88 or more matches. A
        /// quote over 70 matches only when both texts end in a digit and the last digits are equal.
        /// For example, "hauptstr12" and "hauptstr22" have equal length; with a quote of 80, both
        /// end in '2', so they match.
        /// </summary>
        private static bool CheckStreet(StreetComparer streetComparer, string streetFromImage, string streetFromDatabase)
        {
            var difference = Math.Abs(streetFromImage.Length - streetFromDatabase.Length);
            if (difference >= 4)
            {
                return false; //not same
            }

            var quote = streetComparer.GetMatchingQuote(streetFromDatabase, streetFromImage);
            if (quote >= 88)
            {
                return true; //seems same
            }
            else
            {
                // The pattern captures only the final digit, so house numbers 12 and 22 count as
                // equal here.
                string pattern = "\\d$";
                //-- only check if numeric on the end
                if (quote > 70 && Regex.IsMatch(streetFromDatabase, pattern) && Regex.IsMatch(streetFromImage.RemoveSpecialChars(), pattern))
                {
                    string regexValueDatabase = new Regex(pattern).Match(streetFromDatabase).Value;
                    string regexValueOcr = new Regex(pattern).Match(streetFromImage.RemoveSpecialChars()).Value;

                    if (regexValueDatabase.Equals(regexValueOcr))
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// For each resolvable zip item, street items must stand on the same line and end left of
        /// the zip. The item then qualifies if one of them matches the address street, or else if
        /// the zip starts in the top third of the page. The texts here are raw, not normalized.
        /// </summary>
        private bool IsInLetterSlot(List<OcrItem> zipItems, MultiPageResultReader reader, Address address, List<OcrItem> streetItems)
        {
            StreetComparer comparer = new StreetComparer();
            foreach (var zipItem in zipItems)
            {
                var page = reader.GetPage(zipItem.Page);
                if (page == null)
                    continue;
                var zipLine = page.GetLine(zipItem.Line);
                if (zipLine == null)
                    continue;

                // A zip with no street to its left on the same line is skipped, even if it lies in
                // the top third.
                var streetsOnTheLeft = streetItems.Where(c => c.Line == zipItem.Line && c.Region.Right < zipItem.Region.Left).ToList();

                if (!streetsOnTheLeft.Any())
                    continue;

                if (streetsOnTheLeft.Any(streetFromImage =>
                    CheckStreet(comparer, streetFromImage.Text, address.Street)))
                {
                    return true;
                }

                if (zipItem.Region.Top < page.ImageHeight / 3)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Strips special characters and lower-cases both the search text and each page's full
        /// text. Pages are joined without a separator, so a match may span a page break. An empty
        /// search text or a null reader gives false.
        /// </summary>
        private bool FindTextInOcr(string text, MultiPageResultReader reader)
        {
            var toSearchFor = text.RemoveSpecialChars().ToLower();
            if (String.IsNullOrEmpty(toSearchFor))
                return false;

            var completeOcrText = "";

            if (reader != null)
                foreach (var singlePage in reader.OcrPages)
                {
                    var pageText = singlePage.FullText.RemoveSpecialChars().ToLower();
                    if (!string.IsNullOrEmpty(pageText))
                    {
                        completeOcrText += pageText;
                    }
                }

            return completeOcrText.Contains(toSearchFor);
        }

        /// <summary>
        /// Splits the name on spaces and hyphens and drops the exact token "Fa.". Every remaining
        /// part must occur, lower-cased, somewhere in the lower-cased joined page texts, in any
        /// order. No parts or no OCR text gives false.
        /// </summary>
        private static bool SearchForSplittedValuesInFullText(MultiPageResultReader reader, string nameFromDatabase)
        {
            var splittedValues = nameFromDatabase.Split(new string[] { " ", "-" }, StringSplitOptions.RemoveEmptyEntries).Where(c => c != "Fa.").ToArray();
            if (splittedValues.Length < 1)
                return false;

            var completeOcrText = "";

            if (reader != null)
                foreach (var singlePage in reader.OcrPages)
                {
                    var pageText = singlePage.FullText.ToLower();
                    if (!string.IsNullOrEmpty(pageText))
                    {
                        completeOcrText += pageText;
                    }
                }

            if (String.IsNullOrEmpty(completeOcrText))
                return false;

            foreach (var oneSinglePart in splittedValues)
            {
                if (!completeOcrText.Contains(oneSinglePart.ToLower()))
                    return false;
            }
            return true;
        }

        /// <summary>
        /// For each distinct OCR item, grouped by page and line, collects inner short groups of 6
        /// to 59 characters from five places. These are text left of it on the same line, text
        /// right of a nearby following item, the two lines above, and the line below with a similar
        /// left edge. A null reader gives an empty list.
        /// </summary>
        private List<OcrItem> GetItemsLeftAndAboveFromItems(List<OcrItem> ocrItems, MultiPageResultReader reader)
        {
            var baseListMatch = new List<OcrItem>();
            if (reader == null)
                return baseListMatch;
            var groups = ocrItems.Distinct().GroupBy(c => c.Page);
            foreach (var group in groups)
            {
                var page = reader.GetPage(group.Key);
                var groups2 = group.GroupBy(c => c.Line);
                foreach (var group2 in groups2)
                {
                    var line = page.GetLine(group2.Key);
                    var lineBefore = page.GetLine(group2.Key - 1);
                    var lineBeforeBefore = page.GetLine(group2.Key - 2);
                    var lineAfter = page.GetLine(group2.Key + 1);

                    foreach (var ocrItem in group2)
                    {
                        var itemsLeft = line.InnerShortGroups.Where(c =>
                            c.Region.Right < ocrItem.Region.Left && c.Text.Length > 5 && c.Text.Length < 60);
                        baseListMatch.AddRange(itemsLeft);

                        // The nearby item must start right of the zip within a tolerance of five
                        // zip heights, as judged by MathExtensions.IsSimilar; the groups after it
                        // use five of its own heights.
                        var itemRight = line.InnerItems.FirstOrDefault(c => c.Region.Left > ocrItem.Region.Right && MathExtensions.IsSimilar(c.Region.Left, ocrItem.Region.Right, ocrItem.Region.Height * 5));
                        if (itemRight != null)
                        {
                            var itemsLeftAfterSomethingRight = line.InnerShortGroups.Where(c =>
                                c.Region.Left > itemRight.Region.Right && c.Text.Length > 5 && c.Text.Length < 60 && MathExtensions.IsSimilar(c.Region.Left, itemRight.Region.Right, itemRight.Region.Height * 5));
                            baseListMatch.AddRange(itemsLeftAfterSomethingRight);
                        }


                        if (lineBefore != null)
                        {
                            var itemsAbove = lineBefore.InnerShortGroups.Where(c =>
                                c.Text.Length > 5 && c.Text.Length < 60);
                            baseListMatch.AddRange(itemsAbove);
                        }
                        if (lineBeforeBefore != null)
                        {
                            var itemsBeforeAbove = lineBeforeBefore.InnerShortGroups.Where(c =>
                                c.Text.Length > 5 && c.Text.Length < 60);
                            baseListMatch.AddRange(itemsBeforeAbove);
                        }
                        if (lineAfter != null)
                        {
                            var itemsBelowWithLeftMatch = lineAfter.InnerShortGroups.Where(c =>
                                MathExtensions.IsSimilar(c.Region.Left, ocrItem.Region.Left, ocrItem.Region.Height) && c.Text.Length > 5 && c.Text.Length < 60);
                            baseListMatch.AddRange(itemsBelowWithLeftMatch);
                        }
                    }
                }
            }

            // Texts with 8 or more digits are dropped, so "Tel 0301234567" (10 digits) is removed
            // while "Hauptstr 12" (2 digits) is kept; duplicates are removed last.
            return baseListMatch.Where(c => StringNormalizationAndCorrectionExtensions.RemoveNonNumberChars(c.Text).Length < 8).Distinct().ToList();
        }
        /// <summary>
        /// True if any OCR item's text, with special characters and whitespace removed and
        /// lower-cased, contains the given normalized value.
        /// </summary>
        private static bool ContainsVatIdFromClient(KeyValuePair<string, List<OcrItem>> supplierByVatId, string normalizedAddressVatIdFromMasterdata)
        {
            bool match = supplierByVatId.Value.Any(x =>
            {
                var ocrCandidate = x.Text.RemoveSpecialCharsAndWhitespaces().Replace(" ", "").ToLower();
                return ocrCandidate.Contains(normalizedAddressVatIdFromMasterdata);
            });
            return match;
        }
    }
}

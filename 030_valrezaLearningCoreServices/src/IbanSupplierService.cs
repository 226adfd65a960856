/*
 * Finds a supplier number for a recognized document by matching its IBANs against the client's
 * sender address data. It first tries one IBAN supplied as input in the BillIban1 field with
 * source V2Completion, narrowed by street and company. If that gives nothing, it uses the OCR
 * IBANs from the document values. These are filtered by page and negative list, looked up in up to
 * five normalized IBAN columns through SupplierFinderTools, and cleared of the client's own IBANs.
 * On the OCR path a number is returned only when exactly one supplier remains, and a finally block
 * writes the IBANs it ended with into free BillIban1 to BillIban20 result slots.
 */
using valreza.AF.Common.Extensions;
using valreza.AF.Common.IoC_Kernel;
using valreza.AF.Common.Logging;
using valreza.AF.Core.Services;
using valreza.AF.Data.UnitOfWork;
using valreza.CaptureThis.Common.Addresses;
using valreza.CaptureThis.Common.Doctypes;
using valreza.CaptureThis.Common.Profiles;
using valreza.CaptureThis.Common.Recognition;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.Addresses;
using valreza.Learning.Core.IServices.Addresses.Clients;
using valreza.Learning.Data.IRepositories.Addresses;
using valreza.Learning.Data.Repositories.Addresses;
using valreza.Learning.Domain.Entities.Addresses.AddressConnections;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.ValueObjects.Recognition;
using valreza.Learning.Core.Services.SupplierFinder;
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;
using static valreza.AF.Common.Extensions.StringNormalizationAndCorrectionExtensions;
using valreza.AF.Common.PageOcr;
using valreza.Workflow.Core;
using valreza.Learning.Domain.Entities.Addresses;
using valreza.Learning.Core.ServiceBase;
using Ninject;

namespace valreza.Learning.Core.Services
{
    public class IbanSupplierService : ServiceBase.ServiceBase, IIbanSupplierService
    {
        // ReSharper disable once InconsistentNaming
        private static readonly ILog _log = LogManager.GetLogger(typeof(IbanSupplierService));

        /// <summary>
        /// Returns the supplier number, or null when nothing or more than one supplier matches. A
        /// non-empty result from the input path is returned at once, before the try block, so the
        /// OCR path and its finally block never run in that case.
        /// </summary>
        public string GetSupplierNoByIBAN(MultiPageResultReader reader, Profile profile, RecognitionDocument document, List<OrganizationvalreZaAddressType> recognitionAddressTypes, int clientId, bool writeNumberToResults, bool checkCreationDateOfAddress, DateTime minCreationDateOfAddress)
        {
            // 1. try get supplier number by input
            var supplierNoFromInput = GetByImportedIBAN(document, recognitionAddressTypes, profile, clientId, writeNumberToResults, reader, checkCreationDateOfAddress, minCreationDateOfAddress);

            if (!string.IsNullOrEmpty(supplierNoFromInput))
            {
                return supplierNoFromInput;
            }

            List<OcrItem> ibans = document.DocumentValues.Ibans;
            if (ibans == null || ibans.Count == 0)
            {
                return null;
            }

            ibans = SortOutByNegativeList(profile, ibans, clientId);
            if (ibans == null || ibans.Count == 0)
            {
                return null;
            }

            try
            {
                var addressService = this.ServiceFactory.Get<IAddressService>();

                // A missing sender config, or one without a primary IBAN column, ends the lookup
                // with null.
                var ibanConfig = addressService
                    .GetAddressConfig(clientId, profile.Id, AddressType.Sender);

                if (ibanConfig == null)
                {
                    return null;
                }

                if (string.IsNullOrEmpty(ibanConfig.Data.IbanColumn))
                {
                    return null;
                }

                bool normalizeIban = profile.GetCustomSettingValue(ProfileCustomSettingConstants.NORMALIZE_IBAN_IN_DB_ON_QUERY, false);

                Dictionary<string, List<OcrItem>> ibanBySupplierNumberDict = new Dictionary<string, List<OcrItem>>();
                // Each configured column name gets the "Normalized" prefix, for example "Iban"
                // becomes "NormalizedIban", and all five are searched.
                List<string> ibanColumnsToSearch = new List<string>() { "Normalized" + ibanConfig.Data.IbanColumn, "Normalized" + ibanConfig.Data.Iban2Column, "Normalized" + ibanConfig.Data.Iban3Column, "Normalized" + ibanConfig.Data.Iban4Column, "Normalized" + ibanConfig.Data.Iban5Column };
                SupplierFinderTools finder = new SupplierFinderTools();




                RecognitionResult locationResult;
                string locationFilterString;
                // The location filter string narrows the database query. The location result is
                // passed on when final numbers are written.
                finder.TryGetLocationFilter(profile, document, out locationResult, out locationFilterString);

                // The dictionary maps each candidate supplier number to the OCR IBAN items that
                // matched it.
                ibanBySupplierNumberDict = finder.GetPossibleSupplierNumbersFromDatabase(ibans, ibanConfig, clientId, locationFilterString, ibanColumnsToSearch, checkCreationDateOfAddress, minCreationDateOfAddress, document, recognitionAddressTypes, normalizeIban, false);

                if (ibanBySupplierNumberDict == null || ibanBySupplierNumberDict.Count == 0)
                {
                    return null;
                }

                var cl = ibanBySupplierNumberDict;
                // For every input type except Import2D, candidates found through the client's own
                // IBANs are dropped. This keeps the client's account from being taken as the
                // supplier.
                if (document.DocumentInputType != DocumentInputType.Import2D)
                    RemoveIBANFromClientResults(clientId, cl, document);

                // Reassigning `ibans` here changes what the finally block writes.
                ibans = cl.SelectMany(ocrItem => ocrItem.Value).ToList();
                // store all IBAN findings as recognition 

                SupplierFinderTools.WriteToDocumentContainerForFreeformProposal(document, cl);

                if (writeNumberToResults)
                {
                    var writeTosuccess = finder.WriteFinalNumbersToResult(cl, profile, document, clientId, ibanConfig.Data, "IBAN", locationResult);

                    // A failed write ends with null. The finally block still records the IBANs.
                    if (!writeTosuccess)
                        return null;
                }

                // Removing the client's IBANs can empty the dictionary.
                if (cl.Count == 0)
                {
                    return null;
                }

                cl = SupplierFinderTools.CheckForDebitorDisabled(profile, cl);
                cl = SupplierFinderTools.CheckForDebitorDisabled(profile, cl);

                // Dictionary keys are unique, so the group count equals the number of supplier
                // numbers. For example, {"1001": [...], "2002": [...]} gives two groups, which is
                // a conflict, so the method returns null. The conflict is logged only when results
                // are being written.
                var conflictGroupedNumbers = cl.GroupBy(x => x.Key).ToList();
                if (conflictGroupedNumbers.Count() > 1)
                {
                    if (writeNumberToResults)
                    {
                        var conflictInfo = "Conflict by IBAN for: ";
                        SupplierFinderTools.WriteSupplierConflictLog(document, conflictInfo, conflictGroupedNumbers.Select(x => x.Key));
                    }

                    return null;
                }

                // Exactly one supplier is left at this point, so its key is the answer.
                return cl.Count == 0 ? null : cl.ElementAt(0).Key;
            }
            finally
            {
                WriteIBANResults(document, clientId, ibans);
            }
        }

        /// <summary>
        /// Passes each of the five IBAN fields of every client address to the helper, which works
        /// on the dictionary it is given. Nothing is returned, so the caller keeps using the same
        /// dictionary.
        /// </summary>
        private static void RemoveIBANFromClientResults(int clientId, Dictionary<string, List<OcrItem>> suppliersByDocumentValue, RecognitionDocument document)
        {
            var clientService = Kernel.Instance.Get<IClientService>();
            var addresses = clientService.GetAddressesForClient(clientId);
            foreach (var address in addresses)
            {

                RemoveByClientValueHelper.RemoveByValue(suppliersByDocumentValue, address.Iban);
                RemoveByClientValueHelper.RemoveByValue(suppliersByDocumentValue, address.Iban2);
                RemoveByClientValueHelper.RemoveByValue(suppliersByDocumentValue, address.Iban3);
                RemoveByClientValueHelper.RemoveByValue(suppliersByDocumentValue, address.Iban4);
                RemoveByClientValueHelper.RemoveByValue(suppliersByDocumentValue, address.Iban5);
            }
        }

        /// <summary>
        /// Adds each IBAN as a new result in the first free BillIbanN slot, for N from 1 to 20. A
        /// null list writes nothing.
        /// </summary>
        private static void WriteIBANResults(RecognitionDocument document, int clientId, List<OcrItem> ibanBySupplierNumberDict)
        {
            if (ibanBySupplierNumberDict == null) return;

            // The prefix match also picks up two-digit slots such as BillIban10. Both the Text and
            // ModifiedText of new IBANs are checked against these existing values.
            var ibansAlreadyInRecognitionDoc = document.Results.Where(x => x.Key.StartsWith("BillIban")).Select(x => x.Value.Text).ToList();
            int recognitionIbanPosition = 1;
            foreach (var iban in ibanBySupplierNumberDict)
            {
                // Only texts of 13 to 31 characters are kept. Shorter or longer OCR items are
                // skipped.
                if (iban.Text.Length <= 12 || iban.Text.Length >= 32)
                    continue;

                if (ibansAlreadyInRecognitionDoc.Contains(iban.Text)
                    || ibansAlreadyInRecognitionDoc.Contains(iban.ModifiedText))
                    continue;

                // The slot counter is not reset between IBANs, so the search continues after the
                // last slot used. For example, if BillIban1 and BillIban2 exist, the next IBAN
                // goes to BillIban3. Once the counter passes 20, any remaining IBANs are dropped.
                for (; recognitionIbanPosition <= 20; recognitionIbanPosition++)
                {
                    var resultLabel = "BillIban" + recognitionIbanPosition;
                    if (document.Results.ContainsKey(resultLabel))
                        continue;

                    // The result stores ModifiedText as both Text and InternalValue, and keeps the
                    // OCR item's page and region.
                    var result = new RecognitionResult()
                    {
                        LinkedOcrItem = iban,
                        Text = iban.ModifiedText,
                        InternalValue = iban.ModifiedText,
                        Page = iban.Page,
                        Region = iban.Region,
                        ClientId = clientId,
                        FieldName = resultLabel,
                        RecognitionSource = RecognitionSource.Global,
                    };
                    document.Results.Add(resultLabel, result);

                    // Both forms are recorded so that a later duplicate in the same list is
                    // skipped.
                    ibansAlreadyInRecognitionDoc.Add(iban.Text);
                    ibansAlreadyInRecognitionDoc.Add(iban.ModifiedText);
                    break;
                }
            }
        }

        /// <summary>
        /// Filters IBANs by page first, then, when the profile has custom settings, applies the
        /// client address check and the negative lists. Without custom settings, the page-filtered
        /// list is returned as it is.
        /// </summary>
        private List<OcrItem> SortOutByNegativeList(Profile profile, List<OcrItem> ibans, int clientId)
        {
            var matchingIbans = new List<OcrItem>();
            var allowedIbans = new List<string>();
            // 1) Erstmal nach page filtern, nicht das sie beim LookUp in die Quere kommen
            ibans = SupplierFinderTools.FilterByPage(ibans, profile);

            if (profile.CustomSettings != null)
            {
                matchingIbans.AddRange(ibans);
                var clientService = this.ServiceFactory.Get<IClientService>();
                // A negative clientId skips the comparison with the client's own addresses.
                if (clientId > -1)
                {
                    var addressIbanList = new List<string>();
                    var adressen = clientService.GetAddressesForClient(clientId);
                    // Null IBAN fields stay null in the list and never match. Spaces are removed
                    // so that "DE12 3456" and "DE123456" compare equal.
                    addressIbanList.AddRange(adressen.Select(address => address.Iban?.RemoveSpecialChars(true).Replace(" ", "")));
                    addressIbanList.AddRange(adressen.Select(address => address.Iban2?.RemoveSpecialChars(true).Replace(" ", "")));
                    addressIbanList.AddRange(adressen.Select(address => address.Iban3?.RemoveSpecialChars(true).Replace(" ", "")));
                    addressIbanList.AddRange(adressen.Select(address => address.Iban4?.RemoveSpecialChars(true).Replace(" ", "")));
                    addressIbanList.AddRange(adressen.Select(address => address.Iban5?.RemoveSpecialChars(true).Replace(" ", "")));

                    // ToList makes a separate list, so removing items from matchingIbans inside
                    // the loop does not change the sequence being enumerated. Matching IBANs move
                    // from matchingIbans into allowedIbans as text.
                    var matching = matchingIbans.Where(c => addressIbanList.Contains(c.Text.RemoveSpecialChars(true).Replace(" ", ""))).ToList();
                    foreach (var res in matching)
                    {
                        allowedIbans.Add(res.Text);
                        matchingIbans.Remove(res);
                    }
                }

                // When neither the current nor the obsolete negative-list setting exists, the
                // IBANs that did not match the client are returned without further filtering.
                if (!profile.CustomSettings.ContainsKey(ProfileCustomSettingConstants.Recognition_SenderRecognition_NegativeIbans) && !profile.CustomSettings.ContainsKey(ProfileCustomSettingConstants.Recognition_SenderRecognition_NegativeIbans_Obsolete))
                    return matchingIbans;

                var notMatchingSupplierNumbers = matchingIbans;

                // The negative list is applied once with the current setting key and once with the
                // obsolete key, each time given the allowed IBANs. The result from the current key
                // is the one returned.
                var result = SupplierFinderTools.SortOutByNegativeList(profile, notMatchingSupplierNumbers, ProfileCustomSettingConstants.Recognition_SenderRecognition_NegativeIbans, allowedIbans, matchingIbans);
                var obsoleteResults = SupplierFinderTools.SortOutByNegativeList(profile, notMatchingSupplierNumbers, ProfileCustomSettingConstants.Recognition_SenderRecognition_NegativeIbans_Obsolete, allowedIbans, matchingIbans);
                foreach (var obsoleteResult in obsoleteResults)
                {

                    // SingleOrDefault throws if the result holds more than one item equal to
                    // obsoleteResult.
                    var correctResult = result.SingleOrDefault(x => x.Equals(obsoleteResult));
                    if (correctResult == null)
                    {
                        result.Remove(obsoleteResult);
                    }
                }



                return result;
            }

            return ibans;
        }

        /// <summary>
        /// Uses only the first input field named BillIban1 whose source is V2Completion. Its
        /// trimmed text becomes a single OcrItem with no page or region set.
        /// </summary>
        private string GetByImportedIBAN(RecognitionDocument document, List<OrganizationvalreZaAddressType> recognitionAddressTypes, Profile profile, int clientId, bool writeNumberToResults,
            MultiPageResultReader reader, bool checkCreationDateOfAddress, DateTime minCreationDateOfAddress)
        {
            if (document.FieldsFromInput == null || !document.FieldsFromInput.Any())
                return null;

            var nS1Field = document.FieldsFromInput.FirstOrDefault(fi => fi.FieldName == "BillIban1"
                                                                       && fi.RecognitionSource == RecognitionSource.V2Completion);
            if (nS1Field?.Text == null)
                return null;
            
            var ibans = new OcrItem() { Text = nS1Field.Text.Trim() };

            var addressService = this.ServiceFactory.Get<IAddressService>();

            var ibanConfig = addressService
                .GetAddressConfig(clientId, profile.Id, AddressType.Sender);

            // The null-conditional access also covers a missing config, which returns null.
            if (string.IsNullOrEmpty(ibanConfig?.Data.IbanColumn))
            {
                return null;
            }

            SupplierFinderTools finder = new SupplierFinderTools();

            var ibanCol = new List<OcrItem>() { ibans };

            if (ibanCol.Count == 0)
            {
                return null;
            }

            ibanCol = SortOutByNegativeList(profile, ibanCol, clientId);
            if (ibanCol == null || ibanCol.Count == 0)
            {
                return null;
            }

            RecognitionResult locationResult;
            string locationFilterString;
            finder.TryGetLocationFilter(profile, document, out locationResult, out locationFilterString);

            bool normalizeIban = profile.GetCustomSettingValue(ProfileCustomSettingConstants.NORMALIZE_IBAN_IN_DB_ON_QUERY, false);
            // Only the primary normalized IBAN column is searched on this path, not all five.
            var ibanBySupplierNumberDict = finder.GetPossibleSupplierNumbersFromDatabase(ibanCol, ibanConfig, clientId, locationFilterString, "Normalized" + ibanConfig.Data.IbanColumn, checkCreationDateOfAddress, minCreationDateOfAddress, document, recognitionAddressTypes, normalizeIban, false);

            // When no supplier matches, the input IBAN is still written as a BillIban result
            // before returning null.
            if (ibanBySupplierNumberDict == null || ibanBySupplierNumberDict.Count == 0)
            {
                // write recognized ibans anyway
                WriteIBANResults(document, clientId, ibanCol);
                return null;
            }

            var cl = ibanBySupplierNumberDict;

            // A BillStreet input field narrows candidates by that street. Without it, the street
            // filter runs with a null street list.
            var nS2Field = document.FieldsFromInput.FirstOrDefault(fi => fi.FieldName == "BillStreet"
                                                                       && fi.RecognitionSource == RecognitionSource.V2Completion);

            if (!string.IsNullOrEmpty(nS2Field?.Text))
            {
                cl = finder.SortOutSupplieryByStreet(cl, profile, clientId, reader, document, true, new List<string> { nS2Field.Text });
            }
            else
            {
                cl = finder.SortOutSupplieryByStreet(cl, profile, clientId, reader, document, true, null);
            }

            // Candidates are then narrowed by company.
            cl = finder.SortOutSupplieryByCompany(cl, profile, clientId, reader, document, false);

            // After the street and company filters, only IBANs still attached to a remaining
            // supplier are written as results.
            var ibans2 = cl.SelectMany(ocrItem => ocrItem.Value).ToList();

            // store all IBAN findings as recognition 
            WriteIBANResults(document, clientId, ibans2);

            SupplierFinderTools.WriteToDocumentContainerForFreeformProposal(document, cl);

            if (writeNumberToResults)
            {
                // No location result is passed on this path.
                var writeTosuccess = finder.WriteFinalNumbersToResult(cl, profile, document, clientId, ibanConfig.Data, "IBAN", null);
                if (!writeTosuccess)
                    return null;
            }

            if (cl.Count == 0)
            {
                return null;
            }

            // Unlike the OCR path, there is no conflict check here. The key of the first remaining
            // entry in enumeration order is returned.
            return cl.ElementAt(0).Key;
        }
    }

}

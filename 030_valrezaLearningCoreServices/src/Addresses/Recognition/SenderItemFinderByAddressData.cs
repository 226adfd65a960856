/*
 * Removes OCR items from a working list under a time budget, and, for a document whose sender is
 * already chosen, searches its pages for the sender's stored address values. The finder resolves
 * the supplier number, taking it from the recognised "SupplierRefId" result for sender groups, and
 * loads the sender address. It then collects the existing OCR items once and runs one base-class
 * search per field. Failures are logged and not rethrown.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using Ninject;
using valreza.AF.Common.IoC_Kernel;
using valreza.AF.Common.Logging;
using valreza.AF.Common.PageOcr;
using valreza.AF.Common.Tools;
using valreza.CaptureThis.Common.Constants;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.Addresses;
using valreza.Learning.Core.IServices.Log;
using valreza.Learning.Domain.Entities.Addresses;
using valreza.Learning.Domain.Entities.Addresses.AddressConnections;
using valreza.Learning.Domain.ValueObjects.Recognition;

namespace valreza.Learning.Core.Services.Addresses.Recognition
{
    /// <summary>
    /// The instance's stopwatch is resumed on every call and never reset, so both the TimeOutInMs
    /// budget and the 15-second warning apply to the instance's accumulated time across calls.
    /// </summary>
    public class RemoveOcrItemsHelper
    {
        /// <summary>
        /// The default budget is 30000 ms; zero or a negative value turns the timeout off.
        /// </summary>
        public RemoveOcrItemsHelper(int timeOutInMs = 30000)
        {
            TimeOutInMs = timeOutInMs;
        }

        public int TimeOutInMs { get; set; }
        readonly Stopwatch _stopwatch = new Stopwatch();
        private static readonly ILog _log = LogManager.GetLogger(typeof(RemoveOcrItemsHelper));

        public void RemoveOcrItems(List<OcrItem> remainingOcrItems, List<OcrItem> wordsToRemove)
        {
            _stopwatch.Start();

            // Once the budget is spent, the loop stops and the remaining words stay in the list.
            foreach (var wordToRemove in wordsToRemove)
            {
                if (TimeOutInMs > 0)
                {
                    if (_stopwatch.ElapsedMilliseconds > TimeOutInMs)
                    {
                        _stopwatch.Stop();
                        break;
                    }
                }

                RemoveOcrItemCore(remainingOcrItems, wordToRemove);
            }

            _stopwatch.Stop();

            if (_stopwatch.Elapsed.TotalSeconds > 15.0)
            {
                _log.WarnFormatOrConsole("RemoveOcrItemsHelper Take: " + _stopwatch.Elapsed.ConvertToHumanReadableTimeDuration());
            }
        }

        /// <summary>
        /// This single-item path has no budget check before it starts, but the inner-item loop
        /// still honours the budget.
        /// </summary>
        public void RemoveOcrItem(List<OcrItem> remainingOcrItems, OcrItem wordToRemove)
        {
            _stopwatch.Start();
            RemoveOcrItemCore(remainingOcrItems, wordToRemove);
            _stopwatch.Stop();

            if (_stopwatch.Elapsed.TotalSeconds > 15.0)
            {
                _log.WarnFormatOrConsole("RemoveOcrItemsHelper Take: " + _stopwatch.Elapsed.ConvertToHumanReadableTimeDuration());
            }
        }

        void RemoveOcrItemCore(List<OcrItem> remainingOcrItems, OcrItem wordToRemove)
        {
            // List.Remove deletes only the first item equal to wordToRemove. If none is found,
            // every item with the same Text, Page and Region is removed instead, so a copy of a
            // word still removes its counterparts.
            if (!remainingOcrItems.Remove(wordToRemove))
            {
                remainingOcrItems.RemoveAll(x => x.Text == wordToRemove.Text && x.Page == wordToRemove.Page && x.Region == wordToRemove.Region);
            }

            if (wordToRemove.InnerItems != null)
            {
                foreach (var item in wordToRemove.InnerItems)
                {
                    if (TimeOutInMs > 0)
                    {
                        if (_stopwatch.ElapsedMilliseconds > TimeOutInMs)
                        {
                            _stopwatch.Stop();
                            // Returning here ends only this level; the callers' loops then see the
                            // elapsed time still over the budget and stop as well.
                            return;
                        }
                    }

                    // kein Rekursiver Aufruf auf sich selbst
                    if (!ReferenceEquals(wordToRemove, item))
                    {
                        RemoveOcrItemCore(remainingOcrItems, item);
                    }
                }
            }
        }
    }

    public class SenderItemFinderByAddressData : ItemFinderByAddressDataBase
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(SenderItemFinderByAddressData));

        /// <summary>
        /// Returns quietly when no supplier is set, when a sender group has no final SupplierRefId
        /// result, or when the resolved number is blank.
        /// </summary>
        public void SearchForAddressValuesBySelectedSenderData(RecognitionContainer recognitionContainer)
        {
            try
            {
                if (recognitionContainer.Supplier == null)
                {
                    return;
                }

                var supplierNumber = recognitionContainer.Supplier.CustomerSupplierNumber;

                if (recognitionContainer.Supplier.IsSenderGroup)
                {
                    var fieldService = Kernel.Instance.Get<IFieldService>();
                    var supplierRefIdField = fieldService.GetFieldByInternalName("SupplierRefId");
                    var supplierIdResult = recognitionContainer.RecognitionDocument.GetFinalResult(supplierRefIdField);

                    if (supplierIdResult == null)
                        return;

                    supplierNumber = supplierIdResult.Text;
                }

                if (!string.IsNullOrWhiteSpace(supplierNumber))
                {
                    var addressService = Kernel.Instance.Get<IAddressService>();

                    var documentInputType = GetDocumentInputType(recognitionContainer);

                    // The lookup is scoped by sender address type, document input type, client and
                    // profile.
                    var address = addressService.GetAddressByExternalNumber(supplierNumber, AddressType.Sender, documentInputType, recognitionContainer.ClientId, recognitionContainer.Profile.Id);

                    if (address != null)
                    {
                        var stopwatch = new Stopwatch();
                        stopwatch.Start();

                        List<string> senderFieldInternalNames = SupplierConstantFieldNames.GetAllInternalNames();
                        // One list of OCR items serves every search below, so whatever a search
                        // does to it is seen by the later ones; the call order is therefore part
                        // of the behaviour.
                        var ocrItems = GetExistingOcrItems(recognitionContainer, senderFieldInternalNames.ToArray());

                        var logService = Kernel.Instance.Get<ILogService>();

                        // Only the company and street searches pass a normalizer, and only a
                        // missing company is written to the document log as a warning.
                        var billCompanyFound = FindDataBySelectedAddressOnPages(recognitionContainer, "BillCompany", address.Name, ocrItems, NormalizeCompanyName);

                        if (!billCompanyFound)
                        {
                            logService.Insert(recognitionContainer.RecognitionDocument.ArchiveId, $"Für das Feld 'BillCompany' konnte der Wert aus der Datenbank '{address.Name}' nicht auf dem Dokument gefunden werden", recognitionContainer.RecognitionDocument.GetBarcode(), "Warning", Environment.UserName, LogServiceStationNames.GetStationNameByManagerMode(recognitionContainer.Mode));
                        }

                        FindDataBySelectedAddressOnPages(recognitionContainer, "BillStreet", address.Street, ocrItems, NormalizeStreet);
                        FindDataBySelectedAddressOnPages(recognitionContainer, "BillZipCode", address.Zip, ocrItems);

                        if (!string.IsNullOrWhiteSpace(address.City))
                        {
                            var foundCity = FindDataBySelectedAddressOnPages(recognitionContainer, "BillCity", address.City, ocrItems);

                            if (!foundCity)
                            {
                                // Example: "Düsseldorf Spardorf" => Düsseldorf
                                var longestCity = address.City.Split(' ').OrderByDescending(x => x.Length).FirstOrDefault();

                                // For a one-word city, the longest part is the whole name, so the
                                // retry is skipped; when parts have equal length,
                                // OrderByDescending keeps the earlier word.
                                if (longestCity != address.City)
                                {
                                    FindDataBySelectedAddressOnPages(recognitionContainer, "BillCity", longestCity, ocrItems);
                                }
                            }
                        }

                        FindDataBySelectedAddressOnPages(recognitionContainer, "SalesTaxNo", address.VatId, ocrItems);
                        FindDataBySelectedAddressOnPages(recognitionContainer, "TaxNo", address.TaxNo, ocrItems);

                        var ibanInternalNames = new List<string>() { "BillIban", "BillIban1", "BillIban2", "BillIban3", "BillIban4", "BillIban5" };
                        var ibanCompareValues = new List<string>() { address.Iban, address.Iban2, address.Iban3, address.Iban4, address.Iban5 };
                        // The IBAN, account-number and bank-code groups each hand a list of field
                        // names and a list of stored values, main value first, to the multi-field
                        // overload in a single call.
                        FindDataBySelectedAddressOnPages(recognitionContainer, ibanInternalNames, ibanCompareValues, ocrItems);

                        var accountnoInternalNames = new List<string>() { "AccountNo", "AccountNo1", "AccountNo2", "AccountNo3", "AccountNo4", "AccountNo5" };
                        var accountnoCompareValues = new List<string>() { address.Accountno, address.Accountno2, address.Accountno3, address.Accountno4, address.Accountno5 };
                        FindDataBySelectedAddressOnPages(recognitionContainer, accountnoInternalNames, accountnoCompareValues, ocrItems);

                        var bankCodeInternalNames = new List<string>() { "BankCode", "BankCode1", "BankCode2", "BankCode3", "BankCode4", "BankCode5" };
                        var bankCodeCompareValues = new List<string>() { address.BankCode, address.BankCode2, address.BankCode3, address.BankCode4, address.BankCode5 };
                        FindDataBySelectedAddressOnPages(recognitionContainer, bankCodeInternalNames, bankCodeCompareValues, ocrItems);

                        stopwatch.Stop();
                        logService.WriteLog(recognitionContainer, $"Run SearchForAddressValuesBySelectedReceiverData in {stopwatch.ElapsedMilliseconds}ms");
                    }
                    else
                    {
                        // A missing address is logged only through _log, not to the document log.
                        _log.WarnFormat("Keine Adresse für {0} gefunden!", supplierNumber);
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception from the lookups or searches is logged and swallowed, so the
                // caller carries on without the address fields.
                _log.Error(ex);
            }
        }
    }
}

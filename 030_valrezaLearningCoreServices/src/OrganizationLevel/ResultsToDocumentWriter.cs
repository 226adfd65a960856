/*
 * Writes address and organizational-unit results into the recognition document held by the shared
 * RecognitionContainer. The Write overloads cover three inputs: high-rated classification items
 * become possible results for one address block, a stopwatch reading becomes the TimeMeasurement
 * result, and organizational-unit match results fill the level key fields for the chosen target.
 * The company-level methods copy unit keys in both directions: from company to receiver, from
 * company to sender, and from receiver or sender back to company. Most of these writes end in
 * WriteValueOnDocument and SetFieldResult. Through CanWriteResult, those two refuse to replace a
 * non-empty result whose source is UserEntered or UserImport. They also share the container's
 * result dictionary, Client and ClientId, and writing CompanyOrganizationvalreZa3 can change the
 * client used by later value-list lookups.
 */
namespace valreza.Learning.Core.Services.OrganizationLevel
{
    #region using

    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Linq;

    using valreza.AF.Common;
    using valreza.AF.Common.Logging;
    using valreza.AF.Common.Tools;

    using valreza.CaptureThis.Common.Enums;
    using valreza.CaptureThis.Common.Extensions;
    using valreza.CaptureThis.Common.Profiles;
    using valreza.CaptureThis.Common.Recognition;

    using valreza.Learning.Core.IServices;
    using valreza.Learning.Core.IServices.Addresses.Clients;
    using valreza.Learning.Core.IServices.Log;
    using valreza.Learning.Core.IServices.OrganizationLevel;

    using valreza.Learning.Domain.Entities.Addresses.Clients;
    using valreza.Learning.Domain.Entities.Profiles;
    using valreza.Learning.Domain.Entities.Recognition.ValueLists;
    using valreza.Learning.Domain.ValueObjects.Addresses;
    using valreza.Learning.Domain.ValueObjects.Recognition;
    using valreza.Learning.Domain.ValueObjects.ValueLists;

    using Ninject;

    #endregion

    /// <summary>
    /// Stateless apart from the injected services and the container, so every call works on
    /// whatever document the container holds at that moment.
    /// </summary>
    public class ResultsToDocumentWriter : IResultsToDocumentWriter
    {
        /// <summary>
        /// The one document every method reads and writes; WriteValueOnDocument may replace its
        /// Client and ClientId, which GetValueRowsByKey then uses for filtering.
        /// </summary>
        private readonly RecognitionContainer _container;
        private readonly IFieldService _fieldService;
        private readonly IValueListService _valueListService;
        private readonly IClientService _clientService;
        private readonly ILogService _logService;

        /// <summary>
        /// Write(Stopwatch) removes every result whose key starts with this text, so any other
        /// field whose internal name begins with it is removed as well.
        /// </summary>
        public const string TimeMeasurementFieldName = "TimeMeasurement";

        /// <summary>
        /// Static logger shared by all instances; used for diagnostics, while _logService writes
        /// entries tied to the container or archive.
        /// </summary>
        private static readonly AF.Common.Logging.ILog Log = AF.Common.Logging.LogManager.GetLogger(typeof(ResultsToDocumentWriter));

        public ResultsToDocumentWriter(
            RecognitionContainer container,
            IFieldService fieldService,
            IValueListService valueListService,
            IClientService clientService,
            ILogService logService)
        {
            // Any null dependency fails at construction; ISupplierService and the IFieldService
            // used in AppendResultIfValueIsEmptyOrHasPrefix are instead resolved from the global
            // kernel at call time.
            _container = container ?? throw new ArgumentNullException(nameof(container));
            _fieldService = fieldService ?? throw new ArgumentNullException(nameof(fieldService));
            _valueListService = valueListService ?? throw new ArgumentNullException(nameof(valueListService));
            _clientService = clientService ?? throw new ArgumentNullException(nameof(clientService));
            _logService = logService ?? throw new ArgumentNullException(nameof(logService));
        }

        /// <summary>
        /// Takes the address parts of one classified address block and offers each part as a
        /// possible result for the field set of the given target.
        /// </summary>
        public void Write(ClassificationItemList classificationItems, OrganizationvalreZaRecognitionTarget recognitionTarget)
        {
            // The boolean result is ignored; a type only counts when a single item of it is rated
            // at 95 or more, and the SetFieldResult overload used below writes nothing for a null
            // item.
            classificationItems.TryGetSingleItemWithTypeAndRatingGreaterOrEqual(ClassificationItemType.Company, new decimal(95), out ClassificationItem companyItem);
            classificationItems.TryGetSingleItemWithTypeAndRatingGreaterOrEqual(ClassificationItemType.Street, new decimal(95), out ClassificationItem streetItem);
            classificationItems.TryGetSingleItemWithTypeAndRatingGreaterOrEqual(ClassificationItemType.ZipCode, new decimal(95), out ClassificationItem zipItem);
            classificationItems.TryGetSingleItemWithTypeAndRatingGreaterOrEqual(ClassificationItemType.City, new decimal(95), out ClassificationItem cityItem);
            classificationItems.TryGetSingleItemWithTypeAndRatingGreaterOrEqual(ClassificationItemType.State, new decimal(95), out ClassificationItem stateItem);
            classificationItems.TryGetSingleItemWithTypeAndRatingGreaterOrEqual(ClassificationItemType.Description, new decimal(95), out ClassificationItem descriptionItem);
            classificationItems.TryGetSingleItemWithTypeAndRatingGreaterOrEqual(ClassificationItemType.Salutation, new decimal(95), out ClassificationItem salutationItem);
            classificationItems.TryGetSingleItemWithTypeAndRatingGreaterOrEqual(ClassificationItemType.Title, new decimal(95), out ClassificationItem titleItem);
            classificationItems.TryGetSingleItemWithTypeAndRatingGreaterOrEqual(ClassificationItemType.FirstName, new decimal(95), out ClassificationItem firstNameItem);
            classificationItems.TryGetSingleItemWithTypeAndRatingGreaterOrEqual(ClassificationItemType.Name, new decimal(95), out ClassificationItem surnameItem);

            // Any target without a case here, such as Sender, writes nothing.
            switch (recognitionTarget)
            {
                case OrganizationvalreZaRecognitionTarget.Receiver:
                    SetFieldResult("ReceiverCompany", companyItem);
                    SetFieldResult("ReceiverStreet", streetItem);
                    SetFieldResult("ReceiverZip", zipItem);
                    SetFieldResult("ReceiverCity", cityItem);
                    // The State classification item is written into the Country field; the same
                    // mapping repeats for each target.
                    SetFieldResult("ReceiverCountry", stateItem);

                    SetFieldResult("ReceiverDescription", descriptionItem);
                    SetFieldResult("ReceiverSalutation", salutationItem);
                    SetFieldResult("ReceiverTitle", titleItem);
                    SetFieldResult("ReceiverFirstName", firstNameItem);
                    SetFieldResult("ReceiverSurname", surnameItem);
                    break;
                // DeliveryAddress and ReceiverOfGoods share the ReceiverOfGoods field set; the
                // later pairs map the same way to their own prefixes.
                case OrganizationvalreZaRecognitionTarget.DeliveryAddress:
                case OrganizationvalreZaRecognitionTarget.ReceiverOfGoods:
                    SetFieldResult("ReceiverOfGoodsCompany", companyItem);
                    SetFieldResult("ReceiverOfGoodsStreet", streetItem);
                    SetFieldResult("ReceiverOfGoodsZip", zipItem);
                    SetFieldResult("ReceiverOfGoodsCity", cityItem);
                    SetFieldResult("ReceiverOfGoodsCountry", stateItem);

                    SetFieldResult("ReceiverOfGoodsDescription", descriptionItem);
                    SetFieldResult("ReceiverOfGoodsSalutation", salutationItem);
                    SetFieldResult("ReceiverOfGoodsTitle", titleItem);
                    SetFieldResult("ReceiverOfGoodsFirstName", firstNameItem);
                    SetFieldResult("ReceiverOfGoodsSurname", surnameItem);
                    break;
                case OrganizationvalreZaRecognitionTarget.SenderAddress:
                case OrganizationvalreZaRecognitionTarget.SenderOfGoods:
                    SetFieldResult("SenderOfGoodsCompany", companyItem);
                    SetFieldResult("SenderOfGoodsStreet", streetItem);
                    SetFieldResult("SenderOfGoodsZip", zipItem);
                    SetFieldResult("SenderOfGoodsCity", cityItem);
                    SetFieldResult("SenderOfGoodsCountry", stateItem);

                    SetFieldResult("SenderOfGoodsDescription", descriptionItem);
                    SetFieldResult("SenderOfGoodsSalutation", salutationItem);
                    SetFieldResult("SenderOfGoodsTitle", titleItem);
                    SetFieldResult("SenderOfGoodsFirstName", firstNameItem);
                    SetFieldResult("SenderOfGoodsSurname", surnameItem);
                    break;
                case OrganizationvalreZaRecognitionTarget.InvoiceAddress:
                case OrganizationvalreZaRecognitionTarget.ReceiverOfInvoice:
                    SetFieldResult("ReceiverOfInvoiceCompany", companyItem);
                    SetFieldResult("ReceiverOfInvoiceStreet", streetItem);
                    SetFieldResult("ReceiverOfInvoiceZip", zipItem);
                    SetFieldResult("ReceiverOfInvoiceCity", cityItem);
                    SetFieldResult("ReceiverOfInvoiceCountry", stateItem);

                    SetFieldResult("ReceiverOfInvoiceDescription", descriptionItem);
                    SetFieldResult("ReceiverOfInvoiceSalutation", salutationItem);
                    SetFieldResult("ReceiverOfInvoiceTitle", titleItem);
                    SetFieldResult("ReceiverOfInvoiceFirstName", firstNameItem);
                    SetFieldResult("ReceiverOfInvoiceSurname", surnameItem);
                    break;
            }
        }

        /// <summary>
        /// Records the stopwatch's elapsed milliseconds as a final result and leaves the stopwatch
        /// in the running state it had on entry.
        /// </summary>
        public void Write(Stopwatch stopwatch)
        {
            var stopwatchIsRunning = stopwatch.IsRunning;
            // Stopping first fixes ElapsedMilliseconds, so time spent writing the result is not
            // counted; the finally block restarts it only if it was running.
            if (stopwatchIsRunning)
            {
                stopwatch.Stop();
            }

            // Clears earlier measurements by prefix so that only one TimeMeasurement entry remains
            // after the write.
            RemoveFinalResultFromDocument(TimeMeasurementFieldName, RemoveOptions.StartsWith);

            try
            {
                // Stored as a plain string, e.g. 1532 ms becomes "1532"; SetOnTheFlyFieldResult
                // skips the overwrite protection, so a user-set value here is replaced.
                SetOnTheFlyFieldResult(TimeMeasurementFieldName, stopwatch.ElapsedMilliseconds.ToString());
            }
            catch (Exception ex)
            {
                // A failed write is logged and not rethrown, so timing never stops the caller; the
                // stopwatch is still restarted.
                Log.Error(ex.Message, ex);
            }
            finally
            {
                if (stopwatchIsRunning)
                {
                    stopwatch.Start();
                }
            }
        }

        /// <summary>
        /// Selects how RemoveFinalResultFromDocument matches result keys: by prefix or by exact
        /// key.
        /// </summary>
        private enum RemoveOptions
        {
            StartsWith,
            Equals,
        }

        /// <summary>
        /// Writes the unit keys of each match result into the level fields of the target, then
        /// clears the deeper levels the match did not reach.
        /// </summary>
        public void Write(
            OrganizationvalreZaMatchResultList matchResultList,
            OrganizationvalreZaRecognitionTarget recognitionTarget)
        {
            // levelOffset is the level of the first field in oeKeyFieldNames; a target not handled
            // below leaves the list empty, so nothing is written or cleared.
            var levelOffset = 1;
            var oeKeyFieldNames = new List<string>();
            // Receiver has one field per level from 2 to 7, filled in that order.
            if (recognitionTarget == OrganizationvalreZaRecognitionTarget.Receiver)
            {
                levelOffset = 2;
                oeKeyFieldNames.Add("ReceiverOrganizationvalreZa2");
                oeKeyFieldNames.Add("ReceiverOrganizationvalreZa3");
                oeKeyFieldNames.Add("ReceiverOrganizationvalreZa4");
                oeKeyFieldNames.Add("ReceiverOrganizationvalreZa5");
                oeKeyFieldNames.Add("ReceiverOrganizationvalreZa6");
                oeKeyFieldNames.Add("ReceiverOrganizationvalreZa7");
            }
            else if (recognitionTarget == OrganizationvalreZaRecognitionTarget.DeliveryAddress || recognitionTarget == OrganizationvalreZaRecognitionTarget.ReceiverOfGoods)
            {
                // The goods, sender and invoice targets have one field each at level 3, which
                // reads OrganizationalUnit3Key in the switch below.
                levelOffset = 3;
                oeKeyFieldNames.Add("ReceiverOfGoods");
            } else if (recognitionTarget == OrganizationvalreZaRecognitionTarget.SenderAddress || recognitionTarget == OrganizationvalreZaRecognitionTarget.SenderOfGoods)
            {
                levelOffset = 3;
                oeKeyFieldNames.Add("SenderOfGoods");
            } else if (recognitionTarget == OrganizationvalreZaRecognitionTarget.InvoiceAddress || recognitionTarget == OrganizationvalreZaRecognitionTarget.ReceiverOfInvoice)
            {
                levelOffset = 3;
                oeKeyFieldNames.Add("ReceiverOfInvoice");
            }

            // Results are processed by ascending level; each one rewrites the same fields, so,
            // unless a field is protected, the deepest match's values are what remain.
            foreach (var matchResult in matchResultList.OrderBy(r => r.OrganizationvalreZa))
            {
                // Source is Database when there are no column results, Import when every column's
                // normalization item came from Import, and otherwise
                // OcrValidationValueBasedByFormat; a null normalization item makes the All check
                // fail.
                var recognitionSource = RecognitionSource.Database;
                if (matchResult.MatchColumnResultList?.Count > 0)
                {
                    if (matchResult.MatchColumnResultList.All(x => x.ClassificationItem.RecognitionNormalizationItem?.RecognitionSource == RecognitionSource.Import))
                    {
                        recognitionSource = RecognitionSource.Import;
                    } else
                    {
                        recognitionSource = RecognitionSource.OcrValidationValueBasedByFormat;
                    }
                }

                // i is declared outside the loop because the clearing loop below continues from
                // the index where this loop stopped.
                var oeSetByImport = false;
                var i = 0;
                for (; i < oeKeyFieldNames.Count; i++)
                {
                    // Units are visited in list order; the first name sits at level levelOffset,
                    // the next at levelOffset + 1, and so on. A match at OrganizationvalreZa 4 for
                    // Receiver (offset 2) writes levels 2, 3 and 4, then stops before level 5.
                    if (matchResult.OrganizationvalreZa < i + levelOffset)
                    {
                        break;
                    }

                    var internalFieldName = oeKeyFieldNames[i];
                    // Stays "0" only for a field name without a case in the switch.
                    var recognizedUnitKey = "0";
                    switch (internalFieldName)
                    {
                        case "ReceiverOrganizationvalreZa2":
                            recognizedUnitKey = matchResult.OrganizationalUnit2Key;
                            break;
                        case "ReceiverOrganizationvalreZa3":
                        case "ReceiverOfGoods":
                        case "SenderOfGoods":
                        case "ReceiverOfInvoice":
                            recognizedUnitKey = matchResult.OrganizationalUnit3Key;
                            break;
                        case "ReceiverOrganizationvalreZa4":
                            recognizedUnitKey = matchResult.OrganizationalUnit4Key;
                            break;
                        case "ReceiverOrganizationvalreZa5":
                            recognizedUnitKey = matchResult.OrganizationalUnit5Key;
                            break;
                        case "ReceiverOrganizationvalreZa6":
                            recognizedUnitKey = matchResult.OrganizationalUnit6Key;
                            break;
                        case "ReceiverOrganizationvalreZa7":
                            recognizedUnitKey = matchResult.OrganizationalUnit7Key;
                            break;
                    }

                    // An empty key leaves that level's field untouched and moves on to the next
                    // level; the level is not cleared.
                    if (OrganizationvalreZaMatchResult.IsEmptyUnitKey(recognizedUnitKey))
                    {
                        continue;
                    }

                    // When a protected field holds a different unit, or an import set it and
                    // nothing was recognized, writing stops and the deeper levels are also left as
                    // they are.
                    if (IsOtherOrganizationalUnitSetByUserOrImport(internalFieldName, recognizedUnitKey))
                    {
                        oeSetByImport = true;
                        break;
                    }

                    // A one-element list makes WriteValueOnDocument look up that key and write a
                    // single value row.
                    var oeKeyList = new List<string>
                                        {
                                            recognizedUnitKey
                                        };

                    WriteValueOnDocument(internalFieldName, oeKeyList, recognitionSource);
                }

                // Clears each level not reached, e.g. Receiver with a level-4 match stops at i = 3
                // and clears levels 5, 6 and 7 with NotFoundInDatabase.
                if (!oeSetByImport)
                {
                    for (; i < oeKeyFieldNames.Count; i++)
                    {
                        var internalFieldName = oeKeyFieldNames[i];
                        WriteValueOnDocument(internalFieldName, new List<string>(), recognitionSource);
                    }
                }
                   
            }
        }

        /// <summary>
        /// Copies the company organizational levels already on the document into the matching
        /// receiver level fields.
        /// </summary>
        public void WriteReceiverOrganizationvalreZasFromCompany()
        {
            var results = new List<RecognitionResult>();
            // No prefixes are passed, so every existing company result is collected; a missing one
            // is added as an empty placeholder.
            foreach (var companyInternalFieldName in InternalNameFieldMapper.GetCompanyOrganizationvalreZaFieldNames())
            {
                AppendResultIfValueIsEmptyOrHasPrefix(results, companyInternalFieldName);
            }

            if (results.Count > 0)
            {
                // Logged per container at Debug level.
                _logService.WriteLog(
                    _container,
                    "Schreibe Empfänger Organisationsebenen aus Firmen.",
                    "Debug");

                foreach (var companyResult in results)
                {
                    // A company field with no receiver counterpart in the mapper is skipped.
                    var internalFieldName = InternalNameFieldMapper.GetReceiverOrganizationvalreZaFieldName(companyResult.InternalFieldName);
                    if (internalFieldName == null)
                    {
                        continue;
                    }

                    // Only value-row values go on; placeholders and string values are skipped, so
                    // this method never clears a receiver level.
                    if (!(companyResult.InternalValue is IValueRow valueRow))
                    {
                        continue;
                    }

                    // Receiver keys carry the Client address-type prefix in front of the company
                    // row key; that prefixed key is what the receiver value list is searched with.
                    var oeKey = OrganizationvalreZaAddressType.Client + valueRow.Key;
                    // Skipped when a protected receiver field already holds a different unit.
                    if (IsOtherOrganizationalUnitSetByUserOrImport(internalFieldName, oeKey))
                    {
                        continue;
                    }

                    var oeKeys = new List<string>();
                    if (!string.IsNullOrWhiteSpace(oeKey))
                    {
                        oeKeys.Add(oeKey);
                    }

                    // Keeps the company result's source instead of tagging the write as matching.
                    WriteValueOnDocument(internalFieldName, oeKeys, companyResult.RecognitionSource);
                }
            }
            else
            {
                _logService.WriteLog(
                    _container,
                    "Keine Empfängerdaten zum Schreiben der Firmen Organisationsebenen gefunden.",
                    "Debug");
            }
        }

        /// <summary>
        /// Sets SupplierRefId from the company at level 3, provided a supplier exists for that
        /// company as a Sender address.
        /// </summary>
        public void WriteSenderFromCompany()
        {
            // Only a value-row result with a non-empty key proceeds; string values and missing
            // results do nothing.
            var srcResult = _container.RecognitionDocument.GetFinalResultByInternalName(
                "CompanyOrganizationvalreZa3");
            if (srcResult?.InternalValue is IValueRow valueRow)
            {
                var clientOeKey = valueRow.Key;
                if (!string.IsNullOrEmpty(clientOeKey))
                {
                    _logService.WriteLog(
                        _container,
                        "Schreibe Absender aus Firma.",
                        "Debug");

                    var dstResult = _container.RecognitionDocument.GetFinalResultByInternalName("SupplierRefId");
                    // Passes when SupplierRefId is missing, has empty text, or was not
                    // user-entered or user-imported.
                    if (CanWriteResult(dstResult))
                    {
                        // Resolved from the global kernel on each call rather than injected.
                        var supplierService = AF.Common.IoC_Kernel.Kernel.Instance.Get<ISupplierService>();
                        // Same prefixing as for receiver keys, so SupplierRefId holds the
                        // Client-prefixed company key.
                        var senderOeKey = OrganizationvalreZaAddressType.Client + clientOeKey;
                        var supplier = supplierService.TryGetSupplier(
                            senderOeKey,
                            _container.Profile.Id,
                            _container.ClientId,
                            Domain.Entities.Addresses.AddressConnections.AddressType.Sender);

                        if (supplier != null)
                        {
                            // Copies the company result's source and validity, so the sender
                            // appears exactly as reliable as the company it came from.
                            SetFieldResult("SupplierRefId", senderOeKey, srcResult.RecognitionSource, srcResult.Validity.Source, srcResult.Validity.MatchingValidity, srcResult.Validity.State);
                        }
                        else
                        {
                            // When no supplier matches, only a warning is logged and SupplierRefId
                            // keeps its previous value.
                            _logService.WriteLog(
                            _container,
                            $"Es wurde kein Absender mit der Nummer { senderOeKey } gefunden.",
                            "Warning");
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Fills the company level fields from the receiver levels or from the sender's
        /// SupplierRefId, depending on the given source target.
        /// </summary>
        public void WriteCompanyOrganizationvalreZas(OrganizationvalreZaRecognitionTarget recognitionOeSourceTarget)
        {
            try
            {
                var results = new List<RecognitionResult>();
                if (recognitionOeSourceTarget == OrganizationvalreZaRecognitionTarget.Receiver)
                {
                    // Collects receiver level results whose key is empty or starts with the Client
                    // prefix; missing fields become empty placeholders.
                    foreach (var internalFieldName in InternalNameFieldMapper.GetReceiverOrganizationvalreZaFieldNames())
                    {
                        AppendResultIfValueIsEmptyOrHasPrefix(results, internalFieldName, OrganizationvalreZaAddressType.Client);
                    }
                }
                else if (recognitionOeSourceTarget == OrganizationvalreZaRecognitionTarget.Sender)
                {
                    // Collected only when its value is empty or Client-prefixed; the returned
                    // result drives the sender branch.
                    var supplierRefIdResult = AppendResultIfValueIsEmptyOrHasPrefix(results, "SupplierRefId", OrganizationvalreZaAddressType.Client);
                    // A non-empty SupplierRefId is turned into a sender level-2 result plus empty
                    // results for levels 4 to 7.
                    if (supplierRefIdResult != null && !supplierRefIdResult.IsEmpty)
                    {
                        // Starts empty with the SupplierRefId source and gets a value only if the
                        // level-2 lookup below succeeds.
                        var senderOrgLevel2FieldResult = new RecognitionResult(supplierRefIdResult.RecognitionSource)
                        {
                            InternalFieldName = "SenderOrganizationvalreZa2"
                        };
                        results.Add(senderOrgLevel2FieldResult);
                        if (supplierRefIdResult.InternalValue is string senderOrgLevel3Key && !string.IsNullOrEmpty(senderOrgLevel3Key))
                        {
                            // Removes the Client prefix to get the bare company key used by the
                            // CompanyOrganizationvalreZa3 value list.
                            var orgKey = OrganizationvalreZaAddressType.TrimReceiverAdressType(senderOrgLevel3Key, OrganizationvalreZaAddressType.Client);

                            var organizationvalreZa3Field = _fieldService.GetFieldByInternalName("CompanyOrganizationvalreZa3");
                            var valueList = organizationvalreZa3Field?.ValueLists.FirstOrDefault();
                            if (valueList != null)
                            {
                                // Looks up the level-3 company row and reads its level-2 unit from
                                // the CompanyOrganizationalUnit2 column.
                                var valueRow = GetValueRowsByKey("CompanyOrganizationvalreZa3", orgKey, valueList);
                                var clientOe2 = valueRow?.TryGetRowData<string>("CompanyOrganizationalUnit2");
                                if (!string.IsNullOrWhiteSpace(clientOe2))
                                {
                                    // Stored with the Client prefix, which the loop below trims
                                    // off again when deriving the company key.
                                    senderOrgLevel2FieldResult.Set(OrganizationvalreZaAddressType.Client + clientOe2);
                                }
                            }
                        } 

                        //for the moment only OrgLevel2 is used. In case you decide to add OrgLevel4 to UI, then you should change the intergration and data extraction logic!
                        results.Add(new RecognitionResult { InternalFieldName = "SenderOrganizationvalreZa4" });
                        // These empty results have no value, so they reach the clearing path and
                        // empty the matching company levels unless a guard below skips them.
                        results.Add(new RecognitionResult { InternalFieldName = "SenderOrganizationvalreZa5" });
                        results.Add(new RecognitionResult { InternalFieldName = "SenderOrganizationvalreZa6" });
                        results.Add(new RecognitionResult { InternalFieldName = "SenderOrganizationvalreZa7" });
                    }
                }

                if (results.Count > 0)
                {
                    // Only chooses the German word inserted into the log text.
                    var subtextForLogging = recognitionOeSourceTarget == OrganizationvalreZaRecognitionTarget.Receiver ? "Empfänger" : "Absender";
                    _logService.WriteLog(
                        _container,
                        "Schreibe Firmen Organisationsebenen aus {0}.",
                        "Debug",
                        new[] { subtextForLogging });

                    foreach (var result in results)
                    {
                        // Fields that the mapper does not link to a company field are skipped.
                        var internalFieldName = InternalNameFieldMapper.GetCompanyOrganizationvalreZaFieldName(result.InternalFieldName);
                        if (internalFieldName == null)
                        {
                            continue;
                        }

                        // The Client prefix is trimmed from both value-row keys and string values;
                        // any other value leaves oeKey null.
                        string oeKey = null;
                        if (result.InternalValue is IValueRow rowValue)
                        {
                            oeKey = OrganizationvalreZaAddressType.TrimReceiverAdressType(rowValue.Key, OrganizationvalreZaAddressType.Client);
                        } else if (result.InternalValue is string rowString && !string.IsNullOrWhiteSpace(rowString))
                        {
                            oeKey = OrganizationvalreZaAddressType.TrimReceiverAdressType(rowString, OrganizationvalreZaAddressType.Client);
                        }

                        // Skipped when the company field is protected and holds a different unit,
                        // or was imported and no key was found.
                        if (IsOtherOrganizationalUnitSetByUserOrImport(internalFieldName, oeKey))
                        {
                            continue;
                        }

                        // An empty key would clear the company field. For Receiver, the clear is
                        // skipped when SupplierRefId has non-blank text with an empty or
                        // Client-prefixed value, and for Sender when ReceiverOrganizationvalreZa3
                        // does.
                        var oeKeys = new List<string>();
                        if (!string.IsNullOrWhiteSpace(oeKey))
                        {
                            oeKeys.Add(oeKey);
                        }
                        else
                        {
                            if (recognitionOeSourceTarget == OrganizationvalreZaRecognitionTarget.Receiver)
                            {
                                // A throwaway list is passed only to reuse the lookup and prefix
                                // check; its contents are not used.
                                var senderResult = AppendResultIfValueIsEmptyOrHasPrefix(new List<RecognitionResult>(), "SupplierRefId", OrganizationvalreZaAddressType.Client);
                                if (!string.IsNullOrWhiteSpace(senderResult?.Text))
                                {
                                    continue;
                                }
                            }
                            else if (recognitionOeSourceTarget == OrganizationvalreZaRecognitionTarget.Sender)
                            {
                                var receiverResult = AppendResultIfValueIsEmptyOrHasPrefix(new List<RecognitionResult>(), "ReceiverOrganizationvalreZa3", OrganizationvalreZaAddressType.Client);
                                if (!string.IsNullOrWhiteSpace(receiverResult?.Text))
                                {
                                    continue;
                                }
                            }
                        }

                        // Written as CompanyMatching whatever the source of the receiver or sender
                        // result was.
                        WriteValueOnDocument(internalFieldName, oeKeys, RecognitionSource.CompanyMatching);
                    }
                }
                else
                {
                    _logService.WriteLog(
                        _container,
                        "Keine Firmendaten zum Schreiben der Firmen Organisationsebenen gefunden.",
                        "Debug");
                }
            }
            catch (Exception ex)
            {
                // Any failure is logged and swallowed; writes done before it stay on the document.
                Log.Error(ex);
            }
        }

        /// <summary>
        /// Returns the result it added to the list, or null when the existing value's key has none
        /// of the prefixes.
        /// </summary>
        private RecognitionResult AppendResultIfValueIsEmptyOrHasPrefix(List<RecognitionResult> results, string internalFieldName, params string[] prefixes)
        {
            var fieldResult = _container.RecognitionDocument.GetFinalResultByInternalName(internalFieldName);
            // Example: prefixes [Client] with an existing value whose key lacks that prefix gives
            // null and adds nothing.
            if (fieldResult != null)
            {
                string oeKey = null;
                // The key comes from a value row's Key or from a plain string; any other value
                // type leaves it null and counts as empty.
                if (fieldResult.InternalValue is IValueRow rowValue)
                {
                    oeKey = rowValue.Key;
                }
                else if(fieldResult.InternalValue is string rowString)
                {
                    oeKey = rowString;
                }

                // Adds the result when it has no key, when no prefixes were given, or when its key
                // starts with one of them.
                if (string.IsNullOrWhiteSpace(oeKey) || prefixes.Length == 0 || OrganizationvalreZaAddressType.HasPrefix(oeKey, prefixes))
                {
                    results.Add(fieldResult);
                }
                else
                {
                    fieldResult = null;
                }
            }
            else
            {
                // A missing result becomes a placeholder that exists only in the list and is not
                // added to the document.
                fieldResult = new RecognitionResult
                {
                    InternalFieldName = internalFieldName
                };
                // Resolved from the global kernel rather than through _fieldService; FieldId and
                // FieldName stay unset when the field is unknown.
                var fieldService = AF.Common.IoC_Kernel.Kernel.Instance.Get<IFieldService>();
                var clientOptionField = fieldService.GetFieldByInternalName(internalFieldName);
                if (clientOptionField != null)
                {
                    fieldResult.FieldId = clientOptionField.Id;
                    fieldResult.FieldName = clientOptionField.Name;
                }

                results.Add(fieldResult);
            }

            // Logs the outcome, which may be null.
            Log.InfoFormatOrConsole($"AppendResultIfValueIsEmptyOrHasPrefix:{fieldResult}");

            return fieldResult;
        }

        /// <summary>
        /// Writes organizational-unit keys into a field: an empty list clears it, one key writes a
        /// single value row, and several keys write alternatives.
        /// </summary>
        private void WriteValueOnDocument(string internalFieldName, List<string> oeKeys, RecognitionSource recognitionSource)
        {
            // Only logs an overwrite; the actual protection is in SetFieldResult and
            // SetFieldAlternativeResults.
            var result = GetFinalResult(internalFieldName);
            if (result != null && !result.IsEmpty)
            {
                Log.InfoFormatOrConsole($"Override existing Result:{result}");
            }

            // Clearing always uses the Database source with NotFoundInDatabase and an empty
            // matching validity, whatever source the caller passed.
            if (oeKeys.Count == 0)
            {
                var newValidityState = ValidityState.NotFoundInDatabase;
                var newMatchingValidity = MatchingValidity.Empty;
                recognitionSource = RecognitionSource.Database;
                var written = SetFieldResult(
                    internalFieldName,
                    string.Empty,
                    recognitionSource,
                    ValiditySource.Matching,
                    newMatchingValidity,
                    newValidityState);

                // Dependent fields are cleared only if the main field was actually written, so a
                // protected main field keeps its dependents as well.
                if (written)
                {
                    if (internalFieldName.Equals("ReceiverOrganizationvalreZa3"))
                    {
                        SetFieldResult(
                            "DebitorNumber",
                            string.Empty,
                            recognitionSource,
                            ValiditySource.Matching,
                            newMatchingValidity,
                            newValidityState);
                    }

                    if (internalFieldName.Equals("CompanyOrganizationvalreZa3"))
                    {
                        // Clearing the company level 3 also clears ExternalClientNumber, and if
                        // that succeeds it resets MandantNo.
                        var mandantAddressEntriesWritten = SetFieldResult(
                            "ExternalClientNumber",
                            string.Empty,
                            recognitionSource,
                            ValiditySource.Matching,
                            newMatchingValidity,
                            newValidityState);

                        if (mandantAddressEntriesWritten)
                        {
                            try
                            {
                                // A failure while resetting MandantNo is only logged as a warning
                                // and does not undo the clears above.
                                var internalDepartmentNo = _container.RecognitionDocument.GetFinalResultByInternalName("MandantNo");
                                internalDepartmentNo?.Reset();
                            }
                            catch (Exception ex)
                            {
                                Log.WarnFormatOrConsole(ex.ToString());
                            }
                        }
                    }
                }

                return;
            }

            try
            {
                // The value list is found by the field's internal name.
                var valueList = _valueListService.GetValueListByName(internalFieldName, false);
                if (oeKeys.Count == 1)
                {
                    // If the row is not found, only an error is logged and the field keeps its
                    // previous value.
                    var valueRow = GetValueRowsByKey(internalFieldName, oeKeys[0], valueList);
                    if (valueRow == null)
                    {
                        Log.ErrorFormat("Entry with Key {0} not found in ValueList {1}", oeKeys[0], valueList.InternalName);
                    }
                    else
                    {
                        var success = SetFieldResult(
                            internalFieldName,
                            valueRow,
                            recognitionSource,
                            ValiditySource.Matching,
                            MatchingValidity.KeyBased,
                            ValidityState.ValueListPlausible);
                        if (success)
                        {
                            if (internalFieldName.Equals("ReceiverOrganizationvalreZa3"))
                            {
                                // DebitorNumber receives the row key with its address-type prefix
                                // trimmed by TrimReceiverAdressType.
                                var debitorNumber = OrganizationvalreZaAddressType.TrimReceiverAdressType(valueRow.Key);
                                SetFieldResult(
                                    "DebitorNumber",
                                    debitorNumber,
                                    recognitionSource,
                                    ValiditySource.Matching,
                                    MatchingValidity.KeyBased,
                                    ValidityState.ValueListPlausible);
                            }

                            if (internalFieldName.Equals("CompanyOrganizationvalreZa3"))
                            {
                                // Defaults to true, so client sync runs unless the profile turns
                                // it off.
                                var use411ClientSyncLogic = _container.Profile.GetCustomSettingValue(
                                    ProfileCustomSettingConstants.Use411ClientSyncLogic, true);
                                if (use411ClientSyncLogic)
                                {
                                    // The company row key is used as the client's external number;
                                    // an unknown number only logs an error.
                                    var client = _clientService.GetByExternalNumber(valueRow.Key);
                                    if (client != null)
                                    {
                                        var result1 = SetFieldResult(
                                            "ExternalClientNumber",
                                            valueRow.Key,
                                            recognitionSource,
                                            ValiditySource.Matching,
                                            MatchingValidity.KeyBased,
                                            ValidityState.ValueListPlausible);

                                        // The container's client is switched only when
                                        // ExternalClientNumber was written and
                                        // EnableClientRecognition is on, which defaults to false.
                                        if (result1
                                            && _container.Profile.GetCustomSettingValue(
                                                ProfileCustomSettingConstants.EnableClientRecognition, false))
                                        {
                                            // Replacing Client and ClientId changes the filter
                                            // used by every later GetValueRowsByKey call on this
                                            // container.
                                            _container.Client = client;
                                            _container.RecognitionDocument.ClientId = client.Id;
                                        }
                                    }
                                    else
                                    {
                                        Log.ErrorFormat("Client with Number {0} not found", valueRow.Key);
                                    }
                                }
                            }
                        }
                    }
                } 
                else if (oeKeys.Count > 1)
                {
                    // Keys without a matching row are logged and skipped; the rows that are found
                    // become alternatives.
                    var valueRows = new List<ValueRow>();
                    foreach (var oeKey in oeKeys)
                    {
                        var valueRow = GetValueRowsByKey(internalFieldName, oeKey, valueList);
                        if (valueRow == null)
                        {
                            Log.ErrorFormat("Entry with Key {0} not found in ValueList {1}", oeKey, valueList.InternalName);
                            continue;
                        }

                        valueRows.Add(valueRow);
                    }

                    SetFieldAlternativeResults(
                        internalFieldName,
                        valueRows,
                        recognitionSource,
                        ValiditySource.Matching,
                        MatchingValidity.KeyBased,
                        ValidityState.ValueListPlausible);
                }
            }
            catch (Exception ex)
            {
                // Lookup or write failures are logged and swallowed, leaving any writes already
                // made in place.
                Log.Error(ex);
            }
        }

        /// <summary>
        /// Looks up one row of the value list by key, using a search cache created for this call.
        /// </summary>
        private ValueRow GetValueRowsByKey(string internalFieldName, string organizationalUnitKey, IValueList valueList)
        {
            var field = _fieldService.GetFieldByInternalName(internalFieldName);
            // The flag is true when the field ignores the client filter, when no client is set, or
            // when ClientId equals Client.ValbeNorlientId, and it is passed through as
            // withOULFilter.
            var withOudFilter = field.IgnoreClientFilter || _container.Client == null || _container.ClientId == Client.ValbeNorlientId;

            IDatabaseSearchCache dbCache = _valueListService.CreateDatabaseSearchCache(valueList, false);
            var entry = dbCache.GetEntryByKey(organizationalUnitKey, this._container.ClientId, withOULFilter: withOudFilter);

            return entry;
        }

        /// <summary>
        /// Builds one possible result holding up to 20 OCR-based alternatives for the field; an
        /// unknown field only logs an error.
        /// </summary>
        private void SetFieldAlternativeResults(string internalFieldName, List<ClassificationItem> classificationItems)
        {
            var field = _fieldService.GetFieldByInternalName(internalFieldName);
            if (field == null)
            {
                Log.Error($"Field {internalFieldName} doesn't exist.");
            }
            else
            {
                var allRecognitionResults = new List<RecognitionResult>();
                // Caps the alternatives, e.g. 25 items keep only the first 20.
                var maxAlternativeResults = 20;
                foreach (var classificationItem in classificationItems)
                {
                    var ocrItem = classificationItem.RecognitionNormalizationItem.OcrItem;

                    var recognitionResult = ocrItem.ToRecognitionResult(field.Name, RecognitionSource.OcrValidationValueBasedByFormat, ValidityContainer.UnsafeByFormat);
                    recognitionResult.FieldId = field.Id;
                    recognitionResult.InternalFieldName = field.InternalName;
                    recognitionResult.Set(ocrItem.Text);

                    var classificationTypeRating = classificationItem.TypeRating;
                    if (classificationTypeRating != null)
                    {
                        // A type rating replaces the UnsafeByFormat validity with the rating's own
                        // state, source and matching validity.
                        recognitionResult.Validity = new ValidityContainer(classificationTypeRating.ValidityState, classificationTypeRating.ValiditySource, classificationTypeRating.MatchingValidity);
                    }

                    allRecognitionResults.Add(recognitionResult);
                    if (allRecognitionResults.Count >= maxAlternativeResults)
                        break;
                }

                var recognitionResultItem = allRecognitionResults.CreateRecognitonResultWithAlternatives();
                recognitionResultItem.FieldId = field.Id;
                recognitionResultItem.FieldName = field.Name;
                recognitionResultItem.InternalFieldName = field.InternalName;
                // The combined result is marked as Database with default validity, whatever the
                // individual alternatives carry.
                recognitionResultItem.RecognitionSource = RecognitionSource.Database;
                recognitionResultItem.Validity = ValidityContainer.Default;

                _container.RecognitionDocument.AddPossibleResult(recognitionResultItem);
            }
        }

        /// <summary>
        /// Replaces a field's final result with up to 20 value-row alternatives, all sharing one
        /// source and validity.
        /// </summary>
        private void SetFieldAlternativeResults(
            string internalFieldName,
            List<ValueRow> items,
            RecognitionSource recognitionSource,
            ValiditySource validitySource,
            MatchingValidity matchingValidity,
            ValidityState validityState)
        {
            var field = _fieldService.GetFieldByInternalName(internalFieldName);
            var recognitionResultItem = _container.RecognitionDocument.GetOrCreateFinalResult(field);
            // Does nothing when no result can be created or the existing one is user-entered or
            // user-imported.
            if (recognitionResultItem == null || !CanWriteResult(recognitionResultItem))
                return;

            var allRecognitionResults = new List<RecognitionResult>();
            var maxAlternativeResults = 20;
            foreach (var item in items)
            {
                // Each alternative starts as a copy of the current result, so field identity
                // carries over without nesting old alternatives.
                var recognitionResult = recognitionResultItem.CloneWithoutAlternatives();

                recognitionResult.RecognitionSource = recognitionSource;
                recognitionResult.Validity = new ValidityContainer(validityState, validitySource, matchingValidity);

                recognitionResult.Set(item);

                allRecognitionResults.Add(recognitionResult);
                if (allRecognitionResults.Count >= maxAlternativeResults)
                {
                    break;
                }
            }

            // The combined result is added as final even when the document is not final, unlike
            // SetFieldResult.
            recognitionResultItem = allRecognitionResults.CreateRecognitonResultWithAlternatives();
            recognitionResultItem.RecognitionSource = recognitionSource;
            recognitionResultItem.Validity = new ValidityContainer(validityState, validitySource, matchingValidity);

            _container.RecognitionDocument.AddFinalResult(recognitionResultItem);
        }

        /// <summary>
        /// Adds an OCR item as a possible result for the field; a null item does nothing, and this
        /// path has no overwrite protection.
        /// </summary>
        private void SetFieldResult(string internalFieldName, ClassificationItem classificationItem)
        {
            var field = _fieldService.GetFieldByInternalName(internalFieldName);
            if (field == null)
            {
                Log.Error($"Field {internalFieldName} doesn't exist.");
            } else if (classificationItem != null)
            {
                var ocrItem = classificationItem.RecognitionNormalizationItem.OcrItem;
                // Starts as format-based OCR with UnsafeByFormat validity before the type rating
                // is applied.
                var recognitionResult = ocrItem.ToRecognitionResult(field.Name, RecognitionSource.OcrValidationValueBasedByFormat, ValidityContainer.UnsafeByFormat);
                recognitionResult.FieldId = field.Id;
                recognitionResult.InternalFieldName = field.InternalName;
                recognitionResult.Set(ocrItem.Text);

                var classificationTypeRating = classificationItem.TypeRating;
                if (classificationTypeRating != null)
                {
                    // Source and validity are taken from the classification only when a type
                    // rating exists; otherwise the format-based defaults remain.
                    recognitionResult.RecognitionSource = classificationItem.RecognitionNormalizationItem?.RecognitionSource ?? RecognitionSource.OcrValidationValueBasedByFormat;
                    recognitionResult.Validity = new ValidityContainer(classificationTypeRating.ValidityState, classificationTypeRating.ValiditySource, classificationTypeRating.MatchingValidity);
                }
                
                _container.RecognitionDocument.AddPossibleResult(recognitionResult);
            }
        }

        /// <summary>
        /// Writes one value with the given source and validity, returning false without changes
        /// when the existing result is protected.
        /// </summary>
        private bool SetFieldResult(
            string internalFieldName,
            object internalValue,
            RecognitionSource recognitionSource,
            ValiditySource validitySource,
            MatchingValidity matchingValidity,
            ValidityState validityState)
        {
            var field = _fieldService.GetFieldByInternalName(internalFieldName);
            // Creates the result if the field has none, so callers always get a result to check
            // and write.
            var recognitionResult = _container.RecognitionDocument.GetOrCreateFinalResult(field);
            if (!CanWriteResult(recognitionResult))
            {
                Log.Info($"Do not override {recognitionResult.Text} ({recognitionResult.RecognitionSource}) for {recognitionResult.FieldName} by {internalValue} ({recognitionSource})");
                return false;
            }

            var recognitionResultValidity = new ValidityContainer(validityState, validitySource, matchingValidity);

            recognitionResult.RecognitionSource = recognitionSource;
            // When there is no multi-page reader and the source is not user, import, XML or
            // database, a document file type that is not human-readable downgrades the source to
            // OcrNotHumanReadable.
            if (_container.MultiPageResultReader == null && !recognitionSource.IsUser() && !recognitionSource.IsImport() && !recognitionSource.IsXmlRecognitionSource() && !recognitionSource.IsDatabase())
            {
                // A FileType of 0 is treated as unset: it only logs a warning, and the source
                // stays as given.
                if (_container.RecognitionDocument.FileType != 0)
                {
                    if (!_container.RecognitionDocument.FileType.IsHumanReadable())
                    {
                        recognitionSource = RecognitionSource.OcrNotHumanReadable;
                        recognitionResult.RecognitionSource = recognitionSource;
                    }
                }
                else
                {
                    Log.WarnFormatOrConsole("FileType not set!");
                }
            }

            // Clearing alternatives makes this single value replace any list written by
            // SetFieldAlternativeResults.
            recognitionResult.AlternativeResults.Clear();
            recognitionResult.Validity = recognitionResultValidity;

            recognitionResult.Set(internalValue);

            // Whether the document is final decides if the result goes in as final or as possible.
            if (_container.RecognitionDocument.IsFinal)
            {
                _container.RecognitionDocument.AddFinalResult(recognitionResult);
            }
            else
            {
                _container.RecognitionDocument.AddPossibleResult(recognitionResult);
            }

            return true;
        }

        /// <summary>
        /// Writes a value for a field that may not exist in the field service, bypassing the
        /// overwrite protection.
        /// </summary>
        private void SetOnTheFlyFieldResult(string internalFieldName, string value)
        {
            var result = GetFinalResult(internalFieldName);
            if (result == null)
            {
                // A new result gets FieldId -1 and uses the internal name as its display name.
                result = new RecognitionResult
                {
                    FieldId = -1,
                    InternalNameOfField = internalFieldName,
                    FieldName = internalFieldName
                };
            }

            result.RecognitionSource = RecognitionSource.Database;
            result.AlternativeResults.Clear();
            // Marked as plausible but manually set and unsafe, with the Database source.
            result.Validity = new ValidityContainer(ValidityState.ValueListPlausible, ValiditySource.UnsafeManuallySet, MatchingValidity.Unsafe);
            result.Set(value);

            // Always added as final, even when the document is not final.
            _container.RecognitionDocument.AddFinalResult(result);
        }

        /// <summary>
        /// Reads the result dictionary directly by key; a null dictionary or a missing key gives
        /// null.
        /// </summary>
        private RecognitionResult GetFinalResult(string fieldName)
        {
            if (_container.RecognitionDocument.Results == null) return null;
            if (!_container.RecognitionDocument.Results.ContainsKey(fieldName)) return null;
            return _container.RecognitionDocument.Results[fieldName];
        }

        /// <summary>
        /// Removes result entries whose keys match the given name either by prefix or exactly.
        /// </summary>
        private void RemoveFinalResultFromDocument(
            string internalFieldName,
            RemoveOptions removeOptions)
        {
            List<string> keys;
            switch (removeOptions)
            {
                case RemoveOptions.StartsWith:
                    // Keys are collected into a list first because removing entries from a
                    // dictionary while enumerating it throws.
                    keys = _container
                        .RecognitionDocument
                        .Results
                        .Where(x => x.Key.StartsWith(internalFieldName))
                        .Select(x => x.Key).ToList();
                    break;
                case RemoveOptions.Equals:
                    keys = _container
                        .RecognitionDocument
                        .Results
                        .Where(x => x.Key.Equals(internalFieldName))
                        .Select(x => x.Key).ToList();
                    break;
                default:
                    // Any value outside the two options throws before anything is removed.
                    throw new ArgumentOutOfRangeException(nameof(removeOptions), removeOptions, null);
            }

            foreach (var key in keys)
            {
                _container.RecognitionDocument.Results.Remove(key);
            }
        }

        /// <summary>
        /// Reports whether an existing unit value should stop the recognized key from being written
        /// for this field.
        /// </summary>
        private bool IsOtherOrganizationalUnitSetByUserOrImport(string internalFieldName, string recognizedUnitKey)
        {
            var field = _fieldService.GetFieldByInternalName(internalFieldName);
            var finalResult = _container.RecognitionDocument.GetFinalResult(field);
            // Only a non-empty final result holding a value row can block; otherwise the answer is
            // false.
            if (finalResult != null && !finalResult.IsEmpty && finalResult.InternalValue is IValueRow valueRow)
            {
                // A protected result blocks only when its key differs, e.g. a user set "A" and "B"
                // was recognized gives true plus a warning, while "A" gives false.
                var canWriteResult = CanWriteResult(finalResult);
                if (!canWriteResult)
                {
                    var internalUnitOrKeyIsDifferent = valueRow.Key != recognizedUnitKey;
                    if (internalUnitOrKeyIsDifferent)
                    {
                        var barcode = _container.RecognitionDocument.GetBarcode();
                        var stationName = LogServiceStationNames.GetStationNameByManagerMode(_container.RecognitionDocument.Mode);
                        var logMessage = "Für das Feld '" + internalFieldName + "' ist eine Organisationseinheit gesetzt, die nicht mit der erkannten Organisationseinheit übereinstimmt und nicht überschreiben werden darf."
                                         + Environment.NewLine + "Erkannte Organisationseinheit '" + recognizedUnitKey + "' / Gesetzte Organisationseinheit '" + valueRow.Key + "'";
                        // The warning goes into the archive's log with the barcode, the user name
                        // and the station for the document's mode.
                        _logService.Insert(_container.RecognitionDocument.ArchiveId, logMessage, barcode, "Warning", EnvironmentTools.UserName, stationName);
                    }
                    return internalUnitOrKeyIsDifferent;
                }

                // A writable result still blocks when nothing was recognized and its source is an
                // import, so an imported unit is not cleared.
                if (string.IsNullOrWhiteSpace(recognizedUnitKey))
                {
                    if (finalResult.RecognitionSource.IsImport())
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Allows a write when the result is missing or has empty text, or when its source is
        /// anything other than UserEntered or UserImport.
        /// </summary>
        private bool CanWriteResult(RecognitionResult fieldResult)
        {
            if (fieldResult == null || string.IsNullOrEmpty(fieldResult.Text))
                return true;

            if (fieldResult.RecognitionSource == RecognitionSource.UserEntered)
                return false;
            if (fieldResult.RecognitionSource == RecognitionSource.UserImport)
                return false;
            return true;
        }
    }
}

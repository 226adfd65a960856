/*
 * Post-processes a recognized document for the partial RecognitionManager. Unsafe value-list
 * results are rechecked and then either promoted to safe or dropped. Company, receiver and
 * supplier results are cross-checked against the document direction, and mismatches are flagged
 * WrongByDatabase and logged. Other steps prune tables that do not belong to a learned doctype,
 * clear non-import results, derive SenderNumber2, log factual-check hints and resolve text
 * placeholders. The methods share the instance state _currentProfile, _currentDocument and
 * _fieldService and the static _log, and they resolve services from the IoC kernel when called;
 * several wrap their work in try/catch so a failure is logged rather than thrown.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ninject;
using valreza.AF.Common;
using valreza.AF.Common.Logging;
using valreza.AF.Common.Tools;
using valreza.CaptureThis.Common.Doctypes;
using valreza.CaptureThis.Common.Profiles;
using valreza.CaptureThis.Common.Recognition;
using valreza.CaptureThis.Common.Recognition.LineItems;
using valreza.Completion.Converter;
using valreza.ElectronicDataInterchange.Validation;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.Addresses;
using valreza.Learning.Core.IServices.Addresses.Clients;
using valreza.Learning.Core.IServices.Addresses.Recognition;
using valreza.Learning.Core.IServices.Log;
using valreza.Learning.Core.IServices.Recognition;
using valreza.Learning.Core.IServices.ValueLists;
using valreza.Learning.Core.Services;
using valreza.Learning.Core.Services.Statistic;
using valreza.Learning.Core.Services.Validation;
using valreza.Learning.Domain.Entities.Addresses;
using valreza.Learning.Domain.Entities.Addresses.AddressConnections;
using valreza.Learning.Domain.Entities.Addresses.Clients;
using valreza.Learning.Domain.Entities.Doctypes;
using valreza.Learning.Domain.Entities.Log;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.Domain.Entities.Suppliers;
using valreza.Learning.Domain.ValueObjects.Addresses;
using valreza.Learning.Domain.ValueObjects.Recognition;
using valreza.Learning.Domain.ValueObjects.ValueLists;
using valreza.Translation;
using IoCKernel = valreza.AF.Common.IoC_Kernel.Kernel;

namespace valreza.Recognition.LearningSolution
{
    /// <summary>
    /// Eine Klasse, die die Erkennung eines Dokuments koordiniert
    /// </summary>
    public partial class RecognitionManager : valreza.Learning.Core.ServiceBase.ServiceBase, IRecognitionManager
    {
        /// <summary>
        /// Prüft VL auf gültigkeit
        /// </summary>
        /// <param name="recognitionDocument"></param>
        private void CheckValueListValues(RecognitionDocument recognitionDocument)
        {
            // The service is resolved once here and handed to every per-result check, both for
            // page results and for the XML training data.
            var valueListRecognitionService = IoCKernel.Instance.Get<IValueListRecognitionService>();

            var clientId = recognitionDocument.ClientId;

            // A ClientId of -1 returns before any check, so every result on the document stays
            // untouched.
            if (clientId == -1)
            {
                return;
            }

            // Results are collected here and removed after enumeration, because removing them from
            // the collections being iterated would break the foreach loops. The list keeps growing
            // across pages; each page's removal loop looks only in that page's own Results entry
            // for each collected result's FieldId.
            IList<RecognitionResult> resultsToRemove = new List<RecognitionResult>();

            foreach (var page in recognitionDocument.Pages.Values)
            {
                // The per-page try keeps a failure during one page's removal from stopping the
                // checks on the remaining pages.
                try
                {
                    foreach (var recognitionResults in page.Results.Values)
                    {
                        foreach (var recognitionResult in recognitionResults)
                        {
                            // The per-result try lets one failing result (for example, a
                            // value-list field with no value list) be logged while the others are
                            // still checked.
                            try
                            {
                                CheckRecognitionResultAgainstValueListValues(recognitionResult, valueListRecognitionService, recognitionDocument.ClientId, resultsToRemove);
                            }
                            catch (Exception ex)
                            {
                                _log.Error(ex);
                            }


                        }
                    }

                    // Removal runs only after every result of the page has been checked, so the
                    // Results collections are not changed while they are enumerated.
                    foreach (var recognitionResult in resultsToRemove)
                    {
                        // The ContainsKey guard skips results collected on earlier pages whose
                        // FieldId this page has no entry for, avoiding a KeyNotFoundException.
                        if (page.Results.ContainsKey(recognitionResult.FieldId))
                        {
                            page.Results[recognitionResult.FieldId].Remove(recognitionResult);
                        }
                    }
                }
                catch (Exception ex)
                {
                    _log.Error(ex);
                }
            }

            // The page results are cleared out of the list so they are not passed to the
            // XmlTrainingData removal below.
            resultsToRemove.Clear();
            // Training-data results get the same check, but they are removed in a single bulk call
            // after the loop.
            foreach (var recognitionResult in recognitionDocument.XmlTrainingData.GetAllRecognitionResults())
            {
                try
                {
                    CheckRecognitionResultAgainstValueListValues(recognitionResult, valueListRecognitionService, recognitionDocument.ClientId, resultsToRemove);
                }
                catch (Exception ex)
                {
                    _log.Error(ex);
                }
            }

            recognitionDocument.XmlTrainingData.Remove(resultsToRemove);
        }

        /// <summary>
        /// Acts only on results whose validity is unsafe and comes from a value list, whose field
        /// is a value-list field, and whose InternalValue is not already an IValueRow. The text is
        /// recognized again against the field's first value list. Exactly one matching row makes
        /// the result safe with that row as its InternalValue; a null, empty or multi-row answer
        /// adds the result to resultsToRemove. Example: text matching rows "A1" and "A2" gives
        /// Count 2, so the result is queued for removal.
        /// </summary>
        private void CheckRecognitionResultAgainstValueListValues(
            RecognitionResult recognitionResult, IValueListRecognitionService valueListRecognitionService,
            int clientId, IList<RecognitionResult> resultsToRemove)
        {
            // Safe results, and unsafe results whose validity came from some other source, are
            // left exactly as they are.
            if (!recognitionResult.Validity.IsUnsafe()
                || recognitionResult.Validity.Source != ValiditySource.ValueList)
            {
                return;
            }

            // A result whose InternalValue is already an IValueRow counts as resolved and is not
            // re-recognized.
            var field = _fieldService.GetField(recognitionResult.FieldId);
            if (!field.IsValueList || recognitionResult.InternalValue is IValueRow)
            {
                return;
            }

            // Only the first value list is consulted; if the field has none, First throws, and the
            // caller's try/catch logs the exception.
            var valueList = field.ValueLists.First();
            // When the list accepts values outside the list, the unsafe result is kept unchanged
            // rather than removed.
            if (valueList.AllowNonListValues)
            {
                return;
            }

            // Validiere gegen VL ohne Truncate Lenght Check 

            Dictionary<string, IValueRow> valueRows =
                valueListRecognitionService.Recognize(recognitionResult.Text, valueList, clientId);
            // Null and multiple matches both fall into the else branch, so an ambiguous match is
            // treated like no match.
            if (valueRows != null && valueRows.Count == 1)
            {
                recognitionResult.Validity = new ValidityContainer(
                    ValidityState.Safe,
                    ValiditySource.ValueList,
                    MatchingValidity.CompleteMatch);
                // The single dictionary entry's row becomes the result's internal value, replacing
                // the previous non-row value.
                recognitionResult.InternalValue = valueRows.Single().Value;
            }
            else
            {
                // The result is only queued here; the caller does the removal after its
                // enumeration ends.
                resultsToRemove.Add(recognitionResult);
            }
        }

        /// <summary>
        /// Resolves the input-type service on every call and lets it set the document input type
        /// from the container according to a custom setting.
        /// </summary>
        private void SetDefaultDocumentInputType(RecognitionContainer recognitionContainer)
        {

            var documentInputTypeRecognitionService = IoCKernel.Instance
                                                          .Get<IDocumentInputTypeRecognitionService>();

            documentInputTypeRecognitionService.SetDocumentInputTypeByCustomSetting(recognitionContainer);
        }








        /// <summary>
        /// Mapped ValidationResultIssue-Severity to LogEntryTypes
        /// </summary>
        private static string MapValidationResultIssueSeverityToLogEntryType(
            ValidationResultIssue validationResultIssue)
        {
            // Error and Warning map to the same-named log entry type strings; every other severity
            // falls back to "Info".
            switch (validationResultIssue.Severity)
            {
                case ValidationResultItemSeverity.Error:
                    return "Error";
                case ValidationResultItemSeverity.Warning:
                    return "Warning";
                default:
                    return "Info";
            }
        }

        /// <summary>
        /// Prüft Adressen auf Plausibilität zur DocumentDirection
        /// </summary>
        /// <param name="currentDocument"></param>
        private void ValidateAddressesWithDocumentDirection(RecognitionDocument currentDocument)
        {
            // The document direction is parsed from the final DocumentInputType result's text; the
            // incoming and outgoing branches below compare different result pairs.
            var documentInputTypeResult = currentDocument.GetFinalResultByInternalName("DocumentInputType");
            var documentInputType = documentInputTypeResult.Text.FromString();

            var organizationalUnit1Result = currentDocument.GetFinalResultByInternalName("CompanyOrganizationvalreZa3");
            var organizationalUnit2Result = currentDocument.GetFinalResultByInternalName("ReceiverOrganizationvalreZa3");
            var supplierResult = currentDocument.GetFinalResultByInternalName("SupplierRefId");

            // The null-conditional reads turn missing results into null values, and the branches
            // below return early on those nulls.
            var organizationvalreZaCompanyRow = organizationalUnit1Result?.InternalValueRow;
            var organizationvalreZaReceiverRow = organizationalUnit2Result?.InternalValueRow;
            var supplierLinkedObject = supplierResult?.InternalValue;

            // Incoming: the receiver organization key is looked up in the level-3 organization
            // cache, and the organizational unit built from that cache entry must match the
            // company result's unit. Afterwards the sender supplier's client is compared against
            // the company.
            if (documentInputType.IsIncoming())
            {
                if ((organizationvalreZaCompanyRow == null) || (organizationvalreZaReceiverRow == null))
                {
                    return;
                }

                // The cache is built for the CompanyOrganizationvalreZa3 field with NonClientId in
                // the ignore list, which is passed by ref so the helper can change it;
                // IgnoreClientFilter lets the lookup span all clients.
                var databaseSearchCacheHelper = new DatabaseSearchCacheHelper();
                var fieldOrgLevel3 = _fieldService.GetFieldByInternalName("CompanyOrganizationvalreZa3");
                var ignoreClientIdList =
                    new List<int> { Client.NonClientId };

                var databaseSearchCacheList =
                    databaseSearchCacheHelper.GetDatabaseSearchCache(fieldOrgLevel3, ref ignoreClientIdList, _currentProfile.Id);
                databaseSearchCacheList.IgnoreClientFilter = true;

                // Replace strips every "M" in the key, not only a leading one; for example,
                // "M12M3" becomes "123".
                var receiverNumberString = organizationvalreZaReceiverRow.Key.Replace("M", "");

                var receiverValueRow = databaseSearchCacheList.GetEntryByKey(receiverNumberString, Client.NonClientId);

                // Without a cache entry for the receiver nothing can be compared, so no result is
                // flagged and the supplier check is skipped as well.
                if (receiverValueRow == null)
                {
                    //No EntryFound
                    return;
                }

                var receiverValueRowOrganizationUnit1 = new OrganizationalUnit(receiverValueRow);
                var resultOrganizationUnit1Receiver = new OrganizationalUnit(organizationvalreZaCompanyRow);

                // A key mismatch flags the company result and writes an error log entry with both
                // keys, but execution continues to the client check below.
                if (resultOrganizationUnit1Receiver.Key != receiverValueRowOrganizationUnit1.Key)
                {
                    organizationalUnit1Result.Validity = ValidityContainer.WrongByDatabase;
                    WriteLog
                        (
                        TranslationKeys.Firma_p0_passt_nicht_Empfaengerfirma_p1,
                        new[]
                            {resultOrganizationUnit1Receiver.Key, receiverValueRowOrganizationUnit1.Key},
                        "Error", "EMP", ResolveAction.EMP_Stammdaten
                        );
                }

                // An explicitly linked Supplier takes precedence; otherwise the supplier is looked
                // up as a sender by the string form of the result's InternalValue, with
                // NonClientId.
                var senderSupplier = supplierResult?.LinkedSupplier as Supplier;
                Supplier supplier = null;
                if (senderSupplier != null)
                {
                    supplier = senderSupplier;
                }
                else if (supplierLinkedObject != null)
                {
                    var supplierNumber = supplierLinkedObject.ToString();
                    supplier = IoCKernel.Instance
                                   .Get<ISupplierService>()
                                   .TryGetSupplier(supplierNumber, _currentProfile.Id, Client.NonClientId, AddressType.Sender);
                }

                // Without a resolvable supplier, or without a client record for that supplier, no
                // client comparison is possible.
                if (supplier == null)
                {
                    return;
                }

                var senderClientSupplier = IoCKernel.Instance.Get<IClientService>().Get(supplier.ClientId);
                if (senderClientSupplier == null)
                {
                    return;
                }





                // A client mismatch is reported only when all four conditions hold: the receiver
                // unit has a non-empty OrganizationalUnit3, the supplier number is not a client
                // number, the receiver key is a client number, and the company's
                // OrganizationalUnit3 differs from the sender client's ExternalNumber.
                var resultOrganizationLevelCompanySender = new OrganizationalUnit(organizationvalreZaReceiverRow);
                if ((!string.IsNullOrEmpty(resultOrganizationLevelCompanySender.OrganizationalUnit3)) &&
                    !OrganizationvalreZaAddressType.IsClient(supplier.CustomerSupplierNumber) &&
                    OrganizationvalreZaAddressType.IsClient(resultOrganizationLevelCompanySender.Key) &&
                    !resultOrganizationUnit1Receiver.OrganizationalUnit3.Equals(senderClientSupplier.ExternalNumber))
                {
                    //Client MISMATCH
                    organizationalUnit1Result.Validity = ValidityContainer.WrongByDatabase;
                    // supplierResult cannot be null here, because a non-null supplier could only
                    // come from its LinkedSupplier or its InternalValue.
                    supplierResult.Validity = ValidityContainer.WrongByDatabase;
                    WriteLog(TranslationKeys.Absender_p0_eines_anderen_Mandanten_p1,
                        new[] { resultOrganizationLevelCompanySender.Key, resultOrganizationUnit1Receiver.Key }, "Error", "EMP", ResolveAction.EMP_Stammdaten);
                    return;
                }



                // Returning here keeps the outgoing branch from running after an incoming document
                // has been checked.
                return;
            }



            // Outgoing: the supplier number is looked up in the same level-3 cache, and its unit
            // must match the company result's unit; the receiver is checked only when present.
            if (documentInputType.IsOutgoing())
            {
                // Both the company row and a supplier value are required, so supplierResult is
                // known to be non-null below.
                if (organizationvalreZaCompanyRow == null || supplierLinkedObject == null)
                {
                    return;
                }

                // The number comes from the linked Supplier's CustomerSupplierNumber if one is
                // linked, and otherwise from the InternalValue's string form.
                var supplierNumber = "";
                var senderSupplier = supplierResult.LinkedSupplier as Supplier;
                if (senderSupplier != null)
                {
                    supplierNumber = senderSupplier.CustomerSupplierNumber;
                }
                else
                {
                    supplierNumber = supplierLinkedObject.ToString();
                }

                if (string.IsNullOrEmpty(supplierNumber))
                {
                    //Is not longer mandatory field. We don't have a supplier to validate with.
                    return;
                }

                var databaseSearchCacheHelper = new DatabaseSearchCacheHelper();

                var fieldOrgLevel3 = _fieldService.GetFieldByInternalName("CompanyOrganizationvalreZa3");
                var ignoreClientIdList =
                    new List<int> { Client.NonClientId };

                var databaseSearchCacheList =
                    databaseSearchCacheHelper.GetDatabaseSearchCache(fieldOrgLevel3, ref ignoreClientIdList, _currentProfile.Id);
                databaseSearchCacheList.IgnoreClientFilter = true;


                // As in the incoming branch, every "M" is removed before the number is used as a
                // cache key.
                var senderNumberString = supplierNumber.Replace("M", "");

                var senderValueRow = databaseSearchCacheList.GetEntryByKey(senderNumberString, Client.NonClientId);
                if (senderValueRow == null)
                {
                    //No EntryFound
                    return;
                }

                var senderValueRowOrganizationUnit1 = new OrganizationalUnit(senderValueRow);
                var resultOrganizationUnit1Company = new OrganizationalUnit(organizationvalreZaCompanyRow);

                // A mismatch flags only the company result; the log entry carries the company key,
                // the key found for the sender, and the raw supplier number.
                if (resultOrganizationUnit1Company.Key != senderValueRowOrganizationUnit1.Key)
                {
                    organizationalUnit1Result.Validity = ValidityContainer.WrongByDatabase;
                    WriteLog
                        (
                            TranslationKeys.Firma_p0_passt_nicht_Firma_p1_Absender_p2,
                            new[]
                                {
                                    resultOrganizationUnit1Company.Key, senderValueRowOrganizationUnit1.Key,
                                    supplierNumber
                                },
                            "Error", "EMP", ResolveAction.EMP_Stammdaten
                        );
                }

                // The receiver check is optional. It reports a mismatch when the receiver's
                // OrganizationalUnit3 is set, the supplier number is a client number, the receiver
                // key is not a client number, and the company and receiver rows have different
                // ClientIds; in that case both organization results are flagged.
                if (organizationvalreZaReceiverRow != null)
                {
                    var resultOrganizationUnit2Receiver = new OrganizationalUnit(organizationvalreZaReceiverRow);
                    if ((!string.IsNullOrEmpty(resultOrganizationUnit2Receiver.OrganizationalUnit3)) &&
                        OrganizationvalreZaAddressType.IsClient(supplierNumber) &&
                        !OrganizationvalreZaAddressType.IsClient(resultOrganizationUnit2Receiver.Key) &&
                        !resultOrganizationUnit1Company.ValueRow.ClientId.Equals(resultOrganizationUnit2Receiver.ValueRow.ClientId))
                    {
                        //Client MISMATCH
                        organizationalUnit1Result.Validity = ValidityContainer.WrongByDatabase;
                        organizationalUnit2Result.Validity = ValidityContainer.WrongByDatabase;
                        WriteLog(TranslationKeys.Empfaenger_p0_eines_anderen_Mandanten_p1,
                            new[] { resultOrganizationUnit2Receiver.Key, resultOrganizationUnit1Company.Key }, "Error", "EMP", ResolveAction.EMP_Stammdaten);
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// Derives the default for counting free-form text as recognized: false when DebugTools
        /// reports the named machine, true everywhere else.
        /// </summary>
        private void InitStatistic()
        {
            var defaultAllowFreeFormTextAsRecognizedValue = !DebugTools.IsCurrentPc(DebugTools.CompanyPc.BOU_ELCDEVDE01);

            // The profile's STATISTIC_COUNT_FF_AS_RECOGNIZED setting overrides that default when
            // it is set.
            var allowFreeFormTextAsRecognizedValue = _currentProfile.GetCustomSettingValue(
                ProfileCustomSettingConstants.STATISTIC_COUNT_FF_AS_RECOGNIZED,
                defaultAllowFreeFormTextAsRecognizedValue);

            // The value is assigned to a static property, so it applies process-wide to later
            // statistic counting until this method runs again.
            CountRecognizedValueForStatistic.AllowFreeFormForStatisticDefault = allowFreeFormTextAsRecognizedValue;
        }


        /// <summary>
        /// Entfernt alle Ergebnisse doctypespezifischer Felder/ValueListRows/Tabellen 
        /// wenn der Doctype nicht eindeutig ermittelt werden konnte.
        /// </summary>
        /// <param name="container">Contailer</param>
        private static void ClearResultsThatAreNotForThisDoctype(RecognitionContainer container)
        {
            // Pruning happens only when a doctype result exists and its recognition source is
            // learning; in every other case the tables are left alone.
            try
            {
                var doctypeResult = container.RecognitionDocument.GetDoctypeResult();

                var doctypeFoundByLearning = doctypeResult != null && doctypeResult.RecognitionSource.IsLearning();

                if (doctypeFoundByLearning)
                {
                    var doctypeService = IoCKernel.Instance.Get<IDoctypeService>();
                    var doctype = doctypeService.GetDoctype(doctypeResult.DoctypeId);

                    // The tables are copied into an array first, so removing from DataTables
                    // inside the loop does not invalidate the enumeration.
                    var tables = container.RecognitionDocument.DataTables.ToArray();

                    foreach (LineItemDataTable table in tables)
                    {
                        // A table survives only if its TableId is among the doctype's
                        // ActiveTableIds.
                        if (!doctype.ActiveTableIds.Contains(table.TableId))
                        {
                            container.RecognitionDocument.DataTables.Remove(table);
                        }
                    }

                    // The keys are snapshotted for the same reason before PossibleDataTables is
                    // modified.
                    int[] keys = container.RecognitionDocument.PossibleDataTables.Keys.ToArray();

                    foreach (int key in keys)
                    {
                        if (!doctype.ActiveTableIds.Contains(key))
                        {
                            container.RecognitionDocument.PossibleDataTables.Remove(key);
                        }
                    }
                }
            }
            catch (Exception exc)
            {
                // An exception is logged and the document keeps whatever pruning was already done
                // before the exception occurred.
                _log.Error(exc);
            }
        }

        private void ClearNonImportValues()
        {
            // Wichtig für Ressources, da diese jede Recognition erneut aufgerufen wird, 
            // aber die Ergebisse beibehalten werden müssen. 
            var keysToRemove = new List<string>();

            // Every result whose source is not an import is logged and scheduled for removal;
            // imported values survive repeated recognition runs.
            foreach (KeyValuePair<string, RecognitionResult> pair in _currentDocument.Results)
            {
                RecognitionResult recognitionResult = pair.Value;

                if (recognitionResult.RecognitionSource.IsImport() == false)
                {
                    _log.InfoFormatOrConsole(string.Format("Clear {0} ({1}) from {2}", recognitionResult.FieldName, recognitionResult.InternalFieldName, recognitionResult.RecognitionSource));

                    keysToRemove.Add(pair.Key);
                }
            }

            // Keys are removed in a second pass, because a dictionary cannot be modified while it
            // is enumerated.
            foreach (string key in keysToRemove)
            {
                _currentDocument.Results.Remove(key);
            }
        }

        /// <summary>
        /// Reads the recognized sender number and looks up the sender address mapping for the
        /// document's client and profile. A non-blank ExternalNumber2 is written into the
        /// SenderNumber2 field's final result, or into a standalone final result when no such field
        /// exists. A missing mapping is logged as an error, and a blank sender only produces a
        /// warning.
        /// </summary>
        private void SetSenderNo2(RecognitionDocument currentDocument)
        {
            try
            {
                var senderResult = currentDocument.GetFinalResultByInternalNameOrFieldName("SupplierRefId");

                var senderNumber = senderResult?.Text;

                if (!string.IsNullOrWhiteSpace(senderNumber))
                {
                    var addressService = IoCKernel.Instance.Get<IAddressService>();
                    var addressMapping = addressService.GetAddressMappingsByClientAndType(senderNumber,
                        currentDocument.ClientId, currentDocument.ProfileId, AddressType.Sender);

                    if (addressMapping != null)
                    {
                        // Coalescing to empty lets the single IsNullOrWhiteSpace check below
                        // handle both a null and a blank second number.
                        var senderNumber2 = addressMapping.ExternalNumber2 ?? string.Empty;
                        var senderNumber2Field = _fieldService.GetFieldByInternalName("SenderNumber2");

                        if (!string.IsNullOrWhiteSpace(senderNumber2))
                        {
                            WriteLog("Set SenderNumber2 to " + senderNumber2, "Debug");

                            RecognitionResult senderNumber2Result;

                            if (senderNumber2Field != null)
                            {
                                // Only set if field exists
                                senderNumber2Result = currentDocument.GetOrCreateFinalResult(senderNumber2Field);
                                senderNumber2Result.Set(senderNumber2);
                            }
                            else
                            {
                                WriteLog("SenderNumber2 Field does not exist. Write " + senderNumber2 + " as simple Result", "Debug");

                                senderNumber2Result = new RecognitionResult
                                {
                                    FieldName = "SenderNumber2",
                                    InternalNameOfField = "SenderNumber2"
                                };
                                senderNumber2Result.Set(senderNumber2);

                                // The standalone result is registered under "SenderNumber2" so it
                                // can be found like a field-backed final result.
                                currentDocument.AddFinalResult(senderNumber2Result.InternalNameOfField, senderNumber2Result);
                            }

                            // senderResult is non-null here because its text was non-blank.
                            // Copying source, page and region places SenderNumber2 at the sender's
                            // location.
                            senderNumber2Result.RecognitionSource = senderResult.RecognitionSource;
                            senderNumber2Result.Page = senderResult.Page;
                            senderNumber2Result.Region = senderResult.Region;
                        }
                    }
                    else
                    {
                        WriteLog(string.Format("AddressMapping for {0} and ClientId: {1} not found", senderNumber, currentDocument.ClientId), "Error");
                    }
                }
                else
                {
                    _log.WarnFormat("Sender not recognized to set SenderNumber 2");
                }
            }
            catch (Exception exc)
            {
                _log.Error(exc);
            }
        }

        /// <summary>
        /// Thin wrapper: a new SyncCellsAndFieldValuesIfUnique instance is created on each call and
        /// runs over the whole container.
        /// </summary>
        private static void SyncCellsAndFieldValuesIfUnique(RecognitionContainer recognitionContainer)
        {
            var syncCellsAndFieldValuesIfUnique = new SyncCellsAndFieldValuesIfUnique();
            syncCellsAndFieldValuesIfUnique.SyncDataIfUnique(recognitionContainer);
        }

        /// <summary>
        /// Gated by Task_FactualCheck, which defaults to true. The fields relevant to the document
        /// and profile are fetched once and shared by every area check. Hints are written only when
        /// a FactualCheckStatus field is relevant and its result text is not exactly "OK".
        /// </summary>
        private void SetHintForFactualStatus(RecognitionDocument currentDocument, IProfileService profileService, Profile currentProfile)
        {
            try
            {
                if (currentProfile.GetCustomSettingValue(ProfileCustomSettingConstants.Task_FactualCheck, true))
                {
                    IRelevantFieldService relevantFieldService = IoCKernel.Instance.Get<IRelevantFieldService>();
                    List<Field> fieldsOnDoctypes = relevantFieldService.GetRelevantFields(currentDocument, currentProfile);

                    valreza.Learning.Domain.Entities.Recognition.Field statusField = fieldsOnDoctypes.FirstOrDefault(x => x.InternalName == "FactualCheckStatus");
                    if (statusField != null)
                    {
                        var statusResult = currentDocument.GetOrCreateFinalResult(statusField);
                        // The comparison is case-sensitive and exact, so an empty, missing or "ok"
                        // status still leads to the area checks below.
                        if (statusResult == null || statusResult.Text != "OK")
                        {
                            SetHintByFactualStatusAndText(currentDocument, fieldsOnDoctypes, "FactualCheckStatus", "FactualCheckText");
                            // Each area has its own enable setting defaulting to true; orders,
                            // deliveries and jobs run when either their header check or their
                            // position check is enabled.
                            if (currentProfile.GetCustomSettingValue(ProfileCustomSettingConstants.FactualCheckArticlesEnabled, true))
                                SetHintByFactualStatusAndText(currentDocument, fieldsOnDoctypes, "ArticleCheckStatus", "ArticleCheckText");
                            if (currentProfile.GetCustomSettingValue(ProfileCustomSettingConstants.FactualCheckOrdersEnabled, true)
                                || currentProfile.GetCustomSettingValue(ProfileCustomSettingConstants.FactualCheckOrderpositionsEnabled, true))
                                SetHintByFactualStatusAndText(currentDocument, fieldsOnDoctypes, "OrderCheckStatus", "OrderCheckText");
                            if (currentProfile.GetCustomSettingValue(ProfileCustomSettingConstants.FactualCheckDeliveriesEnabled, true)
                                || currentProfile.GetCustomSettingValue(ProfileCustomSettingConstants.FactualCheckDeliverypositionsEnabled, true))
                                SetHintByFactualStatusAndText(currentDocument, fieldsOnDoctypes, "DeliveryCheckStatus", "DeliveryCheckText");
                            if (currentProfile.GetCustomSettingValue(ProfileCustomSettingConstants.FactualCheckJobsEnabled, true)
                                || currentProfile.GetCustomSettingValue(ProfileCustomSettingConstants.FactualCheckJobpositionsEnabled, true))
                                SetHintByFactualStatusAndText(currentDocument, fieldsOnDoctypes, "JobNumberCheckStatus", "JobNumberCheckText");
                        }
                    }
                }
            }
            catch (Exception exc)
            {
                _log.Error(exc);
            }
        }

        /// <summary>
        /// Looks up the status field and the text field for one check area among the relevant
        /// fields. A log entry is written only if both fields exist and the text result is
        /// non-blank. The status "NOK" produces an Error entry with the ERP resolve service and
        /// action; any other status, including empty, produces a Debug entry.
        /// </summary>
        private static void SetHintByFactualStatusAndText(RecognitionDocument currentDocument, List<Field> fieldsOnDoctypes, string internalNameOfStatusField, string internalNameOfTextField)
        {
            try
            {
                Field statusField = fieldsOnDoctypes.FirstOrDefault(x => x.InternalName == internalNameOfStatusField);
                if (statusField != null)
                {
                    var statusResult = currentDocument.GetOrCreateFinalResult(statusField);
                    Field textField = fieldsOnDoctypes.FirstOrDefault(x => x.InternalName == internalNameOfTextField);
                    if (textField != null && statusResult != null)
                    {
                        RecognitionResult textResult = currentDocument.GetOrCreateFinalResult(textField);
                        if (textResult != null && !string.IsNullOrWhiteSpace(textResult.Text))
                        {
                            if (statusResult.Text == "NOK")
                            {
                                ILogService logService = IoCKernel.Instance.Get<ILogService>();
                                // The entry text is the text field's display name, a colon, a
                                // newline and the check text; for example, "Article check:"
                                // followed by a newline and "Price differs".
                                var eventType = textField.DisplayName + ":" + Environment.NewLine + textResult.Text;
                                logService.WriteLog(currentDocument, eventType, "Error", resolveService: "ERP", resolveAction: DocumentIssueConstants.ERP_ResolveAction);
                            }
                            else
                            {
                                ILogService logService = IoCKernel.Instance.Get<ILogService>();
                                var eventType = textField.DisplayName + ":" + Environment.NewLine + textResult.Text;
                                logService.WriteLog(currentDocument, eventType, "Debug");
                            }
                        }
                    }
                }
            }
            catch (Exception exc)
            {
                // A failure in one area is logged here, so the caller still goes on to the
                // remaining areas.
                _log.Error(exc);
            }
        }

        /// <summary>
        /// Ersetzt Platzhalter im finalen Text des Feldes mit den finalen Values anderer Felder
        /// </summary>
        private void SolveTextPlaceholders(RecognitionContainer container)
        {
            try
            {
                // RECOGNITION_SOLVE_TEXT_PLACEHOLDERS defaults to true, so placeholder resolution
                // runs unless a profile turns it off; each run logs whether it was enabled.
                if (_currentProfile.GetCustomSettingValue(ProfileCustomSettingConstants.RECOGNITION_SOLVE_TEXT_PLACEHOLDERS, true))
                {
                    _log.InfoFormat("SOLVE_TEXT_PLACEHOLDERS enabled");
                    valreza.Learning.Core.Services.FieldTextBuilder fieldTextBuilder = new valreza.Learning.Core.Services.FieldTextBuilder();
                    // A new builder is created per call and works on the whole
                    // RecognitionDocument, writing the resolved texts back into its results.
                    fieldTextBuilder.SolveTextForPlaceholders(container.RecognitionDocument);
                }
                else
                {
                    _log.InfoFormat("SOLVE_TEXT_PLACEHOLDERS disabled");
                }
            }
            catch (Exception exc)
            {
                // An exception during resolution is logged and recognition carries on with
                // whatever texts are present at that point.
                _log.Error(exc);
            }
        }

        
    }
}

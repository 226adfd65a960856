/*
 * Supervisor operations that change a document's client, company and receiver levels, personal
 * account and input type, then push those changes to every place the document's values are kept.
 * The public methods load the document through IDocumentService, persist changed properties,
 * report completion values to IResultService, rewrite the stored document containers through
 * SetFieldValueInDocumentContainerForAllSteps, and reset the document status with lock value 0.
 * Each outcome is returned as a RemoteCallResult whose Details string holds key=value pairs joined
 * by semicolons. Services are resolved from the Ninject kernel on each call rather than held in
 * fields.
 */
namespace valreza.Workflow.Supervisor
{
    using valreza.AF.Common;
    using valreza.AF.Common.Logging;
    using valreza.Learning.Core.IServices;
    using valreza.Learning.Core.IServices.Addresses;
    using valreza.Learning.Domain.Entities.Addresses;
    using valreza.Learning.Domain.Entities.Addresses.Clients;
    using valreza.Learning.Domain.Entities.Profiles;
    using valreza.Learning.Domain.Entities.Recognition;
    using valreza.Learning.Domain.ValueObjects.Addresses;
    using valreza.Learning.Domain.ValueObjects.Support;
    using valreza.CaptureThis.Common.Doctypes;
    using valreza.CaptureThis.Common.Enums;
    using valreza.CaptureThis.Common.Profiles;
    using valreza.CaptureThis.Common.Recognition;
    using valreza.CompletionV2.Common;
    using valreza.Learning.Domain.Entities.Recognition.ValueLists;
    using valreza.Translation;
    using valreza.Workflow.Core;
    using Ninject;
    using System;
    using System.Collections.Generic;
    using System.Data.SqlClient;
    using System.Linq;

    public partial class WorkflowSupervisorImpl : valreza.Workflow.Core.Supervisor.WorkflowSupervisorBase
    {
        #region Methods

        #region ClearClientDependendValueListResults ----------------------------------------------------------

        /// <summary>
        /// Removes every stored field whose value row belongs to a client other than
        /// ValbeNorlientId, together with DocumentInputType, from the container stored for the
        /// given step. The same blanks are recorded in newFieldValues and messageDetailFields so
        /// the caller can report them. Fields without a value row, or whose row carries
        /// ValbeNorlientId, are kept. doc is changed only in memory; this method never saves it.
        /// </summary>
        private void ClearClientDependendValueListResults(string documentId, Document doc, int step, Dictionary<string, string> messageDetailFields, Dictionary<Field, string> newFieldValues, IFieldService fieldService)
        {
            DocumentContainer dc = new DocumentContainer();
            dc.Header.ItemizedMemberList = RelevantDocumentData.All;
            // Guid.Parse throws a FormatException when documentId is not a GUID, before any
            // storage access.
            dc.Header.DocumentId = Guid.Parse(documentId);
            dc.Header.StorageLocation = doc.StorageLocation;

            try
            {
                // The step number selects which stored version of the container is loaded and
                // later overwritten; a load failure is logged and rethrown so the caller stops.
                _storage.LoadDocument(ref dc, step);
            }
            catch (Exception e)
            {
                _log.Error("storage laden " + e);
                throw;
            }

            // Names are gathered first and removed in a second loop so FieldCollection is not
            // changed while it is being enumerated.
            var internalNameToDelete = new List<string>();
            foreach (var field in dc.FieldCollection)
            {
                //----- TEMPORÄR WEGEN DOCUMENTTYPE-Migration ------ 
                if (field.Value.InternalNameOfField == "CompanyOrganizationvalreZa3")
                {
                    // dieses Feld muss im Storage verbleiben, damit das TypeFeld gefunden wird.
                    continue;
                }
                //---------------------------------------------------
                DocumentField df = field.Value;
                // A field qualifies only when it has a value row and that row's ClientId differs
                // from ValbeNorlientId; a null InternalValueRow leaves the field in place.
                if (df.InternalValueRow != null
                    && df.InternalValueRow.ClientId != Client.ValbeNorlientId)
                {
                    internalNameToDelete.Add(field.Value.InternalNameOfField);
                }
            }
            // Added unconditionally, so the input type is reset to the profile default even when
            // no client-bound field was found.
            internalNameToDelete.Add("DocumentInputType");
            foreach (var internalNameOfField in internalNameToDelete)
            {
                // set document field Value to empty
                Field field = fieldService.GetFieldByInternalName(internalNameOfField);
                // The indexer is used instead of Add so an entry the caller already placed for
                // this field is overwritten rather than raising a duplicate-key exception.
                newFieldValues[field] = string.Empty;
                messageDetailFields[internalNameOfField] = string.Empty;
                // remove valuerows
                dc.PropertyCollection[internalNameOfField] = null;
                // Both the value row in PropertyCollection and the field entry itself are dropped,
                // so the rewritten container holds neither.
                dc.FieldCollection.Remove(internalNameOfField);
                // remove fields

                switch (internalNameOfField)
                {
                    // Receiver levels 3 to 7 also clear the matching document properties and their
                    // Text detail key; any other name only changes storage and the two
                    // dictionaries.
                    case "ReceiverOrganizationvalreZa3":
                        doc.ReceiverOrganizationvalreZa3 = string.Empty;
                        doc.ReceiverOrganizationvalreZa3Text = string.Empty;
                        messageDetailFields["ReceiverOrganizationvalreZa3Text"] = string.Empty;
                        break;

                    case "ReceiverOrganizationvalreZa4":
                        doc.ReceiverOrganizationvalreZa4 = string.Empty;
                        doc.ReceiverOrganizationvalreZa4Text = string.Empty;
                        messageDetailFields["ReceiverOrganizationvalreZa4Text"] = string.Empty;
                        break;

                    case "ReceiverOrganizationvalreZa5":
                        doc.ReceiverOrganizationvalreZa5 = string.Empty;
                        doc.ReceiverOrganizationvalreZa5Text = string.Empty;
                        messageDetailFields["ReceiverOrganizationvalreZa5Text"] = string.Empty;
                        break;

                    case "ReceiverOrganizationvalreZa6":
                        doc.ReceiverOrganizationvalreZa6 = string.Empty;
                        doc.ReceiverOrganizationvalreZa6Text = string.Empty;
                        messageDetailFields["ReceiverOrganizationvalreZa6Text"] = string.Empty;
                        break;

                    case "ReceiverOrganizationvalreZa7":
                        doc.ReceiverOrganizationvalreZa7 = string.Empty;
                        doc.ReceiverOrganizationvalreZa7Text = string.Empty;
                        messageDetailFields["ReceiverOrganizationvalreZa7Text"] = string.Empty;
                        break;

                    case "DocumentInputType":
                        // If the profile has no setting, IncomingAndOutgoing is assumed, which
                        // yields Incoming. Any other setting besides Outgoing leaves the type
                        // null.
                        PossibleDocumentInputTypes possibleDocumentInputTypes = _profile.GetCustomSettingValue(ProfileCustomSettingConstants.PossibleDocumentInputTypes, PossibleDocumentInputTypes.IncomingAndOutgoing);

                        // Stays null for any profile setting other than the two handled below, and
                        // that null is what ends up on the document and in the message details.
                        string documentInputType = null;
                        if (possibleDocumentInputTypes == PossibleDocumentInputTypes.IncomingAndOutgoing)
                        {
                            documentInputType = DocumentInputType.Incoming.ToString();
                        }
                        else if (possibleDocumentInputTypes == PossibleDocumentInputTypes.Outgoing)
                        {
                            documentInputType = DocumentInputType.Outgoing.ToString();
                        }

                        doc.DocumentInputType = documentInputType;
                        // Overwrites the empty string written for this key at the top of the loop,
                        // so callers see the computed default rather than a blank.
                        messageDetailFields["DocumentInputType"] = documentInputType;
                        break;

                    default:
                        break;
                }
            }
            try
            {
                // Writes the trimmed container back under the same step, as a string, at the
                // document's own storage location; failures are logged and rethrown like the load.
                _storage.WriteFieldsToStoragePath(dc, "", step.ToString(), dc.Header.StorageLocation, documentId);
            }
            catch (Exception e)
            {
                _log.Error("Fehler beim schreiben ins Storage " + e);
                throw;
            }

        }
        #endregion ClearClientDependendValueListResults -------------------------------------------------------

        #region SetClientInDocumentTables ---------------------------------------------------------------------
        /// <summary>
        /// Moves a document to another client in two places: the archive record through
        /// IDocumentService and the result and history rows through IResultService, both keyed by
        /// archiveId. Both updates receive the same id, so the tables stay consistent unless the
        /// second call fails after the first has succeeded.
        /// </summary>
        private void SetClientInDocumentTables(string archiveId, Client newClient, Field field)
        {
            IDocumentService docService = IoC_Kernel.Kernel.Instance.Get<IDocumentService>();
            // A null client is stored as NonClientId, not as ValbeNorlientId, in both the archive
            // record and the result/history tables.
            int setClientId = newClient != null ? newClient.Id : Client.NonClientId;

            //Archive umsetzen
            docService.UpdateClientNumber(archiveId, setClientId);

            //Result und History ... Clientnummer umsetzen
            IResultService resultService = IoC_Kernel.Kernel.Instance.Get<IResultService>();
            // Runs after the archive update; if it throws, the archive already holds the new
            // client number.
            resultService.UpdateClientNumber(archiveId, setClientId);
        }
        #endregion SetClientInDocumentTables ------------------------------------------------------------------

        /// <summary>
        /// Delegates to SetCompanyToDocument, which removes the ClientId key and possibly
        /// CompanyOrganizationvalreZa3 from the dictionary passed in, so the caller's dictionary is
        /// changed.
        /// </summary>
        public override RemoteCallResult SetCompanyOrganizationvalreZasToDocument(string documentId,
            Dictionary<string, string> companyLevelValues)
        {
            return SetCompanyToDocument(documentId, companyLevelValues);
        }

        /// <summary>
        /// Stores a new input type on the document, rewrites it into the containers of all steps,
        /// reports it as a completion value and releases the document. Any exception, including a
        /// missing document, becomes an Error result carrying the exception message.
        /// </summary>
        public override RemoteCallResult SetDocumentInputTypeToDocument(string archiveId, string documentInputType)
        {
            try
            {
                IFieldService fieldService = IoC_Kernel.Kernel.Instance.Get<IFieldService>();
                IDocumentService documentService = IoC_Kernel.Kernel.Instance.Get<IDocumentService>();

                Document doc = documentService.GetById(archiveId);
                if (doc == null)
                {
                    throw new OperationCanceledException($"Can not find Document with ID= {archiveId}");
                }
                Profile defaultProfile = _profileService.GetDefaultProfile();
                // Captured before anything changes; both the container rewrite and the completion
                // values are keyed to this client id.
                int oldClientId = doc.ClientId;

                var newFieldValues = new Dictionary<Field, IValueRow>();
                var messageDetailFields = new Dictionary<string, string>();
                var newFieldValuesToInformServiceManager = new Dictionary<Field, string>();

                string message = TranslationKeys.Dokumenteingangstyp_gespeichert;
                RemoteCallResult ret = new RemoteCallResult(CallReturnValue.Success, message, "");

                doc.DocumentInputType = documentInputType;
                // The document row is saved first, so later failures leave the new input type
                // persisted.
                documentService.Update(doc);

                Field docInputTypeField = fieldService.GetFieldByInternalName("DocumentInputType");
                newFieldValuesToInformServiceManager.Add(docInputTypeField, documentInputType);
                // The double-underscore key marks the raw input-type value in the Details string
                // returned to the caller.
                messageDetailFields.Add("__DocumentInputTypeKey", documentInputType);

                ISupervisorSqlQueries documentSql = CreateSupervisorSqlQueries();
                // newFieldValues starts empty; the same instance is then passed to
                // GetCompletionValues, so any entries the container rewrite adds to it are
                // included in the reported values.
                SetFieldValueInDocumentContainerForAllSteps(archiveId, documentSql, newFieldValuesToInformServiceManager, oldClientId,
                    doc, false, newFieldValues);
                IResultService resultService = IoC_Kernel.Kernel.Instance.Get<IResultService>();
                Dictionary<string, CompletionValue> completionValues = GetCompletionValues(newFieldValuesToInformServiceManager, newFieldValues);
                resultService.SetCompletionValues(archiveId, completionValues,
                    defaultProfile.Id, oldClientId, true);
                // Clears the lock and restores the document's own status, ending supervisor
                // control.
                documentSql.SetStatusAndLockValue(archiveId, 0, doc.DocumentStatus); // until now status is "under supervisor control"


                // chg 25.08.2016, 2.6.2 - wird jetzt erst am Ende der Tabellenbefüllung gemacht
                SetResultDetails(messageDetailFields, ret);
                // Reached only on success; the error path leaves the last-change timestamp
                // untouched.
                IoC_Kernel.Kernel.Instance.Get<IDocumentService>().UpdateLastChangeOn(archiveId, DateTime.Now);
                return ret;
            }
            catch (Exception ex)
            {
                return new RemoteCallResult(CallReturnValue.Error, ex.Message, "");
            }
        }

        /// <summary>
        /// Appends each key=value pair to ret.Details, separated by semicolons and adding a
        /// separator only when Details is already non-empty. Example: Details "" with {a:1, b:2}
        /// gives "a=1;b=2"; Details "x=y" gives "x=y;a=1;b=2". A null value yields "a=", because
        /// concatenating null adds nothing.
        /// </summary>
        private static void SetResultDetails(Dictionary<string, string> messageDetailFields, RemoteCallResult ret)
        {
            // chg 25.08.2016, 2.6.2 - wird jetzt erst am Ende der Tabellenbefüllung gemacht
            foreach (var keyValuePair in messageDetailFields)
            {
                if (!string.IsNullOrEmpty(ret.Details))
                {
                    ret.Details += ";";
                }
                ret.Details += keyValuePair.Key + "=" + keyValuePair.Value;
            }
        }

        /// <summary>
        /// Sets the personal account on a document, may switch the document's client to the
        /// account's client, then derives sender and receiver from the address data. Sub-results
        /// are chained: the first failing step is returned as is, and the details gathered before
        /// it are discarded.
        /// </summary>
        public override RemoteCallResult SetPersonalAccountToDocument(string archiveId, string personalAccountKey)
        {
            try
            {
                IFieldService fieldService = IoC_Kernel.Kernel.Instance.Get<IFieldService>();
                IDocumentService documentService = IoC_Kernel.Kernel.Instance.Get<IDocumentService>();
                Document doc = documentService.GetById(archiveId);
                if (doc == null)
                {
                    throw new OperationCanceledException($"Can not find Document with ID= {archiveId}");
                }

                RemoteCallResult ret = new RemoteCallResult(CallReturnValue.Success, "", "");
                var newFieldValuesToInformServiceManager = new Dictionary<Field, string>();
                var newFieldValues = new Dictionary<Field, IValueRow>();
                var messageDetailFields = new Dictionary<string, string>();

                // Reloads the document after the existence check; the first loaded instance is
                // used only for that check.
                doc = documentService.GetById(archiveId);
                Field personalAccountField = fieldService.GetFieldByInternalName("PersonalAccount");
                IValueListService valueListService = IoC_Kernel.Kernel.Instance.Get<IValueListService>();
                IValueList personalAccountValueList = valueListService.TryGetValueListByName("PersonalAccount");
                // If the value list is not found, the cache may be null. newValueRow is then null,
                // the account key and text are stored as null, and the client falls back to
                // ValbeNorlientId.
                IDatabaseSearchCache cache = valueListService.CreateDatabaseSearchCache(personalAccountValueList, false);
                // The lookup is scoped by the document's current client, so the same key can
                // resolve to different rows under different clients.
                IValueRow newValueRow = cache?.GetEntryByKey(personalAccountKey, doc.ClientId);
                newFieldValuesToInformServiceManager.Add(personalAccountField, newValueRow?.Key);
                newFieldValues.Add(personalAccountField, newValueRow);
                messageDetailFields.Add("__PersonalAccount", newValueRow?.Key);
                messageDetailFields.Add("PersonalAccount", newValueRow?.DisplayValue);

                doc.PersonalAccount = newValueRow?.Key;
                doc.PersonalAccountText = newValueRow?.DisplayValue;
                documentService.Update(doc);

                // An account row without a client, or no row at all, falls back to
                // ValbeNorlientId, which below also prevents any client change.
                int newClientId = newValueRow?.ClientId ?? Client.ValbeNorlientId;
                Profile defaultProfile = _profileService.GetDefaultProfile();
                IResultService resultService = IoC_Kernel.Kernel.Instance.Get<IResultService>();
                Dictionary<string, CompletionValue> completionValues = GetCompletionValues(newFieldValuesToInformServiceManager, newFieldValues);
                resultService.SetCompletionValues(archiveId, completionValues, defaultProfile.Id, newClientId, true);

                // The client is switched only when company level 3 is still empty and the account
                // belongs to a specific client.
                if (string.IsNullOrEmpty(doc.CompanyOrganizationvalreZa3)
                    && newClientId != Client.ValbeNorlientId)
                {
                    RemoteCallResult retVal = SetClientToDocument(archiveId, newClientId);
                    if (!retVal.Success)
                    {
                        return retVal;
                    }
                    if (!string.IsNullOrEmpty(ret.Details))
                    {
                        ret.Details += ";";
                    }
                    ret.Details += retVal.Details;
                    ret.Message += retVal.Message;
                    // Reloaded so the container rewrite and the receiver step below use the client
                    // id set by SetClientToDocument.
                    doc = documentService.GetById(archiveId);
                }

                ISupervisorSqlQueries documentSql = CreateSupervisorSqlQueries();
                // Uses doc.ClientId, which after the reload may differ from the client under which
                // the account was looked up.
                SetFieldValueInDocumentContainerForAllSteps(archiveId, documentSql,
                    newFieldValuesToInformServiceManager, doc.ClientId, doc, false, newFieldValues);
                documentSql.SetStatusAndLockValue(archiveId, 0, doc.DocumentStatus); // until now status is "under supervisor control"

                // Absender und Empfänger setzen
                IAddressDataService addressService = IoC_Kernel.Kernel.Instance.Get<IAddressDataService>();
                DocumentInputType documentInputType = valreza.CaptureThis.Common.Doctypes.DocumentInputTypeExtension.FromString(doc.DocumentInputType);
                // Address data is chosen by input type, company level 3 and the account key as
                // passed in, not by the resolved row key.
                AddressData data = addressService.GetAddressData(
                    documentInputType,
                    doc.CompanyOrganizationvalreZa3,
                    personalAccountKey);

                // Absender
                RemoteCallResult senderResult = SetSenderToDocument(archiveId, data.Supplier?.Id ?? -1);
                // A document without a supplier in the address data is passed -1 as the sender id.
                if (!senderResult.Success)
                {
                    return senderResult;
                }
                if (!string.IsNullOrEmpty(ret.Details))
                {
                    ret.Details += ";";
                }
                ret.Details += senderResult.Details;
                ret.Message += senderResult.Message;

                // Empfänger
                Dictionary<string, string> receiverDict = new Dictionary<string, string>
                {
                    { "ClientId", doc.ClientId.ToString() },
                    { "ReceiverOrganizationvalreZa3", data.Receiver?.Key }
                };
                // The receiver is set through the same dictionary-based path as the public
                // receiver call, with the current client id and the receiver key, which may be
                // null.
                RemoteCallResult receiverResult = SetReceiverToDocument(archiveId, receiverDict);
                if (!receiverResult.Success)
                {
                    return receiverResult;
                }
                if (!string.IsNullOrEmpty(ret.Details))
                {
                    ret.Details += ";";
                }
                ret.Details += receiverResult.Details;
                ret.Message += receiverResult.Message;

                // The account's own detail pairs come last, after the client, sender and receiver
                // details already appended.
                SetResultDetails(messageDetailFields, ret);
                return ret;
            }
            catch (Exception ex)
            {
                return new RemoteCallResult(CallReturnValue.Error, ex.Message, "");
            }
        }

        /// <summary>
        /// Applies client and company levels from a key/value dictionary: the ClientId key is
        /// required and may trigger a client change, and the remaining keys are resolved into value
        /// rows, saved on the document, reported as completion values and written into all step
        /// containers. Failures inside the main block mark the document as Error so it does not
        /// stay locked under supervisor control.
        /// </summary>
        private RemoteCallResult SetCompanyToDocument(string documentId, Dictionary<string, string> companyLevelValues)
        {
            string message = "";
            RemoteCallResult ret;
            // An empty dictionary is rejected before any service call and without touching the
            // document status.
            if (companyLevelValues.Count == 0)
            {
                message = TranslationKeys.Keine_Organisationsebenen_angegeben;
                _log.Error("SetCompanyToDocument: " + message);

                ret = new RemoteCallResult(CallReturnValue.Error, message, "");
            }
            else
            {
                Profile defaultProfile = _profileService.GetDefaultProfile();
                // Example: {ClientId:5, X:a} is logged as "ClientId=5,X=a".
                string monitoringString = String.Join(",", companyLevelValues.Select(x => x.Key + "=" + x.Value));
                _log.Info("SetCompanyToDocument: " + documentId + " - " + monitoringString);
                var newFieldValues = new Dictionary<Field, IValueRow>();
                try
                {
                    ISupervisorSqlQueries documentSql = CreateSupervisorSqlQueries();
                    IFieldService fieldService = IoC_Kernel.Kernel.Instance.Get<IFieldService>();
                    IValueListService valueListService = IoC_Kernel.Kernel.Instance.Get<IValueListService>();
                    var messageDetailFields = new Dictionary<string, string>();
                    var newFieldValuesToInformServiceManager = new Dictionary<Field, string>();
                    // Set before any work so the error result in the catch carries the not-saved
                    // key unless the success key has already been assigned.
                    message = TranslationKeys.Organisationsebenen_nicht_gespeichert;

                    // This default is lost when the ClientId entry is present, because TryParse
                    // assigns its out parameter even on failure.
                    int clientId = Client.ValbeNorlientId;
                    IDocumentService documentService = IoC_Kernel.Kernel.Instance.Get<IDocumentService>();
                    Document doc = documentService.GetById(documentId);

                    //clientlevel
                    string field = "ClientId";
                    if (companyLevelValues.ContainsKey(field))
                    {
                        string clientLevel = companyLevelValues[field];
                        // A non-numeric value such as "abc" leaves clientId at 0 and skips the
                        // client change; that 0 is then used for loading level rows and for the
                        // completion values.
                        if (int.TryParse(clientLevel, out clientId))
                        {
                            // at first check in workflowdocument because different or changed clientid can be
                            // recognized after setting the orglevel in the recognition
                            if (doc.ClientId != clientId)     // if new clientnumber differs! ClientNumber is given from getArchiveData, not by logged in user. ----- und der folgende 2te-Aufruf von SetCompanyOrglevelToDocument kann nicht versenden.
                            {                                  // Und bei der Personalkonto-Ermittlung hier und ClientID aus der VerarbeitungsUser ungleich ist nur nach der Korrektur der ClientId Prozessable
                                RemoteCallResult failureResult;
                                // A false result with a null failureResult does not stop
                                // processing; the method continues with the reloaded document.
                                if (!TrySetClient(doc, clientId, out failureResult))
                                {
                                    if (failureResult != null)
                                    {
                                        return failureResult;
                                    }
                                }
                                // Reloaded so the company level 3 values recorded below are the
                                // ones left after the client change.
                                doc = documentService.GetById(documentId);
                                //--------------------- TEMPORÄR WEGEN DOCUMENTTYPE-Migration -----------------------
                                // sicher gehellen, wegen Zurückschreiben des Mandanten ins Storage -> 
                                // das ist auch für den normalen ABlauf, da das OrgLevle3 im Storage aber leer ist.
                                // wird wieder zurück gesetzt, in einem der nächsten schritten kann es dann 
                                // von der REcognition als leer wieder gefunden werden.
                                messageDetailFields["CompanyOrganizationvalreZa3"] = doc.CompanyOrganizationvalreZa3;
                                messageDetailFields["CompanyOrganizationvalreZa3Text"] = doc.CompanyOrganizationvalreZa3Text;
                                // The caller's level 3 value is dropped, so the value kept on the
                                // document after the client change is the one written back.
                                companyLevelValues.Remove("CompanyOrganizationvalreZa3");
                                //----------------------------------------------------------------------------------
                            }
                        }
                        // Removed so only company level keys remain for the count check and row
                        // loading below.
                        companyLevelValues.Remove(field);
                    }
                    else
                    {
                        // Without a ClientId entry the document is put into Error and unlocked
                        // before returning.
                        ISupervisorSqlQueries documentSqlQueries = CreateSupervisorSqlQueries();
                        documentSqlQueries.SetStatusAndLockValue(doc.Id, 0, DocumentStatus.Error);
                        message = $"{field} wurde nicht im Dictionary übergeben.";
                        return new RemoteCallResult(CallReturnValue.Error, message, "");
                    }
                    // With no level keys left, the document, completion values and containers are
                    // not updated; only the status reset and the timestamp below run.
                    if (companyLevelValues.Count > 0)
                    {
                        // Resolves the remaining keys into value rows for clientId and fills both
                        // field dictionaries and messageDetailFields, which the following calls
                        // consume.
                        LoadOrganizationvalreZaRows(clientId, companyLevelValues, messageDetailFields, fieldService, valueListService, 
                            newFieldValuesToInformServiceManager, newFieldValues);

                        // ---- update workflowdocument (orglevels)
                        doc = documentService.Update(doc, messageDetailFields);
                        //only informs the ServiceManager that the orglevels have been set - recognition in Workflow can continue
                        IResultService resultService = IoC_Kernel.Kernel.Instance.Get<IResultService>();
                        Dictionary<string, CompletionValue> completionValues = GetCompletionValues(newFieldValuesToInformServiceManager, newFieldValues);
                        // Reported under clientId, the parsed value, rather than under the
                        // document's stored client.
                        resultService.SetCompletionValues(documentId, completionValues, defaultProfile.Id, clientId, true);

                        //insert datacollection entries for the recognition if supervisorcontrol could not find orglevels because it only tried to find it in the standard cache
                        //- if sender data table and correction settings are active
                        SetFieldValueInDocumentContainerForAllSteps(documentId, documentSql, newFieldValuesToInformServiceManager, clientId, doc, true, newFieldValues);
                    }

                    // Ends supervisor control by clearing the lock and restoring the document's
                    // own status.
                    documentSql.SetStatusAndLockValue(documentId, 0, doc.DocumentStatus); // until now status is "under supervisor control"
                    message = TranslationKeys.Organisationsebenen_gespeichert;
                    string logString = "";
                    foreach (var keyValuePair in messageDetailFields)
                    {
                        // Unlike SetResultDetails, every pair ends with a semicolon, so {A:1, B:2}
                        // gives "A=1;B=2;".
                        logString += keyValuePair.Key + "=" + keyValuePair.Value + ";";
                    }
                    documentService.UpdateLastChangeOn(documentId, DateTime.Now);

                    ret = new RemoteCallResult(CallReturnValue.Success, message, logString);
                }
                catch (Exception ex)
                {
                    // wenn an dieser Stelle noch gefehlt wird, kann das Dokument nicht nachbearbeitet werden
                    ISupervisorSqlQueries documentSqlQueries = CreateSupervisorSqlQueries();
                    // The Error status keeps the document out of normal processing; the returned
                    // message is the translation key as it stood when the exception occurred, and
                    // the exception text goes into the details.
                    documentSqlQueries.SetStatusAndLockValue(documentId, 0, DocumentStatus.Error);
                    _log.Error("SetCompanyToDocument: " + ex.Message + " - " + ex.StackTrace);
                    ret = new RemoteCallResult(CallReturnValue.Error, message, ex.Message);
                }
            }
            return ret;
        }

        /// <summary>
        /// Delegates to SetReceiverToDocument with the dictionary unchanged.
        /// </summary>
        public override RemoteCallResult SetReceiverOrganizationvalreZasToDocument(string documentId,
            Dictionary<string, string> receiverLevelValues)
        {
            return SetReceiverToDocument(documentId, receiverLevelValues);
        }
        #endregion Methods --------------------------------------------------------------------------------------------
    }
}

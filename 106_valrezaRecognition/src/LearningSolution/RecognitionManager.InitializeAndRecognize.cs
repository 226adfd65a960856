/*
 * Prepares the recognition state for one archived document and provides the fingerprint steps that
 * run against it. The two PreInitialization entry points that take a profile name or id first
 * refresh the shared EntityCache and check for a new release. They then load the profile and pass
 * it to the profile-based overload. That overload sets the manager's current profile, client, OCR
 * reader and RecognitionDocument. It validates the client, resolves the supplier and fills
 * learning data for the archive's files. It seeds the document with the external client number
 * result and caller-supplied fields and line items, and initializes the script processor last. The
 * DMS and doctype fingerprint methods read _currentProfile, _currentDocument or
 * _doctypeFpAnalyzer, so they depend on that state being set first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using valreza.AF.Common.PageOcr;
using valreza.AF.Common.Logging;
using valreza.Learning.Domain.Entities.Recognition;
using Ninject;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.Addresses.Clients;
using valreza.Learning.Core.IServices.Fingerprints;
using valreza.Learning.Data;
using valreza.Learning.Data.Cache.Cache;
using valreza.Learning.Domain;
using valreza.Learning.Domain.Entities;
using valreza.Learning.Domain.Entities.Addresses;
using valreza.Learning.Domain.Entities.Addresses.AddressConnections;
using valreza.Learning.Domain.Entities.Addresses.Clients;
using valreza.Learning.Domain.Entities.Files;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.Entities.Recognition.ValueLists;
using valreza.Learning.Domain.Entities.Statistic;
using valreza.Learning.Domain.Entities.Suppliers;
using valreza.Learning.Domain.ValueObjects.Addresses;
using valreza.Learning.Domain.ValueObjects.Recognition;
using valreza.Learning.Domain.ValueObjects.ValueLists;
using valreza.CaptureThis.Common;
using valreza.CaptureThis.Common.Fingerprints;
using valreza.CaptureThis.Common.Profiles;
using valreza.CaptureThis.Common.Recognition;
using valreza.CaptureThis.Common.Doctypes;
using valreza.AF.Data.UnitOfWork;
using Ninject;
using valreza.Learning.Data;

namespace valreza.Recognition.LearningSolution
{
    public partial class RecognitionManager : valreza.Learning.Core.ServiceBase.ServiceBase, IRecognitionManager
    {
        #region Methods
        /// <summary>
        /// Name-based entry. If the lookup yields no profile, the profile overload throws
        /// ArgumentNullException before any manager field is assigned, but the cache refresh has
        /// already run by then.
        /// </summary>
        private Supplier PreInitialization(string profileName, string customerSupplierNo, List<Int32> fieldIds, string archiveId, string clientNumber)
        {
            // The cache refresh runs first, so by the time the profile lookup below runs, the
            // finally block of initializeRecognitionCache has switched reloading off again.
            initializeRecognitionCache();
            CheckIfNewRelease();

            // Resolved from the global Ninject kernel rather than from a unit of work created in
            // this method.
            IProfileService service = IoC_Kernel.Kernel.Instance.Get<IProfileService>();
            var profile = service.GetByName(profileName);
            return PreInitialization(profile, customerSupplierNo, fieldIds, archiveId, clientNumber);
        }

        /// <summary>
        /// Rebuilds the shared cache state before a run. Reloading for profiles, value lists and
        /// normalizations is switched on only for the duration of this method. The finally block
        /// switches it off whether the refresh succeeded or threw, so later recognition works
        /// against a fixed snapshot. Exceptions are logged and swallowed, so callers go on with
        /// whatever the cache holds at that point.
        /// </summary>
        private void initializeRecognitionCache()
        {
            try
            {
                // Reloading is enabled here, ahead of the service reads below, and disabled again
                // in finally.
                EntityCache.Profiles.DisableCacheReloading = false;
                EntityCache.ValueLists.DisableCacheReloading = false;
                EntityCache.Normalizations.DisableCacheReloading = false;

                // Client addresses and address mappings are emptied outright here rather than
                // reloaded.
                EntityCache.ClientAddresses.Clear();
                EntityCache.AddressMapping.Clear();

                // The clear runs under a lock on the collection object itself, so it is serialized
                // with any other code that locks the same object.
                lock (EntityCache.LogEntries)
                {
                    EntityCache.LogEntries.Clear();
                }

                EntityCache.Normalizations.Clear();

                // The unit of work scopes the profile and value list services and is disposed at
                // the end of this block.
                using (var uow = CreateUnitOfWork())
                {
                    var profileService = this.ServiceFactory.Get<IProfileService>(uow);
                    var profiles = profileService.GetAllActiveProfiles();

                    var valueListService = this.ServiceFactory.Get<IValueListService>(uow);
                    var allValueLists = valueListService.GetValueLists();
                    // Only fields with a non-null, non-empty ValueLists are kept, so the exchange
                    // loop below always has a list to search and replace in.
                    var allExpandedFields = _fieldService.GetFields().Where(c => c.ValueLists != null && c.ValueLists.Any()).ToArray();
                    // Erste Iteration, prüfen ob es eine andere lokale Instanz der Valuelist im Feld gibt
                    // Hierzu muss das Feld den Pointer der Valuelist des Caches enthalten
                    foreach (var valueList in allValueLists)
                    {
                        // For each value list, the field entry with the same id is replaced by the
                        // instance from allValueLists. Example: a field with ValueListIds [3, 7]
                        // and ValueLists [a3, a7]. When list 7 is processed, slot 1 (a7) is
                        // overwritten with the list-7 object from allValueLists, and slot 0 is
                        // untouched.
                        var newList = valueListService.GetValueList(valueList.Id);
                        foreach(var expandedField in allExpandedFields)
                        {
                            if(expandedField.ValueListIds.Contains(newList.Id))
                            {
                                // The replacement is made on a copied list, which is then assigned
                                // back to the field instead of mutating the existing collection.
                                var valueListList = expandedField.ValueLists.Select(x => x).ToList();
                                var toexchange = valueListList.FirstOrDefault(c => c.Id == newList.Id);
                                // If ValueListIds contains the id but ValueLists has no entry with
                                // it, IndexOf returns -1 and the indexer throws. That aborts the
                                // rest of the refresh into the catch block, while the finally
                                // block still runs.
                                valueListList[valueListList.IndexOf(toexchange)] = valueList;
                                expandedField.ValueLists = valueListList;
                            }
                         }
                    }
                    
                    // Value list reloading is switched off as soon as the instance exchange is
                    // finished, before the search cache flags are reset.
                    EntityCache.ValueLists.DisableCacheReloading = true;

                    // Each entry of the value list search cache has its
                    // CheckedForUpdateFromRecognition flag cleared, so the next run starts with
                    // every entry marked as not yet checked.
                    foreach (var cacheItem in EntityCache.ValueListSearchCache.Values)
                    {
                      cacheItem.CheckedForUpdateFromRecognition = false;
                    }

                    // The returned collection is discarded. The call runs after the Clear above
                    // while normalization reloading is still enabled.
                    var normalizationService = this.ServiceFactory.Get<INormalizationService>();
                    normalizationService.GetAll();
                }
            }
            catch (Exception e)
            {
                // Logged and not rethrown, so a failed refresh does not stop PreInitialization.
                _log.Error(e);
            }
            finally
            {
                // Runs after both success and failure, so all three caches always leave this
                // method with reloading disabled.
                EntityCache.Profiles.DisableCacheReloading = true;
                EntityCache.ValueLists.DisableCacheReloading = true;
                EntityCache.Normalizations.DisableCacheReloading = true;
            }

        }

        /// <summary>
        /// Id-based entry that follows the same order as the name-based one: refresh the cache,
        /// check the release, load the profile, then delegate.
        /// </summary>
        public Supplier PreInitialization(int profileId, string customerSupplierNo, List<Int32> fieldIds, string archiveId, string clientNumber)
        {
            initializeRecognitionCache();
            CheckIfNewRelease();            

            IProfileService service = IoC_Kernel.Kernel.Instance.Get<IProfileService>();
            var profile = service.GetById(profileId);
            
            return PreInitialization(profile, customerSupplierNo, fieldIds, archiveId, clientNumber);
        }

        /// <summary>
        /// Core setup for a run. It returns the supplier for customerSupplierNo. The result is null
        /// when no number is given, or when a non-SenderGroup supplier does not exist. A missing
        /// SenderGroup supplier throws instead.
        /// </summary>
        private Supplier PreInitialization(Profile profile, string customerSupplierNo, List<Int32> fieldIds, string archiveId, string clientNumber)
        {
            if (profile == null) throw new ArgumentNullException("profile");

            // The profile is stored before archiveId is validated, so a blank archiveId throws
            // after _currentProfile has already changed and OcrResults has been cleared.
            _currentProfile = profile;

            // The previous reader is dropped first, so a throw further down leaves OcrResults null
            // rather than pointing at the last document.
            OcrResults = null;

            if (String.IsNullOrEmpty(archiveId)) throw new ArgumentNullException("archiveId", "Die ArchivId darf nicht NULL sein");
            // Defaults to false when the profile lacks the setting. With recognition disabled, a
            // blank client number throws here, and an unknown number throws after the lookup. With
            // it enabled, a missing client is allowed.
            bool enableClientRecognition = _currentProfile.GetCustomSettingValue(ProfileCustomSettingConstants.EnableClientRecognition, false);

            if (!enableClientRecognition && String.IsNullOrWhiteSpace(clientNumber))
            {
                throw new OperationCanceledException("Client Recognition is not enabled but Client not set!");
            }
            // The lookup also runs for a blank number when client recognition is enabled, and its
            // result may be null.
            _currentClient = GetCurrentClientByNumber(clientNumber);

            if (!enableClientRecognition && _currentClient == null)
            {
                throw new OperationCanceledException("Client Recognition is not enabled but Client " + clientNumber + " not found!");
            }
             
            IClientService clientService = IoC_Kernel.Kernel.Instance.Get<IClientService>();

            Supplier supplier = null;

            // NonClientId stands in when no client was found. The same id scopes the supplier
            // lookup and is stored on the document.
            int clientId = _currentClient?.Id ?? Client.NonClientId;

            if (!String.IsNullOrWhiteSpace(customerSupplierNo))
            {
                ISupplierService supplierService = IoC_Kernel.Kernel.Instance.Get<ISupplierService>();
                AddressType type = this.AddressType;
                // SenderGroup suppliers are found by number alone, and a missing one aborts the
                // run. Every other type is looked up by number, profile, client and type together.
                if (type == AddressType.SenderGroup)
                {
                    supplier = supplierService.GetSenderGroupSupplierByNumber(customerSupplierNo);
                    if (supplier == null) throw new OperationCanceledException("SenderGroup " + customerSupplierNo + " does not exist!");
                }
                else
                {
                    // Existence is checked before fetching, so an unknown number leaves supplier
                    // null instead of calling GetSupplier.
                    bool exists = supplierService.SupplierExists(customerSupplierNo, _currentProfile.Id, clientId, type);
                    if (exists)
                    {
                        supplier = supplierService.GetSupplier(customerSupplierNo, _currentProfile.Id, clientId, type);
                    }
                }
            }

            IFileService fileService = IoC_Kernel.Kernel.Instance.Get<IFileService>();
            var files = fileService.GetFilesByArchiveId(archiveId);
            if (files != null && files.Any())
            {
                // Learning data is filled for each file of the archive, and the last argument is
                // true only in TrainMode.
                files.ForEach(f => fileService.FillLearningData(f, _currentProfile, _mode == ManagerMode.TrainMode));
            }

            // A new reader is created for every run with picture zones disabled. The same instance
            // is assigned to both the manager's OcrResults and the document.
            OcrResults = new MultiPageResultReader();
            OcrResults.OcrPlugin = _currentProfile.OcrPlugin;
            OcrResults.LoadPictureZones = false;

            var documentService = IoC_Kernel.Kernel.Instance.Get<IDocumentService>();
            // The document may not be found. In that case CreationDate keeps its default value.
            var doc = documentService.GetById(archiveId);

            // A fresh RecognitionDocument replaces the previous one. OriginalFileName and
            // StatisticServiceQueueDocument are copied from manager properties, so they must be
            // set before this call.
            _currentDocument = new RecognitionDocument();
            _currentDocument.ClientId = clientId;
            _currentDocument.OcrResults = OcrResults;
            _currentDocument.OriginalFileName = OriginalFileName;
            _currentDocument.StatisticServiceQueueDocument = StatisticServiceQueueDocument;
            _currentDocument.Mode = _mode;
            if(doc != null)
            {
                _currentDocument.CreationDate = doc.CreationTime;
            }

            var externalClientNumberField = _fieldService.GetFieldByInternalName("ExternalClientNumber");

            var externalClientNumberResult = new RecognitionResult();
            externalClientNumberResult.FieldName = externalClientNumberField.Name;
            externalClientNumberResult.InternalNameOfField = externalClientNumberField.InternalName;
            externalClientNumberResult.FieldId = externalClientNumberField.Id;
            externalClientNumberResult.ClientId = _currentClient?.Id ?? Client.NonClientId;

            // With client recognition off, the client came from the caller and the result is
            // marked SafeByImport and NotSetNotNeeded. With it on, the source is Completion and
            // the validity is UnsafeByCompletion in either mode.
            if (!_currentProfile.GetCustomSettingValue(ProfileCustomSettingConstants.EnableClientRecognition, false))
            {
                externalClientNumberResult.RecognitionSource = RecognitionSource.NotSetNotNeeded;
                externalClientNumberResult.Validity = ValidityContainer.SafeByImport;
            }else
            {
                externalClientNumberResult.RecognitionSource = RecognitionSource.Completion;
                if (_currentDocument.Mode == ManagerMode.TrainMode)
                {
                    externalClientNumberResult.Validity = ValidityContainer.UnsafeByCompletion;
                }
                else
                {
                    externalClientNumberResult.Validity = ValidityContainer.UnsafeByCompletion;
                }
            }
            
                externalClientNumberResult.Set(_currentClient?.ExternalNumber);

                // A blank Text after Set overrides the source and validity chosen above with
                // NotFound and Default.
                if (String.IsNullOrWhiteSpace(externalClientNumberResult.Text))
                {
                    externalClientNumberResult.RecognitionSource = RecognitionSource.NotFound;
                    externalClientNumberResult.Validity = ValidityContainer.Default;
                }

                // The external client number is always added before any caller-supplied field,
                // including when it was not found.
                _currentDocument.AddFinalResult(externalClientNumberField, externalClientNumberResult);            
            
            // Defaults to true, so this block runs unless the profile explicitly turns the setting
            // off.
            if (profile.GetCustomSettingValue(ProfileCustomSettingConstants.Use411ClientSyncLogic, true))
            {
                var orgRep3Field = _fieldService.GetFieldByInternalName("CompanyOrganizationvalreZa3");
                // The clone keeps the source, validity, client id and text of the external client
                // number result. Only the field id and names are swapped.
                var orgRep3Result = (RecognitionResult)externalClientNumberResult.Clone();
                orgRep3Result.FieldId = orgRep3Field.Id;
                orgRep3Result.FieldName = orgRep3Field.Name;
                orgRep3Result.InternalNameOfField = orgRep3Field.InternalName;

                string key = externalClientNumberResult.Text;
                var externalFieldConfigClear = _fieldService.GetFieldByInternalName("CompanyOrganizationvalreZa3");
                var valueListsService = IoC_Kernel.Kernel.Instance.Get<IValueListService>();
                // The search cache is built from the field's first value list, and the external
                // client number text is used as the lookup key.
                var cacheValue = valueListsService.CreateDatabaseSearchCache(externalFieldConfigClear.ValueLists[0], false);
                var searchResultValueClear = cacheValue.GetEntryByKey(key, -1, null, true);

                // When an entry is found, its value replaces the copied text. Otherwise the result
                // keeps the external client number text.
                if (searchResultValueClear != null)
                    {
                        orgRep3Result.Set(searchResultValueClear);
                    }

                _currentDocument.AddFinalResult(orgRep3Result);
            }
                     


            // Caller-supplied fields are added after the system results above, and line items are
            // added after those fields.
            AddFieldsFromInput(_currentDocument);
            AddLineItemFromInput(_currentDocument);

            // The script processor is initialized last, with the current profile and the requested
            // field ids.
            InitializeScriptProcessor(_currentProfile, fieldIds);

            return supplier;
        }

        /// <summary>
        /// Copies FieldsFromInput into the document as final results. Each item is handled in its
        /// own try block, so a failing item is logged and skipped while the remaining ones are
        /// still processed.
        /// </summary>
        private void AddFieldsFromInput(RecognitionDocument recognitionDocument)
        {
            if (FieldsFromInput != null && FieldsFromInput.Count > 0)
            {
                // Names of fields whose free-form input is ignored. They are compared later
                // against both the internal name and the display name.
                var disabledFields = _currentProfile.GetCustomSettingValues(ProfileCustomSettingConstants.Disable_FF_Recognition_For_InternalFieldNameList);
                bool disableFreeFromLoad = _currentProfile.GetCustomSettingValue("DisableFreeFormLoadForTraining", false);

                foreach (var inputField in FieldsFromInput)
                {
                    try
                    {
                        var source = inputField.RecognitionSource;
                        // Free-form inputs are dropped when DisableFreeFormLoadForTraining is set
                        // or their region is empty, and a missing OCR line only produces a
                        // warning. Training sources are always skipped.
                        if (source == RecognitionSource.Free)
                        {
                            if (disableFreeFromLoad) continue;

                            if (inputField.Region.IsEmpty) continue;
                            if (inputField.OcrLine < 1)
                            {
                                _log.Warn(String.Format("OCR-Line for {0} is not set!", inputField));
                            }
                        }
                        else if (source.IsTraining())
                        {
                            continue;
                        }

                        if (inputField.IsEmpty) continue;

                        Field field = null;

                        // The field is resolved in order: by id when positive, then by field name,
                        // then by internal name unless it is "Custom". Example: FieldId 0, an
                        // unknown FieldName and InternalNameOfField "Total" resolve through the
                        // internal name.
                        if (inputField.FieldId > 0) field = _fieldService.TryGetField(inputField.FieldId);
                        if (field == null && !String.IsNullOrWhiteSpace(inputField.FieldName)) field = _fieldService.TryGetField(inputField.FieldName);
                        if (field == null && !String.IsNullOrWhiteSpace(inputField.InternalNameOfField) && inputField.InternalNameOfField != "Custom") field = _fieldService.GetFieldByInternalName(inputField.InternalNameOfField);

                        if (field != null)
                        {
                            // The field is rejected when the input's internal name differs from
                            // the field's and its FieldName matches neither the field's internal
                            // nor its display name. Example: id resolves to InternalName "Total",
                            // Name "Amount", while the input says "Tax" for both, so the field is
                            // dropped and FieldId reset.
                            if (!String.IsNullOrWhiteSpace(inputField.InternalNameOfField) && inputField.InternalNameOfField != "Custom" && (inputField.InternalNameOfField != field.InternalName) && (inputField.FieldName != field.InternalName && inputField.FieldName != field.Name))
                            {
                                var errorMessage = "AddFieldsFromInput: DocumentField " + inputField.InternalNameOfField + " passt nicht zum Feld " + field.InternalName;
                                _log.ErrorFormatOrConsole(errorMessage);
                                inputField.FieldId = 0;
                                field = null;
                            }
                            else
                            {
                                // On a match, the input takes the field's canonical id and names,
                                // which the checks and the result built below then use.
                                inputField.FieldId = field.Id;
                                inputField.FieldName = field.Name;
                                inputField.InternalNameOfField = field.InternalName;
                            }
                        }
                        else
                        {
                            // Unresolved inputs keep their own names with FieldId 0 and are still
                            // added by name further down. The warning is written only on a
                            // developer PC.
                            inputField.FieldId = 0;

                            if (AF.Common.Tools.DebugTools.IsDeveloperPC())
                            {
                                var message = String.Format("FieldId not set for '{0}'!", inputField.FieldName);
                                _log.Warn(message);
                            }
                        }

                        if (source == RecognitionSource.Free)
                        {
                            // This check runs after name normalization, so it compares against the
                            // canonical names of a resolved field.
                            if (disabledFields.Contains(inputField.InternalNameOfField) || disabledFields.Contains(inputField.FieldName))
                            {
                                continue;
                            }

                            if (field != null)
                            {
                                // Virtual fields are skipped only for free-form input, and other
                                // sources for the same field pass through.
                                if (field.IsVirtual) // verhindert ArchiveData, NewFileName, InvoiceStatus, AddOn, FreeFreeForm
                                {
                                    continue;
                                }
                            }
                        }
                        else if (source.IsNoSource())
                        {
                            if (inputField.IsEmpty) continue;
                            _log.WarnFormat("No Source set for {0}", inputField);
                            // Inputs without a source are kept and treated as Completion results.
                            source = RecognitionSource.Completion;
                        }

                        var final = new RecognitionResult(source, inputField.FieldId, inputField.FieldName, inputField.InternalNameOfField);
                        final.Text = inputField.Text;
                        final.InternalValue = inputField.InternalValue;
                        final.Page = inputField.Page;
                        // The DoctypeId comes from the resolved field. An unresolved input gets 0
                        // unless it is named "Dokumenttyp", which keeps whatever DoctypeId the
                        // constructor assigned.
                        if (field != null)
                        {
                            final.DoctypeId = field.DoctypeId;
                        }
                        else if (inputField.FieldName != "Dokumenttyp")
                        {
                            final.DoctypeId = 0;
                        }

                        final.Region = inputField.Region;
                        final.Validity = inputField.Validity;
                        final.ClientId = _currentClient?.Id ?? Client.NonClientId;

                        // The internal value is looked up from the text for the current client
                        // when it is missing. It is also recomputed, even when supplied, when the
                        // field has a grouped value list.
                        if (field != null && (final.InternalValue == null || field.ValueLists.Any(x => x.IsGroupedValueList)))
                        {
                            IValueService valueService = IoC_Kernel.Kernel.Instance.Get<IValueService>();
                            var internalValue = valueService.GetInternalValue(field, inputField.Text, final.ClientId);
                            final.Set(internalValue);
                        }

                        // Doctype results are renamed to the fixed names "Dokumenttyp" and
                        // "Doctype" whatever name they arrived with.
                        if (final.IsDoctypeResult || (field != null && field.IsDoctypeField))
                        {
                            final.FieldName = "Dokumenttyp";
                            final.InternalNameOfField = "Doctype";
                        }

                        WriteLog(String.Format("Use FieldFromInput: {0}", final), "Debug");

                        if (field != null)
                        {
                            // For DocumentInputType, the text is parsed case-sensitively as an
                            // enum name or number. Unparsable text leaves the document's
                            // DocumentInputType unchanged.
                            recognitionDocument.AddFinalResult(field, final);
                            if(field.InternalName == "DocumentInputType")
                            {
                                DocumentInputType documentInputType;
                                var b = Enum.TryParse<DocumentInputType>(final.Text, out documentInputType);
                                if(b)
                                {
                                    recognitionDocument.DocumentInputType = documentInputType;
                                }
                            }

                        }
                        else
                        {
                            // Results without a resolved field are added by field name only.
                            recognitionDocument.AddFinalResult(final.FieldName, final);
                        }
                    }
                    catch (System.Exception ex)
                    {
                        _log.Error(ex);
                    }
                }
            }
        }


        /// <summary>
        /// Adds only the Value of each LineItemsFromInput entry as a final table, in enumeration
        /// order. An empty or null collection adds nothing.
        /// </summary>
        private void AddLineItemFromInput(RecognitionDocument recognitionDocument)
        {
            if (LineItemsFromInput != null && LineItemsFromInput.Count > 0)
            {
                foreach (var lineItems in LineItemsFromInput)
                {
                    recognitionDocument.AddFinalTable(lineItems.Value);
                }
            }
        }



        /// <summary>
        /// Runs only when the profile enables DMS recognition. It loads the DMS fingerprints into
        /// two fields, one holding the entities and one holding their Data, and delegates
        /// recognition. It stores the results on the container and raises the started and completed
        /// events around the call. When DMS recognition is disabled, it resets the document's DMS
        /// fingerprints and returns null without touching the container or raising events.
        /// </summary>
        internal valreza.CaptureThis.Common.Fingerprints.IFingerprintDocumentResults RunDmsFingerprintRecognition(MultiPageResultReader ocrResults, ISimpleDmsFingerprintAnalyzerService analyzer, List<Fingerprint> fingerprints, bool bForceOverwriteOfSender,
            RecognitionContainer container)
        {
            IDmsFingerprintRecognitionService dmsFingerprintRecognitionService = IoC_Kernel.Kernel.Instance.Get<IDmsFingerprintRecognitionService>();
            if (_currentProfile.EnableDmsRecognition)
            {
                this.OnDmsFingerprintRecognitionStarted();

                _dmsFingerprints = this.ServiceFactory.Get<IDmsFingerprintService>().GetDmsFingerprints();
                _dmsFingerprintFingerprints = _dmsFingerprints.Select(c => c.Data).ToList();

                var results = dmsFingerprintRecognitionService.RunDmsFingerprintRecognition(ocrResults, analyzer, _currentProfile.VectorFingerprintConfig, fingerprints, _dmsFingerprints, _currentDocument, bForceOverwriteOfSender, container);

                container.DmsFingerprintResults = results;

                this.OnDmsFingerprintRecognitionCompleted(results);
                return results;
            }
            else
            {
                dmsFingerprintRecognitionService.ResetDmsFingerprints(_currentDocument);
            }
            
            return null;
        }

        /// <summary>
        /// Returns null when either the page or the fingerprint list is null. Otherwise it maps the
        /// analyzer's best-matching id to a fingerprint through the fingerprint service.
        /// </summary>
        internal IFingerprint RunDoctypeFingerprintRecognition(List<IFingerprint> doctypeFps, SinglePageResultReader page)
        {
            IFingerprint fp = null;
            if (page != null)
            {
                if (doctypeFps != null)
                {
                    IFingerprintPageResult result = _doctypeFpAnalyzer.Recognize(page, doctypeFps);

                    IFingerprintService fingerprintService = IoC_Kernel.Kernel.Instance.Get<IFingerprintService>();
                    fp = fingerprintService.GetFingerprint(result.BestMatchingFingerprintId);
                }
            }
            return fp;
        }



        #region Methoden die nicht mehr verwendet werden dürfen
        /// <summary>
        /// recognize
        /// </summary>
        [Obsolete("Methode wird in der 5.0 nicht mehr verwendet")]
        public RecognitionDocument recognize(string ocrFileName, Supplier supplier, string archiveId, string customerSupplierNumberForRecognition)
        {
            // On a developer PC this throws. Elsewhere it performs no recognition and returns the
            // document that PreInitialization last built.
            if (AF.Common.Tools.DebugTools.IsDeveloperPC())
            {
                throw new NotSupportedException("Methode 'RecognitionManagerrecognize()' wird in der 5.0 nicht mehr verwendet");
            }
            return _currentDocument;
        }

        #endregion
        #endregion
    }
}

/*
 * Runs the export step of a document workflow station. For each opened document it loads the
 * profile's export settings, formats and checks the field values, runs the configured export
 * processors and the standard index-file export, and then closes, deletes or invalidates the
 * document. ActionGetDoc calls PrepareDocPut, which copies one profile's settings into instance
 * fields such as _location and _after_export_action. ActionProcessDoc and ActionPutDoc then read
 * those fields, so they act on whatever the last PrepareDocPut left there. Each action takes and
 * returns a DocumentProcesingState and mostly acts only when CurrentProcessingState is
 * ActionCompletedSucessfully; most errors are logged and turned into ActionFailed rather than
 * thrown.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using Ninject;
using valreza.AF.Common;
using valreza.AF.Common.Converter;
using valreza.AF.Common.Logging;
using valreza.AF.Common.Tools;
using valreza.AF.Data.NHibernate;
using valreza.CaptureIntelligence.Services.Normalizations;
using valreza.CaptureThis.Common;
using valreza.CaptureThis.Common.App;
using valreza.CaptureThis.Common.Doctypes;
using valreza.CaptureThis.Common.Extensions;
using valreza.CaptureThis.Common.NetworkShares;
using valreza.CaptureThis.Common.Profiles;
using valreza.CaptureThis.Common.Recognition;
using valreza.CaptureThis.Common.Recognition.LineItems;
using valreza.CaptureThis.Common.Tools;
using valreza.CompletionV2.Services;
using valreza.Data;
using valreza.ImportExport;
using valreza.ImportExport.Conditions;
using valreza.ImportExport.DocumentContainerExport;
using valreza.ImportExport.DocumentContainerExport.StandardExport;
using valreza.ImportExport.DocumentFileImport;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.Addresses.Clients;
using valreza.Learning.Core.IServices.Completion;
using valreza.Learning.Core.IServices.Log;
using valreza.Learning.Core.IServices.Lookup;
using valreza.Learning.Core.IServices.Programmability;
using valreza.Learning.Core.IServices.Reports;
using valreza.Learning.Core.Services;
using valreza.Learning.Core.Services.Licensing;
using valreza.Learning.Domain.Entities.Addresses.Clients;
using valreza.Learning.Domain.Entities.CI;
using valreza.Learning.Domain.Entities.Doctypes;
using valreza.Learning.Domain.Entities.DuplicateCheck;
using valreza.Learning.Domain.Entities.FieldBehaviour;
using valreza.Learning.Domain.Entities.ImportExport;
using valreza.Learning.Domain.Entities.Log;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.Domain.ValueObjects.FieldBehaviour;
using valreza.Learning.Domain.ValueObjects.Recognition;
using valreza.Workflow.Core;
using valreza.Workflow.Core.Stations;

using valreza.Translation;

namespace valreza.Workflow.Services.Stations.Export
{
	/// <summary>
	/// The instance fields below are overwritten for each document and each profile, so at any
	/// moment they describe only the most recently handled document and profile.
	/// </summary>
	public class WorkStationExportImpl : SharedAutoStationAsAService
	{
		#region Members

		/// <summary>
		/// Document id of the document being exported, set in ActionProcessDoc and used by WriteLog
		/// as the id of each log entry.
		/// </summary>
		private string _archiveId;

		/// <summary>
		/// Set by InitBarcode; WriteLog writes nothing while this is null or empty, so messages
		/// logged before the first InitBarcode are dropped.
		/// </summary>
		private string _barcode;
		private static readonly ILog _log = LogManager.GetLogger(typeof(WorkStationExportImpl));

		/// <summary>
		/// Resolved once from the IoC kernel when the station is built and used only by WriteLog;
		/// the other methods resolve ILogService again where they need it.
		/// </summary>
		private readonly ILogService _logService = IoC_Kernel.Kernel.Instance.Get<ILogService>();

		/// <summary>
		/// These defaults hold only until PrepareDocPut overwrites them from the profile config; if
		/// PrepareDocPut throws partway, the fields it has not reached keep their previous values.
		/// </summary>
		private AfterExportAction _after_export_action = AfterExportAction.None;
		private ExportDataFormat _export_data_format = ExportDataFormat.Flat;
		private ExportImageFormat _export_image_format = ExportImageFormat.Original;
		private bool _single_index_file = false;
		private string _index_file_name = "index.txt";
		private bool _field_names_in_1stline = false;
		private bool _full_path_to_img = false;
		/// <summary>
		/// Export folder for the current profile; ActionProcessDoc may rewrite it in place through
		/// CheckAndUpdatePathIfRequired, and CleanupErrorFiles scans it.
		/// </summary>
		private string _location = "";

		#endregion

		/// <summary>
		/// Both binding-redirect calls share the updated flag by ref, so a change made by either
		/// one ends the process with exit code 0, and the service must be started again to load the
		/// new config.
		/// </summary>
		public WorkStationExportImpl()
		{
			try
			{
				_log.Debug("Updateing 'valreza.Workflow.Services.Station.Export.exe.config'");
				var updated = false;
				AppConfigBindingRedirectUpdater.CreateOrUpdateAssemblyBinding(
					AppConfigBindingRedirectUpdater.BindingRedirects.WorkflowCore,
					"valreza.Workflow.Services.Station.Export.exe.config", ref updated, null);
				AppConfigBindingRedirectUpdater.CreateOrUpdateAssemblyBinding(
					AppConfigBindingRedirectUpdater.BindingRedirects.NetLibXmlParser,
					"valreza.Workflow.Services.Station.Export.exe.config", ref updated, null);
                
				if (updated)
                {
                    _log.Info("Update changed 'valreza.Workflow.Services.Station.Export.exe.config'.");
                    _log.WarnFormatOrConsole("Service is shutting down, please restart the service.");
                    Environment.Exit(0);
                }
            }
			catch (Exception ex)
			{
				// A failure while updating the config is only logged, and the station starts with
				// the config as it was.
				_log.Error(ex.ToString());
			}
		}

        public override void OnEmptyQueue()
        {
            base.OnEmptyQueue();
            // Runs after the base handling, so the idle-mode license check happens each time the
            // queue is reported empty.
            LicensingCounterHelper.CheckLicenseInIdleMode();
        }

        /// <summary>
        /// Serialises PrepareDocPut so two callers cannot interleave their writes to the shared
        /// setting fields.
        /// </summary>
        private readonly object _prepareDocPutLock = new object();

        /// <summary>
        /// Loads one profile's config into the instance fields and sets up the database connection.
        /// It throws OperationCanceledException when the profile is unknown or has no
        /// ManagerDbConnectionString, and ActionGetDoc turns that into ActionFailed for the
        /// document.
        /// </summary>
        protected void PrepareDocPut(string profilename)
        {
            lock (_prepareDocPutLock)
            {
                // ProfileConfigs is keyed by profile name; an unknown name throws before any field
                // is changed.
                if (!ProfileConfigs.ContainsKey(profilename))
                {
                    throw new OperationCanceledException("Projektname not found.");
                }

                var dic_profilecfg = ProfileConfigs[profilename];

                // A missing or empty ExportLocation is only logged; ActionProcessDoc then skips
                // folder creation and lock files because _location is blank.
                _location = dic_profilecfg.ContainsKey("ExportLocation") ? dic_profilecfg["ExportLocation"] : string.Empty;
                if (string.IsNullOrEmpty(_location))
                {
                    if (_log.IsErrorEnabled) _log.ErrorFormat("Export Ordnername leer");
                }
                else
                {
                    _log.InfoFormat("PrepareDocPut for {0} Location = {1}", profilename, _location);
                }

                if (dic_profilecfg.ContainsKey("ManagerDbConnectionString"))
                {
                    // Datenbank Einstellungen //
                    var s_ConnectionString = dic_profilecfg["ManagerDbConnectionString"];
                    IoC_Kernel.Kernel.Instance.Get<IDBConnectionFactory>().Setup(s_ConnectionString);
                }
                else
                {
                    if (_log.IsErrorEnabled) _log.ErrorFormat("Learning DB Verbindungsdaten leer");
                    throw new OperationCanceledException("STATION_EXPORT_MANAGER_DB_CONNECTION not found.");
                }

                // Reset first so that a profile without IndexFileName does not inherit the name
                // set by the previous profile.
                _index_file_name = "index.txt";
                if (dic_profilecfg.ContainsKey("IndexFileName"))
                {
                    _index_file_name = dic_profilecfg["IndexFileName"];
                }

                var s_cfg = "";

                // The flag is on when the value starts with Y in any case or with 1, so "yes" and
                // "1" give true while "true" gives false; a missing key counts as N.
                s_cfg = dic_profilecfg.ContainsKey("SingleIndexProDir") ? dic_profilecfg["SingleIndexProDir"] : "N";
                _single_index_file = false;
                if (s_cfg.StartsWith("Y", StringComparison.InvariantCultureIgnoreCase) || s_cfg.StartsWith("1"))
                {
                    _single_index_file = true;
                }

                s_cfg = dic_profilecfg.ContainsKey("AfterExportAction") ? dic_profilecfg["AfterExportAction"] : "None";
                // ToTitleCase lets a lower-case value such as "delete" match the member name
                // "Delete" in the case-sensitive TryParse. An all-capitals value, which
                // ToTitleCase leaves unchanged, fails the parse and falls back to None.
                s_cfg = CultureInfo.CurrentCulture.TextInfo.ToTitleCase(s_cfg);
                if (!Enum.TryParse(s_cfg, out _after_export_action))
                {
                    _after_export_action = AfterExportAction.None;
                }

                s_cfg = dic_profilecfg.ContainsKey("ExportDataFormat") ? dic_profilecfg["ExportDataFormat"] : "Flat";
                s_cfg = CultureInfo.CurrentCulture.TextInfo.ToTitleCase(s_cfg);
                // A missing key parses "Flat", but a present value that does not parse gives Xml
                // together with a warning, so the two fallbacks differ.
                if (!Enum.TryParse(s_cfg, out _export_data_format))
                {
                    _export_data_format = ExportDataFormat.Xml;
                    _log.WarnFormat("Read Export Format failed: {0}", s_cfg);
                }

                s_cfg = dic_profilecfg.ContainsKey("ExportImageFormat") ? dic_profilecfg["ExportImageFormat"] : "Original";
                s_cfg = CultureInfo.CurrentCulture.TextInfo.ToTitleCase(s_cfg);
                // A missing key parses "Original", while a value that does not parse falls back to
                // Tiff without a warning.
                if (!Enum.TryParse(s_cfg, out _export_image_format))
                {
                    _export_image_format = ExportImageFormat.Tiff;
                }

                s_cfg = dic_profilecfg.ContainsKey("FieldNamesInFirstLine") ? dic_profilecfg["FieldNamesInFirstLine"] : "N";
                _field_names_in_1stline = false;
                // Same Y-or-1 prefix rule as SingleIndexProDir.
                if (s_cfg.StartsWith("Y", StringComparison.InvariantCultureIgnoreCase) || s_cfg.StartsWith("1"))
                {
                    _field_names_in_1stline = true;
                }

                s_cfg = dic_profilecfg.ContainsKey("FullPathToImage") ? dic_profilecfg["FullPathToImage"] : "N";
                _full_path_to_img = false;
                // Unlike the prefix checks above, FullPathToImage is read through BooleanConverter
                // with false as the default.
                if (BooleanConverter.ToBoolean(s_cfg, false))
                {
                    _full_path_to_img = true;
                }

                // Runs last, after ManagerDbConnectionString is known to exist, so the indexer
                // read in SetupNHibernate finds the key.
                SetupNHibernate(dic_profilecfg);
            }
        }

        /// <summary>
        /// Parses the connection string with SqlConnectionStringBuilder, which throws on a
        /// malformed string, and hands the rebuilt string to both the connection factory and
        /// NHibernateHelper.
        /// </summary>
        private static void SetupNHibernate(Dictionary<string, string> cfg)
        {
            var builder = new SqlConnectionStringBuilder
            {
                ConnectionString = cfg["ManagerDbConnectionString"]
            };
            IoC_Kernel.Kernel.Instance.Get<IDBConnectionFactory>().Setup(builder);
            NHibernateHelper.ConnectionString = builder.ConnectionString;
        }

        /// <summary>
        /// Sets which parts of a document each command requests: create also gets the pages; open,
        /// close, save and reopen get the header, fields and line items; the rest request nothing.
        /// RunOnce may later widen the open command to include document files.
        /// </summary>
        protected override void InitializeDocCommands()
		{
			base.InitializeDocCommands();

			cmdDocClose.StandardRequestData = RelevantDocumentData.Header | RelevantDocumentData.FieldCollection | RelevantDocumentData.LineItemData;
			cmdDocCreate.StandardRequestData = RelevantDocumentData.Header | RelevantDocumentData.FieldCollection | RelevantDocumentData.LineItemData | RelevantDocumentData.PageCollection;
			cmdDocDelete.StandardRequestData = RelevantDocumentData.None;
			cmdDocInvalidate.StandardRequestData = RelevantDocumentData.None;
			cmdDocOpen.StandardRequestData = RelevantDocumentData.Header | RelevantDocumentData.FieldCollection | RelevantDocumentData.LineItemData;
			cmdDocPresave.StandardRequestData = RelevantDocumentData.None;
			cmdDocRecover.StandardRequestData = RelevantDocumentData.None;
			cmdDocReopen.StandardRequestData = RelevantDocumentData.Header | RelevantDocumentData.FieldCollection | RelevantDocumentData.LineItemData;
			cmdDocSave.StandardRequestData = RelevantDocumentData.Header | RelevantDocumentData.FieldCollection | RelevantDocumentData.LineItemData;
			cmdDocSink.StandardRequestData = RelevantDocumentData.None;
			cmdDocSuspend.StandardRequestData = RelevantDocumentData.None;
		}

		/// <summary>
		/// Opens the next document and, when one was found, loads its profile's settings. Errors
		/// while opening are only logged and leave the state as it came in, so the next steps
		/// depend on the incoming CurrentProcessingState.
		/// </summary>
		protected override DocumentProcesingState ActionGetDoc(DocumentProcesingState state)
		{
			if (state == null) throw new ArgumentNullException("state");

            try
            {
	            var gdrc = cmdDocOpen.PrepareAndExecute(state.CurrentDocument);
	            state = state.ReadExternalCommandResult(gdrc);
            }
			catch (Exception ex)
            {
				if(_log.IsErrorEnabled) _log.Error("Nächstes Dokument konnte nicht geladen werden: " + ex);
            }


            // prepare next job after doc chosen
            if (state.CurrentProcessingState != CommandOrActionResult.NoDocAvailable)
            {
                // A document with an empty id skips PrepareDocPut here; ActionValidateDocAfterGet
                // then marks it DocDoNotExists.
                if (state.CurrentDocument != null && !state.CurrentDocument.Header.DocumentIdIsEmpty)
                {
                    try
                    {
                        PrepareDocPut(state.CurrentDocument.Header.AssignedProfileName);
                    }
                    catch (Exception ex)
                    {
                        if (_log.IsErrorEnabled) _log.Error("Export konnte nicht initialisiert werden: " + ex);
                        // A settings failure stops this document: the state becomes ActionFailed
                        // with the cause in LastError, and ActionPutDoc invalidates a document in
                        // that state.
                        state.CurrentProcessingState = CommandOrActionResult.ActionFailed;
                        state.LastError = new OperationCanceledException("Export initialize error (profile data)", ex);
                    }
                }
            }

            return state;
		}

		protected override DocumentProcesingState ActionValidateDocAfterGet(DocumentProcesingState state)
		{
			if (state.CurrentProcessingState != CommandOrActionResult.ActionCompletedSucessfully) return state;

			// Only a successfully opened document reaches this check; a header with an empty id is
			// reported as DocDoNotExists instead of being exported.
			if (state.CurrentDocument.Header.DocumentIdIsEmpty)
            {
                state.CurrentProcessingState = CommandOrActionResult.DocDoNotExists;
            }

			return state;
		}

		/// <summary>
		/// Decides what happens to the document after export. On success it first closes the rest
		/// of the batch when the document asks for immediate export, then removes the per-document
		/// batch properties, then runs close, delete or nothing according to the profile's
		/// after-export action. ActionFailed leads to invalidation, any other state is returned
		/// untouched, and exceptions are logged and return the state as it stood.
		/// </summary>
		protected override DocumentProcesingState ActionPutDoc(DocumentProcesingState state)
		{
			try
			{
				if (state.CurrentProcessingState == CommandOrActionResult.ActionCompletedSucessfully)
				{
					//Export all Documents from baches if "export after scan" is active
					var afterExportAction = AfterExportAction.None;
                    var profileAfterExportAction = _after_export_action;
                    bool isUpdateNoExport = false;
					try
                    {
	                    // The document's own AfterExportAction property is separate from the
	                    // profile setting and only decides whether the batch documents are closed
	                    // here.
	                    var exportAfterExportActionObj = state.CurrentDocument.getProperty(DocumentPropertyConstants.AfterExportAction);
	                    if (exportAfterExportActionObj is AfterExportAction action)
	                    {
		                    afterExportAction = action;
	                    }

	                    var docStatus = state.CurrentDocument.getProperty("DocumentStatus");
	                    if (docStatus is DocumentStatus status)
	                    {
		                    DocumentStatus documentStatus = status;

		                    // A document in Wait status counts as an update without export: its
		                    // batch is not closed, and under the profile action None no command is
		                    // run for it.
		                    isUpdateNoExport = (documentStatus == DocumentStatus.Wait);	// #11154
	                    }

                        if (!isUpdateNoExport && afterExportAction == AfterExportAction.ExportImmediately)
                        {
                            var importBatchNumber = state.CurrentDocument.GetFieldByInternalName("ImportBatchNumber").Text;
                            var batchDocs = state.CurrentDocument.getProperty("BatchDocuments") as List<string>;

                            if (batchDocs != null)
                            {
                                // Each BatchDocuments entry must be a GUID string. It is opened by
                                // id, given this document's batch number and closed; a non-zero
                                // close result is written to the log service against that id and
                                // the loop goes on. A string that is not a GUID throws and ends
                                // the whole put through the outer catch.
                                foreach (var archiv in batchDocs)
	                            {
		                            var stapeldok = new DocumentContainer();
		                            stapeldok.Header.DocumentId = new Guid(archiv);
		                            stapeldok.ImportBatchNumber = importBatchNumber;
		                            // runState only carries the opened container to the close
		                            // call; its result is not merged into the state this method
		                            // returns.
		                            DocumentProcesingState runState = new DocumentProcesingState { CurrentProcessingState = CommandOrActionResult.ActionCompletedSucessfully };
		                            var gdrc = cmdDocOpen.PrepareAndExecute(stapeldok);
		                            runState.CurrentDocument = gdrc.LinkedDocument;
		                            var result = cmdDocClose.PrepareAndExecute(runState.CurrentDocument);
		                            if ((int)result.ReturnValue != 0)
		                            {
			                            IoC_Kernel.Kernel.Instance.Get<ILogService>().Insert(archiv, TranslationKeys.Stapeldokument_nicht_abgeschlossen, "", "Error", EnvironmentTools.UserName, "Export", null, "EX", ResolveAction.EX_Stapeldokument);
		                            }
	                            }
                            }
                            
                        }

                        _after_export_action = AfterExportAction.None;
                        // Removing the batch list, the status and the action means the command run
                        // below gets the container without them.
                        state.CurrentDocument.PropertyCollection.Remove(DocumentPropertyConstants.BatchDocuments);
                        state.CurrentDocument.PropertyCollection.Remove(DocumentPropertyConstants.DocumentStatus);
	                    state.CurrentDocument.PropertyCollection.Remove(DocumentPropertyConstants.AfterExportAction);
                    }
					catch (Exception ex)
					{
						// The error is echoed to the console and rethrown, so the outer catch logs
						// it and no after-export command runs.
						Console.WriteLine(ex);
						throw;
					}
					

					// Which command runs depends on the profile's after-export action, read
					// before the field is set to None above. With None, the close is chosen
					// unless the document is in Wait status.
					if (!isUpdateNoExport && profileAfterExportAction == AfterExportAction.None)
					{
						return state.ReadExternalCommandResult(cmdDocClose.PrepareAndExecute(state.CurrentDocument));
					}
					else if (profileAfterExportAction == AfterExportAction.Delete)
					{
						return state.ReadExternalCommandResult(cmdDocDelete.PrepareAndExecute(state.CurrentDocument));
					}
					else if (profileAfterExportAction == AfterExportAction.Complete)
					{
						return state.ReadExternalCommandResult(cmdDocDelete.PrepareAndExecute(state.CurrentDocument));
					}
					
					// Reached for ExportImmediately and any other unlisted profile action, and for
					// Wait documents under None: the document is left as it is and reported as
					// ActionDoNothing.
					state.CurrentProcessingState = CommandOrActionResult.ActionDoNothing;
					return state;
				}
				else if (state.CurrentProcessingState == CommandOrActionResult.ActionFailed)
				{
					// A failed export is passed to the invalidate command, and that command's
					// result becomes the returned state.
					return state.ReadExternalCommandResult(cmdDocInvalidate.PrepareAndExecute(state.CurrentDocument));
				}
			}
			catch (Exception ex)
			{
				if(_log.IsErrorEnabled) _log.Error("Unerwartete Fehler beim Nach-dem-Export Aktion: " + ex);
			}

			return state;
		}

		/// <summary>
		/// Prepares the connection, runs each active profile's main-run processors, adjusts the
		/// open command from the default profile's OCR settings and maps network shares, then runs
		/// one base pass. SetupConnection sits outside the try, so its exceptions leave RunOnce
		/// before the base pass.
		/// </summary>
		public override CommandOrActionResult RunOnce()
		{
			SetupConnection();
			try
			{
				var currentProfileService = IoC_Kernel.Kernel.Instance.Get<IProfileService>();
				var profiles = currentProfileService.GetAllActiveProfiles();

				// Handle me for each profile
				foreach (Profile profile in profiles)
				{
					try
					{
						// A failure in one profile is logged, and the next profile still runs.
						ExportMainRunProcessing(profile);
					}
					catch (Exception ex)
					{
						_log.Error(ex);
					}
				}

				var defaultProfile = currentProfileService.GetDefaultProfile();
                // Either OCR setting on the default profile widens the open request to include
                // DocumentFiles; RunOnce only adds that flag and never removes it.
                var isOcrStoragingEnabled = defaultProfile.GetCustomSettingValue<bool>(ProfileCustomSettingConstants.EXPORT_WRITE_OCR_DOCUMENT, false);
                if (!isOcrStoragingEnabled)
                {
                    isOcrStoragingEnabled = defaultProfile.GetCustomSettingValue<bool>(ProfileCustomSettingConstants.EXPORT_LOAD_OCR_DATA_FROM_STORAGE, false);
                }
                if (isOcrStoragingEnabled)
                {
                    cmdDocOpen.StandardRequestData = RelevantDocumentData.Header | RelevantDocumentData.FieldCollection | RelevantDocumentData.LineItemData | RelevantDocumentData.DocumentFiles;
                }

                // The shares come from the default profile's custom settings and are mapped before
                // the base pass runs.
                var mapSharesController = new MapSharesController();
                mapSharesController.MapShares(defaultProfile.CustomSettings);
            }
			catch(Exception ex)
			{
				// Errors in this setup part are logged as fatal, and the base pass still runs.
				_log.Fatal(ex);
			}
			
			return base.RunOnce();
		}

        /// <summary>
        /// Sets up the workflow database from the profile configs. Nothing happens when there are
        /// no configs, no non-Global entry or no ManagerDbConnectionString key, while an empty
        /// connection string throws.
        /// </summary>
        private void SetupConnection()
        {
			if(ProfileConfigs != null)
			{
				Dictionary<string, string> dicprofcfg = null;
				foreach (var item in ProfileConfigs)
				{
					// Each non-Global entry overwrites dicprofcfg, so the last such entry in
					// enumeration order supplies the connection string.
					if (item.Key != "Global")
					{
                        dicprofcfg = item.Value;
					}
				}
			
				if(dicprofcfg != null) 
				{
					if (dicprofcfg.ContainsKey("ManagerDbConnectionString"))
					{
						// Datenbank Einstellungen //
						var s_ConnectionString = dicprofcfg["ManagerDbConnectionString"];
						if (string.IsNullOrEmpty(s_ConnectionString)) throw new OperationCanceledException("ConnectionString for WF DB not set!");
                        IoC_Kernel.Kernel.Instance.Get<IDBConnectionFactory>().Setup(s_ConnectionString);

                        // Hack to avoid database deadlock when "ClientIdentificationFromDB" is "Default" for each Client.
                        var profileService = IoC_Kernel.Kernel.Instance.Get<IProfileService>();
                        profileService.DisableDbCommunication();

                        InitCheck();
					}
				}
			}
		}

		/// <summary>
		/// Exports one opened document. It formats field texts, settles the barcode, prepares the
		/// export folder, normalises the invoice number and sets the check status. Outside update
		/// mode it then checks disk space and licensing, runs the formal check, trims values,
		/// adjusts the sender, runs the configured export processors and the standard export, and
		/// restores the internal sender and account data. Failures set ActionFailed and LastError,
		/// and the finally restores the sender and receiver numbers either way.
		/// </summary>
		protected override DocumentProcesingState ActionProcessDoc(DocumentProcesingState state)
		{
			//we only process if we haven't dispoded documents
			if (state.CurrentProcessingState != CommandOrActionResult.ActionCompletedSucessfully) return state;

			DocumentContainer documentContainer = state.CurrentDocument;

			string documentId = documentContainer.Header.DocumentId.ToString() ?? "";
			ILogService logService = IoC_Kernel.Kernel.Instance.Get<ILogService>();
			var profileSService = IoC_Kernel.Kernel.Instance.Get<IProfileService>();
			var currentProfile = profileSService.GetByName(documentContainer.Header.AssignedProfileName);
			// A profile name that does not resolve throws here, before the try, so it leaves this
			// method instead of producing ActionFailed.
			if (currentProfile == null)
			{
				throw new OperationCanceledException("Profile not set!");
			}
			var senderWithPrefix = "";
			var internalReceiverBackup = new Dictionary<string, IValueRow>();

			try
			{
				documentContainer.Mode = ManagerMode.Batch;
				logService.SetNextRevision(documentId, "Export");

				//Do not save as email since no "user feedback" is expected
				EmailProperties.ProfileName = "";
				LogManager.ArchiveId = documentId; //needed for email

				var exportBatch = false;
				// An empty name means no shared index file; with SingleIndexProDir set,
				// _index_file_name is passed to the standard export as singleIndexFileInDir.
				var singleIndexFileInDir = _single_index_file ? _index_file_name : "";
				documentContainer.Header.AssignedProfileId = currentProfile.Id; //needed for email
				EmailProperties.ProfileName = currentProfile.DisplayName ?? currentProfile.Name;

				// Runs before the checks so each field's Text reflects the export format; a
				// document whose doctype cannot be determined makes it throw, and the document
				// fails.
				SetExportTexts(state, currentProfile);

				// Sets _barcode, which WriteLog needs before it writes anything for this document.
				InitBarcode(documentContainer);

				_archiveId = documentId;

				// A document without any fields is failed rather than exported empty.
				if (documentContainer.FieldCollection.Count == 0)
				{
					throw new OperationCanceledException("Es sind keine Dokumentdaten vorhanden!");
				}

				if (!string.IsNullOrWhiteSpace(_location))
				{
					try
					{
						// The path check may rewrite _location itself, and the changed folder
						// stays in use for this document and later ones until PrepareDocPut
						// reloads it.
						DebugCTTools.CheckAndUpdatePathIfRequired(ref _location, "Export");
						try
						{
							// CreateDirectory does nothing when the folder already exists; a
							// failure here fails the export.
							Directory.CreateDirectory(_location);
						}
						catch (Exception ex)
						{
							WriteLog(ex.Message, "Error");
							_log.Error(ex);
							throw;
						}
					}
					catch (Exception ex)
					{
						WriteLog(ex.Message, "Error");
						_log.Error(ex);
						throw;
					}

					// Lock files are created by default unless the profile turns
					// EXPORT_CREATE_LOCK_FILE off.
					if (currentProfile.GetCustomSettingValue(ProfileCustomSettingConstants.EXPORT_CREATE_LOCK_FILE, true))
					{
						LockFileCheckHelper lockFileCheckHelper = new LockFileCheckHelper();
						lockFileCheckHelper.CheckAndCreateLockFiles(_location);
					}
				}

				var valueListService = IoC_Kernel.Kernel.Instance.Get<IValueListService>();
				// Value-list texts are written into the container before normalisation, so every
				// later step sees them.
				valueListService.SetTextValuesInRecognitionContainerBeforeExport(documentContainer);

                _log.InfoFormat("start export for DocumentFile: '{0}'", documentContainer.GetFirstDocumentFile()?.FileName);

				PreExportNormalisation(documentContainer, currentProfile);
				SetCheckState(documentContainer, currentProfile);

				// Update mode only refreshes the document: the disk, licensing, sender, trimming
				// and export steps below are skipped, and only an Info log entry is written.
				var isExportInUpdateMode = currentProfile.GetCustomSettingValue(ProfileCustomSettingConstants.EXPORT_UPDATE_MODE, false);
				// Batch export counts as active only when the profile has DocumentBatchExport and
				// the document has a batch number that is neither blank nor "0"; batch "0", for
				// example, leaves it inactive, so the cleanup below runs.
				var exportActive = currentProfile.IsPreExportTypeActive("DocumentBatchExport") &&
					!string.IsNullOrWhiteSpace(state.CurrentDocument.ImportBatchNumber) && state.CurrentDocument.ImportBatchNumber != "0";

				if (!isExportInUpdateMode)
				{
					// StopIfLessThanMinimalSpace gets 100 as the minimum when the profile sets no
					// MIN_SPACE_REQ_ON_DRIVE.
					DiskTools.StopIfLessThanMinimalSpace(
						currentProfile.GetCustomSettingValue(ProfileCustomSettingConstants.MIN_SPACE_REQ_ON_DRIVE, 100), _location, true);

					// The license is checked and counted before any export work, so a document
					// that fails later in this method has already been counted.
					LicensingCounterHelper.CheckBeforeAction(documentContainer, true);
					LicensingCounterHelper.IncreaseAfterAction(documentContainer, false);

					RunFormalCheck(currentProfile, documentContainer);

                    documentContainer.DocumentIssue = "";
                    // Over-long amount values are blanked here, before ReduceTextByMaxFieldLength
                    // runs, which in turn leaves amount fields alone.
                    ReduceAmountValues(currentProfile, documentContainer);

                    CreateUpdateDuplicateRecordEntry(documentContainer);
                    // senderWithPrefix receives the sender number as it was before prefix
                    // trimming; it is written back after the export for internal processing.
                    AdjustSenderData(currentProfile, documentContainer, out senderWithPrefix);

                    ReduceTextByMaxFieldLength(documentContainer);
                    RemoveNonUsedTables(documentContainer, currentProfile);

                    if (DebugTools.IsDeveloperPC() && System.Environment.UserInteractive)
					{
                        ExplorerController.OpenAndRememberExplorer(_location);
					}

					documentContainer.PropLastChangeOn = DateTime.Now;

					var alwaysSkipNormalExport = false;
					// Processors can ask for the standard export to be skipped through the out
					// flag; AlwaysSkipNormalExport in the profile then overrides that result and
					// uses it only as its default.
					PreExportFileProcessing(currentProfile, documentContainer, _location, out alwaysSkipNormalExport);

					var customSettingProcessor = IoC_Kernel.Kernel.Instance.Get<ICustomSettingProcessor>();
					var customSettingReaction = customSettingProcessor.RunCustomSettings(CustomSettingEventNameConstants.PreExport, ProcessingStepConstants.Export, documentContainer);

					alwaysSkipNormalExport = currentProfile.GetCustomSettingValue(ProfileCustomSettingConstants.AlwaysSkipNormalExport, alwaysSkipNormalExport);
					if (!alwaysSkipNormalExport)
					{
						// standard export
						DebugCTTools.BreakIfDebuggerIsAttachedOnlyOnce("Achtung sollte nicht mehr verwendet werden!");
						var factory = new ExportFactory { FirstLineContainsNames = _field_names_in_1stline };
						var export = factory.CreateExport(_export_data_format);
						List<string> fieldNamesToExport = GetFieldNamesToExport(currentProfile, profileSService);

						// The standard export writes the selected fields in the configured data
						// format into _location.
						export.Export(documentContainer, currentProfile, fieldNamesToExport, _location, singleIndexFileInDir, _full_path_to_img, false);
					}

					if (exportActive)
					{
						// EXPORT: Use export at station export to determine if document should be exported.
						exportBatch = new ExportHelper().IsExportedByBatchExport(state.CurrentDocument);
					}

					// The restore and bookkeeping steps run when batch export is inactive for this
					// document or the batch export accepted it.
					if (!exportActive || exportBatch)
					{
						// These restores run here as well as in the finally, so the statistic and
						// folder cleanup below already see the restored values.
						ResetSenderNumberForInternalProcessing(documentContainer, currentProfile, senderWithPrefix);
						ResetReceiverNoForInternalProcessing(documentContainer, currentProfile, internalReceiverBackup);

						// Moves PersonalAccountBackup back into PersonalAccount.
						ResetPersonalAccountData(documentContainer);

						IncreaseExportedDocCountForAddress(documentContainer, currentProfile);
						CleanupErrorFiles();
                        CleanUpEmtpyFolders(currentProfile, _location);
                    }
				}
				else
				{
					WriteLog("Refresh Export in UpdateMode! No 'External'-Export is executed", "Info");
				}

				//Okay, finished!
				state.CurrentProcessingState = CommandOrActionResult.ActionCompletedSucessfully;

				// Time-series data is written only when the profile enables it; because this sits
				// after the update-mode branch, it also runs in update mode.
				if (currentProfile.GetCustomSettingValue(ProfileCustomSettingConstants.WRITEFIELDVALUETIMESERIESDATA, false))
				{
					var fieldValueTimeSeriesDataService = IoC_Kernel.Kernel.Instance.Get<IFieldValueTimeSeriesDataService>();
					var writeFieldValueTimeSeriesDataSeriesId = currentProfile.GetCustomSettingValue(ProfileCustomSettingConstants.WRITEFIELDVALUETIMESERIESDATASESSION, false);
					fieldValueTimeSeriesDataService.WriteFieldValueTimeSeriesData(documentContainer, "Export", writeFieldValueTimeSeriesDataSeriesId, _archiveId, true);
				}
				var isExtendedExportActive = currentProfile.IsPreExportTypeActive("DocumentBatchExport");

				// CurrentProcessingState was set to success just above, so only the batch
				// conditions decide here: the license counter is increased once more when batch
				// export is active for this document and accepted it, or when batch export is not
				// active for it.
				if (isExtendedExportActive)
				{
					if (state.CurrentProcessingState == CommandOrActionResult.ActionCompletedSucessfully && exportActive && (exportBatch))
					{
						LicensingCounterHelper.IncreaseAfterAction(documentContainer, false);
					}

					if (state.CurrentProcessingState == CommandOrActionResult.ActionCompletedSucessfully && !exportActive)
					{
						LicensingCounterHelper.IncreaseAfterAction(documentContainer, false);
					}
				}
			}
			catch (IOException ex)
			{
				// I/O errors log only their message, while other errors below log the full
				// exception; both write the message and the barcode to the log service and fail
				// the document.
				WriteLog(ex.Message, "Error");

				if (_log.IsErrorEnabled)
				{
					_log.Error("Fehler beim Export (" + documentId + ", " + documentContainer.Header.DocumentId + "): " + ex.Message);
				}

				// A failure while writing to the log service is only logged, so the original error
				// still ends up in the state.
				try
				{
					logService.Insert(documentId, ex.Message, documentContainer.Barcode, "Error",
						EnvironmentTools.UserName, "Export");
				}
				catch (Exception ex2)
				{
					_log.Error(ex2);
				}

				state.CurrentProcessingState = CommandOrActionResult.ActionFailed;
				state.LastError = ex;
			}
			catch (Exception ex)
			{
				WriteLog(ex.Message, "Error");

				if (_log.IsErrorEnabled)
				{
					_log.Error("Fehler beim Export (" + documentId + ", " + documentContainer.Header.DocumentId + "): " + ex);
				}

				try
				{
					logService.Insert(documentId, ex.Message, documentContainer.Barcode, "Error",
						EnvironmentTools.UserName, "Export");
				}
				catch (Exception ex2)
				{
					_log.Error(ex2);
				}

				state.CurrentProcessingState = CommandOrActionResult.ActionFailed;
				state.LastError = ex;
			}
			finally
			{
				// The prefixed sender number is written back even when the export failed; with an
				// empty senderWithPrefix, as in update mode, nothing changes.
				ResetSenderNumberForInternalProcessing(documentContainer, currentProfile, senderWithPrefix);
				ResetReceiverNoForInternalProcessing(documentContainer, currentProfile, internalReceiverBackup);
			}

			return state;
		}

		/// <summary>
		/// Deletes empty folders under the export location only when EXPORT_CLEAR_EMPTY_FOLDERS is
		/// set; the setting is read by its literal name.
		/// </summary>
		private void CleanUpEmtpyFolders(Profile profile, string location)
		{
            if (profile.GetCustomSettingValue<bool>("EXPORT_CLEAR_EMPTY_FOLDERS", false))
            {
                DirectoryTools.DeleteEmptyFolders(location);
            }
        }

        /// <summary>
        /// Fills SupplierRefId from the input-type field, sets SenderType from the number's prefix
        /// and, unless the profile turns trimming off, strips the prefix from SupplierRefId. The
        /// untrimmed value is returned in senderWithPrefix and, with trimming on, also stored in
        /// the container's SenderNumber; it stays empty when no sender number was found.
        /// </summary>
        private void AdjustSenderData(Profile profile, DocumentContainer documentContainer, out string senderWithPrefix)
        {
            senderWithPrefix = "";
            GetAddressTypePrefix(profile, documentContainer, out var kreditorenPrefix, out var debitorenPrefix, out var mandantenPrefix, out var formularPrefix);
            SyncSenderDataForExport(documentContainer, out DocumentField senderNoResult);
            if (senderNoResult == null || string.IsNullOrWhiteSpace(senderNoResult.Text))
            {
                _log.ErrorFormatOrConsole("SenderNumber not set for " + documentContainer.Barcode);
            }
            else
            {
                senderWithPrefix = senderNoResult.Text;
                // The type is decided from the untrimmed number, so this call must come before the
                // prefix is removed; with creditor prefix "7", for example, "71234" sets the
                // creditor type before TrimSenderAdressType changes the field.
                SetAdressTypeResult(documentContainer, "SenderType", kreditorenPrefix,
                    debitorenPrefix, formularPrefix, mandantenPrefix);
                var removeAdressTypePrefix = profile.GetCustomSettingValue(ProfileCustomSettingConstants.Export_Sender_RemoveAdressTypePrefix, true);
                if (removeAdressTypePrefix)
                {
                    var senderNumber = senderNoResult.Text;
                    documentContainer.SenderNumber = senderNumber;
                    senderNumber = OrganizationvalreZaAddressType.TrimSenderAdressType(senderNumber ?? "", kreditorenPrefix, debitorenPrefix, mandantenPrefix,
                        formularPrefix);
                    senderNoResult.Set(senderNumber);
                }
            }
        }

        /// <summary>
        /// Fills SupplierRefId, and the sender name where possible, from the field that matches the
        /// input type. Personal and Mixed use PersonalAccount. Belege uses
        /// CompanyOrganizationvalreZa3. Any other type only logs and leaves the field set to null.
        /// Errors are logged and do not stop the export.
        /// </summary>
        private static void SyncSenderDataForExport(DocumentContainer documentContainer, out DocumentField senderNoResult)
        {
            var fieldService = IoC_Kernel.Kernel.Instance.Get<FieldService>();
            var supplierRefIdField = fieldService.GetFieldByInternalName("SupplierRefId");
            // The field is created before the try, so the out value is set even when the lookups
            // below fail.
            senderNoResult = documentContainer.GetOrCreateDocumentField(supplierRefIdField);

            try
            {
                IValueRow addressRowForSenderNo = null;
                string persoAccount = null;
                DocumentInputType documentType = documentContainer.DocumentInputType.FromString();
                if (documentType == DocumentInputType.Personal || documentType == DocumentInputType.Mixed)
                    {
                        addressRowForSenderNo = StandardExportFieldPreparer.GetIValueRowFromDocumentField(documentContainer, "PersonalAccount");
                        var persoAccountFieldDef = fieldService.GetFieldByInternalName("PersonalAccount");
                        DocumentField persoAccountDocField = documentContainer.GetOrCreateDocumentField(persoAccountFieldDef);
                        persoAccount = persoAccountDocField.Text;
                    }
                else if (documentType == DocumentInputType.Belege)
                    {
                        addressRowForSenderNo =
                            StandardExportFieldPreparer.GetIValueRowFromDocumentField(documentContainer,
                                "CompanyOrganizationvalreZa3");
                        var companyOrgaLevelField =
                            fieldService.GetFieldByInternalName("CompanyOrganizationvalreZa3");
                        DocumentField companyOrgaLevelDocField = documentContainer.GetOrCreateDocumentField(companyOrgaLevelField);
                        persoAccount = companyOrgaLevelDocField.Text;
                    }
                    else
                    {
                        _log.Error($"Unsupported DocumentInputType: {documentType}");
                    }

                senderNoResult.Set(persoAccount);
			
                // set Company Name
                if (addressRowForSenderNo != null)
                {
                    // SenderName is taken from the Company column of the same value row that
                    // supplied the number.
                    StandardExportFieldPreparer.SetDocumentFieldByValueListRowColumnValue(documentContainer,
                        addressRowForSenderNo,
                        "SenderName", "Company");
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
            }
        }

        /// <summary>
        /// Each prefix is looked up for the document's client by its external number, falling back
        /// to the global value; a document without a client uses an empty external number. Creditor
        /// and debitor default to empty, which turns their checks off in SetAdressTypeResult, while
        /// client and form have non-empty defaults.
        /// </summary>
        private static void GetAddressTypePrefix(Profile profile, DocumentContainer documentContainer, out string kreditorenPrefix, out string debitorenPrefix,
            out string mandantenPrefix, out string formularPrefix)
        {
            var clientId = documentContainer.Header.ClientId;
            Client client = null;
            if (clientId != Client.NonClientId)
            {
                var clientService = IoC_Kernel.Kernel.Instance.Get<IClientService>();
                client = clientService.Get(clientId);
            }

            var clientExternalNumber = client != null ? client.ExternalNumber : "";
            kreditorenPrefix = profile.GetCustomSettingValueForClientOrGlobal(ProfileCustomSettingConstants.CREDITOR_PREFIX, "", clientExternalNumber);
            debitorenPrefix = profile.GetCustomSettingValueForClientOrGlobal(ProfileCustomSettingConstants.DEBITOR_PREFIX, "", clientExternalNumber);
            mandantenPrefix = profile.GetCustomSettingValueForClientOrGlobal(ProfileCustomSettingConstants.CLIENT_PREFIX, OrganizationvalreZaAddressType.Client, clientExternalNumber);
            formularPrefix = profile.GetCustomSettingValueForClientOrGlobal(ProfileCustomSettingConstants.FORMULAR_PREFIX, OrganizationvalreZaAddressType.Formular, clientExternalNumber);
        }

        /// <summary>
        /// Writes the prefixed sender number back into SupplierRefId; a blank number or a missing
        /// field definition leaves the document unchanged.
        /// </summary>
        private void ResetSenderNumberForInternalProcessing(DocumentContainer documentContainer,
            Profile profile, string internalSenderNo)
        {
            if (!string.IsNullOrWhiteSpace(internalSenderNo))
            {
                var fieldService = IoC_Kernel.Kernel.Instance.Get<FieldService>();
                var supplierRefIdField = fieldService.GetFieldByInternalName("SupplierRefId");
                if (supplierRefIdField != null)
                {
                    DocumentField senderNoResult = documentContainer.GetOrCreateDocumentField(supplierRefIdField);
                    senderNoResult.Set(internalSenderNo);
                }
            }
        }

        /// <summary>
        /// Moves the backup field object under the PersonalAccount key, replacing the current
        /// entry, renames it to match and drops the backup key; a missing backup only writes a
        /// debug line.
        /// </summary>
        private void ResetPersonalAccountData(DocumentContainer documentContainer)
        {
            DocumentField persoAcountBackupField = documentContainer.GetFieldByInternalName("PersonalAccountBackup");
            if (persoAcountBackupField == null)
            {
                if (_log.IsDebugEnabled)
                {
                    _log.DebugFormat("FieldCollection does not contain entry for field '{0}'. DocumentId: '{1}'", 
                        "PersonalAccountBackup",
                        documentContainer.ArchiveId);
                }
            }
            else
            {
                documentContainer.FieldCollection["PersonalAccount"] = persoAcountBackupField;
                persoAcountBackupField.FieldName = "PersonalAccount";
                persoAcountBackupField.InternalFieldName = "PersonalAccount";
                bool removed = documentContainer.FieldCollection.Remove("PersonalAccountBackup");

                if (_log.IsDebugEnabled & removed)
                {
                    _log.DebugFormat("'{0}' removed from FieldCollection. DocumentId: '{1}'",
                        "PersonalAccountBackup",
                        documentContainer.ArchiveId);
                }
            }
        }

        /// <summary>
        /// Writes each stored value row back into the field named by its key; keys whose field
        /// definition is not found are skipped.
        /// </summary>
        private void ResetReceiverNoForInternalProcessing(DocumentContainer documentContainer, Profile profile,
            IDictionary<string, IValueRow> receivers)
        {
            var fieldService = IoC_Kernel.Kernel.Instance.Get<IFieldService>();
            foreach (KeyValuePair<string, IValueRow> keyValuePair in receivers)
            {
                var internalFieldName = keyValuePair.Key;
                var receiverValue = keyValuePair.Value;
                var field = fieldService.GetFieldByInternalName(internalFieldName);
                if (field != null)
                {
                    var receiverNoResult = documentContainer.GetOrCreateDocumentField(field);
                    receiverNoResult.Set(receiverValue);
                }
            }
        }

        /// <summary>
        /// Sets the address type field from the first prefix the sender number starts with, checked
        /// in the order creditor, debitor, form, client; blank prefixes are skipped because every
        /// string starts with an empty one. With creditor prefix "7" and debitor prefix "70", for
        /// example, "7012" matches creditor first, and a number with no match leaves the field
        /// unchanged.
        /// </summary>
        private void SetAdressTypeResult(DocumentContainer documentContainer, string adressTypeInternalName, string creditorPrefix, string debitorPrefix, string formPrefix, string clientPrefix)
		{
			var adressTypeField = documentContainer.GetOrCreateDocumentField(adressTypeInternalName);
			var senderNumber = documentContainer.GetFieldByInternalName("SupplierRefId")?.Text ?? "";

			if (adressTypeField != null)
			{
				if (!string.IsNullOrWhiteSpace(creditorPrefix) && senderNumber.StartsWith(creditorPrefix))
                {
                    adressTypeField.Set(OrganizationvalreZaAddressType.Creditor.Prefix);
                }
                else if (!string.IsNullOrWhiteSpace(debitorPrefix) && senderNumber.StartsWith(debitorPrefix))
                {
                    adressTypeField.Set(OrganizationvalreZaAddressType.Debitor.Prefix);
                }
                else if (!string.IsNullOrWhiteSpace(formPrefix) && senderNumber.StartsWith(formPrefix))
                {
                    adressTypeField.Set(OrganizationvalreZaAddressType.Formular.Prefix);
                }
                else if (!string.IsNullOrWhiteSpace(clientPrefix) && senderNumber.StartsWith(clientPrefix))
                {
                    adressTypeField.Set(OrganizationvalreZaAddressType.Client.Prefix);
                }
            }
		}

        /// <summary>
        /// Stores or updates the duplicate-check record only for doctypes in the duplicate-check
        /// list; errors are logged and the export goes on.
        /// </summary>
        private static void CreateUpdateDuplicateRecordEntry(DocumentContainer documentContainer)
        {
            try
            {
                var docTypesForDuplicateCheck = InternalNameDoctypeMapper.GetDocTypesForDuplicateCheck();
                if (DoctypeHelper.IsOfDoctype(documentContainer, docTypesForDuplicateCheck))
                {
                    var duplicateRecordFactory = new DuplicateRecordFactory();
                    DuplicateRecord duplicateRecord = duplicateRecordFactory.Create(documentContainer);

                    var duplicateRecordService = IoC_Kernel.Kernel.Instance.Get<IDuplicateRecordService>();
                    duplicateRecordService.InsertOrUpdate(duplicateRecord);

                }
                else
                {
                    _log.Debug($"Doctype of {documentContainer.Barcode} is not allowed for Duplicate Check");
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
            }
            
        }

        /// <summary>
        /// Removes each line-item table whose id is not linked to the document's doctype, or to the
        /// profile's default doctype when the document has none. Without any doctype the allowed
        /// list is empty and every table is removed; errors are logged and the export goes on.
        /// </summary>
        private static void RemoveNonUsedTables(DocumentContainer documentContainer, Profile profile)
        {
            try
            {
                var doctypeService = IoC_Kernel.Kernel.Instance.Get<IDoctypeService>();
                Doctype doctype;

                var doctypeId = documentContainer.GetDoctypeId();
                if (doctypeId > 0)
                {
                    doctype = doctypeService.GetDoctype(doctypeId);
                }
                else
                {
                    doctype = doctypeService.GetDefaultDoctype(profile);
                }

                List<int> filteredTableIdsForDoctype = doctype != null ? doctypeService.GetTableIdsForDoctype(doctype) : new List<int>();
                // The keys are copied to a list first, because removing entries from the
                // dictionary while enumerating its keys would throw.
                List<int> tableIdsInDoc = documentContainer.LineItemData.Keys.ToList();
                foreach (var idInDoc in tableIdsInDoc)
                {
                    if (!filteredTableIdsForDoctype.Contains(idInDoc))
                    {
                        LineItemDataTable tableToRemove = documentContainer.LineItemData[idInDoc];
                        _log.InfoFormat("Remove unused Table: " + tableToRemove.TableName);
                        tableToRemove.Clear();
                        documentContainer.LineItemData.Remove(idInDoc);
                    }
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
            }
        }

        /// <summary>
        /// Deletes .err files at the top level of the export folder whose last access lies more
        /// than 56 days before today. A file last read 57 days ago at 10:00 gives a date before
        /// today and is removed, while one read 56 days ago at 10:00 is kept; a failure on one file
        /// does not stop the others.
        /// </summary>
        private void CleanupErrorFiles()
        {
            try
            {
                var today = DateTime.Today;
                var files = Directory.GetFiles(_location, "*.err", SearchOption.TopDirectoryOnly);

                foreach (var errorFile in files)
                {
                    try
                    {
                        var fileInfo = new FileInfo(errorFile);
                        if (fileInfo.LastAccessTime.AddDays(56) < today)
                        {
                            fileInfo.Delete();
                        }
                    }
                    catch (Exception ex)
                    {
                        _log.Error(ex);
                    }
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
            }
        }

        /// <summary>
        /// Reconciles the container's Barcode with the Barcode field: the field's text wins when
        /// the container has none or the text is longer, otherwise the container value is written
        /// into the field. Container "123" with field "12345" gives "12345" to both, and container
        /// "12345" with field "123" resets the field to "12345"; the result is kept in _barcode for
        /// WriteLog.
        /// </summary>
        private void InitBarcode(DocumentContainer documentContainer)
        {
            var fieldService = IoC_Kernel.Kernel.Instance.Get<FieldService>();
            var barcodeField = fieldService.GetFieldByInternalName("Barcode");
            var barcodeFieldResult = barcodeField != null
                ? documentContainer.GetOrCreateDocumentField(barcodeField)
                : null;

            if (barcodeFieldResult != null)
            {
                if (string.IsNullOrWhiteSpace(documentContainer.Barcode) || (!string.IsNullOrWhiteSpace(barcodeFieldResult.Text) && barcodeFieldResult.Text.Length > documentContainer.Barcode.Length))
                    documentContainer.Barcode = barcodeFieldResult.Text;
                else
                    barcodeFieldResult.Set(documentContainer.Barcode);
            }

            _barcode = documentContainer.Barcode;
            _log.InfoFormat("Process Barcode: '{0}'", _barcode);
        }

        /// <summary>
        /// When the profile enables it, any amount value longer than its field's MaxValueLength is
        /// set to null rather than cut. A max length of 5 blanks "1234,56", for example, while
        /// other values are left to ReduceTextByMaxFieldLength. Header fields with full-text names
        /// are skipped, but every cell of an amount column is checked.
        /// </summary>
        private void ReduceAmountValues(Profile profile, DocumentContainer documentContainer)
        {
            if (!profile.GetCustomSettingValue(ProfileCustomSettingConstants.EXPORT_REDUCE_AMOUNT_VALUES_BY_FIELD_MAXVALUE_LENGTH, false))
            {
                return;
            }

            try
            {
                var fieldService = IoC_Kernel.Kernel.Instance.Get<IFieldService>();

                foreach (var fieldResult in documentContainer.FieldCollection.Values)
                {
                    try
                    {
                        if (fieldResult.FieldId > 0)
                        {
                            var field = fieldService.TryGetField(fieldResult.FieldId);
                            if (field != null && !string.IsNullOrWhiteSpace(fieldResult.Text) && !field.InternalName.IsFullText())
                            {
                                if (fieldResult.Text.Length > field.MaxValueLength)
                                {
                                    if (field.IsAmountType())
                                    {
                                        _log.WarnFormat("Amount Value " + fieldResult.Text + " was set to null to reduce length");
                                        fieldResult.Set(null);
                                    }
                                }
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        _log.Error(ex);
                    }
                }

                foreach (var table in documentContainer.LineItemData.Values)
                {
                    foreach (var column in table.Columns)
                    {
                        if (column.FieldId > 0)
                        {
                            var field = fieldService.TryGetField(column.FieldId);
                            if (field != null)
                            {
                                var isAmountType = field.IsAmountType();
                                if (isAmountType)
                                {
                                    foreach (var cell in column.LinkedDataCells)
                                    {
                                        if (!string.IsNullOrWhiteSpace(cell.Text))
                                        {
                                            if (cell.Text.Length > field.MaxValueLength)
                                            {
                                                _log.WarnFormat("Amount Value " + cell.Text + " was set to null to reduce length");
                                                cell.Set(null);
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
            }
        }

		/// <summary>
		/// Cuts each non-amount value longer than its field's MaxValueLength to that length, so a
		/// max of 5 turns "ABCDEFG" into "ABCDE"; amounts are skipped because ReduceAmountValues
		/// handles them. A failure on one header field is logged and the loop goes on, but a
		/// failure in the table part ends the rest of that part.
		/// </summary>
		private void ReduceTextByMaxFieldLength(DocumentContainer documentContainer)
		{
			try
			{
                var fieldService = IoC_Kernel.Kernel.Instance.Get<IFieldService>();

				foreach (DocumentField fieldResult in documentContainer.FieldCollection.Values)
				{
					try
					{
						if (fieldResult.FieldId > 0 && !string.IsNullOrWhiteSpace(fieldResult.Text))
						{
							var field = fieldService.TryGetField(fieldResult.FieldId);
							if (field != null && !field.InternalName.IsFullText())
							{
								var isAmountType = field.IsAmountType();
								if (isAmountType)
								{
									continue;
								}

								if (fieldResult.Text.Length > field.MaxValueLength)
								{
									var newText = fieldResult.Text.Substring(0, field.MaxValueLength);
									fieldResult.Set(newText);
								}
							}
						}
					}
					catch (Exception ex)
					{
						_log.Error(ex);
					}
				}

				foreach (var table in documentContainer.LineItemData.Values)
				{
					foreach (var column in table.Columns)
					{
						if (column.FieldId > 0)
						{
							var field = fieldService.TryGetField(column.FieldId);
							if (field != null)
							{
								var isAmountType = field.IsAmountType();
								if (isAmountType)
								{
									continue;
								}

								foreach (var cell in column.LinkedDataCells)
								{
									if (!string.IsNullOrWhiteSpace(cell.Text))
									{
										if (cell.Text.Length > field.MaxValueLength)
										{
											var newText = cell.Text.Substring(0, field.MaxValueLength);
											cell.Set(newText);
										}
									}
								}
							}
						}
					}
				}
			}
			catch (Exception ex)
			{
				_log.Error(ex);
			}
		}
        /// <summary>
        /// Runs the full formal check only when EXPORT_RUN_FORMALCHECK is on (it defaults to on),
        /// the document's DocumentExportSource is "Dokumentmonitor", a FactualCheck or FormalCheck
        /// rule area is active and one of them maps output to FormalCheckStatus. A new
        /// LookupCompletionService is built and initialised for each run, and errors are logged
        /// without stopping the export.
        /// </summary>
        private void RunFormalCheck(Profile profile, DocumentContainer container)
        {
			try
			{
				var source = container.GetFieldByInternalName("DocumentExportSource");
				if (profile.GetCustomSettingValue(ProfileCustomSettingConstants.EXPORT_RUN_FORMALCHECK, true) && ((source.InternalValue)?.ToString() ?? "") == "Dokumentmonitor")
				{
					var lookupTableService = IoC_Kernel.Kernel.Instance.Get<ILookupTableService>();
					var isRelevantInputConfigured = lookupTableService.IsBusinessRuleAreaActive("FactualCheck") || lookupTableService.IsBusinessRuleAreaActive("FormalCheck") ;
					if (isRelevantInputConfigured)
					{
						var lookupRuleService = IoC_Kernel.Kernel.Instance.Get<ILookupRuleService>();
						var isRelevantOutputConfigured = lookupRuleService.AnyOutpuMappingsActive("FactualCheck", "FormalCheckStatus") || lookupRuleService.AnyOutpuMappingsActive("FormalCheck", "FormalCheckStatus") ;
						if (isRelevantOutputConfigured)
						{
							var lookupCompletionService = new LookupCompletionService();
							lookupCompletionService.Initialize();
							var helper = new RuleCheckHelper();
							helper.RunFullFormalCheck(profile, container, lookupCompletionService);
						}
					}
				}
			}
			catch (Exception ex)
			{
				_log.Error(ex);
			}
        }

        /// <summary>
        /// Counts the export against the address unless DISABLE_DB_STATISTIC is set; errors are
        /// only logged.
        /// </summary>
        private void IncreaseExportedDocCountForAddress(DocumentContainer documentContainer, Profile profile)
        {
            try
            {
				if (profile.GetCustomSettingValue(ProfileCustomSettingConstants.DISABLE_DB_STATISTIC, false))
				{
					return;
				}
                var statisticService = IoC_Kernel.Kernel.Instance.Get<IStatisticService>();
                statisticService.IncreaseExportedDocCountForAddress(documentContainer, profile);
			}
            catch (Exception ex)
            {
                _log.Error(ex);
            }
        }

		/// <summary>
		/// For documents that can be processed dark, sets CheckStatus to "3" when it is still blank
		/// and the profile setting allows it. The setting defaults to on only when the profile's
		/// display name contains a fixed text.
		/// </summary>
		private void SetCheckState(DocumentContainer documentContainer, Profile profile)
		{
			try
			{
				if (documentContainer.CanProcessDark)
				{
					var useCheckStatusForPelbevik = profile.DisplayName.ToLower().Contains("pelbevik");
					if (profile.GetCustomSettingValue(ProfileCustomSettingConstants.EXPORT_SET_CHECKSTATUS_TO_3_IF_PROCESSED_DARK, useCheckStatusForPelbevik))
					{
						var fieldService = IoC_Kernel.Kernel.Instance.Get<IFieldService>();
						var checkStatusField = fieldService.GetFieldByInternalName("CheckStatus");
						var checkStatus = documentContainer.GetOrCreateDocumentField(checkStatusField);
						if (string.IsNullOrWhiteSpace(checkStatus.Text))
						{
							checkStatus.Set("3");
						}
					}
				}
			}
			catch (Exception ex)
			{
				_log.Error(ex);
			}
		}

		private static void PreExportNormalisation(DocumentContainer documentContainer, Profile profile)
		{
			try
			{
				var invoiceNumberNormalisation = new InvoiceNumberNormalisation();
				invoiceNumberNormalisation.Normalize(documentContainer, profile);
			}
			catch (Exception ex)
			{
				_log.Error(ex);
				//will not break export
			}
		}
        
        /// <summary>
        /// Collects the names of the profile's non-doctype fields; GroupBy on Name drops
        /// duplicates, so two fields sharing a name are exported once.
        /// </summary>
        private static List<string> GetFieldNamesToExport(Profile curprofile, IProfileService profileService)
        {
            List<string> fieldNamesToExport = profileService.GetRelevantFieldsForProfile(curprofile).Where(c => !c.IsDoctypeField).GroupBy(c => c.Name).Select(c => c.Key).ToList();
            //Staplertyp immer exportieren
            if (!fieldNamesToExport.Contains("Dokumenttyp"))
                fieldNamesToExport.Add("Dokumenttyp");

            return fieldNamesToExport;
        }

		/// <summary>
		/// Runs each configured pre-export processor in turn and decides whether the standard
		/// export is skipped. skipNormalExport starts true and is ANDed with each executed
		/// processor's own result, so one run returning false brings the standard export back,
		/// while processors that are skipped or already done leave it untouched. With no processors
		/// configured the standard export runs, and errors from single processors are collected and
		/// thrown together after the loop.
		/// </summary>
		private void PreExportFileProcessing(Profile profile, DocumentContainer documentContainer, string exportFolder, out bool skipNormalExport)
		{
			if (profile.PreExportFileTypeNames != null && profile.PreExportFileTypeNames.Count > 0)
			{
				Dictionary<string, Exception> errors = new Dictionary<string, Exception>();
				var assemblyService = IoC_Kernel.Kernel.Instance.Get<IAssemblyService>();
				skipNormalExport = true;
				var documentExportStateService = IoC_Kernel.Kernel.Instance.Get<IDocumentExportStateService>();
				string documentId = documentContainer.Header.DocumentId.ToString();
				PreExportFileProcessingConditionChecker preExportFileProcessingConditionChecker = new PreExportFileProcessingConditionChecker();
				preExportFileProcessingConditionChecker.Initialize(profile);
                List<string> typeNames = profile.PreExportFileTypeNames;
				bool exitOnError = false;
                // Forcing repeated exports defaults to on for a developer machine, for the machine
                // with the name compared here, or when exactly one processor is configured;
                // ForceAlwaysExport in the profile overrides that default.
                bool defaultForceExport = !(!DebugTools.IsCurrentPc(DebugTools.CompanyPc.DevPC) && !string.Equals(EnvironmentTools.MachineName, "testrechner-pc", StringComparison.InvariantCultureIgnoreCase)
				&& !DebugTools.IsDeveloperPC()) || typeNames.Count == 1;

                bool forceExport = profile.GetCustomSettingValue(ProfileCustomSettingConstants.ForceAlwaysExport, defaultForceExport);
				// When batch export is on for the document's client, each processor whose type
				// name lacks DocumentBatchExport is skipped.
				bool isBatchExportActiveForClient = IsBatchExportActiveForClient(documentContainer, profile);

                var logforce = string.Format("Anzahl der Exporte: {0} | DefaultForceExport: {1} | ForceExport: {2}", typeNames.Count, defaultForceExport, forceExport);
                _log.Debug(logforce);
                WriteLog(logforce, "Debug");

                foreach (var typeName in typeNames)
				{
					try
					{
						_log.Info("Create: " + typeName);
						IPreExportFileProcessing preExportFileProcessing =
							assemblyService.GetInterfaceObject<IPreExportFileProcessing>(typeName);
						if (preExportFileProcessing == null)
							throw new ArgumentNullException("Fehler. IPreExportFileProcessing Typ konnte nicht erstellt werden");
						bool skipForBatchExport = isBatchExportActiveForClient && !typeName.Contains("DocumentBatchExport");
						bool skipExport = preExportFileProcessingConditionChecker.SkipExport(profile, documentContainer, preExportFileProcessing, new WriteLog(this.WriteLog));

                        logforce = string.Format("Skip Export: {0} | isBatchExportActiveForClient: {1} | SkipExport: {2}", preExportFileProcessing.GetType().FullName, skipForBatchExport, skipExport);
                        _log.Debug(logforce);
                        WriteLog(logforce, "Debug");

                        if (skipForBatchExport | skipExport)
						{
							_log.InfoFormat("Export {0} wird für {1} nicht durchgeführt! (Abbruch Bedingung erfüllt)", typeName, documentId);
							continue;
						}
						RunExternalExport(profile, documentContainer, exportFolder, ref skipNormalExport, preExportFileProcessing, documentExportStateService, documentId, forceExport);
					}
					catch (Exception ex)
					{
						_log.ErrorFormat("{0} ERR: {1}", typeName, ex);
						// Errors are gathered per type name so that the remaining processors still
						// run.
						errors.Add(typeName, ex);
					}
					if (errors.Count > 0 & exitOnError)
					{
						errors.Add("-", new OperationCanceledException("Weitere Exporte werden erst bei Erfolg der vorhergehenden ausgeführt!"));
						break;
					}
				}
				if (errors.Count > 0)
				{
					var sb = new StringBuilder();
					foreach (KeyValuePair<string, Exception> keyValuePair in errors)
					{
						Exception ex = keyValuePair.Value;
						// Each error becomes one line with its type name, message and stack trace,
						// and all lines form the message of the thrown exception.
						sb.AppendLine(keyValuePair.Key + " : " + ex.Message + " (" + ex.StackTrace + ")");
					}
					var message = sb.ToString();
					throw new OperationCanceledException(message); //wf itself will send the report mail
				}
			}
			else
			{
				skipNormalExport = false;
			}
		}

		/// <summary>
		/// Looks up the EXPORT_BATCH_ACTIVE setting for the client key stored in
		/// CompanyOrganizationvalreZa3. A missing row or blank key gives false, and so does any
		/// error.
		/// </summary>
		private bool IsBatchExportActiveForClient(DocumentContainer container, Profile profile)
		{
			try
			{
				var isBatchExportActiveForClient = false;
                var containerTaskIdValueRow = container.GetValueByInternalName<IValueRow>("CompanyOrganizationvalreZa3");
				if (containerTaskIdValueRow != null)
				{
					if (!string.IsNullOrWhiteSpace(containerTaskIdValueRow.Key))
					{
						isBatchExportActiveForClient = profile.GetCustomSettingValueForClientOrGlobal<bool>(ProfileCustomSettingConstants.EXPORT_BATCH_ACTIVE, false, containerTaskIdValueRow.Key);
					}
				}
				return isBatchExportActiveForClient;
			}
			catch (Exception ex)
			{
				_log.Error(ex);
			}
			return false;
		}

		/// <summary>
		/// Runs one processor and tracks it in IDocumentExportStateService under the document id
		/// and the processor's full type name. A state that is already Successful is skipped unless
		/// forceExport is set. Otherwise the state is saved as InProgress before Process, so an
		/// interruption leaves InProgress behind, and afterwards as its final state; on failure it
		/// is saved as Failed with the message and the exception is rethrown.
		/// </summary>
		private void RunExternalExport(Profile profile, DocumentContainer documentContainer, string exportFolder, ref bool skipNormalExport, IPreExportFileProcessing exportFileProcessing, IDocumentExportStateService documentExportStateService, string documentId, bool forceExport)
		{
			var exportType = exportFileProcessing.GetType().FullName;
			Learning.Domain.Entities.ImportExport.DocumentExportState documentExportState = documentExportStateService.GetState(documentId, exportType);
			//prüfen ob wir exportiert haben
			if (documentExportState != null && documentExportState.State == ExportState.Successful)
			{
				if (!forceExport)
				{
					var message = $"Export {exportType} für {documentId} ist bereits gelaufen und wird nicht noch einmal ausgeführt";
					WriteLog(message, "Debug");
					_log.InfoFormat(message);

					return; //wir haben bereits ordentlich exportiert
				}
				var forceMessage = $"Export {exportType} für {documentId} ist bereits gelaufen wird aber per Einstellung erzwungen!";
				WriteLog(forceMessage, "Debug");
				_log.InfoFormat(forceMessage);
			}
			if (documentExportState == null) documentExportState = new Learning.Domain.Entities.ImportExport.DocumentExportState(documentId, exportType);
			try
			{
				documentExportState.Message = "InProgress";
				documentExportState.State = ExportState.InProgress;
				documentExportStateService.InsertOrUpdate(documentExportState);
				bool skipNormalExportinternal = false;
				exportFileProcessing.Process(exportFolder, profile, documentContainer, out skipNormalExportinternal);
				// Combined with AND, so the caller's flag stays true only if this run also asks to
				// skip; true & false gives false.
				skipNormalExport = skipNormalExportinternal & skipNormalExport;
				documentExportState.Message = "Successful";
				documentExportState.State = ExportState.Successful;
                // Only DocumentBatchExport, matched by its short type name, maps the document's
                // DocumentStatus property onto the state: DarkReady gives ReadyForNewExport, Wait
                // gives Wait, and Exported keeps Successful and records the export type as a
                // property. A missing or other status keeps Successful.
                var isWait = exportFileProcessing.GetType().Name.Equals("DocumentBatchExport");
                if (isWait) {
                    var documentStatus = DocumentStatus.CompleteAndValid;
                    bool docScriptHook = false;
                    bool docHookFinished = false;
                    var docStatusFromProps = documentContainer.getProperty("DocumentStatus");
                    if (docStatusFromProps is DocumentStatus status)
                    {
                        documentStatus = status;
                    }

                    if (documentStatus == DocumentStatus.DarkReady)
                    {
                        documentExportState.Message = "Ready";
                        documentExportState.State = ExportState.ReadyForNewExport;
                    }
                    else if (documentStatus == DocumentStatus.Wait)
                    {
                        documentExportState.Message = "Wait";
                        documentExportState.State = ExportState.Wait;
                        docScriptHook = true;
                    }
                    else if (documentStatus == DocumentStatus.Exported)
                    {
                        documentContainer.PropertyCollection.Add(DocumentPropertyConstants.ExportType, new DocumentProperty(DocumentPropertyConstants.ExportType, exportType));
                        documentExportState.Message = "Exported";
                        documentExportState.State = ExportState.Successful;
                        docHookFinished = true;
                    }
                    // For Wait and Exported, the same state and message are copied to each
                    // document id in BatchDocuments, creating state rows where none exist, so the
                    // whole batch shares one state.
                    if (docScriptHook | docHookFinished) { 

                        var documentContainers = new List<string>();
                        var batchDocs = documentContainer.getProperty("BatchDocuments") as List<string>;

                        if (batchDocs != null)
                        {
                            if (batchDocs != null && batchDocs.Any())
                            {
                                documentContainers = batchDocs;
                            }
                        }
                        foreach (string doc in documentContainers)
                        {
                            var documentExportStateForList = documentExportStateService.GetState(doc, exportType);
                            if (documentExportStateForList == null) documentExportStateForList = new Learning.Domain.Entities.ImportExport.DocumentExportState(doc, exportType);
                            documentExportStateForList.State = documentExportState.State;
                            documentExportStateForList.Message = documentExportState.Message;
                            documentExportStateService.InsertOrUpdate(documentExportStateForList);
                            
                           
                        }
                    }
                }
                
                documentExportStateService.InsertOrUpdate(documentExportState);
			}
			catch (Exception ex)
			{
				// Only exceptions for which IsDeveloperException is true are logged here; each
				// failure is stored as Failed and rethrown to PreExportFileProcessing, which
				// collects it.
				if (ex.IsDeveloperException())
				{
					_log.Error(ex);
				}
				documentExportState.Message = ex.Message;
				documentExportState.State = ExportState.Failed;
				documentExportStateService.InsertOrUpdate(documentExportState);
				throw;
			}
		}

		/// <summary>
		/// Creates and runs each main-run processor configured for the profile. The first failure
		/// is wrapped with its type name and thrown, which stops the remaining processors of this
		/// profile; RunOnce logs it and moves on to the next profile.
		/// </summary>
		private void ExportMainRunProcessing(Profile profile)
		{
			if (profile.ExportMainRunTypeNames != null && profile.ExportMainRunTypeNames.Count > 0)
			{
				var assemblyService = IoC_Kernel.Kernel.Instance.Get<IAssemblyService>();
				foreach (var typeName in profile.ExportMainRunTypeNames)
				{
					try
					{

						IExportMainRunProcessing exportMainRunProcessing = assemblyService.GetInterfaceObject<IExportMainRunProcessing>(typeName);
						if (exportMainRunProcessing == null)
							throw new ArgumentNullException("Fehler. IExportMainRunProcessing Typ konnte nicht erstellt werden");
						exportMainRunProcessing.Process(profile);
					}
					catch (Exception ex)
					{
						throw new Exception("Fehler in ExportMainRunProcessing " + typeName, ex);
					}
				}
			}
		}

		/// <summary>
		/// Rewrites each field's Text from its InternalValue: fields with an export format use that
		/// format's provider, others use ToString, and fields with a null value keep their current
		/// Text. For a string value the format cannot render, the raw string is kept when the
		/// document's result "&lt;FieldName&gt;_UnknownFormatChecked" is "True"; otherwise Text
		/// becomes the empty result.
		/// </summary>
		private static void SetExportTexts(DocumentProcesingState state, Profile currentProfile)
		{
			var cont = state.CurrentDocument;
			if (cont != null)
			{
				var formatsForFields = GetExportFormatsForFields(currentProfile, cont);
				foreach (var docField in cont.FieldCollection.Values)
				{
					if (docField.InternalValue == null)
					{
						continue;
					}
					if (formatsForFields.ContainsKey(docField.FieldId))
					{
						var format = formatsForFields[docField.FieldId];
						var formattedValue = format.FormatProvider.ToString(docField.InternalValue);

                        if (string.IsNullOrEmpty(formattedValue) &&
                            cont.GetResultText(docField.FieldName + "_UnknownFormatChecked") ==
                            "True" &&
                            docField.InternalValue is string)
                        {
                            formattedValue = docField.InternalValue.ToString();
                        }

						docField.Text = formattedValue;
					}
					else
					{
                        docField.Text = docField.InternalValue?.ToString() ?? "";
					}
				}
				// Table cells are changed only in columns that have an export format; a cell whose
				// value the format renders blank keeps its old Text, and a warning is logged when
				// the value itself is not blank.
				if (cont.LineItemData != null)
				{
					foreach (LineItemDataTable lineItemDataTable in cont.LineItemData.Values)
					{
						foreach (LineItemDataColumn col in lineItemDataTable.Columns)
						{
							if (col.FieldId <= 0 || !formatsForFields.ContainsKey(col.FieldId)) continue;
							foreach (LineItemDataCell cell in col.LinkedDataCells)
							{
								if (cell?.InternalValue == null)
								{
									continue;
								}

								var format = formatsForFields[col.FieldId];
								var formattedValue = format.FormatProvider.ToString(cell.InternalValue);

								if (!string.IsNullOrWhiteSpace(formattedValue))
								{
									cell.Text = formattedValue;
								}
								else if (cell.InternalValue != null && !string.IsNullOrWhiteSpace(cell.InternalValue.ToString()))
								{
									_log.WarnFormat("Für die Spalte:'{0}' konnte der interne Wert:'{1}' vom Typ: '{2}' nicht für das Exportformat:'{3}' formatiert werden!", col.FieldName, cell.InternalValue, cell.InternalValue.GetType(), format.Name);
								}
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Maps each field id to the export format set for the document's doctype, or for the
		/// profile's default doctype when the document has none; with neither it throws, which
		/// fails the document. Only format fields with a display setting and a format provider are
		/// included, and the first format found for an id is kept.
		/// </summary>
		private static Dictionary<int, Format> GetExportFormatsForFields(Profile currentProfile, DocumentContainer documentContainer)
		{
			var profileService = IoC_Kernel.Kernel.Instance.Get<IProfileService>();
			var fields = profileService.GetRelevantFieldsAndColumnsForProfile(currentProfile);
			var doctypeId = documentContainer.GetDoctypeId();
			if (!(doctypeId > 0))
			{
                var doctypeService = IoC_Kernel.Kernel.Instance.Get<IDoctypeService>();
                Doctype doctype = doctypeService.GetDefaultDoctype(currentProfile);
				if (doctype != null) doctypeId = doctype.Id;
				if(!(doctypeId > 0)) throw new OperationCanceledException("Dokumenttyp konnte nicht ermittelt werden");
			}

			var dictionary = new Dictionary<int, Format>();
			var displaySettingService = IoC_Kernel.Kernel.Instance.Get<ICompletionFieldBehaviorService>();
			foreach (var field in fields)
			{
				try
				{
					if (field.IsFormatField())
					{
						DoctypeDisplaySettingContainer settingContainer = displaySettingService.GetSettingContainer(field.Id);

						if (settingContainer != null)
						{
							DoctypeDisplaySetting setting = settingContainer[doctypeId];
							if (setting != null)
							{
								var format = setting.ExportFormat;
								if (format == null || format.FormatProvider == null)
								{
									_log.ErrorFormat("Für das Feld {0} ist kein ExportFormat definiert", field.Name);
									continue;
								}
								if (!dictionary.ContainsKey(field.Id))
								{
									dictionary.Add(field.Id, format);
								}
							}
						}

					}
				}
				catch (Exception ex)
				{
					// An error for one field is logged, and the remaining fields are still read.
					_log.ErrorFormat("Fehler beim Laden des Formates für '{0}':", field.Name, ex);
				}
			}
			return dictionary;
		}

		/// <summary>
		/// Writes a message to the log service for the current document; nothing is written until
		/// InitBarcode has set a non-empty _barcode. Error entries also carry the EX area and the
		/// check-document resolve action.
		/// </summary>
		private void WriteLog(string message, string logtype = "Info")
		{
			if (!string.IsNullOrEmpty(_barcode))
			{
                if (logtype == "Error")
                {
	                _logService.Insert(_archiveId, message, _barcode, logtype, EnvironmentTools.UserName, "Export",null, "EX", ResolveAction.EX_CheckDokumentAndLogs);
                }
                else
                {
	                _logService.Insert(_archiveId, message, _barcode, logtype, EnvironmentTools.UserName, "Export");
                }
			}
		}	
	}
}

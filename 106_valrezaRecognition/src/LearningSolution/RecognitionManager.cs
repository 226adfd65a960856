/*
 * Runs document recognition with learning enabled. Every Initialize overload feeds into the
 * parameterless Initialize(), which loads the last release date, the fingerprint analyzers and the
 * field service, and replaces the supplier fingerprint analyzer cache; InitializationState reports
 * Initialized only once that cache and the main manager are both set. Script processors are built
 * once per profile script id, kept in a dictionary, and reset and reconfigured for each profile
 * before use. Processor events are forwarded as page and line-item progress. Recognize runs
 * PreInitialization, CreateOcr and recognize in that order against the shared current document,
 * profile and manager state.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using valreza.AF.Common;
using valreza.AF.Common.PageOcr;
using valreza.AF.Data.NHibernate;
using valreza.CaptureThis.Common;
using valreza.CaptureThis.Common.Recognition;
using valreza.CaptureThis.Common.Recognition.LineItems;
using valreza.CaptureThis.Common.Tools;
using valreza.Data;
using valreza.Learning;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.Addresses;
using valreza.Learning.Core.IServices.Events;
using valreza.Learning.Core.IServices.Fingerprints;
using valreza.Learning.Core.IServices.Log;
using valreza.Learning.Core.IServices.Scaling;
using valreza.Learning.Core.IServices.ValueLists;
using valreza.Learning.Data.Cache.Cache;
using valreza.Learning.Domain.Entities.Addresses;
using valreza.Learning.Domain.Entities.Addresses.AddressConnections;
using valreza.Learning.Domain.Entities.Addresses.Clients;
using valreza.Learning.Domain.Entities.CI;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.Domain.Entities.Recognition.LineItems;
using valreza.Learning.Domain.Entities.Release;
using valreza.Learning.Domain.Entities.Suppliers;
using valreza.Learning.Domain.ValueObjects;
using valreza.Learning.Domain.ValueObjects.Recognition;
using valreza.Learning.Domain.ValueObjects.ValueLists;
using valreza.Learning.MainManagement;
using valreza.Learning.VersionManagement;
using valreza.Recognition.ImproveAndNormalize.FuzzyImprovement;
using Ninject;
using DBConnection = valreza.Data.DBConnection;
using ManagerMode = valreza.CaptureThis.Common.ManagerMode;
using SqlConnectionStringBuilder = System.Data.SqlClient.SqlConnectionStringBuilder;

namespace valreza.Recognition.LearningSolution
{
    /// <summary>
    /// Helper Class for Recognition with learning enabled.
    /// </summary>
    public partial class RecognitionManager : valreza.Learning.Core.ServiceBase.ServiceBase, IRecognitionManager
    {
        #region Private Members

        /// <summary>
        /// Assigned only in the parameterless Initialize(). ProcessLinkedField reads linked field
        /// containers through it, so that method needs Initialize to have run first.
        /// </summary>
        private IFieldService _fieldService;

        private readonly ILogService _logService = IoC_Kernel.Kernel.Instance.Get<ILogService>();

        /// <summary>
        /// Starts as true; exposed through ForceReleaseCheck.
        /// </summary>
        private bool _forceReleaseCheck = true;

        private ISimpleDmsFingerprintAnalyzerService _dmsFpAnalyzer;

        private IFingerprintAnalyzerService _doctypeFpAnalyzer;

        private readonly ILearningProcessor _learningProcessor;

        /// <summary>
        /// The document being recognized. The OcrResultsFilename fallback, the learning progress
        /// handlers and ProcessCiNormalization all read it, and Recognize returns it once
        /// recognition is done.
        /// </summary>
        private RecognitionDocument _currentDocument;

        private string _formRecognitionName = "";

        /// <summary>
        /// Set only by Initialize(IMainManager), which rejects null. InitializationState treats a
        /// null value here as not initialized.
        /// </summary>
        private IMainManager _manager;

        private Stopwatch _stopwatchTotalDocument;

        private Profile _currentProfile;

        private Client _currentClient;

        /// <summary>
        /// Filled from the last release in Initialize(); keeps its default value when the release
        /// service returns no release.
        /// </summary>
        private DateTime _currentReleaseDate;

        private bool _ignoreStatisticWriting = false;

        private ManagerMode _mode = ManagerMode.Picture;

        private bool _cacheFormats = false;

        private bool _writeAnalyseData = false;

        private IDBConnection _dbConnection;

        private AddressType _addressType;

        private List<Fingerprint> _dmsFingerprintFingerprints;

        private List<DmsFingerprint> _dmsFingerprints;

        private MultiPageResultReader _ocrResults;

        /// <summary>
        /// The processor chosen for the current profile's script. InitializeScriptProcessor sets it
        /// to null at the start of each call, so it stays null whenever that call returns early or
        /// fails.
        /// </summary>
        private ScriptProcessor _scriptProcessor;

        /// <summary>
        /// Cache of processors keyed by Profile.ScriptId, created lazily. It is cleared whenever
        /// free-form recognition is off, the mode is DMS or MultiDocument, the script id is 0, or
        /// building a processor throws.
        /// </summary>
        private Dictionary<int, ScriptProcessor> _scriptProcessors;

        private int _lcid;

        private DateTime _lastInitialisation = DateTime.MinValue;

        private byte[] _documentFile;

        private readonly IValueListTargetFieldService _valueListTargetFieldService;

        /// <summary>
        /// Cleaned up and reconfigured together with _scriptProcessor for each profile.
        /// ConfigureScriptProcessor does nothing while this is null.
        /// </summary>
        private ScriptProcessor _supplierProcessor;

        private bool _useFormRecognition;

        private IScalingComputation _scaling;

        private string _supplierFieldName;

        /// <summary>
        /// Static, so one value applies to every instance. It is passed to each
        /// UpdateScriptAtClient call.
        /// </summary>
        private static bool _forceScriptUpdate;

        /// <summary>
        /// Fixed at 1600 by the constructor.
        /// </summary>
        private int _maxWordsForOcrPerPage;

        #endregion
        #region Public Properties

        /// <summary>
        /// The file content of the current document.
        /// </summary>
        public byte[] DocumentFile { get => _documentFile; set => _documentFile = value; }

        /// <summary>
        /// The name of the OCR results; falls back to barcode, archive id or "N/A".
        /// </summary>
        private string OcrResultsFilename
        {
            // Resolves a display name in order: the OCR file name, then the document barcode, then
            // the archive id, then "N/A". For example, OCR results named "xmlFile" on a document
            // with no barcode and archive id "A7" yield "A7".
            get
            {
                string fileName = OcrResults?.Filename;
                // "xmlFile" is handled like a missing name. It is the same literal that Recognize
                // passes to recognize.
                if (string.IsNullOrWhiteSpace(fileName) || fileName == "xmlFile")
                {
                    // When no document is current, the barcode and archive id lookups are skipped
                    // and only the "N/A" fallback can apply.
                    if (_currentDocument != null)
                    {
                        fileName = _currentDocument.GetBarcode();
                        if (string.IsNullOrWhiteSpace(fileName))
                        {
                            fileName = _currentDocument.ArchiveId;
                        }
                    }
                    // Reached both when the document gave no usable value and when there is no
                    // document.
                    if (string.IsNullOrWhiteSpace(fileName))
                    {
                        fileName = "N/A";
                    }
                }
                return fileName;
            }
        }

        /// <summary>
        /// The date of the last release.
        /// </summary>
        public DateTime CurrentReleaseDate { get => _currentReleaseDate; set => _currentReleaseDate = value; }

        /// <summary>
        /// The locale id used during recognition.
        /// </summary>
        public int Lcid { get => _lcid; set => _lcid = value; }

        public string OriginalFileName { get; set; }

        public string ImageFileName { get; set; }

        public IScalingComputation Scaling { get => _scaling; set => _scaling = value; }

        /// <summary>
        /// Cache the Formats during Recognition if True (Defaults to False)
        /// </summary>
        public bool CacheFormats { get => _cacheFormats; set => _cacheFormats = value; }

        public string SupplierStoredProcedureCountQuery { get; set; }

        public string SupplierStoredProcedureQuery { get; set; }

        /// <summary>
        /// Ignore writing of sta tistics during Recognition if True (Defaults to False)
        /// </summary>
        public bool IgnoreStatisticWriting { get => _ignoreStatisticWriting; set => _ignoreStatisticWriting = value; }

        /// <summary>
        /// The OCR results of the current document.
        /// </summary>
        public MultiPageResultReader OcrResults { get => _ocrResults; set => _ocrResults = value; }

        /// <summary>
        /// Input/Output: Determines if the FormRecognition should be used during DocumentRecognition.
        /// This member will be changed during Initialization.
        /// Default(False) - The usage of form recognition is based on the property EnableFormRecognition from Profile:
        /// Explanation of the background: The FormRecognition was the first version of a specialized recognition with compareBoxes.
        /// The current derivative (FormAnalysis) is better in every way, so that this property had to be introduced for the migration.
        /// </summary>
        public bool UseFormRecognition { get => _useFormRecognition; set => _useFormRecognition = value; }

        /// <summary>
        /// Should the Releasecheck be forced (Defaults to True)
        /// </summary>
        public bool ForceReleaseCheck { get => _forceReleaseCheck; set => _forceReleaseCheck = value; }

        /// <summary>
        /// The current processed Profile.
        /// </summary>
        public Profile CurrentProfile { get => _currentProfile; set => _currentProfile = value; }

        /// <summary>
        /// The current processed Client.
        /// </summary>
        public Client CurrentClient { get => _currentClient; set => _currentClient = value; }

        /// <summary>
        /// The current connection for database.
        /// </summary>
        public IDBConnection DBConnection { get => _dbConnection; set => _dbConnection = value; }

        /// <summary>
        /// The current MainManager, responsible for all database associated things.
        /// Mustn't be null.
        /// </summary>
        public IMainManager Manager => _manager;

        /// <summary>
        /// Generates a source for Requests from clients when doing Reportings.
        /// This property defaults to Picture
        /// </summary>
        public ManagerMode Mode { get => _mode; set => _mode = value; }

        /// <summary>
        /// The current used form recognition name
        /// </summary>
        public string FormRecognitionName { get => _formRecognitionName; set => _formRecognitionName = value; }

        #endregion Public Properties
        #region Constructors

        /// <summary>
        /// Creates a new instance of the recognition manager.
        /// </summary>
        public RecognitionManager()
        {
            // Resolves the learning processor from the kernel. Its two page-completion events are
            // then tied to this instance's handlers.
            _learningProcessor = IoC_Kernel.Kernel.Instance.Get<ILearningProcessor>();
            // Each handler is removed before it is added, so this instance never holds more than
            // one subscription to each event.
            _learningProcessor.LineItemPageRecognitionCompleted -= _learningProcessor_LineItemPageRecognitionCompleted;
            _learningProcessor.PageRecognitionCompleted -= _learningProcessor_PageRecognitionCompleted;
            _learningProcessor.LineItemPageRecognitionCompleted += _learningProcessor_LineItemPageRecognitionCompleted;
            _learningProcessor.PageRecognitionCompleted += _learningProcessor_PageRecognitionCompleted;

            _maxWordsForOcrPerPage = 1600;

            _valueListTargetFieldService = IoC_Kernel.Kernel.Instance.Get<IValueListTargetFieldService>();
        }
        #endregion
        #region Public Methods

        /// <summary>
        /// Initializes the database connection from the given server settings.
        /// </summary>
        public void Initialize(string server, string user, string password, string catalog, bool integratedSecurity, DatabaseProvider provider, bool useWorkflow)
        {
            // Uses the executable file name as the application name, then delegates to the
            // overload that builds the connection.
            string applicatioName = ApplicationExecutableHelper.ExecutableFileName;
            this.Initialize(server, user, password, catalog, integratedSecurity, provider, useWorkflow, applicatioName);
        }

        /// <summary>
        /// Initializes the database connection from the given server settings.
        /// </summary>
        public void Initialize(string server, string user, string password, string catalog, bool integratedSecurity, DatabaseProvider provider, bool useWorkflow, string applicationName)
        {
            DBConnectionFactory factory = new DBConnectionFactory();
            // Builds a connection from the raw server settings and hands it to
            // Initialize(IDBConnection, bool). Every settings-based overload ends there.
            _dbConnection = factory.Setup(server, user, password, integratedSecurity, catalog, provider, applicationName, 30).Create();

            Initialize(_dbConnection, useWorkflow);
        }

        /// <summary>
        /// Initializes the database connection from the given server settings.
        /// </summary>
        public void Initialize(string server, string user, string password, string catalog, bool integratedSecurity, DatabaseProvider provider)
        {
            // Same as the overload above, but with useWorkflow fixed to false.
            string applicatioName = ApplicationExecutableHelper.ExecutableFileName;
            this.Initialize(server, user, password, catalog, integratedSecurity, provider, false, applicatioName);
        }

        /// <summary>
        /// Initialize the Recognition with an specified sqlConnectionString
        /// </summary>
        /// <param name="sqlConnectionString">SQLConnectionString</param>
        public void Initialize(string sqlConnectionString)
        {
            // Takes the connection string apart so its parts can reuse the settings overload. The
            // provider is always MsSql and useWorkflow is always false.
            SqlConnectionStringBuilder builder = new SqlConnectionStringBuilder(sqlConnectionString);
            this.Initialize(builder.DataSource, builder.UserID, builder.Password, builder.InitialCatalog, builder.IntegratedSecurity, DatabaseProvider.MsSql, false, builder.ApplicationName);
        }

        /// <summary>
        /// Initialize the Recognition with an specified connection.
        /// </summary>
        /// <param name="connection">The database connection that should be used.</param>
        public void Initialize(IDBConnection connection)
        {
            // Convenience overload; useWorkflow defaults to false.
            this.Initialize(connection, false);
        }

        /// <summary>
        /// Initialize the Recognition with an specified connection.
        /// </summary>
        /// <param name="connection">The database connection that should be used.</param>
        public void Initialize(IDBConnection connection, bool useWorkflow)
        {
            // Fails before any global setup happens, so a null connection leaves the existing
            // state untouched.
            if (connection == null) throw new ArgumentNullException(nameof(connection));
            _dbConnection = connection;

            IDBConnectionFactory dbconFactory = IoC_Kernel.Kernel.Instance.Get<IDBConnectionFactory>();

            // The shared connection factory and NHibernate are configured from this connection
            // before the MainManager is created.
            dbconFactory.Setup(_dbConnection.GetConnectionString());
            NHibernateHelper.SetupFromDBConnection(connection);
            var updater = IoC_Kernel.Kernel.Instance.Get<IVersionUpdater>();

            // The MainManager is passed the version updater resolved from the kernel and then
            // handed to Initialize(IMainManager).
            var manager = new MainManager(true, updater);

            Initialize(manager);
        }

        /// <summary>
        /// Initializes the Processor for further processing.
        /// </summary>
        /// <param name="manager">MainManager that provides access to database and everything else regarding data.</param>
        public void Initialize(IMainManager manager)
        {
            // A null manager throws here, before _manager is replaced.
            if (manager == null) throw new ArgumentNullException("manager");

            // The manager must be in place before Initialize() runs, because InitializationState
            // needs both it and the analyzer cache to report Initialized.
            _manager = manager;
            this.Initialize();
        }

        /// <summary>
        /// Initializes the Processor for further processing.
        /// </summary>
        public void Initialize()
        {
            // Times the whole initialization so that slow runs can be logged at a higher level.
            Stopwatch initializeTime = new Stopwatch();
            initializeTime.Start();
            IReleaseService releaseService = ServiceFactory.Get<IReleaseService>();
            Release release = releaseService.GetLastRelease();
            // Without a release, _currentReleaseDate keeps its earlier value.
            if (release != null) _currentReleaseDate = release.ReleaseDate;

            _dmsFpAnalyzer = ServiceFactory.Get<ISimpleDmsFingerprintAnalyzerService>();
            _doctypeFpAnalyzer = ServiceFactory.Get<IFingerprintAnalyzerService>();

            _fieldService = ServiceFactory.Get<IFieldService>();
            // A new, empty container drops any cached supplier analyzers. Its non-null value is
            // one of the two conditions InitializationState checks.
            base.EntityCache.SupplierFingerprintAnalyzer = new CacheContainer<ProfileClientKeyPair, object>();

            initializeTime.Stop();
            // Runs longer than 30000 ms are logged as a warning; all others are logged as info.
            if (initializeTime.ElapsedMilliseconds > 30000)
            {
                RecognitionManager._log.WarnFormat("Initialize of RecognitionManager: {0}ms", initializeTime.ElapsedMilliseconds);
            }
            else
            {
                RecognitionManager._log.InfoFormat("Initialize of RecognitionManager: {0}ms", initializeTime.ElapsedMilliseconds);
            }
        }

        /// <summary>
        /// Deliveres the initialization status of the RecognitionManager.
        /// </summary>
        public InitializationState InitializationState
        {
            get
            {
                // Both the supplier analyzer cache and the manager must be set. Either one alone
                // still counts as NotInitialized.
                if (EntityCache.SupplierFingerprintAnalyzer != null && _manager != null)
                    return InitializationState.Initialized;
                else
                    return InitializationState.NotInitialized;
            }
        }
        /// <summary>
        /// Clears the per-document supplier and learning state on a processor, then binds it to the
        /// given profile and field ids. It returns silently when the processor or its configuration
        /// is missing, which covers an unset _supplierProcessor.
        /// </summary>
        public void ConfigureScriptProcessor(Profile profile, ScriptProcessor sp, List<int> fieldIds)
        {
            if (sp == null || sp.Configuration == null)
                return;

            sp.Configuration.SupplierLearning = false;
            sp.Configuration.LearningIdentifier = null;
            sp.Configuration.LearningIdentifiers = null;
            sp.Configuration.SupplierResult = null;
            sp.Configuration.Profile = profile;
            sp.Configuration.Supplier = null;
            sp.Configuration.VariantFingerprint = null;
            sp.Configuration.DoctypeFingerprint = null;
            sp.Configuration.FieldIds = fieldIds;
        }

        /// <summary>
        /// Selects or builds the script processor for the profile, then cleans up and configures
        /// both it and the supplier processor. Any exception is caught and logged, and the
        /// processor cache is dropped, so callers never see the failure.
        /// </summary>
        public void InitializeScriptProcessor(Profile profile, List<int> fieldIds)
        {
            // Only a null profile argument throws. Every later failure is handled by the catch
            // below.
            if (profile == null) throw new ArgumentNullException("profile");

            try
            {
                _scriptProcessor = null;
                if (_scriptProcessors == null)
                {
                    _scriptProcessors = new Dictionary<int, ScriptProcessor>();
                }

                // This check reads _currentProfile, not the profile argument, so CurrentProfile
                // must be set before the call. A null value there ends up in the catch block.
                if (!_currentProfile.EnableFreeFormRecognition)
                {
                    RecognitionManager._log.Info("FreeFormRecognition is disabled!");
                    _scriptProcessors.Clear();
                    return;
                }

                // DMS and MultiDocument modes run without script processors.
                if (_mode == ManagerMode.DMS || _mode == ManagerMode.MultiDocument)
                {
                    _scriptProcessors.Clear();
                    return;
                }

                // A ScriptId of 0 means the profile has no script, so no processor is built.
                if (profile.ScriptId == 0)
                {
                    _scriptProcessors.Clear();
                    return;
                }

                var scriptService = IoC_Kernel.Kernel.Instance.Get<IScriptService>();

                // The script is updated on the client before taking the lock when no processor is
                // cached for it. The same update runs again inside the lock just before the
                // processor is built.
                if (!_scriptProcessors.ContainsKey(profile.ScriptId))
                {
                    scriptService.UpdateScriptAtClient(profile, _forceScriptUpdate);
                }

                // Locking on the cache and checking the key again inside the lock stops concurrent
                // callers from building and adding the same script id twice, which would make Add
                // throw.
                lock (_scriptProcessors)
                {
                    if (!_scriptProcessors.ContainsKey(profile.ScriptId))
                    {
                        _scriptProcessor = new ScriptProcessor();
                        scriptService.UpdateScriptAtClient(profile, _forceScriptUpdate);
                        string libDirectory = scriptService.GetScriptFilePath(profile);
                        // Only the library directory is supplied; the entry DLL and the profile
                        // doctype file are passed as empty strings.
                        string profileDocTypeFile = "";
                        string entryDll = "";
                        _scriptProcessor.Initialize(libDirectory, entryDll, profileDocTypeFile);

                        _scriptProcessor.EnableClassification = false;
                        _scriptProcessor.Configuration.MainManager = _manager;
                        _scriptProcessor.Configuration.InvoiceLineItems = true;
                        // Event handlers are attached only when a processor is created. A cached
                        // processor that is reused keeps its single set of subscriptions.
                        _scriptProcessor.PageRecognitionStarted += scriptProcessor_PageRecognitionStarted;
                        _scriptProcessor.PageRecognitionCompleted += scriptProcessor_PageRecognitionCompleted;
                        _scriptProcessor.LineItemPageRecognitionCompleted += _scriptProcessor_LineItemPageRecognitionCompleted;
                        _scriptProcessor.LineItemsStarted += scriptProcessor_LineItemsStarted;
                        _scriptProcessor.LineItemsCompleted += scriptProcessor_LineItemsCompleted;
                        _scriptProcessors.Add(profile.ScriptId, _scriptProcessor);
                    }
                    else
                    {
                        _scriptProcessor = _scriptProcessors[profile.ScriptId];
                    }
                    // Both processors are cleaned up before each reconfiguration, so state from
                    // the previous document does not carry over.
                    if (_scriptProcessor != null) _scriptProcessor.CleanUp();
                    if (_supplierProcessor != null) _supplierProcessor.CleanUp();
                    ConfigureScriptProcessor(profile, _scriptProcessor, fieldIds);
                    ConfigureScriptProcessor(profile, _supplierProcessor, fieldIds);
                }
            }
            catch (Exception ex)
            {
                // On failure the error is logged and written to the log service. If a processor
                // had already been chosen, the whole cache is cleared and the current processor
                // reset, so the next call rebuilds from scratch.
                RecognitionManager._log.Error(ex);
                WriteLog(ex.Message, "Error");
                if (_scriptProcessor != null)
                {
                    try
                    {
                        _scriptProcessors.Clear();
                    }
                    catch (Exception)
                    {
                        RecognitionManager._log.Error(ex);
                    }
                    _scriptProcessor = null;
                }
            }
        }

        /// <summary>
        /// Returns true only after the supplier sub-configuration has been loaded and initialized
        /// against the address database. A null argument, an inactive configuration, a missing
        /// sub-configuration or any exception all give false.
        /// </summary>
        private bool InitializeSupplierConfiguration(Profile profile, AddressConnectionConfiguration addressConnectionConfiguration, ScriptProcessor supplierProcessor)
        {
            if (addressConnectionConfiguration == null) return false;
            if (supplierProcessor == null) return false;
            if (supplierProcessor.Configuration == null) return false;

            try
            {
                // Arguments are reset to an empty array first, so a client id from an earlier run
                // is not kept.
                supplierProcessor.Configuration.Args = new string[0];

                // The configuration must be active, must have a database connection or the
                // shared-connection flag set, and must not be marked for use without a connection.
                if (addressConnectionConfiguration.Active && (addressConnectionConfiguration.DBConnection != null || addressConnectionConfiguration.UseValrezaConnection) && !addressConnectionConfiguration.UseWithoutConnection)
                {
                    DBComparisonConfigurations cfg = supplierProcessor.Configuration.SubConfigurations;
                    if (cfg == null)
                    {
                        RecognitionManager._log.ErrorFormat("Subscript not set up correctly!");
                        return false;
                    }

                    // With no current client the id is 0, so no client argument is passed further
                    // down.
                    int clientId = _currentClient != null ? _currentClient.Id : 0;
                    var addressService = IoC_Kernel.Kernel.Instance.Get<IAddressService>();
                    IDBConnection connectionAlt = addressService.GetAlternativeConnection();

                    // The `as` cast gives null when the current connection is not a DBConnection,
                    // and that null is then passed to CreateSupplierConfiguration.
                    var connection = _dbConnection as DBConnection;
                    var supplierConfiguration = addressConnectionConfiguration.CreateSupplierConfiguration(AddressType.Sender, connection, clientId, connectionAlt);

                    cfg.LoadSupplierConfiguration(supplierConfiguration);

                    if (clientId > 0)
                    {
                        supplierProcessor.Configuration.Args = new[] { clientId.ToString() };
                    }

                    // The finally block closes the address connection even when Initialize throws.
                    // The exception then reaches the outer catch and the method returns false.
                    try
                    {
                        addressConnectionConfiguration.DBConnection.Open();
                        cfg.Initialize(_supplierProcessor.Configuration, addressConnectionConfiguration.DBConnection.Connection, profile.Id, SupplierStoredProcedureQuery, SupplierStoredProcedureCountQuery);
                    }
                    finally
                    {
                        addressConnectionConfiguration.DBConnection.Close();
                    }
                    return true;
                }
            }
            catch (Exception ex)
            {
                RecognitionManager._log.Error(ex);
            }
            return false;
        }

        /// <summary>
        /// Looks up the sender address configuration mapped to this client and the current profile.
        /// It returns the data only when it is active and has a connection or the shared-connection
        /// flag, and null otherwise. Unlike InitializeSupplierConfiguration, it does not check
        /// UseWithoutConnection.
        /// </summary>
        private AddressConnectionConfiguration GetSupplierAddressConfig(int clientId)
        {
            // A client id of 0 or below throws, because sender lookup is only allowed with a
            // client.
            if (!(clientId > 0))
                throw new ArgumentOutOfRangeException("clientId", "Eine Absendererkennung darf nur mit Mandant durchgeführt werden!");
            IAddressService addressService = IoC_Kernel.Kernel.Instance.Get<IAddressService>();
            AddressConfigMapping configMapping = addressService.GetAddressConfigMapping(clientId, this._currentProfile.Id, AddressType.Sender);
            if (configMapping != null)
            {
                var addressConfig = addressService.GetAddressConfig(configMapping.AddressConfigId);
                if (addressConfig != null)
                {
                    var addressDbConfig = addressConfig.Data;
                    if (addressDbConfig != null && addressDbConfig.Active && (addressDbConfig.DBConnection != null || addressDbConfig.UseValrezaConnection))
                    {
                        return addressDbConfig;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Turns line-item completion into this manager's event. Listener exceptions are logged
        /// here so they do not propagate back into the script processor.
        /// </summary>
        private void scriptProcessor_LineItemsCompleted(object sender, LineItemsCompletedEventArgs e)
        {
            try
            {
                OnLineItemsCompleted(e.FilePath, e.ElapsedMilliseconds, e.PageCount);
            }
            catch (Exception ex)
            {
                _log.Error(ex);
            }
        }

        /// <summary>
        /// Forwards page completion from the script processor, catching and logging listener
        /// exceptions.
        /// </summary>
        private void scriptProcessor_PageRecognitionCompleted(object sender, valreza.Learning.Core.IServices.Events.PageRecognitionCompletedEventArgs e)
        {
            try
            {
                OnPageCompleted(e.CurrentPage, e.FilePath, e.PageCount, e.ElapsedMilliseconds);
            }
            catch (Exception ex)
            {
                _log.Error(ex);
            }
        }

        /// <summary>
        /// Raises the same page-completed event as the page handler but has no try/catch, so
        /// listener exceptions reach the script processor that raised the event.
        /// </summary>
        private void _scriptProcessor_LineItemPageRecognitionCompleted(object sender, valreza.Learning.Core.IServices.Events.PageRecognitionCompletedEventArgs e)
        {
            OnPageCompleted(e.CurrentPage, e.FilePath, e.PageCount, e.ElapsedMilliseconds);
        }
        /// <summary>
        /// Reports training-field progress using the page total from OcrResults, then raises page
        /// completed. OcrResults must already be set when the learning processor raises this event.
        /// </summary>
        private void _learningProcessor_PageRecognitionCompleted(object sender, valreza.Learning.Core.IServices.Events.PageRecognitionCompletedEventArgs e)
        {
            base.EventManager.OnReportRecognitionProgress(e.CurrentPage, valreza.Learning.Core.IServices.Events.RecognitionStep.TrainingFields, OcrResults.PageCount, _currentDocument);
            OnPageCompleted(e.CurrentPage, e.FilePath, e.PageCount, e.ElapsedMilliseconds);
        }

        /// <summary>
        /// Same as the handler above, but reports the TrainingLineItems step.
        /// </summary>
        private void _learningProcessor_LineItemPageRecognitionCompleted(object sender, valreza.Learning.Core.IServices.Events.PageRecognitionCompletedEventArgs e)
        {
            base.EventManager.OnReportRecognitionProgress(e.CurrentPage, valreza.Learning.Core.IServices.Events.RecognitionStep.TrainingLineItems, OcrResults.PageCount, _currentDocument);
            OnPageCompleted(e.CurrentPage, e.FilePath, e.PageCount, e.ElapsedMilliseconds);
        }

        /// <summary>
        /// Replacing the container discards every cached supplier analyzer; they are built again on
        /// next use.
        /// </summary>
        public void ReInitializeSupplierFpAnalyzer()
        {
            base.EntityCache.SupplierFingerprintAnalyzer = new CacheContainer<ProfileClientKeyPair, object>();
        }

        /// <summary>
        /// Copies document-level results of linked fields into the matching line-item tables, so
        /// that each row carries the field value. Each step returns or skips quietly when a
        /// container, table, result or row is missing.
        /// </summary>
        private void ProcessLinkedField(RecognitionDocument currentDocument, Profile currentProfile)
        {
            ILineItemService lineItemService = ServiceFactory.Get<ILineItemService>();
            IProfileService profileService = ServiceFactory.Get<IProfileService>();
            LinkedFieldsContainer container = _fieldService.GetLinkedFieldsContainer(currentProfile.Id);

            if (container != null)
            {
                if (currentDocument.DataTables != null && currentDocument.DataTables.Count > 0)
                {
                    if (container.LinkedFieldsToColumns != null && container.LinkedFieldsToColumns.Count > 0)
                    {
                        // Only the tables relevant to the profile are considered. When there are
                        // none, no field is processed.
                        var relevantProfileTables = profileService.GetRelevantTablesForProfile(currentProfile, false);
                        if (relevantProfileTables == null || relevantProfileTables.Count == 0)
                            return;
                        foreach (Field field in container.LinkedFieldsToColumns.Values)
                        {
                            if (field == null) continue;

                            RecognitionResult result = currentDocument.GetFinalResult(field);
                            // A result is used only when it belongs to this field and has
                            // non-empty text.
                            if (result != null && result.FieldId == field.Id && !string.IsNullOrEmpty(result.Text))
                            {
                                foreach (LineItemTable profileLineItemTable in relevantProfileTables)
                                {
                                    // Only tables the field is attached to receive its value.
                                    bool isAttached = lineItemService.IsAttachedToTable(field, profileLineItemTable);
                                    if (isAttached)
                                    {
                                        // find the datatable in the current document which reflects the profile lineitemtable
                                        LineItemDataTable dataTable = currentDocument.GetFinalTable(profileLineItemTable.Id);
                                        if (dataTable != null && dataTable.Rows.Count > 0)
                                        {
                                            // Locking on the profile's table object serializes
                                            // concurrent updates that go through the same profile
                                            // table.
                                            lock (profileLineItemTable)
                                            {
                                                try
                                                {
                                                    List<LineItemDataRow> rows = dataTable.GetDataRows(profileLineItemTable);
                                                    var hasData = rows.Where(x =>
                                                    {
                                                        var datacell = x[field.Name];
                                                        return datacell != null && !string.IsNullOrWhiteSpace(datacell.Text);
                                                    }).ToArray();

                                                    // When any row already has text for this field, the
                                                    // table is left as it is and the loop moves on to
                                                    // the next profile table.
                                                    bool doTableOnce = hasData.Any();
                                                    if (doTableOnce)
                                                        continue;

                                                    foreach (LineItemDataRow row in rows)
                                                    {
                                                        LineItemDataCell cell = row[field.Name];
                                                        bool createdCell = false;
                                                        // When a row has no cell for the field, the column
                                                        // is added first if missing, then a cell is created
                                                        // from the result.
                                                        if (cell == null) // linked cell does not exist -> create one!
                                                        {
                                                            LineItemDataColumn tableColumn = dataTable.Columns[field.Name];
                                                            if (tableColumn == null)
                                                            {
                                                                // linked field colmun not present -> create one!
                                                                dataTable.Columns.Add(field.Name, field.InternalName, field.FieldTypes.Select(x => x.InternalName), field.Id);
                                                            }
                                                            cell = row.AddDataCell(field.Name, result.Text, result.InternalValue, result.ScaledRegion,
                                                                                   result.Region, result.Validity, result.Page, true);
                                                            createdCell = true;
                                                        }

                                                        // New or empty cells take every property from the
                                                        // field result.
                                                        if (createdCell || string.IsNullOrEmpty(cell.Text))
                                                        {
                                                            cell.Text = result.Text;
                                                            cell.InternalValue = result.InternalValue;
                                                            cell.Region = result.Region;
                                                            cell.Page = result.Page;
                                                            cell.ScaledRegion = result.ScaledRegion;
                                                            cell.RecognitionSource = result.RecognitionSource;
                                                            cell.IsLineItemResult = result.IsLineItemResult;
                                                            cell.LookupViewResult = result.LookupViewResult;
                                                            cell.Validity = result.Validity.Copy();
                                                        }
                                                        else
                                                        {
                                                            // A cell that already holds the same text only has
                                                            // its gaps filled. For example, a cell "42" with an
                                                            // empty region and page 0 takes the result's region
                                                            // and page 2, while a cell whose text differs from
                                                            // the result is left unchanged.
                                                            if (cell.Text == result.Text)
                                                            {
                                                                if (cell.Region == System.Drawing.Rectangle.Empty)
                                                                {
                                                                    cell.Region = result.Region;
                                                                }
                                                                if (cell.Page < 1)
                                                                {
                                                                    cell.Page = result.Page;
                                                                }
                                                            }
                                                        }
                                                    }
                                                }
                                                catch (Exception ex)
                                                {
                                                    RecognitionManager._log.Error(ex);
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Applies only the normalization rules among the capture intelligence rules to the current
        /// document and profile. Each rule runs in its own try block, so a failing rule is logged
        /// as a warning and the others still run.
        /// </summary>
        public void ProcessCiNormalization(Supplier supplier, Dictionary<int, RecognitionResult> formResults)
        {
            List<CiRule> ciRules = _manager.CIService.GetCaptureIntelligenceBase();
            foreach (CiRule ciRule in ciRules)
            {
                try
                {
                    if (ciRule.ValidityContainer.CiType == CaptureThis.Common.CaptureIntelligence.CiType.Normalization)
                    {
                        _manager.CiClass.ProcessCi(_currentDocument, _currentProfile,
                                                             supplier, ciRule,
                                                             _currentDocument.FreeFormResults, formResults);
                    }
                }
                catch (Exception ex)
                {
                    RecognitionManager._log.Warn(ex);
                }
            }
        }

        /// <summary>
        /// Prepares the supplier and profile state, builds the OCR data from the stream into the
        /// current document, then runs recognition under the "xmlFile" name. The order matters
        /// because each step uses the state the previous step left behind.
        /// </summary>
        public RecognitionDocument Recognize(Stream ocrStream, int profileId, string archiveId)
        {
            Supplier supplier = PreInitialization(profileId, null, null, archiveId, string.Empty);
            CreateOcr(ocrStream, archiveId, _currentDocument);
            recognize("xmlFile", supplier, archiveId, string.Empty);
            return _currentDocument;
        }

        #endregion Public Methods


    }
}

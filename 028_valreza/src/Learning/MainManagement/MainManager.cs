/*
 * MainManager gathers the learning services into one object and gets each of them from the service
 * factory it inherits. Its constructor runs Initialize, which fetches one instance of every
 * service, loads default recognition parameters and checks the application and database versions.
 * That check can throw and stop construction. Initialize can then warm the caches inside one unit
 * of work, prepare the free-form field mapping and build the CI rule class. Dispose clears the
 * entity caches once, guarded by two flags.
 */
#region using

using System;
using System.Collections.Generic;
using System.Linq;
using valreza.AF.Common.Logging;
using valreza.AF.Common.Tools;
using valreza.AF.Data.UnitOfWork;
using valreza.CaptureThis.Common.Profiles;
using valreza.CaptureThis.Common.Recognition;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.Fingerprints;
using valreza.Learning.Core.IServices.Version;
using valreza.Learning.Core.ServiceBase;
using valreza.Learning.Core.Services;
using valreza.Learning.Core.Services.CaptureIntelligence;
using valreza.Learning.Data.Cache.Cache;
using valreza.Learning.Data.IRepositories;
using valreza.Learning.Domain.Entities;
using valreza.Learning.Domain.Entities.Doctypes;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.VersionManagement;
using Ninject;

#endregion

namespace valreza.Learning.MainManagement
{
    /// <summary>
    /// Services are fetched once in Initialize and then handed out through read-only properties.
    /// Only CiClass, FreeformFieldMapper, RecognitionParameters and VersionUpdater can be replaced
    /// from outside.
    /// </summary>
    public class MainManager : ServiceBase, IMainManager, IDisposable
    {
        #region Fields

        /// <summary>
        /// One logger is shared by all instances. NeedsUpdate also reads its debug level to decide
        /// whether to warn.
        /// </summary>
        private static readonly ILog _log = LogManager.GetLogger(typeof (MainManager));

        /// <summary>
        /// InitializeCi builds this from the capture intelligence base. The CiClass setter can
        /// overwrite it.
        /// </summary>
        private ICiRuleService _ciClass;
        /// <summary>
        /// Initialize fills this with the default parameters. Each later call to Initialize
        /// overwrites any value set through the property.
        /// </summary>
        private LearningParameterConfiguration _recognitionParameters;

        /// <summary>
        /// When this is null, NeedsUpdate skips the version check and only logs a warning.
        /// </summary>
        private IVersionUpdater _versionUpdater;

        private IFormService _formService;

        private IProfileService _profileService;

        private IScriptService _scriptManagement;
        private IStatisticService _statisticManagement;
        private ISupplierService _supplierManagement;

        private IFingerprintService _fingerprintService;
        private IDmsFingerprintService _dmsFingerprintService;

        private ILearningFieldService _learningFieldService;

        private IFieldService _fieldService;

        private ICacheFieldService _cacheFieldManager;

        private IValueListService _valueListManager;

        private IFileService _fileManager;

        private IReleaseService _releaseManager;

        private ITestsetService _testsetService;

        private IDoctypeService _doctypeService;

        private ICIService _ciService;

        private IMultiPageService _mulitpageManager;

        private IAssemblyService _assemblyManager;

        private ILineItemService _lineItemService;

        private IResultService _resultService;
        
        /// <summary>
        /// _isDisposing and _isDisposed stop Dispose from running twice or running again while it
        /// is already running.
        /// </summary>
        private bool _isDisposed;
        private bool _isDisposing;

        #endregion

        #region ctor

        /// <summary>
        /// The field initializer runs before the constructor body, so the mapper exists when
        /// Initialize calls InitializeMapping. A mapper assigned later through the property is not
        /// initialized by this class.
        /// </summary>
        private IFreeFormFieldMapper _freeformFieldMapper = new FreeFormFieldMapper();
        
        /// <summary>
        /// These constructors are marked as errors, so calling them does not compile. They ignore
        /// the entity cache and extra flags and end at the injectable constructor.
        /// </summary>
        [Obsolete("use MainManager(bool initializeCache, IVersionUpdater versionUpdater)", true)]
        public MainManager(IEntityCache entityCache, bool initializeCache, IVersionUpdater versionUpdater)
            : this(initializeCache, versionUpdater)
        {
        }

        [Obsolete("use MainManager(bool initializeCache, IVersionUpdater versionUpdater)", true)]
        public MainManager(IEntityCache entityCache, bool initializeCache, bool obsoleteParameter, IVersionUpdater versionUpdater)
            : this(entityCache, initializeCache, versionUpdater)
        {
        }

        [Obsolete("use MainManager(bool initializeCache, IVersionUpdater versionUpdater)", true)]
        public MainManager(IEntityCache entityCache, bool initializeCache, bool obsoleteParameter, IVersionUpdater versionUpdater, bool cacheFormats)
            : this(entityCache, initializeCache, versionUpdater)
        {
        }
        
        [Obsolete("use MainManager(bool initializeCache, IVersionUpdater versionUpdater)", true)]
        public MainManager(IEntityCache entityCache, bool initializeCache, IVersionUpdater versionUpdater, bool cacheFormats)
            : this(initializeCache, versionUpdater)
        {
        }

        /// <summary>
        /// Ninject picks this constructor because of the Inject attribute. The updater is stored
        /// before Initialize because NeedsUpdate reads it.
        /// </summary>
        [Inject]
        public MainManager(bool initializeCache, IVersionUpdater versionUpdater)
        {
            _versionUpdater = versionUpdater;

            // If the version check fails, Initialize throws OperationCanceledException and no
            // instance is returned.
            Initialize(initializeCache);
        }

        [Obsolete("use MainManager(bool initializeCache, IVersionUpdater versionUpdater)", true)]
        public MainManager(bool initializeCache, IVersionUpdater versionUpdater, bool cacheFormats)
            : this(initializeCache, versionUpdater)
        {
        }

        #endregion

        #region public Properies

        /// <summary>
        /// This returns the entity cache held by the base class unchanged.
        /// </summary>
        public IEntityCache EntityCache
        {
            get
            {
                return base.EntityCache;
            }
        }

        #endregion

        /// <summary>
        /// Dispose also relies on this method.
        /// </summary>
        public void ClearEntityCache()
        {
            this.EntityCache.Clear();
        }

        public ICiRuleService CiClass
        {
            get { return _ciClass; }
            set { _ciClass = value; }
        }

        public IFreeFormFieldMapper FreeformFieldMapper
        {
            get { return _freeformFieldMapper; }
            set { _freeformFieldMapper = value; }
        }

        #region Init Cache

        /// <summary>
        /// The field, CI, assembly and doctype caches are all loaded through one shared unit of
        /// work, which is committed at the end. Any failure outside the profile step is logged and
        /// rethrown.
        /// </summary>
        public void InitializeCache()
        {
            try
            {
                _log.InfoFormat("InitializeCache");
                using (IUnitOfWork unitOfWork = this.CreateUnitOfWork())
                {
                    // The same flag goes to both InitCache calls and to InitDoctypeFieldCache.
                    var eagerLoading = true;
                    // initialize feldcache
                    var fieldMgr = this.ServiceFactory.Get<IFieldService>(unitOfWork);
                    fieldMgr.InitCache(eagerLoading);

                    // initialize ci cache
                    var ciService = this.ServiceFactory.Get<ICIService>(unitOfWork);
                    // The return value is discarded. The call is made only to load the CI data.
                    ciService.GetCaptureIntelligenceBase();

                    // initialize Assemblies cache
                    var assemblyRepository = this.RepositoryFactory.Get<IAssemblyRepository>(unitOfWork);
                    assemblyRepository.LoadAllAssemblies();

                    // initialize doctype cache
                    var doctypeMgt = this.ServiceFactory.Get<IDoctypeService>(unitOfWork);
                    doctypeMgt.InitCache(eagerLoading);
                    var doctypes = doctypeMgt.GetDoctypes();
                    // Errors in the profile step are logged and not rethrown, so the doctype field
                    // cache and the commit still run.
                    try
                    {
                        var fieldRechnungsbetrag = (Field) fieldMgr.GetField("Gross");
                        var doctypeRechnung = doctypes.FirstOrDefault(c => c.Name.ToUpper() == "RECHNUNG");
                        var doctypeGutschrift = doctypes.FirstOrDefault(c => c.Name.ToUpper() == "GUTSCHRIFT");

                        // If the field or either doctype is missing, no profile's
                        // DoctypeIdentifiers is changed.
                        if (fieldRechnungsbetrag != null && doctypeRechnung != null && doctypeGutschrift != null)
                        {
                            var profileService = this.ServiceFactory.Get<IProfileService>(unitOfWork);
                            var activeProfiles = profileService.GetAllActiveProfiles();
                            foreach (var profile in activeProfiles)
                            {
                                var doctypeIds = profile.DoctypeIds;
                                // Example: RECHNUNG has Id 3, GUTSCHRIFT has Id 7 and Gross has Id
                                // 12. A profile with DoctypeIds {3, 7, 9} gets {3: field 12, 7:
                                // field 12 with NegativePrefix}. A profile with {3} gets an empty
                                // dictionary.
                                if (doctypeIds != null && doctypeIds.Contains(doctypeRechnung.Id) && doctypeIds.Contains(doctypeGutschrift.Id))
                                {
                                    // A new dictionary is assigned each time, so running
                                    // InitializeCache again does not make Add fail on a duplicate
                                    // key.
                                    profile.DoctypeIdentifiers = new Dictionary<int, DoctypeIdentifier>();
                                    var identifier = new DoctypeIdentifier {FieldId = fieldRechnungsbetrag.Id};
                                    profile.DoctypeIdentifiers.Add(doctypeRechnung.Id, identifier);
                                    var identifierNegativ = new DoctypeIdentifier {FieldId = fieldRechnungsbetrag.Id, NegativePrefix = true};
                                    profile.DoctypeIdentifiers.Add(doctypeGutschrift.Id, identifierNegativ);
                                }
                                else
                                {
                                    profile.DoctypeIdentifiers = new Dictionary<int, DoctypeIdentifier>();
                                }
                            }
                        }
                    }
                    catch (Exception e)
                    {
                        _log.Error(e);
                    }
                    // This runs whether or not the profile step succeeded, and it runs before the
                    // commit.
                    doctypeMgt.InitDoctypeFieldCache(eagerLoading);
                    unitOfWork.Commit();
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                // The bare throw keeps the original stack trace for the caller.
                throw;
            }
        }

        /// <summary>
        /// This is only marked obsolete as a warning. The cache argument is ignored.
        /// </summary>
        [Obsolete]
        public void Initialize(IEntityCache x, bool initializeCache)
        {
            this.Initialize(initializeCache);
        }

        #endregion

        #region Initialization

        /// <summary>
        /// The order matters. Service fetches come first, then parameters and the version check,
        /// then the optional cache warm-up, then the mapping and CI. The mapping relies on the
        /// cache being loaded first.
        /// </summary>
        public void Initialize(bool initializeCache)
        {
            _log.Info("Initialize MainManager");

            _formService = this.ServiceFactory.Get<IFormService>();
            _profileService = this.ServiceFactory.Get<IProfileService>();
            _scriptManagement = this.ServiceFactory.Get<IScriptService>();
            _statisticManagement = this.ServiceFactory.Get<IStatisticService>();
            _supplierManagement = this.ServiceFactory.Get<ISupplierService>();
            _fingerprintService = this.ServiceFactory.Get<IFingerprintService>();
            _learningFieldService = this.ServiceFactory.Get<ILearningFieldService>();
            _fieldService = this.ServiceFactory.Get<IFieldService>();
            _cacheFieldManager = this.ServiceFactory.Get<ICacheFieldService>();
            _valueListManager = this.ServiceFactory.Get<IValueListService>();
            _fileManager = this.ServiceFactory.Get<IFileService>();
            _releaseManager = this.ServiceFactory.Get<IReleaseService>();
            _testsetService = this.ServiceFactory.Get<ITestsetService>();
            _doctypeService = this.ServiceFactory.Get<IDoctypeService>();
            _ciService = this.ServiceFactory.Get<ICIService>();
            _mulitpageManager = this.ServiceFactory.Get<IMultiPageService>();
            _assemblyManager = this.ServiceFactory.Get<IAssemblyService>();
            _lineItemService = this.ServiceFactory.Get<ILineItemService>();
            _resultService = this.ServiceFactory.Get<IResultService>();
            _dmsFingerprintService = this.ServiceFactory.Get<IDmsFingerprintService>();

            // Calling Initialize again resets any parameters assigned earlier through
            // RecognitionParameters.
            _recognitionParameters = LearningParameterConfigurationFactory.GetDefaultParameters();

            // The version check runs before any cache loading, so a version mismatch stops startup
            // before database reads.
            this.NeedsUpdate();

            if (initializeCache)
            {
                // When initializeCache is false, no cache is loaded here. InitializeMapping and
                // InitializeCi still run.
                this.InitializeCache();
            }

            //Mapping is ready after inizialize cache
            _freeformFieldMapper.InitializeMapping();

            // The CI class is built last, after the caches and mapping are ready.
            this.InitializeCi();
        }

        /// <summary>
        /// InitializeCi is called on a newly fetched service, but the data points are read from the
        /// _ciService instance held since Initialize. The class built from them replaces CiClass.
        /// </summary>
        public void InitializeCi()
        {
            var ciService = this.ServiceFactory.Get<ICIService>();
            ciService.InitializeCi();

            var universalDataPoints = this._ciService.GetCaptureIntelligenceBase();
            // The builder gets null and false, and only its CreateCiClass result is used.
            var builder = new ClassBuilder(null, false);
            CiClass = builder.CreateCiClass(universalDataPoints);
        }

        /// <summary>
        /// This has an empty body, so calling it changes no state.
        /// </summary>
        public void Reset()
        {
        }

        #endregion

        /// <inheritdoc/>
        public bool IsDisposed
        {
            get { return _isDisposed; }
        }

        /// <inheritdoc/>
        public bool IsDisposing
        {
            get { return _isDisposing; }
        }


        #region private-Methods

        /// <summary>
        /// The method throws only when the database is not up to date and the assembly is not older
        /// than the database. A database newer than the code only produces a warning.
        /// </summary>
        private void NeedsUpdate()
        {
            if (_versionUpdater == null)
            {
                // The missing-updater warning is logged only on a developer machine or when debug
                // logging is enabled.
                if (DebugTools.IsDeveloperPC() || _log.IsDebugEnabled)
                {
                    _log.Warn("VersionUpdater not set-> The current version will not be checked!");
                }
                return;
            }

            var versionService = this.ServiceFactory.Get<IVersionService>();
            versionService.Reset();
            // The version service is reset and the database is checked for emptiness before the
            // updater compares versions.
            versionService.CheckForEmptyDatabase();

            // The updater is reset so that CheckForUpdate computes a fresh result.
            _versionUpdater.Reset();
            var result = _versionUpdater.CheckForUpdate(false);

            // If either version is null, the comparison is skipped and only IsUpToDate decides.
            // Example: assembly 2.1 and database 2.3 log a warning and return without throwing,
            // even when IsUpToDate is false.
            if (result.AssemblyVersion != null && result.DataBaseVersion != null)
            {
                if (result.AssemblyVersion < result.DataBaseVersion)
                {
                    _log.WarnFormat("Datenbank ist neuer als die Code-Version");
                    return;
                }
            }

            if (!result.IsUpToDate)
            {
                // Callers can catch this exception type to close the application, and they can
                // identify it by its message text.
                throw new OperationCanceledException("NeededUpdateApplicationClose");
            }
        }

        #endregion

        #region public Properties

        /// <inheritdoc />
        public LearningParameterConfiguration RecognitionParameters
        {
            get { return _recognitionParameters; }
            set { _recognitionParameters = value; }
        }

        /// <inheritdoc />
        public IFormService FormService
        {
            get { return _formService; }
        }

        public IResultService ResultService
        {
            get { return _resultService; }
        }

        public ILineItemService LineItemService
        {
            get { return _lineItemService; }
        }

        public IAssemblyService AssemblyManager
        {
            get { return _assemblyManager; }
        }

        public IMultiPageService MultipageManager
        {
            get { return _mulitpageManager; }
        }

        public ICIService CIService
        {
            get { return _ciService; }
        }

        public IDoctypeService DoctypeService
        {
            get { return _doctypeService; }
        }

        public ITestsetService TestsetService
        {
            get { return _testsetService; }
        }

        public IReleaseService ReleaseManager
        {
            get { return _releaseManager; }
        }

        public IFileService FileManager
        {
            get { return _fileManager; }
        }

        public IValueListService ValueListManager
        {
            get { return _valueListManager; }
        }

        public ICacheFieldService CacheFieldManager
        {
            get { return _cacheFieldManager; }
        }

        public IFieldService FieldService
        {
            get { return _fieldService; }
        }

        public ILearningFieldService LearningFieldService
        {
            get { return _learningFieldService; }
        }

        public IFingerprintService FingerprintService
        {
            get
            {
                return this._fingerprintService;
            }
        }

        public IDmsFingerprintService DmsFingerprintService
        {
            get
            {
                return this._dmsFingerprintService;
            }
        }

        public IScriptService ScriptManagement
        {
            get { return _scriptManagement; }
        }

        public IStatisticService StatisticManagement
        {
            get { return _statisticManagement; }
        }

        public ISupplierService SupplierManagement
        {
            get { return _supplierManagement; }
        }

        public IProfileService ProfileService
        {
            get { return _profileService; }
        }

        /// <summary>
        /// NeedsUpdate is only called from Initialize, so replacing the updater afterwards has no
        /// effect unless Initialize runs again.
        /// </summary>
        public IVersionUpdater VersionUpdater
        {
            get { return _versionUpdater; }
            set { _versionUpdater = value; }
        }

        #endregion

        #region dispose

        /// <summary>
        /// Each call after the first, or any call made while disposing, returns at once.
        /// </summary>
        public void Dispose()
        {
            if (_isDisposing || _isDisposed)
            {
                return;
            }
            _isDisposing = true;

            // The base event manager may be absent, so it is disposed only when it is set.
            if (base.EventManager != null)
                base.EventManager.Dispose();

            ClearEntityCache();
            // The learning field cache is cleared separately, after the general entity cache.
            this.EntityCache.LearningFieldCacheManager.Clear();


            // _isDisposed is set only after all the clearing calls return. If one of them throws,
            // _isDisposing stays true and later Dispose calls return at once.
            _isDisposing = false;
            _isDisposed = true;
            GC.SuppressFinalize(this);
        }

        #endregion

        #region Removed

        /// <summary>
        /// This delegates to the entity cache's ClearFromRecognition, unlike ClearEntityCache,
        /// which calls Clear.
        /// </summary>
        public void ClearEntityCacheFromRecognition()
        { 
            EntityCache.ClearFromRecognition();
        }

        #endregion
    }
}

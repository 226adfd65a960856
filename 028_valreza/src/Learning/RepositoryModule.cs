/*
 * Registers the learning application's data-access services with a Ninject kernel. Load only calls
 * LoadDatabaseModules, which binds each repository and factory interface to a concrete class. A
 * binding with no scope gives a new instance each time it is resolved. InSingletonScope shares one
 * instance for the kernel's lifetime, and InThreadScope shares one instance per thread. A few
 * bindings qualify a type with a partial or full namespace, which fixes where the compiler looks
 * that type up among the many imported namespaces.
 */
using valreza.AF.Common.Logging;
using valreza.AF.Data.Repositories;
using valreza.Data;
using valreza.Learning.Data.Cache.Cache;
using valreza.Learning.Data.IRepositories;
using valreza.Learning.Data.IRepositories.Addresses;
using valreza.Learning.Data.IRepositories.Addresses.Clients;
using valreza.Learning.Data.IRepositories.Authentication;
using valreza.Learning.Data.IRepositories.CaptureIntelligence;
using valreza.Learning.Data.IRepositories.Completion;
using valreza.Learning.Data.IRepositories.Converter;
using valreza.Learning.Data.IRepositories.Email;
using valreza.Learning.Data.IRepositories.Fingerprints;
using valreza.Learning.Data.IRepositories.Fingerprints.DMS;
using valreza.Learning.Data.IRepositories.HealthMonitor;
using valreza.Learning.Data.IRepositories.ImportExport;
using valreza.Learning.Data.IRepositories.KnowledgeLookup;
using valreza.Learning.Data.IRepositories.Licensing;
using valreza.Learning.Data.IRepositories.Log;
using valreza.Learning.Data.IRepositories.Lookup;
using valreza.Learning.Data.IRepositories.LineItems;
using valreza.Learning.Data.IRepositories.MT940;
using valreza.Learning.Data.IRepositories.Reports;
using valreza.Learning.Data.IRepositories.SLA;
using valreza.Learning.Data.IRepositories.SpellCheck;
using valreza.Learning.Data.IRepositories.SplitThis;
using valreza.Learning.Data.IRepositories.TimeLog;
using valreza.Learning.Data.IRepositories.TrainingsFolder;
using valreza.Learning.Data.IRepositories.ValueListNormalizedValues;
using valreza.Learning.Data.IRepositories.Version;
using valreza.Learning.Data.Repositories;
using valreza.Learning.Data.Repositories.Addresses;
using valreza.Learning.Data.Repositories.Addresses.Clients;
using valreza.Learning.Data.Repositories.Authentication;
using valreza.Learning.Data.Repositories.CaptureIntelligence;
using valreza.Learning.Data.Repositories.Completion;
using valreza.Learning.Data.Repositories.Converter;
using valreza.Learning.Data.Repositories.Email;
using valreza.Learning.Data.Repositories.Fingerprints;
using valreza.Learning.Data.Repositories.Fingerprints.DMS;
using valreza.Learning.Data.Repositories.HealthMonitor;
using valreza.Learning.Data.Repositories.ImportExport;
using valreza.Learning.Data.Repositories.KnowledgeLookup;
using valreza.Learning.Data.Repositories.Lookup;
using valreza.Learning.Data.Repositories.LineItems;
using valreza.Learning.Data.Repositories.MT940;
using valreza.Learning.Data.Repositories.Reports;
using valreza.Learning.Data.Repositories.SLA;
using valreza.Learning.Data.Repositories.SpellCheck;
using valreza.Learning.Data.Repositories.SplitThis;
using valreza.Learning.Data.Repositories.TrainingsFolder;
using valreza.Learning.Data.Repositories.ValueListNormalizedValues;
using valreza.Learning.Data.Repositories.ValueMapping;
using valreza.Learning.Data.Repositories.WorkflowObservation;
using valreza.Learning.Core.Services.Validation;
using Ninject.Modules;
using valreza.Learning.Data.IRepositories.Ldap;
using valreza.Learning.Data.Repositories.Ldap;

namespace valreza.Learning
{
    /// <summary>
    /// Ninject calls Load when this module is loaded into a kernel. Each interface in this module
    /// is bound once; a second Bind for the same interface would leave a plain Get for it with more
    /// than one matching binding.
    /// </summary>
    public class RepositoryModule : NinjectModule
    {
        

        /// <summary>
        /// This is the module's only entry point, and every registration happens in
        /// LoadDatabaseModules.
        /// </summary>
        public override void Load()
        {
            LoadDatabaseModules();
        }

        #region private members

        private void LoadDatabaseModules()
        {
            // _log is a static readonly field, so it is already initialized here even though it is
            // declared at the end of the class.
            _log.InfoFormat("LoadDatabaseModules");
            // Both connection factories are singletons, so every repository that depends on them
            // receives the same factory instance for as long as the kernel lives.
            Bind<IDBConnectionFactory>().To<DBConnectionFactory>().InSingletonScope();
            Bind<ILdapConnectionFactory>().To<LdapConnectionFactory>().InSingletonScope();

            // These two bindings have no scope, so a new LdapRepository or UnitOfWorkFactory is
            // built on every request. The unit-of-work types carry their full namespace because no
            // using directive imports valreza.AF.Data.UnitOfWork.
            Bind<ILdapRepository>().To<LdapRepository>();
            Bind<valreza.AF.Data.UnitOfWork.IUnitOfWorkFactory>().To<valreza.AF.Data.UnitOfWork.UnitOfWorkFactory>();

            // With thread scope, callers on the same thread share one RepositoryFactory, and one
            // DatabaseAdapter on the next line, while other threads get their own. A singleton
            // that depends on either keeps the instance of the thread that first resolved it.
            Bind<IRepositoryFactory>().To<RepositoryFactory>().InThreadScope();
            Bind<IDatabaseAdapter>().To<DatabaseAdapter>().InThreadScope();

            // One EntityCache serves the whole kernel, so whatever it holds is visible to every
            // thread and consumer.
            Bind<IEntityCache>().To<EntityCache>().InSingletonScope();
            #region Learning
            // These two repositories are singletons, so any per-instance state they keep is shared
            // by every consumer. Changing their scope changes that sharing.
            Bind<IDocumentMonitorFilterRepository>().To<DocumentMonitorFilterRepository>().InSingletonScope();
            Bind<ITrainingUserSettingsRepository>().To<TrainingUserSettingsRepository>().InSingletonScope();
            // From here on, most bindings have no scope, so each injection receives a fresh
            // repository instance.
            Bind<IVersionRepository>().To<VersionRepository>();
            Bind<ITimeLogRepository>().To<TimeLogRepository>();
            // Data.Repositories resolves relative to the enclosing valreza.Learning namespace,
            // i.e. valreza.Learning.Data.Repositories.
            Bind<IAssemblyRepository>().To<Data.Repositories.AssemblyRepository>();
            // Like the line above, Data.Repositories.Tasks is resolved relative to
            // valreza.Learning, so TaskRepository comes from
            // valreza.Learning.Data.Repositories.Tasks.
            Bind<ITaskRepository>().To<Data.Repositories.Tasks.TaskRepository>();

            // CiRepository and the unqualified names that follow are found through the using
            // directives for the valreza.Learning.Data namespaces. If a simple name existed in two
            // imported namespaces, the reference would be ambiguous and fail to compile until it
            // is qualified, as is done elsewhere in this method.
            Bind<ICiRepository>().To<CiRepository>();
            Bind<IODBCSettingRepository>().To<ODBCSettingRepository>();
            Bind<IDoctypeRepository>().To<DoctypeRepository>();
            Bind<IFieldRepository>().To<FieldRepository>();
            Bind<IFileRepository>().To<FileRepository>();
            Bind<IFingerprintRepository>().To<FingerprintRepository>();
            Bind<IDmsFingerprintRepository>().To<DmsFingerprintRepository>();
            Bind<IFormRepository>().To<FormRepository>();
            Bind<ILastChangeOnRepository>().To<LastChangeOnRepository>();
            Bind<ILearningFieldRepository>().To<LearningFieldRepository>();
            Bind<ILicensingRepository>().To<LicensingRepository>();
            Bind<ILineItemTypeRepository>().To<LineItemTypeRepository>();
            Bind<ILineItemTableRepository>().To<LineItemTableRepository>();
            Bind<ITrainedLineItemRepository>().To<TrainedLineItemRepository>();
            Bind<ILineItemFormatContainerRepository>().To<LineItemFormatContainerRepository>();
            Bind<ILineItemRepository>().To<LineItemRepository>();
            Bind<IRecognizedLineItemRepository>().To<RecognizedLineItemRepository>();
            Bind<IUserLoginRepository>().To<UserLoginRepository>();
            Bind<IPermissionLoginRepository>().To<PermissionLoginRepository>();
            Bind<IGroupLoginRepository>().To<GroupLoginRepository>();
            Bind<IProfileRepository>().To<ProfileRepository>();
            Bind<IBarcodeRepository>().To<BarcodeRepository>();
            Bind<IReadDatabaseRepository>().To<ReadDatabaseRepository>();
            Bind<IDatabaseNonQueryRepository>().To<DatabaseNonQueryRepository>();
            Bind<IDatabaseSizeRepository>().To<DatabaseSizeRepository>();
            Bind<IReleaseRepository>().To<ReleaseRepository>();
            Bind<IScriptRepository>().To<ScriptRepository>();
            Bind<IStatisticRepository>().To<StatisticRepository>();
            Bind<ISupplierRepository>().To<SupplierRepository>();
            Bind<ITestsetRepository>().To<TestsetRepository>();
            Bind<IValueListRepository>().To<ValueListRepository>();
            Bind<IResultRepository>().To<ResultRepository>();
            Bind<IRecognitionResultRepository>().To<RecognitionResultRepository>();
            Bind<ITrainingResultRepository>().To<TrainingResultRepository>();
            Bind<ITrainedLineItemSetRepository>().To<TrainedLineItemSetRepository>();
            // The interface is taken from valreza.Learning.Data.Repositories, not from the
            // IRepositories namespaces imported above.
            Bind<Data.Repositories.IFingerprintLockRepository>().To<FingerprintLockRepository>();

            //lookup
            Bind<ILookupTableRepository>().To<LookupTableRepository>();
            Bind<ILookupRuleRepository>().To<LookupRuleRepository>();
            Bind<ILookupRuleNHRepository>().To<LookupRuleNHRepository>();
            Bind<ILookupConflictRepository>().To<LookupConflictRepository>();
            Bind<ICustomConditionTypeRepository>().To<CustomConditionTypeRepository>();

            Bind<IRegexListRepository>().To<RegexListRepository>();
            Bind<IAllowedValuesListRepository>().To<AllowedValuesListRepository>();
            // IKnowledgeLookupRepository is bound to KnowledgeLookupNormalizedValueRepository, a
            // class whose name differs from the interface. Consumers that ask for the interface
            // receive that class.
            Bind<IKnowledgeLookupRepository>().To<KnowledgeLookupNormalizedValueRepository>();

            Bind<IFieldTypeRepository>().To<FieldTypeRepository>();
            Bind<IDataStateRepository>().To<DataStateRepository>();
            Bind<IBaseFormatRepository>().To<BaseFormatRepository>();
            Bind<IAttachedFormatRepository>().To<AttachedFormatRepository>();
            Bind<ISpecialFormatRepository>().To<SpecialFormatRepository>();
            Bind<IDocumentExportStateRepository>().To<DocumentExportStateRepository>();
            Bind<IDocumentImportStateRepository>().To<DocumentImportStateRepository>();

            // AddressRepository and ClientRepository come from the Addresses and Addresses.Clients
            // namespaces imported above.
            Bind<IAddressRepository>().To<AddressRepository>();
            Bind<IClientRepository>().To<ClientRepository>();

            Bind<IOcrFileRepository>().To<OcrFileRepository>();
            Bind<INormalizationRepository>().To<NormalizationRepository>();
            Bind<IReportRepository>().To<ReportRepository>();
            Bind<IDataSyncHistoryRepository>().To<DataSyncHistoryRepository>();
            Bind<IRecognitionDocumentRepository>().To<RecognitionDocumentRepository>();
            Bind<ILogRepository>().To<LogRepository>();
            Bind<ISystemLogRepository>().To<SystemLogRepository>();

            #region HealthMonitor
            Bind<IHealthMonitorRepository>().To<HealthMonitorRepository>();
            #endregion // HealthMonitor

            //spellcheck
            Bind<ISpellCheckDictionaryRepository>().To<SpellCheckDictionaryRepository>();
            Bind<IAutoCorrectionRepository>().To<AutoCorrectionRepository>();

            //arxconverter
            Bind<IConversationRepository>().To<ConversationRepository>();

            //cleanup
            Bind<ISplitThisRepository>().To<SplitThisRepository>();
            Bind<IAppSettingsRepository>().To<AppSettingsRepository>();
            Bind<IIPRepository>().To<IPRepository>();
            Bind<IStationConfigRepository>().To<StationConfigRepository>();
            Bind<ICleanupRepository>().To<CleanupRepository>();
            Bind<IDataBaseMaintenanceRepository>().To<DataBaseMaintenanceRepository>();
            Bind<IPermanentDocumentLogRepository>().To<PermanentDocumentLogRepository>();
            Bind<ICustomObjectRepository>().To<CustomObjectRepository>();
            Bind<IDocumentRepository>().To<DocumentRepository>();

            Bind<IDeveloperUtilsRepository>().To<DeveloperUtilsRepository>();
            Bind<IDuplicateRecordRepository>().To<DuplicateRecordRepository>();

            Bind<ISupplierStatisticRepository>().To<SupplierStatisticRepository>();
            Bind<ITablesStatisticConfigurationRepository>().To<TablesStatisticConfigurationRepository>();
            Bind<ITableStatisticRepository>().To<TableStatisticRepository>();
            Bind<IDarkProcessingAnalysisRepository>().To<DarkProcessingAnalysisRepository>();


            Bind<IClientEmailRepository>().To<ClientEmailRepository>();
            Bind<IValueMappingRepository>().To<ValueMappingRepository>();
            
            #region Emails
            Bind<IEmailTrustRepository>().To<EmailTrustRepository>();

            #endregion

            Bind<IDocumentExportRepository>().To<DocumentExportRepository>();
            Bind<ILoginLogRepository>().To<LoginLogRepository>();
            Bind<IMaintenanceRepository>().To<MaintenanceRepository>();

            Bind<ITrainingsFolderRepository>().To<TrainingsFolderRepository>();

            Bind<ICompletionFieldBehaviorRepository>().To<CompletionFieldBehaviorRepository>();
            Bind<ISlaRepository>().To<SlaRepository>();

            Bind<IFieldValueTimeSeriesDataRepository>().To<FieldValueTimeSeriesDataRepository>();
            Bind<IArchiveSearchRepository>().To<ArchiveSearchRepository>();
            Bind<IValueListNormalizedValuesRepository>().To<ValueListNormalizedValuesRepository>();

            #region Validation
            // Validation resolves to valreza.Learning.Validation. This binding is a singleton, so
            // one InternalRepository serves every caller of IValidationRepository.
            Bind<Validation.IRepositories.IValidationRepository>().To<InternalRepository>().InSingletonScope();
            #endregion

            // Mt940Repository is found through the imported
            // valreza.Learning.Data.Repositories.MT940 namespace.
            Bind<IMt940Repository>().To<Mt940Repository>();

            // Both sides are written relative to valreza.Learning, which pins the Email namespaces
            // of interface and implementation.
            Bind<Data.IRepositories.Email.IAzureUserTokenCacheRepository>().To<Data.Repositories.Email.AzureUserTokenCacheSqlRepository>();
            // The implementation is named with its full namespace,
            // valreza.Learning.Data.IRepositories, so it is not looked up among the imported
            // Repositories namespaces.
            Bind<IDatasourceRepository>().To<valreza.Learning.Data.IRepositories.DatasourceRepository>(); 
            Bind<IFactualCheckTimeTracingRepository>().To<FactualCheckTimeTracingRepository>();
            // Unlike most repositories here, this binding is a singleton. One
            // CompletionComputerLocalUserSettingsJsonRepository instance, and any state it holds,
            // is shared by all consumers in the kernel.
            Bind<ICompletionComputerLocalUserSettingsRepository>().To<CompletionComputerLocalUserSettingsJsonRepository>().InSingletonScope();


            
            #endregion
        }

        #endregion private members

        #region members

        /// <summary>
        /// Being static, the logger is created once per type and is ready before Load runs. Passing
        /// typeof(RepositoryModule) names the log source after this class.
        /// </summary>
        private static readonly ILog _log = LogManager.GetLogger(typeof(RepositoryModule));

        #endregion members
    }
}

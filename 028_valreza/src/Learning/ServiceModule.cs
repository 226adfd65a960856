/*
 * Registers, in one Ninject module, which class the dependency-injection kernel builds for each
 * service interface of the learning application, and how long each built object lives. Ninject
 * calls Load when the module is added to a kernel, and Load hands straight off to
 * LoadDatabaseModules, which makes all the registrations in one pass. A binding with no scope call
 * builds a new object for every request, InThreadScope keeps one object per thread, and
 * InSingletonScope keeps one object for the whole kernel. The two logging interfaces get their
 * class from flags on ApplicationExecutableHelper, read while the module loads, and
 * IPageSkipChecker is registered with Rebind so that it replaces any earlier registration. Nothing
 * is constructed here; objects are built only when a consumer resolves an interface.
 */
using Ninject.Modules;
using valreza.AF.Core.Services;
using valreza.AF.Data;
using valreza.AF.Data.Repositories;
using valreza.CaptureIntelligence.Services.ODBC;
using valreza.CaptureThis.Common.Recognition;
using valreza.CaptureThis.Common.Tools;
using valreza.Data;
using valreza.Fingerprints.Services;
using valreza.ImportExport.DocumentContainerExport;
using valreza.ImportExport.DocumentContainerExport.StandardExport;
using valreza.ImportExport.ExternalDataImport;
using valreza.ImportExport.ExternalDataImport.DataManipulation;
using valreza.ImportExport.RemoteObjectRepository;
using valreza.ElectronicDataInterchange.Validation;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.Addresses;
using valreza.Learning.Core.IServices.Addresses.Clients;
using valreza.Learning.Core.IServices.Addresses.Recognition;
using valreza.Learning.Core.IServices.Anonymization;
using valreza.Learning.Core.IServices.Booking;
using valreza.Learning.Core.IServices.CaptureIntelligence;
using valreza.Learning.Core.IServices.Classification;
using valreza.Learning.Core.IServices.Completion;
using valreza.Learning.Core.IServices.Converter;
using valreza.Learning.Core.IServices.CSVImportExport;
using valreza.Learning.Core.IServices.Email;
using valreza.Learning.Core.IServices.Fingerprints;
using valreza.Learning.Core.IServices.Formats;
using valreza.Learning.Core.IServices.HealthMonitor;
using valreza.Learning.Core.IServices.Ldap;
using valreza.Learning.Core.IServices.Licensing;
using valreza.Learning.Core.IServices.Log;
using valreza.Learning.Core.IServices.Login;
using valreza.Learning.Core.IServices.Lookup;
using valreza.Learning.Core.IServices.Mail;
using valreza.Learning.Core.IServices.MT940;
using valreza.Learning.Core.IServices.OrganizationLevel;
using valreza.Learning.Core.IServices.PersonalAccount;
using valreza.Learning.Core.IServices.Recognition;
using valreza.Learning.Core.IServices.Reports;
using valreza.Learning.Core.IServices.RegexLists;
using valreza.Learning.Core.IServices.Scaling;
using valreza.Learning.Core.IServices.SLA;
using valreza.Learning.Core.IServices.SpellCheck;
using valreza.Learning.Core.IServices.Tasks;
using valreza.Learning.Core.IServices.TimeLog;
using valreza.Learning.Core.IServices.Training;
using valreza.Learning.Core.IServices.TrainingsFolder;
using valreza.Learning.Core.IServices.ValueLists;
using valreza.Learning.Core.IServices.Version;
using valreza.Learning.Core.Services;
using valreza.Learning.Core.Services.Addresses;
using valreza.Learning.Core.Services.Addresses.Clients;
using valreza.Learning.Core.Services.Addresses.Recognition;
using valreza.Learning.Core.Services.Anonymization;
using valreza.Learning.Core.Services.Authentication;
using valreza.Learning.Core.Services.Booking;
using valreza.Learning.Core.Services.CaptureIntelligence;
using valreza.Learning.Core.Services.Classification;
using valreza.Learning.Core.Services.Converter;
using valreza.Learning.Core.Services.CSVImportExport;
using valreza.Learning.Core.Services.Email;
using valreza.Learning.Core.Services.ERP;
using valreza.Learning.Core.Services.FileNameDataConverter;
using valreza.Learning.Core.Services.Formate;
using valreza.Learning.Core.Services.Fuzzy;
using valreza.Learning.Core.Services.HealthMonitor;
using valreza.Learning.Core.Services.Keyword.KeywordCheck;
using valreza.Learning.Core.Services.Keyword.KeywordRecognition;
using valreza.Learning.Core.Services.KnowledgeLookup;
using valreza.Learning.Core.Services.Ldap;
using valreza.Learning.Core.Services.Licensing;
using valreza.Learning.Core.Services.ImportExport;
using valreza.Learning.Core.Services.RecogitionDocuments;
using valreza.Learning.Core.Services.Recognition.Results;
using valreza.Learning.Core.Services.Scaling;
using valreza.Learning.Core.Services.Tasks;
using valreza.Learning.Core.Services.ODBC;
using valreza.Learning.Core.Services.Maintenance;
using valreza.Learning.Core.Services.ConverterServices;
using valreza.Learning.Core.Services.Log;
using valreza.Learning.Core.Services.Lookup;
using valreza.Learning.Core.Services.Lookups;
using valreza.Learning.Core.Services.LearningFieldManagement;
using valreza.Learning.Core.Services.LineItems;
using valreza.Learning.Core.Services.LineItems.Recognition;
using valreza.Learning.Core.Services.LineItems.Training;
using valreza.Learning.Core.Services.Mail;
using valreza.Learning.Core.Services.MT940;
using valreza.Learning.Core.Services.OrganizationLevel;
using valreza.Learning.Core.Services.PersonalAccount;
using valreza.Learning.Core.Services.Recognition;
using valreza.Learning.Core.Services.Recognition.FullText;
using valreza.Learning.Core.Services.Reports;
using valreza.Learning.Core.Services.SLA;
using valreza.Learning.Core.Services.Statistic;
using valreza.Learning.Core.Services.Suppliers;
using valreza.Learning.Core.Services.TimeLog;
using valreza.Learning.Core.Services.Training;
using valreza.Learning.Core.Services.TrainingsFolder;
using valreza.Learning.Core.Services.ValueLists;
using valreza.Learning.Core.Services.ValueListNormalizedValues;
using valreza.Learning.Core.Services.Validation;
using valreza.Learning.Core.Services.SpellCheck;
using valreza.Learning.Data.Cache;
using valreza.Learning.MainManagement;
using valreza.Learning.Core.Services.Support;
using valreza.SplitThis.Core.IServices;
using valreza.SplitThis.Core.Services;
using valreza.VectorFingerprints.Services;
using valreza.Translation.Service;
using valreza.Fingerprints.DMS.Services;
using valreza.Learning.Data.IRepositories;
using valreza.Learning.Data.Repositories;

namespace valreza.Learning
{
    /// <summary>
    /// Holds no state of its own; its only effect is on the binding table of the kernel it is
    /// loaded into. An interface registered here with Bind must not also get a plain Bind from
    /// another module in the same kernel. If it does, a single resolution of that interface finds
    /// two matching bindings and Ninject throws instead of choosing one.
    /// </summary>
    public class ServiceModule : NinjectModule
    {
        /// <summary>
        /// The override is the hook Ninject calls during module loading. Because it only delegates,
        /// every registration made by this module comes from LoadDatabaseModules.
        /// </summary>
        public override void Load()
        {
            // Running the registrations inside Load means they are in place before any consumer
            // can resolve a service from the kernel.
            this.LoadDatabaseModules();
        }

        /// <summary>
        /// Public, so it can also be called outside Load. Each call adds a fresh set of bindings,
        /// so a second call on the same kernel leaves two bindings for every interface registered
        /// with Bind, and those interfaces can no longer be resolved singly. Apart from the Rebind
        /// below, the order of the calls does not affect resolution. Ninject looks bindings up by
        /// interface at the moment an object is requested, not at the moment it is registered. A
        /// class whose constructor asks for an interface with no binding fails when it is resolved,
        /// not while this method runs.
        /// </summary>
        public void LoadDatabaseModules()
        {
            #region EventManager

            // Singleton: every consumer of IEventManager in this kernel, on any thread, receives
            // the same EventManager object. A singleton keeps the dependencies it was given when
            // first built, even those that are transient or thread-scoped.
            this.Bind<IEventManager>().To<EventManager>().InSingletonScope();

            #endregion

            #region PageSkipChecker

            // Rebind, unlike the Bind calls around it, first removes any binding for
            // IPageSkipChecker already present in the kernel, for example one added by a module
            // loaded earlier. It then adds this one, so resolution always finds exactly one
            // binding. The single PageSkipChecker instance is then shared kernel-wide.
            this.Rebind<IPageSkipChecker>().To<PageSkipChecker>().InSingletonScope();

            #endregion

            #region ReportGenerator

            // Thread scope means each thread gets its own ReportGenerator on its first request and
            // reuses it afterwards; another thread gets a different object. The scope is tied to
            // the thread object, so a pooled thread keeps its instance across unrelated work
            // items. The partial name Core.Services.Reports resolves from the enclosing
            // valreza.Learning namespace to valreza.Learning.Core.Services.Reports.
            this.Bind<Core.Services.Reports.IReportGenerator>()
                .To<Core.Services.Reports.ReportGenerator>().InThreadScope();

            #endregion

            #region ServiceFactory

            // One ServiceFactory per thread. A consumer that hands its factory to another thread
            // keeps using the instance created for the thread that resolved it, not one belonging
            // to the new thread.
            this.Bind<IServiceFactory>().To<ServiceFactory>().InThreadScope();

            #endregion

            #region PerformanceLog
            // The flags are read only while the module loads. The binding chosen then stays for
            // the kernel's lifetime, even if the flags would read differently later. Example: with
            // IsUnitTest false and IsUpdater true, the condition is true, so ILogService resolves
            // to LogService. With both flags false, the else branch registers
            // LogServiceWithInsertQueue instead.
            if (ApplicationExecutableHelper.IsUnitTest
                || ApplicationExecutableHelper.IsUpdater)
            {
                // Either branch registers a singleton, so a process holds one log service object
                // however many consumers ask for ILogService.
                this.Bind<ILogService>().To<LogService>().InSingletonScope();
            }
            else
            {
                // As a singleton, this one LogServiceWithInsertQueue object is shared by every
                // thread that logs through ILogService in this kernel.
                this.Bind<ILogService>().To<LogServiceWithInsertQueue>().InSingletonScope();
            }
            #endregion

            #region SytemLog
            // Same two flags and same split as the log service above. In a given process, both log
            // interfaces therefore get the plain variant or both get the insert-queue variant, as
            // long as the flags return the same values on both reads.
            if (ApplicationExecutableHelper.IsUnitTest
                || ApplicationExecutableHelper.IsUpdater)
            {
                this.Bind<ISystemLogService>().To<SystemLogService>().InSingletonScope();
            }
            else
            {
                // Singleton as well, so system log entries from every thread go through one
                // SystemLogServiceWithInsertQueue object.
                this.Bind<ISystemLogService>().To<SystemLogServiceWithInsertQueue>().InSingletonScope();
            }
            #endregion

            #region EntityService

            // No scope call, so the binding is transient: each resolution of
            // IEntityCacheInitializer builds a new EntityCacheInitializer. The class is written
            // with its full namespace.
            this.Bind<IEntityCacheInitializer>().To<valreza.Learning.Core.Services.EntityCacheInitializer>();

            #endregion

            #region LastUpdate

            // Transient; the class is named through the partial path Core.Services.Version, which
            // resolves under valreza.Learning.
            this.Bind<IVersionService>().To<Core.Services.Version.VersionService>();

            #endregion

            #region UserService

            // One ProfileService per thread. Code running on one thread never receives the
            // instance created for another thread.
            this.Bind<IProfileService>().To<ProfileService>().InThreadScope();

            #endregion

            #region TaxService

            // The tax-rate service is reused within a thread. The validation config container
            // factory on the next line has no scope and is rebuilt for every request.
            this.Bind<ITaxRateService>().To<TaxRateService>().InThreadScope();
            // The interface is named through Core.IServices.Validation. The implementing class is
            // found through the imported valreza.Learning.Core.Services.Validation namespace.
            this.Bind<Core.IServices.Validation.IValidationConfigContainerFactory>().To<ValidationConfigContainerFactory>();

            #endregion

            #region LicensingService

            // Transient, like most bindings in this method: each consumer that asks for
            // ILicensingService gets its own LicensingService.
            this.Bind<ILicensingService>().To<LicensingService>();

            #endregion

            #region LoginService

            // The login-related services that follow, for users, user settings, groups and
            // permissions, are all transient. Two consumers therefore never share an instance
            // through these bindings.
            this.Bind<IUserLoginService>().To<UserLoginService>();
            this.Bind<IUserSettingService>().To<UserSettingService>();

            this.Bind<IGroupLoginService>().To<GroupLoginService>();

            this.Bind<IPermissionLoginService>().To<PermissionLoginService>();

            #endregion

            #region OrderDataService

            // The order, delivery and job data services here are transient. The matching
            // FromValueRow factories are registered separately further down.
            this.Bind<IOrderDataService>().To<OrderDataService>();

            #endregion

            #region DeliveryDataService

            this.Bind<IDeliveryDataService>().To<DeliveryDataService>();

            #endregion

            #region JobDataService

            this.Bind<IJobDataService>().To<JobDataService>();

            #endregion

            #region HashFingerprintService

            // The three hash-fingerprint services are separate transient bindings. Each interface
            // is served by its own class, and none of them shares an object with another.
            this.Bind<IFingerprintService>().To<FingerprintService>();

            this.Bind<IFingerprintRecognitionService>().To<FingerprintRecognitionService>();
            this.Bind<IFingerprintAnalyzerService>().To<FingerprintAnalyzerService>();

            #endregion

            #region DmsHashFingerprintService

            // The DMS fingerprint service is bound here. Its recognition counterpart,
            // IDmsFingerprintRecognitionService, is registered much later in this method.
            this.Bind<IDmsFingerprintService>().To<DmsFingerprintService>();

            #endregion

            #region DmsVectorFingerprintV2Service
            // DmsVectorFingerprintV2Service is registered under two interfaces, here and on the
            // next line, by two separate bindings.
            this.Bind<IDmsVectorFingerprintV2Service>().To<DmsVectorFingerprintV2Service>();
            // Both bindings are transient, so a consumer of IVectorFingerprintRecognitionService
            // and a consumer of IDmsVectorFingerprintV2Service each receive their own new
            // DmsVectorFingerprintV2Service, never a shared object.
            this.Bind<IVectorFingerprintRecognitionService>().To<DmsVectorFingerprintV2Service>();
            // The supplier variant uses its own class, DmsVectorSupplierFingerprintV2Service, and
            // is also transient.
            this.Bind<IDmsVectorSupplierFingerprintV2Service>().To<DmsVectorSupplierFingerprintV2Service>();

            #endregion

            #region DocumentTypeService

            // Transient: each request for IDoctypeService constructs a new DoctypeService.
            this.Bind<IDoctypeService>().To<DoctypeService>();

            #endregion

            #region RecognizeFreeFormForDoctype

            // Free-form and barcode document-type recognition are separate interfaces with
            // separate classes, each built anew per request.
            this.Bind<IRecognizeFreeFormForDoctype>().To<RecognizeFreeFormForDoctype>();
            this.Bind<IRecognizeDoctypeByBarcode>().To<RecognizeDoctypeByBarcode>();

            #endregion

            #region FieldService

            // The field, field type, data state, format and special format services that follow
            // are all plain transient bindings, one class per interface.
            this.Bind<IFieldService>().To<FieldService>();

            #endregion

            #region FieldTypeService

            this.Bind<IFieldTypeService>().To<FieldTypeService>();

            #endregion

            #region DataStateService

            this.Bind<IDataStateService>().To<DataStateService>();

            #endregion

            #region FormatService

            this.Bind<IFormatService>().To<FormatService>();

            #endregion

            #region SpecialFormatService

            this.Bind<ISpecialFormatService>().To<SpecialFormatService>();

            #endregion

            #region RegexListService

            // Both the interface, from valreza.Learning.Core.IServices, and the class, from the
            // CaptureIntelligence services namespace, are written in full. The binding therefore
            // does not depend on which of the many imported namespaces a short name would resolve
            // to.
            this.Bind<valreza.Learning.Core.IServices.IRegexListService>().To<valreza.Learning.Core.Services.CaptureIntelligence.RegexListService>();

            #endregion

            #region AllowedValuesListService

            // Written in full like the line above; the implementing class name,
            // AllowedValuesListService, differs from the interface name, IAllowedValueListService.
            this.Bind<valreza.Learning.Core.IServices.IAllowedValueListService>().To<valreza.Learning.Core.Services.CaptureIntelligence.AllowedValuesListService>();

            #endregion

            #region FieldFormatParser/Convert

            // Transient; every consumer of IFieldFormatParser gets a new FieldFormatParser.
            this.Bind<IFieldFormatParser>().To<FieldFormatParser>();

            #endregion

            #region FileService

            // Transient file service; no instance is kept between requests.
            this.Bind<IFileService>().To<FileService>();

            #endregion

            #region Report Service
            // ReportService here is separate from the thread-scoped ReportGenerator bound above.
            // Each request gets a new ReportService.
            this.Bind<IReportService>().To<ReportService>();
            #endregion

            #region TimeLogService

            // Both the time log service and its factory are per thread, so on one thread every
            // consumer shares one TimeLogService and one TimeLogFactory. The two bindings are
            // scoped independently; this registration does not make the factory hand out that same
            // service.
            this.Bind<ITimeLogService>().To<TimeLogService>().InThreadScope();
            this.Bind<ITimeLogFactory>().To<TimeLogFactory>().InThreadScope();

            #endregion

            #region LastChangeOnService

            // Transient; the class keeps nothing between requests through this binding.
            this.Bind<ILastChangeOnService>().To<LastChangeOnService>();

            #endregion

            #region SupplierService

            // Transient. The VAT-ID, tax-number, IBAN and ZIP supplier services are bound
            // elsewhere in this method, each to its own class.
            this.Bind<ISupplierService>().To<SupplierService>();

            #endregion

            #region ValueListService

            // The value list service and its row validator are separate transient bindings.
            this.Bind<IValueListService>().To<ValueListService>();
            this.Bind<IValueListRowValidator>().To<ValueListRowValidator>();

            #endregion

            #region CompanyOrganizationvalreZaService

            // The class is written with its full namespace. The interface is found through the
            // imported valreza.Learning.Core.IServices.OrganizationLevel namespace.
            this.Bind<ICompanyOrganizationvalreZaService>().To<valreza.Learning.Core.Services.OrganizationLevel.CompanyOrganizationvalreZaService>();


            #endregion

            #region ReceiverOrganizationvalreZaService

            // Transient; the receiver counterpart of the company binding above.
            this.Bind<IReceiverOrganizationvalreZaService>().To<ReceiverOrganizationvalreZaService>();

            #endregion

            #region FormService

            // The form, CI and ODBC setting services in this stretch are plain transient bindings.
            this.Bind<IFormService>().To<FormService>();

            #endregion

            #region CIService

            this.Bind<ICIService>().To<CIService>();

            #endregion

            #region ODBCSettingService

            this.Bind<IODBCSettingService>().To<ODBCSettingService>();

            #endregion

            #region FingerprintLock

            // Transient: each consumer gets its own FingerprintLockService object.
            this.Bind<IFingerprintLockService>().To<FingerprintLockService>();

            #endregion

            #region LineItemService

            // The recognized-line-item service and the unknown-items region checker are transient.
            // The per-thread line item services are registered further down.
            this.Bind<IRecognizedLineItemService>().To<RecognizedLineItemService>();
            this.Bind<IRegionForUnknownItemsChecker>().To<RegionForUnknownItemsChecker>();

            #endregion

            #region ScriptService

            // The script, cache field, release, testset, multi-page and assembly services that
            // follow are all transient.
            this.Bind<IScriptService>().To<ScriptService>();

            #endregion

            #region CacheFieldService

            this.Bind<ICacheFieldService>().To<CacheFieldService>();

            #endregion

            #region ReleaseService
            this.Bind<IReleaseService>().To<ReleaseService>();
            #endregion

            #region TestsetService
            this.Bind<ITestsetService>().To<TestsetService>();
            #endregion

            #region MultiPageService
            this.Bind<IMultiPageService>().To<MultiPageService>();
            #endregion

            #region AssemblyService
            this.Bind<IAssemblyService>().To<AssemblyService>();
            #endregion

            #region TrainingService

            // TrainingService is reused per thread. The interface and class are written in full,
            // with the interface taken from valreza.Learning.Core.IServices. The learning field
            // service on the next line stays transient.
            this.Bind<valreza.Learning.Core.IServices.ITrainingService>().To<valreza.Learning.Core.Services.Training.TrainingService>().InThreadScope();
            this.Bind<ILearningFieldService>().To<LearningFieldService>();

            #endregion

            #region LineItemService

            // LineItemService is registered here and on the next line as two separate
            // thread-scoped bindings. Ninject keeps scope per binding, not per class, so one
            // thread gets two distinct LineItemService objects. Example: on thread A, two requests
            // for ILineItemService return the same object X, while a request for
            // ILineItemTypeService returns a second object Y. Thread B gets its own pair.
            this.Bind<ILineItemService>().To<LineItemService>().InThreadScope();
            // Binding ILineItemTypeService to the same class does not give it the ILineItemService
            // instance; it has its own per-thread object.
            this.Bind<ILineItemTypeService>().To<LineItemService>().InThreadScope();

            #endregion

            #region LineItemRecognitionService

            // Every consumer of ILineItemRecognitionService gets LineItemRecognitionServiceV1, one
            // per thread. Changing the implementation for the whole application means changing
            // only this binding.
            this.Bind<ILineItemRecognitionService>()
                .To<LineItemRecognitionServiceV1>().InThreadScope();
            // The conflict check service has no scope, so it is transient, unlike the recognition
            // service above it.
            this.Bind<ILineItemConflictCheckService>().To<LineItemConflictCheckService>();

            #endregion

            #region StatisticService
            // The general, table configuration and table statistic services are transient. The
            // supplier and field statistic services are bound later under a region of the same
            // name.
            this.Bind<IStatisticService>().To<StatisticService>();
            #endregion

            #region TablesStatisticConfigurationService
            this.Bind<ITablesStatisticConfigurationService>().To<TablesStatisticConfigurationService>();
            #endregion

            #region TableStatisticService
            this.Bind<ITableStatisticService>().To<TableStatisticService>();
            #endregion

            #region ResultService

            // The result, training result, recognition result and barcode services are four
            // independent transient bindings.
            this.Bind<IResultService>().To<ResultService>();
            this.Bind<ITrainingResultService>().To<TrainingResultService>();
            this.Bind<IRecognitionResultService>().To<RecognitionResultService>();
            this.Bind<IBarcodeService>().To<BarcodeService>();

            #endregion

            #region ReadSql
            // Transient database read service; each consumer gets its own ReadDatabaseService.
            this.Bind<IReadDatabaseService>().To<ReadDatabaseService>();
            #endregion

            #region DatabaseNonQueryService

            // Transient non-query database service; each consumer gets its own
            // DatabaseNonQueryService.
            this.Bind<IDatabaseNonQueryService>().To<DatabaseNonQueryService>();

            #endregion

            #region DocumentState

            // Export state and import state use separate interfaces and classes. Both are
            // transient.
            this.Bind<IDocumentExportStateService>().To<DocumentExportStateService>();
            this.Bind<IDocumentImportStateService>().To<DocumentImportStateService>();

            #endregion

            #region DocumentMonitorFilterService
            // The document monitor filter, training user settings, OCR file and region check
            // services in this stretch are plain transient bindings.
            this.Bind<IDocumentMonitorFilterService>().To<DocumentMonitorFilterService>();
            #endregion

            #region TrainingUserSettingsService

            this.Bind<ITrainingUserSettingsService>().To<TrainingUserSettingsService>();

            #endregion

            #region OcrFileService
            this.Bind<IOcrFileService>().To<OcrFileService>();
            #endregion

            #region LearningFieldRegionCheck

            this.Bind<ILearningFieldRegionCheck>().To<LearningFieldRegionCheck>();

            #endregion

            #region KeywordChecker

            // The keyword checker, keyword status checker and learning keyword search are three
            // transient bindings, each with its own class.
            this.Bind<IKeywordChecker>().To<KeywordChecker>();

            #endregion

            #region KeywordStatusChecker

            this.Bind<IKeywordStatusChecker>().To<KeywordStatusChecker>();

            #endregion

            #region LearningKeywordSearch

            this.Bind<ILearningKeywordSearch>().To<LearningKeywordSearch>();

            #endregion

            #region LookupService

            // The lookup services registered from here to the prioritizer are all transient, one
            // class per interface, so none of them shares state through this module.
            this.Bind<ILookupRuleService>().To<LookupRuleService>();

            this.Bind<ILookupTableService>().To<LookupTableService>();

            this.Bind<ILookupConflictService>().To<LookupConflictService>();
            this.Bind<ILookupAutoLearningService>().To<LookupAutoLearningService>();
            this.Bind<ILookupRecognitionService>().To<LookupRecognitionService>();

            this.Bind<ICustomConditionTypeService>().To<CustomConditionTypeService>();

            // Transient, like the other lookup bindings in this region.
            this.Bind<ILookupTablePriorizer>().To<LookupTablePriorizer>();

            #endregion

            #region ValueListRecognitionService
            // The value-list and regex-list recognition services are transient, one class per
            // interface.
            this.Bind<IValueListRecognitionService>().To<ValueListRecognitionService>();
            #endregion

            #region RegexListRecognitionService
            this.Bind<IRegexListRecognitionService>().To<RegexListRecognitionService>();
            #endregion

            #region Scaling

            // Transient; a new ScalingService is built for each request.
            this.Bind<IScalingService>().To<ScalingService>();

            #endregion

            #region LookupImportExport

            // The lookup CSV import/export class is built anew for each request.
            this.Bind<ILookupCsvImportExport>().To<LookupCsvImportExport>();

            #endregion

            #region RecognitionDocumentService

            // The recognition document and line item training services are transient.
            this.Bind<IRecognitionDocumentService>().To<RecognitionDocumentService>();

            #endregion

            #region LineItemTraining

            this.Bind<ILineItemTrainingService>().To<LineItemTrainingService>();

            #endregion

            #region Address

            // The address and client services are transient. The client interface is written with
            // its full namespace.
            this.Bind<IAddressService>().To<AddressService>();

            #endregion

            #region ClientService

            this.Bind<valreza.Learning.Core.IServices.Addresses.Clients.IClientService>().To<ClientService>();

            #endregion

            #region CSVImportExport

            // Both the interface and the class are written in full from the CSVImportExport
            // namespaces. The binding is transient.
            this.Bind<valreza.Learning.Core.IServices.CSVImportExport.ICSVImportExportService>().To<valreza.Learning.Core.Services.CSVImportExport.CSVImportExportService>();

            #endregion

            #region FuzzyImprovementService

            // The interface is named with its full namespace,
            // valreza.Recognition.ImproveAndNormalize, which none of the using directives above
            // import.
            this.Bind<valreza.Recognition.ImproveAndNormalize.IFuzzyImprovementService>().To<FuzzyImprovementService>();
            #endregion

            #region RecognitionMainReceiverService
            // The main, free-form and learning recognition services for receivers each have their
            // own interface and class. All are transient.
            this.Bind<IReceiverMainRecognitionService>().To<ReceiverMainRecognitionService>();
            #endregion

            #region RecognitionFreeformReceiverService
            this.Bind<IReceiverFreeformRecognitionService>().To<ReceiverFreeformRecognitionService>();
            #endregion

            #region RecognitionLearningReceiverService
            this.Bind<IReceiverLearningRecognitionService>().To<ReceiverLearningRecognitionService>();
            #endregion

            #region AddressesRecognitionService
            // The address recognition service is bound separately from the receiver and sender
            // services around it. Each request gets a new instance.
            this.Bind<IAddressesRecognitionService>().To<AddressesRecognitionService>();
            #endregion

            #region RecognitionMainSenderService
            // The sender recognition services mirror the receiver ones above: three transient
            // bindings with distinct classes.
            this.Bind<ISenderMainRecognitionService>().To<SenderMainRecognitionService>();
            #endregion

            #region RecognitionFreeformSenderService
            this.Bind<ISenderFreeformRecognitionService>().To<SenderFreeformRecognitionService>();
            #endregion

            #region RecognitionLearningSenderService
            this.Bind<ISenderLearningRecognitionService>().To<SenderLearningRecognitionService>();
            #endregion

            #region SupplierFingerprintAnalyzerService

            // The implementing class is SupplierFingerprintAnalyzer, without a Service suffix. It
            // is transient.
            this.Bind<ISupplierFingerprintAnalyzerService>().To<SupplierFingerprintAnalyzer>();

            #endregion

            #region FullTextRecognitionService

            // The full-text and currency recognition services are independent transient bindings.
            this.Bind<IFullTextRecognitionService>().To<FullTextRecognitionService>();

            #endregion

            #region CurrencyRecognitionService

            this.Bind<ICurrencyRecognitionService>().To<CurrencyRecognitionService>();

            #endregion

            #region CustomSettingProcessingService
            // ICustomSettingProcessor resolves to CustomSettingsProcessingService. A separate
            // ICustomSettingService binding appears further down.
            this.Bind<ICustomSettingProcessor>().To<CustomSettingsProcessingService>();
            #endregion

            #region GlobalizationService

            // The globalization and permanent document log services are transient.
            this.Bind<IGlobalizationService>().To<GlobalizationService>();

            #endregion

            #region PermanentDocumentLogService

            this.Bind<IPermanentDocumentLogService>().To<PermanentDocumentLogService>();

            #endregion

            #region DublicateAddressFinder

            // The interface is written in full. Each request gets a new DublicateAddressFinder.
            this.Bind<valreza.Learning.Core.IServices.Addresses.IDublicateAddressFinder>().To<DublicateAddressFinder>();

            #endregion

            #region HealthMonitorService

            // Transient; each consumer gets its own HealthMonitorService.
            this.Bind<IHealthMonitorService>().To<HealthMonitorService>();

            #endregion

            #region AnonymizationService

            // The anonymization service and the image element import/export are two separate
            // transient bindings in one region.
            this.Bind<IAnonymizationService>().To<AnonymizationService>();
            this.Bind<IImageElementImportExport>().To<ImageElementImportExport>();

            #endregion

            #region CategorizationService

            // Every consumer of IClassificationService receives BayesClassifierService. Switching
            // the classifier for the whole application means changing only this line.
            this.Bind<IClassificationService>().To<BayesClassifierService>();

            #endregion

            #region SpellCorrectionService

            // The spell-check dictionary and auto-correction services are transient.
            this.Bind<ISpellCheckDictionaryService>().To<SpellCheckDictionaryService>();
            this.Bind<IAutoCorrectionService>().To<AutoCorrectionService>();

            #endregion

            #region IAutomaticallyTrainableCaptureThisZipFileConverterService

            // The three bindings in this region are unrelated by registration. Each is transient
            // and resolved on its own.
            this.Bind<ICaptureThisStandardFileImporter>().To<CaptureThisStandardFileImporter>();
            this.Bind<IConversationService>().To<ConversationService>();
            this.Bind<ISplitThisService>().To<SplitThisService>();



            #endregion

            #region ValueService

            // Value, app settings, show-info-never-again, DB identity, station config, IBAN
            // supplier, cleanup, maintenance, archive, custom object, support and mail services
            // follow as transient bindings.
            this.Bind<IValueService>().To<ValueService>();

            #endregion

            #region AppSettingsService

            this.Bind<IAppSettingsService>().To<AppSettingsService>();

            #endregion

            #region ShowInfoNeverAgainService

            this.Bind<IShowInfoNeverAgainService>().To<ShowInfoNeverAgainService>();

            #endregion

            #region DbIdentityService

            this.Bind<IDbIdentityService>().To<DbIdentityService>();

            #endregion

            #region StationConfigService
            this.Bind<IStationConfigService>().To<StationConfigService>();
            #endregion

            #region Supplier IBAN
            this.Bind<IIbanSupplierService>().To<IbanSupplierService>();
            #endregion

            #region CleanupService

            this.Bind<ICleanupService>().To<CleanupService>();

            #endregion

            #region DataBaseMaintenanceService

            this.Bind<IDataBaseMaintenanceService>().To<DataBaseMaintenanceService>();

            #endregion

            #region LogEntryArchiveService

            this.Bind<ILogEntryArchiveService>().To<LogEntryArchiveService>();

            #endregion

            #region CustomObjectService

            this.Bind<ICustomObjectService>().To<CustomObjectService>();

            #endregion

            #region SupportService

            this.Bind<ISupportService>().To<SupportService>();

            #endregion

            #region Mail

            this.Bind<IMailService>().To<MailService>();

            #endregion

            #region NormalizationService

            // Transient; the normalization service for recognition results is a separate singleton
            // binding further down.
            this.Bind<INormalizationService>().To<NormalizationService>();

            #endregion

            #region DataSyncHistoryService

            this.Bind<IDataSyncHistoryService>().To<DataSyncHistoryService>();

            #endregion

            #region DocumentService

            // Document, developer utils, prioritization and custom setting services are transient.
            this.Bind<IDocumentService>().To<DocumentService>();

            #endregion

            #region DeveloperUtilsService

            this.Bind<IDeveloperUtilsService>().To<DeveloperUtilsService>();

            #endregion

            #region Priorization

            this.Bind<IPriorizationService>().To<PriorizationService>();

            #endregion

            #region CustomSettingService

            this.Bind<ICustomSettingService>().To<CustomSettingService>();

            #endregion

            #region SupplierService

            // The VAT-ID and tax-number supplier services and the email sender service share this
            // region but are independent transient bindings. The email sender class is spelled
            // EMailSenderService.
            this.Bind<IVatIdSupplierService>().To<VatIdSupplierService>();
            this.Bind<ITaxNoSupplierService>().To<TaxNoSupplierService>();
            this.Bind<IEmailSenderService>().To<EMailSenderService>();


            #endregion

            #region DublicateFinderService

            // Transient; each consumer gets its own DuplicateRecordService.
            this.Bind<IDuplicateRecordService>().To<DuplicateRecordService>();

            #endregion

            #region StatisticService

            // The supplier and field statistic services are transient and independent of the
            // IStatisticService binding above.
            this.Bind<ISupplierStatisticService>().To<SupplierStatisticService>();
            this.Bind<IFieldStatisticService>().To<FieldStatisticService>();

            #endregion

            #region Sender as fulltext

            // Transient; each request gets its own SenderOnFullTextRecognizer.
            this.Bind<ISenderOnFullTextRecognizer>().To<SenderOnFullTextRecognizer>();

            #endregion

            #region TrainedLineItemPropositionService

            // Transient; each request gets its own TrainedLineItemPropositionService.
            this.Bind<ITrainedLineItemPropositionService>().To<TrainedLineItemPropositionService>();

            #endregion

            #region FormatCacheService

            // One format cache for the whole kernel. Every thread that resolves
            // IFormatCacheService shares this one object.
            this.Bind<IFormatCacheService>().To<FormatCacheService>().InSingletonScope();

            #endregion

            #region FileConverterService
            // The file-name writer and reader are separate transient bindings.
            this.Bind<IDataToFileNameWriter>().To<DataToFileNameWriter>();
            this.Bind<IDataFromFileNameReader>().To<DataFromFileNameReader>();
            #endregion

            #region ValueListTempService
            // IValueListServiceTemp resolves to ValueListTempService. It is independent of the
            // IValueListService binding above.
            this.Bind<IValueListServiceTemp>().To<ValueListTempService>();
            #endregion

            #region ClientEmaiLService
            // Transient; each request gets its own ClientEmailService.
            this.Bind<IClientEmailService>().To<ClientEmailService>();

            #endregion

            #region DataExtractor
            // The CSV extractor and value mapping service are transient.
            this.Bind<IDataFromCSVExtractor>().To<DataFromCSVExtractor>();
            this.Bind<IValueMappingService>().To<ValueMappingService>();
            #endregion

            #region DataTableColumnExtractor
            // The column-name converter and data-source-name converter are transient.
            this.Bind<IDataTableColumnNameConverter>().To<DataTableColumnNameConverter>();
            this.Bind<IDataSourceNameConverter>().To<DataSourceNameConverter>();
            #endregion

            #region TranslationService

            // One TranslationService for the kernel, shared across threads.
            this.Bind<ITranslationService>().To<TranslationService>().InSingletonScope();

            #endregion

            #region Translation Service With Cache Ninject

            // The system-log translation helper is also a singleton, separate from the
            // TranslationService object above.
            this.Bind<ISystemLogTranslationHelper>().To<SystemLogTranslationHelper>().InSingletonScope();

            #endregion

            #region EmailTrustService
            // Transient; each request gets its own EmailTrustService.
            this.Bind<IEmailTrustService>().To<EmailTrustService>();
            #endregion EmailTrustService

            // Registered outside any region. This is a plain transient binding.
            this.Bind<IFreeFormFieldMapper>().To<FreeFormFieldMapper>();


            #region MaintenanceService
            // The maintenance, login log and trainings folder services are transient.
            this.Bind<IMaintenanceService>().To<MaintenanceService>();
            #endregion MaintenanceService

            #region LoginLogService
            this.Bind<ILoginLogService>().To<LoginLogService>();
            #endregion LoginLogService

            #region TrainingsFolderService

            this.Bind<ITrainingsFolderService>().To<TrainingsFolderService>();

            #endregion TrainingsFolderService

            #region SimpleDmsFingerprintAnalyzerService
            // The class is written with its full namespace from valreza.Fingerprints.Services. The
            // binding is transient.
            this.Bind<ISimpleDmsFingerprintAnalyzerService>()
                .To<valreza.Fingerprints.Services.SimpleDmsFingerprintAnalyzerService>();
            #endregion

            #region DmsFingerprintService
            // Transient; this pairs with the DMS fingerprint service bound near the top of the
            // method.
            this.Bind<IDmsFingerprintRecognitionService>().To<DmsFingerprintRecognitionService>();
            #endregion DmsFingerprintService

            #region JobService
            // ITaskService resolves to TaskService and is transient.
            this.Bind<ITaskService>().To<TaskService>();
            #endregion JobService

            #region ReceiverComparisionService
            // IReceiverComparison resolves to ReceiverComparisonService.
            this.Bind<IReceiverComparison>().To<ReceiverComparisonService>();
            #endregion ReceiverComparisionService

            #region CompletionFieldBehaviorService

            // Singleton: one CompletionFieldBehaviorService for the whole kernel.
            this.Bind<ICompletionFieldBehaviorService>().To<CompletionFieldBehaviorService>().InSingletonScope();

            #endregion CompletionFieldBehaviorService

            #region DatabaseSizeService

            // Transient; each request gets its own DatabaseSizeService.
            this.Bind<IDatabaseSizeService>().To<DatabaseSizeService>();

            #endregion DatabaseSizeService

            #region SenderGroupFactory

            // The sender group factory and field text builder are singletons, each shared by every
            // consumer and thread.
            this.Bind<ISenderGroupFactory>().To<SenderGroupFactory>().InSingletonScope();

            #endregion SenderGroupFactory

            #region FieldTextBuilder
            this.Bind<IFieldTextBuilder>().To<FieldTextBuilder>().InSingletonScope();
            #endregion FieldTextBuilder
            #region SLAService

            // The SLA, ZIP supplier, test run initializer, archive search, knowledge lookup and
            // time-series services are transient.
            this.Bind<ISlaService>().To<SlaService>();

            #endregion SLAService


            #region ZipSupplierService
            this.Bind<IZipSupplierService>().To<ZipSupplierService>();
            #endregion ZipSupplierService

            #region TestRunInitializerService

            this.Bind<ITestRunInitializerService>().To<TestRunInitializerService>();

            #endregion TestRunInitializerService

            #region ArchiveService
            this.Bind<IArchiveSearch>().To<ArchiveSearch>();
            #endregion ArchiveService

            #region KnowledgeLookup

            this.Bind<IKnowledgeLookupService>().To<KnowledgeLookupService>();

            #endregion KnowledgeLookup

            #region TimeSeriesService

            this.Bind<IFieldValueTimeSeriesDataService>().To<FieldValueTimeSeriesDataService>();

            #endregion TimeSeriesService

            #region ValueListEntityService

            // Transient; each request gets its own ValueListEntityService.
            this.Bind<IValueListEntityService>().To<ValueListEntityService>();

            #endregion ValueListEntityService

            #region ValueListNormalizedValuesService
            // The normalized-values service and its config are separate transient bindings, so
            // each consumer builds its own config object.
            this.Bind<IValueListNormalizedValuesService>().To<ValueListNormalizedValuesService>();
            this.Bind<IValueListNormalizedValuesConfig>().To<ValueListNormalizedValuesConfig>();

            #endregion

            #region CellsByFieldValueUpdater
            // Cells-by-field and field-by-cells updaters are singletons, one object each for the
            // kernel.
            this.Bind<ICellsByFieldValueUpdater>().To<CellsByFieldValueUpdater>().InSingletonScope();
            #endregion
            #region FieldByCellsValueUpdater
            this.Bind<IFieldByCellsValueUpdater>().To<FieldByCellsValueUpdater>().InSingletonScope();
            #endregion

            #region InternalNameFieldDisplayNameHelper
            // The display-name helper and search cache helper are singletons shared across
            // threads.
            this.Bind<IInternalNameFieldDisplayNameHelper>().To<InternalNameFieldDisplayNameHelper>().InSingletonScope();
            #endregion

            #region DatabaseSearchCacheHelper
            this.Bind<IDatabaseSearchCacheHelper>().To<DatabaseSearchCacheHelper>().InSingletonScope();
            #endregion



            #region ArticleDataFromValueRowFactory
            // The article, job, delivery and order factories are four transient bindings, one
            // class per interface.
            this.Bind<IArticleDataFromValueRowFactory>().To<ArticleDataFromValueRowFactory>();
            this.Bind<IJobDataFromValueRowFactory>().To<JobDataFromValueRowFactory>();
            this.Bind<IDeliveryDataFromValueRowFactory>().To<DeliveryDataFromValueRowFactory>();
            this.Bind<IOrderDataFromValueRowFactory>().To<OrderDataFromValueRowFactory>();
            #endregion

            #region AzureUserTokenCacheService

            // Registered without a scope, so each resolution gets a new
            // AzureUserTokenCacheService. Data held in fields of one instance is not seen through
            // another.
            this.Bind<IAzureUserTokenCacheService>().To<AzureUserTokenCacheService>();

            #endregion

            #region OrganizationLevelResuktsToDocumentWriterFactory

            // Singleton: one ResultsToDocumentWriterFactory for the kernel.
            this.Bind<IResultsToDocumentWriterFactory>().To<ResultsToDocumentWriterFactory>().InSingletonScope();

            #endregion

            #region OrganizationLevelNormalizationService

            // Singleton: one RecognitionNormalizationService for the kernel.
            this.Bind<IRecognitionNormalizationService>().To<RecognitionNormalizationService>().InSingletonScope();

            #endregion

            #region OrganizationLevelConfigFactory
            // Singleton: one RecognitionConfigurationFactory for the kernel.
            this.Bind<IRecognitionConfigurationFactory>().To<RecognitionConfigurationFactory>().InSingletonScope();
            #endregion

            #region OrganizationLevelService

            // The validator, categorizer, matcher and recognition service in this region are
            // transient. The singletons above are shared, while these are rebuilt per request.
            this.Bind<ICategorizedOcrItemValidator>().To<CategorizedOcrItemValidator>();
            this.Bind<IOcrItemCategorizer>().To<OcrItemCategorizer>();
            this.Bind<IOrganizationvalreZaMatcherService>().To<OrganizationvalreZaMatcherService>();
            this.Bind<IOrganizationvalreZaRecognitionService>().To<OrganizationvalreZaRecognitionService>();

            #endregion

            #region FieldRegionRecognition

            // Transient; each request gets its own FieldRegionRecognition.
            this.Bind<IFieldRegionRecognition>().To<FieldRegionRecognition>();

            #endregion

            #region LdapService

            // The LDAP, single-file XML import, MT940, special format creation, credit/debit sign,
            // booking table and data source services are transient.
            this.Bind<ILdapService>().To<LdapService>();

            #endregion

            #region XmlImportFromSingleFile

            this.Bind<IXmlImportFromSingleFile>().To<XmlImportFromSingleFile>();

            #endregion

            #region Mt940Service

            this.Bind<IMt940Service>().To<Mt940Service>();

            #endregion

            #region SpecialFormatCreationService

            this.Bind<ISpecialFormatCreationService>().To<SpecialFormatCreationService>();

            #endregion

            #region CreditDebitSignService
            this.Bind<ICreditDebitSignService>().To<CreditDebitSignService>();
            #endregion
            #region BookingTableRecognitionService

            this.Bind<IBookingTableRecognitionService>().To<BookingTableRecognitionService>();

            #endregion

            #region DataSourceService

            this.Bind<IDatasourceService>().To<DatasourceService>();

            #endregion

            #region ExternalDataImportService

            // The import services in this region are transient and independent of each other.
            this.Bind<IExternalDataImportService>().To<ExternalDataImportService>();
            this.Bind<IExternalDataImportProgressService>().To<ExternalDataImportProgressService>();
            this.Bind<IDataLoader>().To<DataLoader>();
            this.Bind<IDataTableManipulator>().To<DataTableManipulator>();
            this.Bind<IDataTableMerger>().To<DataTableMerger>();
            this.Bind<ISupplierImporter>().To<SupplierImporter>();
            // Binds a concrete class to itself. A request for RemoteObjectRepositoryFactory, with
            // no interface involved, gets a new instance each time.
            this.Bind<RemoteObjectRepositoryFactory>().ToSelf();
            this.Bind<IValueListImporter>().To<ValueListImporter>();
            this.Bind<IClientSynchronizer>().To<ClientSynchronizer>();

            #endregion

            #region Valuelist TargetFields

            // Transient; each request gets its own ValueListTargetFieldService.
            this.Bind<IValueListTargetFieldService>().To<ValueListTargetFieldService>();

            #endregion

            #region PersonalAccount Import

            // Transient; each request gets its own PersonalAccountService.
            this.Bind<IPersonalAccountService>().To<PersonalAccountService>();

            #endregion

            #region

            // This region has no label. It holds the address data service and the in-region
            // extractor, both transient.
            this.Bind<IAddressDataService>().To<AddressDataService>();
            this.Bind<IAddressDataInRegionExtractor>().To<AddressDataInRegionExtractor>();

            #endregion

            #region Reset Service
            // The reset and training data services are transient.
            this.Bind<IResetDocumentsToRecognitionService>().To<ResetDocumentsToRecognitionService>();
            #endregion

            #region TrainingDataService
            this.Bind<ITrainingDataService>().To<TrainingDataService>();
            #endregion

            #region OrganizationvalreZa Synchronization
            // Singleton: one OrganizationvalreZaSyncService for the kernel, shared by all threads.
            this.Bind<IOrganizationvalreZaSyncService>().To<OrganizationvalreZaSyncService>().InSingletonScope();
            #endregion
            #region DisplayNameService

            // Transient; each request gets its own DisplayNameService.
            this.Bind<IDisplayNameService>().To<DisplayNameService>();

            #endregion

            #region RelevantFieldService for multi line items
            // Singleton: one RelevantFieldService for the kernel.
            this.Bind<IRelevantFieldService>().To<RelevantFieldService>().InSingletonScope();
            #endregion

            #region DocumentInputTypeRecognitionService
            // The input-type recognition, local user settings and table standardizer services are
            // transient.
            this.Bind<IDocumentInputTypeRecognitionService>().To<DocumentInputTypeRecognitionService>();
            #endregion

            #region CompletionLastSortWindowSortOrderReadWriteService
            this.Bind<ICompletionComputerLocalUserSettingsService>().To<CompletionComputerLocalUserSettingsService>();
            #endregion

            #region TableStandardizerService
            this.Bind<ITableStandardizer>().To<TableStandardizer>();
            #endregion

            // Last registration, outside any region. It is transient like most bindings here.
            this.Bind<IElectronicDataInterchangeValidator>().To<ElectronicDataInterchangeValidator>();
        }
    }
}

/*
 * Brings the default profile of a booking product up to the expected state: it creates or checks
 * fields, line-item tables, value lists and lookup tables through services taken from the
 * IServiceFactory, writes custom settings on the profile object, and reports each stage through
 * the WriteLog callback. Most branches hang on three session flags (isNewDbVersion for an empty or
 * development database, IsDatabaseEmpty and IsPreDefinedDatabase), on markers in the profile
 * display name and on feature flags stored in the profile. Settings are written in two ways:
 * GetCustomSettingAndCreateIfNotSet for defaults and SetCustomSettingValue for values that are
 * overwritten, so where both touch one key the order and kind of the calls decide the result. The
 * profile is saved near the end with profileService.Update, after HandleSelectedTasks, and the
 * statistic migration runs only when the update step is PostUpdate.
 */
using valreza.AF.Common;
using valreza.AF.Common.Tools;
using valreza.AF.Core.Services;
using valreza.CaptureThis.Common;
using valreza.CaptureThis.Common.Enums;
using valreza.CaptureThis.Common.Profiles;
using valreza.CaptureThis.Common.Recognition;
using valreza.CaptureThis.Common.Recognition.LineItems;
using valreza.CaptureThis.Common.Tools;
using valreza.FieldDefinitions;
using valreza.Learning;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.Lookup;
using valreza.Learning.Core.IServices.Mail;
using valreza.Learning.Core.Services;
using valreza.Learning.Domain.Entities;
using valreza.Learning.Domain.Entities.Addresses;
using valreza.Learning.Domain.Entities.CI;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.Domain.Entities.Recognition.LineItems;
using valreza.Learning.Domain.ValueObjects.Recognition;
using valreza.Learning.Domain.ValueObjects.ValueLists;
using valreza.Translation;
using valreza.Validation.Core;
using valreza.Validation.Core.Validations;
using valreza.VersionUpdater.Helper;
using valreza.VersionUpdater.Interfaces;
using valreza.VersionUpdater.Standard;
using valreza.VersionUpdater.VersionUpdates;
using Ninject;
using Ninject.Parameters;
using System;
using System.IO.Compression;
using System.Linq;

namespace valreza.VersionUpdater
{
    /// <summary>
    /// Diese Klasse definiert die für den Standard Buchungsbeleg
    /// notwendigen Benutzereinstellungen
    /// </summary>
    ///
    public partial class StandardBookingSettings : StandardSettingsBase
    {
        #region Public Methods

        /// <summary>
        /// Runs the whole booking-profile update in one pass. serviceFactory and writeInfoToUi must
        /// be non-null, or an ArgumentNullException is thrown before anything is read; updateStep
        /// is only consulted near the end, where PostUpdate unlocks the statistic migration. Every
        /// step below works on the same profile object and on services from serviceFactory, with a
        /// few lookups going through IoC_Kernel.Kernel.Instance instead. Exceptions from the steps
        /// are not caught in this method, except inside the two value-list blocks, which log and
        /// continue.
        /// </summary>
        public void Run(IServiceFactory serviceFactory, WriteLog writeInfoToUi, UpdateStep updateStep)
        {
            if (serviceFactory == null)
                throw new ArgumentNullException("serviceFactory");
            if (writeInfoToUi == null)
                throw new ArgumentNullException("writeInfoToUi");

            // Stays false throughout this method, so the check at the end sets _executed whenever
            // the run gets that far.
            var deferredExecution = false;
            // Stored in the instance field before any helper runs; CheckCurrentAssemblyFileVersion
            // is handed this field rather than the parameter, so the assignment has to come first.
            _writeInfoToUi = writeInfoToUi;

            var profileService = serviceFactory.Get<IProfileService>();
            // The default profile is kept in _defaultProfile as well as in the local, so other
            // members of the class can reach it. All custom-setting writes in this method go to
            // this one object and are saved together near the end.
            var profile = _defaultProfile = profileService.GetDefaultProfile();

            // A profile that is not a booking product aborts the run with
            // OperationCanceledException before any field, table or setting is touched; only
            // _writeInfoToUi and _defaultProfile have been assigned by then.
            if (!profile.IsBookingProduct())
            {
                throw new OperationCanceledException("IsBookingProduct is false!");
            }

            // True for an empty database and also for a development database, so a development
            // database gets the same re-initialisation as a fresh one in every branch that tests
            // this flag, for example the ERP table reset, the SubDoctype re-init and the
            // new-database settings block.
            var isNewDbVersion = UpdaterSession.Instance.IsDatabaseEmpty || UpdaterSession.Instance.IsDevelopmentDatabase;
            // Copies the profile flag into the session, defaulting to false when the setting is
            // missing. Later it suppresses the factual-check and approval lookup tables and, on an
            // empty database, the deactivation of lookup tables and tasks.
            UpdaterSession.Instance.IsPreDefinedDatabase = profile.GetCustomSettingValue(ProfileCustomSettingConstants.IsPreDefinedDatabase, false);

            CheckCurrentAssemblyFileVersion(_writeInfoToUi);

            // Upper-cased once, and each marker literal below is then compared with an ordinal,
            // case-sensitive Contains. Example: the display name "Musterbelege Test" becomes
            // "MUSTERBELEGE TEST" and sets useCaptureTest. DisplayName must not be null here, or
            // ToUpper throws.
            var profileName = profile.DisplayName.ToUpper();

            CretaeNewType(writeInfoToUi);

            // useCaptureTest widens the new-database export setting and the ContactAtReceiver
            // recognition cleanup further down; the other markers each select one branch of the
            // new-database settings chain, which tests them in a fixed order.
            bool useCaptureTest = profileName.Contains("MUSTERBELEGE");
            bool useFibuNetSettings = profileName.Contains("CT 4 FIBUNET");
            bool useVelvilinSettings = profileName.Contains("CT 4 Velvilin");
            bool useZenrizoSettings = profileName.Contains("ZENRIZO");
            bool useValderoSettings = profileName.Contains("CT 4 VALDERO");
            bool useBecauseSettings = profileName.Contains("BECAUSE SOFTWARE");

            // The check-state helpers are created and called in place with the same
            // serviceFactory; the factual-check status field is initialised before the log-entry
            // key column, and the amount-check fields also receive TranslationService.
            var initFactualCheckStatesHelper = new InitFactualCheckStatesHelper();
            initFactualCheckStatesHelper.InitStatusField(serviceFactory);
            CreatePrimaryKeyColumnForLogEntries(writeInfoToUi);

            var initAmountCheckStatesHelper = new InitAmountCheckStatesHelper();
            var statusField = initAmountCheckStatesHelper.InitStatusField(serviceFactory);
            var amountCheckFields = initAmountCheckStatesHelper.InitAmountCheckFields(serviceFactory, TranslationService);

            // Fetched once and passed into most helpers below, so all steps work through the same
            // service instances.
            var lineItemService = serviceFactory.Get<ILineItemService>();
            var fieldService = serviceFactory.Get<IFieldService>();
            var fieldTypeService = serviceFactory.Get<IFieldTypeService>();
            var valueListService = serviceFactory.Get<IValueListService>();

            writeInfoToUi("Erstelle/Prüfe: Standard Wertelisten");
            // Built here with the profile and services, but its creation methods are only called
            // much later, after the check-result fields, for the job-number fields and the
            // organization-level text columns.
            var fieldAndValuelistCreationHelper = new DefaultFieldAndValuelistCreationHelper(fieldService, serviceFactory, fieldTypeService, writeInfoToUi, valueListService, profile);

            // The Text field type is looked up here as textFielType and again later as
            // doctypeFieldTypeText; both are passed to the field creators, so the lookup must
            // resolve for every Text-based field.
            var textFielType = fieldTypeService.GetFieldTypeByInternalName("Text");

            // standardtabelle für ERP definieren
            writeInfoToUi("Erstelle/Prüfe: ERP-Tabelle");
            // The ERP line-item table is keyed by the internal name
            // CommoditiesManagementDelivered. When it is missing, or on a new or development
            // database even if it exists, its flags, display name and table name are rewritten; it
            // is saved, merged if it holds several types, given one fresh type from
            // CreateLineItemTypeERP and saved again.
            var ERPTable = lineItemService.GetTableByInternalName("CommoditiesManagementDelivered");
            if (ERPTable == null || isNewDbVersion)
            {
                if (ERPTable == null)
                {
                    ERPTable = new LineItemTable();
                }
                ERPTable.InternalName = "CommoditiesManagementDelivered";
                ERPTable.FFSkriptName = "CommoditiesManagementDelivered";
                ERPTable.DoNotShowInTraining = false;
                ERPTable.IsVirtual = true;
                ERPTable.DisplayNameTranslationContainer = new valreza.Translation.Domain.DisplayNameTranslationContainer("ERP");
                // An existing TableName is kept; only a null, empty or whitespace one falls back
                // to DisplayName.
                ERPTable.TableName = string.IsNullOrWhiteSpace(ERPTable.TableName) ? ERPTable.DisplayName : ERPTable.TableName;
                // Saved before the type count is checked and before CreateLineItemTypeERP receives
                // the table, so both work on the stored table with the new flags.
                lineItemService.InsertOrUpdate(ERPTable);

                if (ERPTable.Types.Count > 1)
                {
                    MergeTableForERP(ERPTable, lineItemService);
                }
                var newTable = CreateLineItemTypeERP(serviceFactory, fieldService, table: ERPTable);
                // Adding the fresh type raises the count by one, so a table that held exactly one
                // type now holds two and is merged again by the check after this block. Example:
                // new database, one existing type; the first check sees 1 and skips, the Add makes
                // 2, the second check merges.
                ERPTable.Types.Add(newTable);
                lineItemService.InsertOrUpdate(ERPTable);
            }
            // Runs on every path: on an upgraded database where the block above was skipped, a
            // table that already holds several types is still merged here.
            if (ERPTable.Types.Count > 1)
            {
                MergeTableForERP(ERPTable, lineItemService);
            }
            // Runs whether or not the table was rebuilt; ERPTable is non-null here because the
            // block above creates it whenever the lookup returns null.
            SetStatisticReferencesForLineItemTable(serviceFactory, ERPTable, fieldService);

            // With this profile flag on, five settings get their defaults only where they are
            // missing, and ImportForFieldNamesAsSaveResults is added only on a new or development
            // database. With the flag off nothing in this block is written.
            bool useJalretor = profile.GetCustomSettingValue(ProfileCustomSettingConstants.CAN_USE_JALRETOR, false);
            if (useJalretor)
            {
                writeInfoToUi("Erstelle/Prüfe: Jalretor-Settings");
                profile.GetCustomSettingAndCreateIfNotSet(ProfileCustomSettingConstants.JALRETOR_BELEGART_GUTSCHRIFT, "EGA");
                profile.GetCustomSettingAndCreateIfNotSet(ProfileCustomSettingConstants.JALRETOR_BELEGART_RECHNUNG, "ERA");
                profile.GetCustomSettingAndCreateIfNotSet(ProfileCustomSettingConstants.Jalretor_Approval_Workflow_StepsToUse, 3);
                profile.GetCustomSettingAndCreateIfNotSet(ProfileCustomSettingConstants.JALRETOR_UPDATE_DOCUMENTS_BY_BARCODE, false);
                profile.GetCustomSettingAndCreateIfNotSet(ProfileCustomSettingConstants.JALRETOR_UPDATE_DOCUMENTS_BY_BARCODE_MUST_EXIST, true);
                if (isNewDbVersion)
                {
                    profile.GetCustomSettingAndCreateIfNotSet(ProfileCustomSettingConstants.ImportForFieldNamesAsSaveResults, "MandantNo");
                }
            }

            // Only a default. On an empty database with the CAN_USE_QUANETRO flag set, the block
            // further down overwrites it with false.
            profile.GetCustomSettingAndCreateIfNotSet(ProfileCustomSettingConstants.ACCOUNTING_USE_SENDERNAME_FOR_POSTINGTEXT, true);

            //Document Monitor Anzahl Anzeigen beschränken!
            profile.SetCustomSettingValue(ProfileCustomSettingConstants.DOCUMENTMONITOR_MAXDOCUMENTCOUNT, 100000000);

            writeInfoToUi("Erstelle/Prüfe: Automatische Exportregeln");
            // Old and unclear rule conditions are shown only on an upgraded database whose
            // CustomSettings table has at least one row. Example: isNewDbVersion false with 0 rows
            // gives false, isNewDbVersion false with 5 rows gives true, a new database always
            // gives false. Both settings take the same value and are only written when missing.
            var showOldConditions = !isNewDbVersion;
            if (showOldConditions)
            {
                var lastChangeOnService = serviceFactory.Get<ILastChangeOnService>();
                var rowCount = lastChangeOnService.GetRowCountOf("CustomSettings");
                if (rowCount == 0)
                {
                    showOldConditions = false;
                }
            }
            profile.GetCustomSettingAndCreateIfNotSet(ProfileCustomSettingConstants.ShowUnclearCustomSettingConditions, showOldConditions);
            profile.GetCustomSettingAndCreateIfNotSet(ProfileCustomSettingConstants.ShowOldCustomSettingConditionsPre_4_12, showOldConditions);
            writeInfoToUi("Erstelle/Prüfe: Standard Spalten");
            // Field types for the standard columns: Currency for every amount, Percent for rates,
            // Number for quantities and the ArticleNo internal name from
            // InternalNameFieldtypeMapper for the article numbers.
            var doctypeFieldTypeText = fieldTypeService.GetFieldTypeByInternalName("Text");
            var doctypeFieldTypeDate = fieldTypeService.GetFieldTypeByInternalName("Date");
            var doctypeFieldTypePercent = fieldTypeService.GetFieldTypeByInternalName("Percent");
            var doctypeFieldTypeNumber = fieldTypeService.GetFieldTypeByInternalName("Number");
            var doctypeFieldTypeDataArticleNo = fieldTypeService.GetFieldTypeByInternalName(InternalNameFieldtypeMapper.ArticleNo);
            var doctypeFieldTypeAmount = fieldTypeService.GetFieldTypeByInternalName("Currency");

            CreateFieldHelper.GetOrCreateFieldByInternalName(doctypeFieldTypeText, fieldService, "FileName", "Dateiname", isVirtual: true, isVisible: true);

            CreateFieldHelper.GetOrCreateFieldByInternalName(doctypeFieldTypeDate, fieldService, "CreationTime", "Erstelldatum", isVirtual: true, isVisible: true);

            // For these two totals the explicit null check means the create call, which takes a
            // separate column name and display name here, is only reached for a missing field; an
            // existing field is not touched by this method.
            var totalPriceNetBeforeDiscountField = fieldService.GetFieldByInternalName("TotalPriceNetBeforeDiscount");
            if (totalPriceNetBeforeDiscountField == null)
            {
                CreateFieldHelper.GetOrCreateFieldByInternalName(doctypeFieldTypeAmount, fieldService, "TotalPriceNetBeforeDiscount", "TotalPriceNetBeforeDiscount", "Gesamtpreis Netto vor Rabatt", isVirtual: false, isVisible: true, value: FieldValueType.Value.Auto);
            }

            var totalQuantityField = fieldService.GetFieldByInternalName("TotalQuantity");
            if (totalQuantityField == null)
            {
                CreateFieldHelper.GetOrCreateFieldByInternalName(doctypeFieldTypeNumber, fieldService, "TotalQuantity", "TotalQuantity", "Gesamtmenge", isVirtual: false, isVisible: true, value: FieldValueType.Value.Auto);
            }

            // Old-parts tax fields: three Currency fields, non-virtual and visible, all with the
            // Auto value type.
            CreateFieldHelper.GetOrCreateFieldByInternalName(doctypeFieldTypeAmount, fieldService, "UsedPartsTax", "UsedPartsTax", "Altteilesteuer", isVirtual: false, isVisible: true, value: FieldValueType.Value.Auto);
            CreateFieldHelper.GetOrCreateFieldByInternalName(doctypeFieldTypeAmount, fieldService, "OldPartsTaxBaseAmount", "OldPartsTaxBaseAmount", "Altteilebasisbetrag", isVirtual: false, isVisible: true, value: FieldValueType.Value.Auto);
            CreateFieldHelper.GetOrCreateFieldByInternalName(doctypeFieldTypeAmount, fieldService, "OldPartsTaxBaseAmountTenth", "OldPartsTaxBaseAmountTenth", "Altteilebasisbetrag / 10", isVirtual: false, isVisible: true, value: FieldValueType.Value.Auto);

            CreateFieldHelper.GetOrCreateFieldByInternalName(doctypeFieldTypeAmount, fieldService, "UnitPriceNetBeforeDiscount", "Einzelpreis Netto vor Rabatt", isVirtual: false, isVisible: true, value: FieldValueType.Value.Auto);
            CreateFieldHelper.GetOrCreateFieldByInternalName(doctypeFieldTypePercent, fieldService, "AdditionalChargeRate", "Zuschlag %", isVirtual: false, isVisible: true, value: FieldValueType.Value.Auto);
            CreateFieldHelper.GetOrCreateFieldByInternalName(doctypeFieldTypePercent, fieldService, "DiscountRate", "Rabatt %", isVirtual: false, isVisible: true, value: FieldValueType.Value.Auto);

            // Order matters: the tax-rate fields are created first, with isNewDbVersion passed in,
            // and only then attached to every document type by AddTaxRateFieldsToAllDoctypes.
            CreateTaxRateFields(fieldService, isNewDbVersion, doctypeFieldTypePercent);
            AddTaxRateFieldsToAllDoctypes(fieldService);
            CreateFieldHelper.GetOrCreateFieldByInternalName(doctypeFieldTypeDataArticleNo, fieldService, "ArticleNo2", "Artikelnummer 2", isVirtual: false, isVisible: true, value: FieldValueType.Value.Auto);
            CreateFieldHelper.GetOrCreateFieldByInternalName(doctypeFieldTypeDataArticleNo, fieldService, "ArticleNo3", "Artikelnummer 3", isVirtual: false, isVisible: true, value: FieldValueType.Value.Auto);
            // Position references: the number fields are non-virtual, while OrderPositionId,
            // DeliveryCheckPositionId and JobPositionId are virtual; later SetGroupingFields marks
            // those three Id fields and OrderPositionNumber for automatic grouping.
            CreateFieldHelper.GetOrCreateFieldByInternalName(textFielType, fieldService, "OrderPositionNumber", "Bestellpositionsnummer", isVirtual: false);
            CreateFieldHelper.GetOrCreateFieldByInternalName(textFielType, fieldService, "OrderPositionId", "Eindeutige Bestellpositionsnummer", isVirtual: true);
            CreateFieldHelper.GetOrCreateFieldByInternalName(textFielType, fieldService, "DeliveryCheckPositionId", "Eindeutige Lieferpositionsnummer", isVirtual: true);
            CreateFieldHelper.GetOrCreateFieldByInternalName(textFielType, fieldService, "JobPositionNumber", "Auftragspositionsnummer", isVirtual: false);
            CreateFieldHelper.GetOrCreateFieldByInternalName(textFielType, fieldService, "JobPositionId", "Eindeutige Auftragspositionsnummer", isVirtual: true);
            ///Neu für 4.1
            InitBankDataCheckStatesHelper.Init(serviceFactory);
            // The bank-data check states are initialised just before these two bank-data fields
            // are ensured.
            CreateFieldHelper.GetOrCreateFieldByInternalName(textFielType, fieldService, "SenderBankDataFromDbFoundOnDocument", "Bankdaten auf Dokument gefunden", isVirtual: true, isVisible: true);
            CreateFieldHelper.GetOrCreateFieldByInternalName(textFielType, fieldService, "BankDataCheckText", "Bankdaten Prüfung Text", isVirtual: true, isVisible: true);
            CreateFieldHelper.GetOrCreateFieldByInternalName(textFielType, fieldService, "VatIdOfSender", "UmsatzsteuerId des Absenders", isVirtual: false, isVisible: true);
            // Boolean fields go through a separate creator that takes serviceFactory instead of a
            // field type and field service.
            CreateFieldHelper.GetOrCreateBooleanField("ReceiverVatIdFromDbFoundOnDocument", "UmsatzsteuerId des Empfängers auf Dokument gefunden", serviceFactory);
            CreateFieldHelper.GetOrCreateBooleanField("IgnoreInExport", "In Export ignorieren", serviceFactory);
            // Quantity, Duration, Prices and Unit
            QuantityDurationPriceAndUnitFields(fieldService, doctypeFieldTypeNumber, textFielType);

            //können je Mandant frei belegt werden
            writeInfoToUi("Erstelle/Prüfe: Benutzerdefiniert 1-10");
            // Free user fields 1 to 10 are created only when absent and never updated here, so
            // per-client changes survive every run; every call passes the same two trailing
            // booleans.
            CreateFieldHelper.CreateFieldByInternalNameOnlyIfNotExists(textFielType, fieldService, "UserDefined1", "Benutzerdefiniert 1", false, true);
            CreateFieldHelper.CreateFieldByInternalNameOnlyIfNotExists(textFielType, fieldService, "UserDefined2", "Benutzerdefiniert 2", false, true);
            CreateFieldHelper.CreateFieldByInternalNameOnlyIfNotExists(textFielType, fieldService, "UserDefined3", "Benutzerdefiniert 3", false, true);
            CreateFieldHelper.CreateFieldByInternalNameOnlyIfNotExists(textFielType, fieldService, "UserDefined4", "Benutzerdefiniert 4", false, true);
            CreateFieldHelper.CreateFieldByInternalNameOnlyIfNotExists(textFielType, fieldService, "UserDefined5", "Benutzerdefiniert 5", false, true);

            // Leistungszeitraum oder Leistungsdatum
            CreateFieldHelper.CreateFieldByInternalNameOnlyIfNotExists(textFielType, fieldService, "ServicePeriod", "Leistungszeitraum", false, true);
            // ServiceDate and ServiceDateEnd use the Date type while ServicePeriod stays Text; all
            // three are create-only, and SetGroupingFields later groups both dates automatically.
            CreateFieldHelper.CreateFieldByInternalNameOnlyIfNotExists(doctypeFieldTypeDate, fieldService, "ServiceDate", "Leistungsdatum", false, true);
            CreateFieldHelper.CreateFieldByInternalNameOnlyIfNotExists(doctypeFieldTypeDate, fieldService, "ServiceDateEnd", "Leistungsdatum (Ende)", false, true);

            // DocumentInputDate uses the Text type, not Date, with the Auto value type and virtual
            // visibility.
            CreateFieldHelper.GetOrCreateFieldByInternalName(textFielType, fieldService, fieldName: "DocumentInputDate", fieldDisplayName: "Eingangsdatum", isVirtual: true, isVisible: true, value: FieldValueType.Value.Auto);

            CreateFieldHelper.CreateFieldByInternalNameOnlyIfNotExists(textFielType, fieldService, "UserDefined6", "Benutzerdefiniert 6", false, true);
            CreateFieldHelper.CreateFieldByInternalNameOnlyIfNotExists(textFielType, fieldService, "UserDefined7", "Benutzerdefiniert 7", false, true);
            CreateFieldHelper.CreateFieldByInternalNameOnlyIfNotExists(textFielType, fieldService, "UserDefined8", "Benutzerdefiniert 8", false, true);
            CreateFieldHelper.CreateFieldByInternalNameOnlyIfNotExists(textFielType, fieldService, "UserDefined9", "Benutzerdefiniert 9", false, true);
            CreateFieldHelper.CreateFieldByInternalNameOnlyIfNotExists(textFielType, fieldService, "UserDefined10", "Benutzerdefiniert 10", false, true);
            // Regel Bedingungen
            CreateFieldHelper.CreateFieldByInternalNameOnlyIfNotExists(textFielType, fieldService, "RuleCondition1", "Regel Bedingung 1", false, true);
            // The rule condition fields and Unit follow the same create-only rule as the
            // user-defined fields.
            CreateFieldHelper.CreateFieldByInternalNameOnlyIfNotExists(textFielType, fieldService, "RuleCondition2", "Regel Bedingung 2", false, true);
            CreateFieldHelper.CreateFieldByInternalNameOnlyIfNotExists(textFielType, fieldService, "RuleCondition3", "Regel Bedingung 3", false, true);

            CreateFieldHelper.CreateFieldByInternalNameOnlyIfNotExists(textFielType, fieldService, "Unit", "Mengeneinheit", false, true);

            // AssignedUser is created and passed to InitAssignedUser only when it is missing, so
            // an existing field is never re-initialised here; the user-assignment lookup table
            // below is created or updated on every run regardless.
            var assignedUserField = fieldService.GetFieldByInternalName("AssignedUser");
            if (assignedUserField == null)
            {
                writeInfoToUi("Erstelle Feld: Benutzerfilter");
                var field = CreateFieldHelper.GetOrCreateFieldByInternalName(textFielType, fieldService, "AssignedUser", "AssignedUser", "Zugewiesener Benutzer", isVirtual: true, isVisible: true, value: FieldValueType.Value.User);
                InitAssignedUser(field, serviceFactory, fieldService);
            }
            // Benutzerfilter
            CreateOrUpdateUserAssignmentLookupTable(serviceFactory, fieldService, profile);

            //unterdoctype
            var subDoctypeField = fieldService.GetFieldByInternalName("SubDoctype");
            // Unlike AssignedUser, SubDoctype is re-created and re-initialised on a new or
            // development database even when it already exists.
            if (subDoctypeField == null || isNewDbVersion)
            {
                writeInfoToUi("Erstelle Feld: Unterdokumenttyp");
                var field = CreateFieldHelper.GetOrCreateFieldByInternalName(textFielType, fieldService, "SubDoctype", "SubDoctype", "Unterdokumenttyp", isVirtual: true, isVisible: true);

                // On a new database the default subtype values are saved, except for profiles
                // matching the ZENRIZO name marker.
                var saveValues = isNewDbVersion && !useZenrizoSettings;
                InitSubDoctype(field, serviceFactory, fieldService, saveValues);
            }

            writeInfoToUi("Erstelle/Prüfe: Soll/Haben");
            CheckSollHabenField(serviceFactory, fieldService, lineItemService, textFielType, writeInfoToUi);

            //Full Text Search optimieren
            var objectNo = fieldService.GetFieldByInternalName("ObjectNumber");
            // Only when ObjectNumber exists: full-text search is switched off and saved on every
            // run, so a manual change to it does not last past the next update.
            if (objectNo != null)
            {
                objectNo.IsFullTextSearchEnabled = false;
                fieldService.Update(objectNo);
            }
            //Abgleichswerte
            writeInfoToUi("Erstelle/Prüfe: Abgleichswerte");
            InitCheckStatesHelper.Init(serviceFactory);

            //Block Quellsystem für Export
            writeInfoToUi("Erstelle/Prüfe Feld: Exportquelle");
            // The display name is set to English text and then to German for LCID 1031 (German,
            // Germany). These changes are made on the returned object before InitExportSource
            // receives it; this method issues no Update of its own for them.
            var exportSource = CreateFieldHelper.GetOrCreateFieldByInternalName(doctypeFieldTypeText, fieldService, "DataSourceToExport", "Daten für Export", isVirtual: true, isVisible: true, value: FieldValueType.Value.User);
            exportSource.DisplayNameTranslationContainer.Init("Data for Export", false);
            exportSource.DisplayNameTranslationContainer.SetText(1031, "Daten für Export");
            InitExportSource(exportSource, serviceFactory, fieldService);

            //Kontierung 'Buchhalter'
            writeInfoToUi("Erstelle/Prüfe Wenn-Dann-Regeln für Kontierung");
            // The accounting lookup table is created or updated unconditionally, unlike the
            // factual-check and approval tables, which are skipped for a predefined database.
            CreateOrUpdateAccountingLookupTable(serviceFactory, fieldService);
            writeInfoToUi("Erstelle/Prüfe Wenn-Dann-Regeln für 'Prüfung'");
            //'Steuergesetz'
            CreateFieldHelper.GetOrCreateFieldByInternalName(textFielType, fieldService, "TAX_LAW_VAT_VALUE_OK", "Steuergesetz_Steuerbetrag_OK", isVirtual: true, isVisible: true, value: FieldValueType.Value.Auto);
            // Tax-law result fields: nine in all, each virtual, visible, Text typed and with the
            // Auto value type, ensured with the same call on every run.
            CreateFieldHelper.GetOrCreateFieldByInternalName(textFielType, fieldService, "TAX_LAW_INVOICEDATE_OK", "Steuergesetz_Rechnungsdatum_OK", isVirtual: true, isVisible: true, value: FieldValueType.Value.Auto);
            CreateFieldHelper.GetOrCreateFieldByInternalName(textFielType, fieldService, "TAX_LAW_INVOICENO_OK", "Steuergesetz_Rechnungsnummer_OK", isVirtual: true, isVisible: true, value: FieldValueType.Value.Auto);
            CreateFieldHelper.GetOrCreateFieldByInternalName(textFielType, fieldService, "TAX_LAW_RECEIVER_OK", "Steuergesetz_Empfaenger_OK", isVirtual: true, isVisible: true, value: FieldValueType.Value.Auto);
            CreateFieldHelper.GetOrCreateFieldByInternalName(textFielType, fieldService, "TAX_LAW_SENDER_OK", "Steuergesetz_Absender_OK", isVirtual: true, isVisible: true, value: FieldValueType.Value.Auto);
            CreateFieldHelper.GetOrCreateFieldByInternalName(textFielType, fieldService, "TAX_LAW_SERVICEDATE_OK", "Steuergesetz_Leistungsdatum_OK", isVirtual: true, isVisible: true, value: FieldValueType.Value.Auto);
            CreateFieldHelper.GetOrCreateFieldByInternalName(textFielType, fieldService, "TAX_LAW_TAXRATE_OK", "Steuergesetz_Steuersatz_OK", isVirtual: true, isVisible: true, value: FieldValueType.Value.Auto);
            CreateFieldHelper.GetOrCreateFieldByInternalName(textFielType, fieldService, "TAX_LAW_TOTAL_AMOUNT_OK", "Steuergesetz_Gesamtbetrag_OK", isVirtual: true, isVisible: true, value: FieldValueType.Value.Auto);
            CreateFieldHelper.GetOrCreateFieldByInternalName(textFielType, fieldService, "TAX_LAW_VAT_OR_TAXNO_OK", "Steuergesetz_UstId_Steuernummer_OK", isVirtual: true, isVisible: true, value: FieldValueType.Value.Auto);

            // A predefined database keeps its own factual-check lookup table; every other database
            // gets the standard one created or updated.
            if (!UpdaterSession.Instance.IsPreDefinedDatabase)
            {
                //Sachliche Prüfung 'Buchhalter'
                CreateOrUpdateFactualCheckLookupTable(serviceFactory, fieldService);
            }

            //Export 'Buchhalter' für div. Kreditorensysteme
            writeInfoToUi("Erstelle/Prüfe Wenn-Dann-Regeln für Export");
            CreateOrUpdateExportLookupTable(serviceFactory, fieldService);

            // Workflow step user fields 1 to 3 are created only on a new or development database,
            // while 4 and 5 are ensured on every run; all five are later marked for automatic
            // grouping.
            if (isNewDbVersion)
            {
                CreateFieldHelper.GetOrCreateFieldByInternalName(textFielType, fieldService, "WorkflowStep1User", "WorkflowStep1User", "Workflowschritt 1 Benutzer", isVirtual: true, isVisible: true, value: FieldValueType.Value.User);
                CreateFieldHelper.GetOrCreateFieldByInternalName(textFielType, fieldService, "WorkflowStep2User", "WorkflowStep2User", "Workflowschritt 2 Benutzer", isVirtual: true, isVisible: true, value: FieldValueType.Value.User);
                CreateFieldHelper.GetOrCreateFieldByInternalName(textFielType, fieldService, "WorkflowStep3User", "WorkflowStep3User", "Workflowschritt 3 Benutzer", isVirtual: true, isVisible: true, value: FieldValueType.Value.User);
            }

            CreateFieldHelper.GetOrCreateFieldByInternalName(textFielType, fieldService, "WorkflowStep4User", "WorkflowStep4User", "Workflowschritt 4 Benutzer", isVirtual: true, isVisible: true, value: FieldValueType.Value.User);
            CreateFieldHelper.GetOrCreateFieldByInternalName(textFielType, fieldService, "WorkflowStep5User", "WorkflowStep5User", "Workflowschritt 5 Benutzer", isVirtual: true, isVisible: true, value: FieldValueType.Value.User);

            writeInfoToUi("Erstelle/Prüfe Wenn-Dann-Regeln für Genehmigungsworkflow");
            // The approval workflow fields are created before the approval lookup table, which,
            // like the factual-check table, is skipped on a predefined database.
            CreateApprovalWorkflowFields(serviceFactory, writeInfoToUi);

            if (!UpdaterSession.Instance.IsPreDefinedDatabase)
            {
                //Approval Workflow 'Buchhalter'
                CreateOrUpdateApprovalLookupTable(serviceFactory, fieldService);
            }

            // The supplier workflow users field is non-virtual with the User value type and goes
            // through InitUsersFromSender on every run, not only when it was just created.
            var workflowUsersBasedOnSender = CreateFieldHelper.GetOrCreateFieldByInternalName(textFielType, fieldService, "SupplierWorkflowStepUsers", "KreditorenWorkflowUser", isVirtual: false, isVisible: true, value: FieldValueType.Value.User);
            InitUsersFromSender(workflowUsersBasedOnSender, serviceFactory, fieldService);

            //Empfängererkennung 'Buchhalter'
            writeInfoToUi("Erstelle/Prüfe Wenn-Dann-Regeln für Empfänger");
            CreateOrUpdateReceiverLookupTable(serviceFactory, fieldService);

            //Dokumenttyperkennung 'Buchhalter'
            writeInfoToUi("Erstelle/Prüfe Wenn-Dann-Regeln für Dokumenttyp");
            CreateOrUpdateDoctypeLookupTable(serviceFactory, fieldService);

            //Leer oder Zeilenkategorie erkennung 'Buchhalter' (+ benötigte Felder)
            writeInfoToUi("Erstelle/Prüfe Wenn-Dann-Regeln für 'Zeilenkategorie'");
            CreateOrUpdateTableAndLineCategoriesLookupTable(serviceFactory, fieldService);

            writeInfoToUi("Erstelle/Prüfe Wenn-Dann-Regeln für 'Projektspezifisch'");
            CreateOrUpdateProjectSpecificLookupTable(serviceFactory, fieldService);

            // Lieferschein
            var deliveryNoteNoField = fieldService.GetFieldByInternalName("DeliveryNoteNumber");
            // The delivery note field is fetched, or created with the User value type when missing
            // or on a new database. The block below runs only when the field's value type is User;
            // an existing field with another value type skips the initialisation, the position
            // field and the column flags entirely.
            if (deliveryNoteNoField == null || isNewDbVersion)
            {
                deliveryNoteNoField = CreateFieldHelper.GetOrCreateFieldByInternalName(textFielType, fieldService, "DeliveryNoteNumber", "Lieferscheinnummer", isVirtual: false, isVisible: true, value: FieldValueType.Value.User);
            }

            /// Neu für 4.1
            CreatePaymentConditionFields(fieldService, isNewDbVersion, doctypeFieldTypeDate, doctypeFieldTypePercent, doctypeFieldTypeNumber, textFielType, doctypeFieldTypeAmount, serviceFactory);

            if (deliveryNoteNoField != null && deliveryNoteNoField.ValueType.ValueType == FieldValueType.Value.User)
            {
                // RunAndMeasure receives the initialisation as a delegate together with the
                // progress label that the order block below writes through writeInfoToUi directly.
                RunAndMeasure(
                () =>
                {
                    InitDeliveryNote(deliveryNoteNoField, serviceFactory, fieldService);
                }, "Erstelle/Prüfe Feld: Lieferscheinnummer");

                // das Feld zu dem das Ergebniss ausgegeben wird und von extern eingespielt
                var deliveryPositionDataField = CreateFieldHelper.GetOrCreateFieldByInternalName(textFielType, fieldService, "DeliveryPositionData", "Lieferpositionen", true, true, FieldValueType.Value.User);
                if (deliveryPositionDataField != null)
                {
                    RunAndMeasure(
                    () =>
                    {
                        InitDeliveryPositions(deliveryPositionDataField, serviceFactory, fieldService);
                    }, "Erstelle/Prüfe Feld: Lieferpositionen");
                }
                // Recognition and export use are switched on only for the value-list columns whose
                // ColumnName is Lieferscheinnummer; the predicate leaves other columns of the
                // field out.
                fieldService.SetUseColumnForRecognition("DeliveryNoteNumber", true, x => x.ColumnName == "Lieferscheinnummer");
                fieldService.SetUseColumnForExport("DeliveryNoteNumber", true, x => x.ColumnName == "Lieferscheinnummer");
            }

            //Orders
            var orderNoField = fieldService.GetFieldByInternalName("OrderNo");
            // Same pattern as the delivery note: created when missing or on a new database, then
            // order data, the order position field and the Bestellnummer column flags are handled
            // only for a User-typed field.
            if (orderNoField == null || isNewDbVersion)
            {
                orderNoField = CreateFieldHelper.GetOrCreateFieldByInternalName(textFielType, fieldService, "OrderNo", "Bestellnummer", isVirtual: false, isVisible: true, value: FieldValueType.Value.User);
            }
            if (orderNoField != null && orderNoField.ValueType.ValueType == FieldValueType.Value.User)
            {
                writeInfoToUi("Erstelle/Prüfe Feld: Bestellnummer");
                InitOrder(orderNoField, serviceFactory, fieldService);

                var orderPositionDataField = CreateFieldHelper.GetOrCreateFieldByInternalName(textFielType, fieldService, fieldName: "OrderPositionData", fieldDisplayName: "Bestellpositionen", isVirtual: true, isVisible: true, value: FieldValueType.Value.User);
                if (orderPositionDataField != null)
                {
                    writeInfoToUi("Erstelle/Prüfe Feld: Bestellpositionen");
                    InitOrderPositions(orderPositionDataField, serviceFactory, fieldService);
                }

                fieldService.SetUseColumnForRecognition("OrderNo", true, x => x.ColumnName == "Bestellnummer");
                fieldService.SetUseColumnForExport("OrderNo", true, x => x.ColumnName == "Bestellnummer");
            }
            //Order Abgleich
            var orderCheckText = fieldService.GetFieldByInternalName("OrderCheckText");
            // The three check-result text fields are ensured when missing or on a new database,
            // all virtual and visible with the Auto value type.
            if (orderCheckText == null || isNewDbVersion)
            {
                orderCheckText = CreateFieldHelper.GetOrCreateFieldByInternalName(textFielType, fieldService, "OrderCheckText", "Bestellabgleich Ergebnis", isVirtual: true, isVisible: true, value: FieldValueType.Value.Auto);
            }
            //Lieferabgleich
            var deliveryCheckText = fieldService.GetFieldByInternalName("DeliveryCheckText");
            if (deliveryCheckText == null || isNewDbVersion)
            {
                deliveryCheckText = CreateFieldHelper.GetOrCreateFieldByInternalName(textFielType, fieldService, "DeliveryCheckText", "Lieferabgleich Ergebnis", isVirtual: true, isVisible: true, value: FieldValueType.Value.Auto);
            }
            //Job Abgleich
            var jobNoCheckText = fieldService.GetFieldByInternalName("JobNumberCheckText");
            if (jobNoCheckText == null || isNewDbVersion)
            {
                jobNoCheckText = CreateFieldHelper.GetOrCreateFieldByInternalName(textFielType, fieldService, "JobNumberCheckText", "Auftragsabgleich Ergebnis", isVirtual: true, isVisible: true, value: FieldValueType.Value.Auto);
            }

            // The helper built near the top now creates the job-number fields and lists, then the
            // organization-level text columns, after the order and delivery fields exist.
            fieldAndValuelistCreationHelper.CreateFieldsAndListsForJobNumber();
            fieldAndValuelistCreationHelper.CreateOrganizationaLevelTextColumns();

            //Leistungscode
            var serviceCodeField = fieldService.GetFieldByInternalName("Servicecode");
            // Servicecode is (re)initialised as a value list when it is missing or exists without
            // IsValueList; an existing value-list field is left alone. Example: a Text field named
            // Servicecode with IsValueList false goes through GetOrCreate and
            // InitServiceCodeReference.
            if (serviceCodeField == null || !serviceCodeField.IsValueList)
            {
                serviceCodeField = CreateFieldHelper.GetOrCreateFieldByInternalName(textFielType, fieldService, "Servicecode", "Leistungscode", isVirtual: true, isVisible: true, value: FieldValueType.Value.User);
                InitServiceCodeReference(serviceCodeField, serviceFactory, fieldService);
            }

            CreateFieldHelper.GetOrCreateFieldByInternalName(textFielType, fieldService, "Servicedescription", "Leistungsbeschreibung", isVirtual: true, isVisible: true, value: FieldValueType.Value.Auto);

            writeInfoToUi(" Erstelle/Prüfe Feld: Artikel Preisprüfung (Sachliche Prüfung)");
            CreateFieldHelper.GetOrCreateFieldByInternalName(textFielType, fieldService, "ArticleCheckText", "Artikelabgleichs Text", isVirtual: true, isVisible: true, value: FieldValueType.Value.Auto);

            // Same rule for ArticleReferenceData, whose value list later receives user-defined
            // columns in the second value-list block.
            var articleReferenceDataField = fieldService.GetFieldByInternalName("ArticleReferenceData");
            if (articleReferenceDataField == null || !articleReferenceDataField.IsValueList)
            {
                articleReferenceDataField = CreateFieldHelper.GetOrCreateFieldByInternalName(textFielType, fieldService, "ArticleReferenceData", "Artikeldaten", isVirtual: true, isVisible: true, value: FieldValueType.Value.User);
                InitArticleReferenceData(articleReferenceDataField, serviceFactory, fieldService);
            }

            // Master-data mirror fields for company, organization levels, personal account, sender
            // and receiver: all Text, virtual, visible and Auto, ensured on every run without any
            // value-list setup.
            CreateFieldHelper.GetOrCreateFieldByInternalName(textFielType, fieldService, "CompanyCityData", "Firma Ort", isVirtual: true, isVisible: true, value: FieldValueType.Value.Auto);
            CreateFieldHelper.GetOrCreateFieldByInternalName(textFielType, fieldService, "CompanyCountryData", "Firma Land", isVirtual: true, isVisible: true, value: FieldValueType.Value.Auto);
            CreateFieldHelper.GetOrCreateFieldByInternalName(textFielType, fieldService, "CompanyNameData", "Firma Name", isVirtual: true, isVisible: true, value: FieldValueType.Value.Auto);
            CreateFieldHelper.GetOrCreateFieldByInternalName(textFielType, fieldService, "CompanyStreetData", "Firma Strasse", isVirtual: true, isVisible: true, value: FieldValueType.Value.Auto);
            CreateFieldHelper.GetOrCreateFieldByInternalName(textFielType, fieldService, "CompanyZipData", "Firma PLZ", isVirtual: true, isVisible: true, value: FieldValueType.Value.Auto);
            CreateFieldHelper.GetOrCreateFieldByInternalName(textFielType, fieldService, "CompanyOrganizationvalreZa3Text", "Firma Beschreibung", isVirtual: true, isVisible: true, value: FieldValueType.Value.Auto);
            CreateFieldHelper.GetOrCreateFieldByInternalName(textFielType, fieldService, "CompanyOrganizationvalreZa4Text", "Firma OE4 Beschreibung", isVirtual: true, isVisible: true, value: FieldValueType.Value.Auto);
            CreateFieldHelper.GetOrCreateFieldByInternalName(textFielType, fieldService, "CompanyOrganizationvalreZa5Text", "Firma OE5 Beschreibung", isVirtual: true, isVisible: true, value: FieldValueType.Value.Auto);
            CreateFieldHelper.GetOrCreateFieldByInternalName(textFielType, fieldService, "CompanyOrganizationvalreZa6Text", "Firma OE6 Beschreibung", isVirtual: true, isVisible: true, value: FieldValueType.Value.Auto);
            CreateFieldHelper.GetOrCreateFieldByInternalName(textFielType, fieldService, "CompanyOrganizationvalreZa7Text", "Firma OE7 Beschreibung", isVirtual: true, isVisible: true, value: FieldValueType.Value.Auto);
            CreateFieldHelper.GetOrCreateFieldByInternalName(textFielType, fieldService, "PersonalAccountType", "Personenkontotyp", isVirtual: true, isVisible: true, value: FieldValueType.Value.Auto);

            CreateFieldHelper.GetOrCreateFieldByInternalName(textFielType, fieldService, "PersonalAccountNameData", "Personenkonto Name", isVirtual: true, isVisible: true, value: FieldValueType.Value.Auto);
            CreateFieldHelper.GetOrCreateFieldByInternalName(textFielType, fieldService, "PersonalAccountStreetData", "Personenkonto Strasse", isVirtual: true, isVisible: true, value: FieldValueType.Value.Auto);
            CreateFieldHelper.GetOrCreateFieldByInternalName(textFielType, fieldService, "PersonalAccountZipData", "Personenkonto PLZ", isVirtual: true, isVisible: true, value: FieldValueType.Value.Auto);
            CreateFieldHelper.GetOrCreateFieldByInternalName(textFielType, fieldService, "PersonalAccountCityData", "Personenkonto Ort", isVirtual: true, isVisible: true, value: FieldValueType.Value.Auto);
            CreateFieldHelper.GetOrCreateFieldByInternalName(textFielType, fieldService, "PersonalAccountCountryData", "Personenkonto Land", isVirtual: true, isVisible: true, value: FieldValueType.Value.Auto);
            CreateFieldHelper.GetOrCreateFieldByInternalName(textFielType, fieldService, "SenderCompanyData", "Absender Name Stammdaten", isVirtual: true, isVisible: true, value: FieldValueType.Value.Auto);
            CreateFieldHelper.GetOrCreateFieldByInternalName(textFielType, fieldService, "SenderStreetData", "Absender Strasse Stammdaten", isVirtual: true, isVisible: true, value: FieldValueType.Value.Auto);
            CreateFieldHelper.GetOrCreateFieldByInternalName(textFielType, fieldService, "SenderZipData", "Absender PLZ Stammdaten", isVirtual: true, isVisible: true, value: FieldValueType.Value.Auto);
            CreateFieldHelper.GetOrCreateFieldByInternalName(textFielType, fieldService, "SenderCityData", "Absender Ort Stammdaten", isVirtual: true, isVisible: true, value: FieldValueType.Value.Auto);
            CreateFieldHelper.GetOrCreateFieldByInternalName(textFielType, fieldService, "SenderCountryData", "Absender Land Stammdaten", isVirtual: true, isVisible: true, value: FieldValueType.Value.Auto);
            CreateFieldHelper.GetOrCreateFieldByInternalName(textFielType, fieldService, "ReceiverCompanyData", "Empfänger Name Stammdaten", isVirtual: true, isVisible: true, value: FieldValueType.Value.Auto);
            CreateFieldHelper.GetOrCreateFieldByInternalName(textFielType, fieldService, "ReceiverStreetData", "Empfänger Strasse Stammdaten", isVirtual: true, isVisible: true, value: FieldValueType.Value.Auto);
            CreateFieldHelper.GetOrCreateFieldByInternalName(textFielType, fieldService, "ReceiverZipData", "Empfänger PLZ Stammdaten", isVirtual: true, isVisible: true, value: FieldValueType.Value.Auto);
            CreateFieldHelper.GetOrCreateFieldByInternalName(textFielType, fieldService, "ReceiverCityData", "Empfänger Ort Stammdaten", isVirtual: true, isVisible: true, value: FieldValueType.Value.Auto);
            CreateFieldHelper.GetOrCreateFieldByInternalName(textFielType, fieldService, "ReceiverCountryData", "Empfänger Land Stammdaten", isVirtual: true, isVisible: true, value: FieldValueType.Value.Auto);

            // Value lists for cost objects, the second cost centre and cost type are prepared
            // first, then workflow-user columns for levels 1 to 5 are added to each named list.
            // Any exception is logged through _log and the run continues, but the calls after the
            // failing one in this block are skipped.
            try
            {
                CreateValueListInitCostObject(serviceFactory, fieldService, writeInfoToUi);
                CreateValueListCostCenter2(serviceFactory, fieldService, writeInfoToUi);
                CreateValueListCostType(serviceFactory, fieldService, writeInfoToUi);

                var userLevels = new int[] { 1, 2, 3, 4, 5 };

                AddWorkflowUser(valueListService, userLevels, new[] { "Kostenstelle_ValueList" });
                AddWorkflowUser(valueListService, userLevels, new[] { "CostCentre2_ValueList", "CostCentre2_ValueList" });
                AddWorkflowUser(valueListService, userLevels, new[] { "CostType_ValueList", "CostType_ValueList" });
                AddWorkflowUser(valueListService, userLevels, new[] { "Kostenträger_ValueList", "CostObject_ValueList" });
                AddWorkflowUser(valueListService, userLevels, new[] { "Projekt_ValueList" });
                AddWorkflowUser(valueListService, userLevels, new[] { "JobNumber_ValueList" });
                AddWorkflowUser(valueListService, userLevels, new[] { "DeliveryNoteNumber_ValueList" });
                AddWorkflowUser(valueListService, userLevels, new[] { "OrderNo_ValueList" });
            }
            catch (Exception ex)
            {
                _log.Error(ex);
            }

            // A second, independent block: user-defined columns are added to the position-data and
            // document-number lists with the same numbers 1 to 5. A failure here is logged and
            // does not affect what the workflow-user block above already did.
            try
            {
                var workflowUsers = new int[] { 1, 2, 3, 4, 5 };
                AddUserDefinedFields(valueListService, workflowUsers, new[] { "ArticleReferenceData_ValueList" });
                AddUserDefinedFields(valueListService, workflowUsers, new[] { "OrderPositionData_ValueList" });
                AddUserDefinedFields(valueListService, workflowUsers, new[] { "DeliveryPositionData_ValueList" });
                AddUserDefinedFields(valueListService, workflowUsers, new[] { "JobPositionData_ValueList" });
                AddUserDefinedFields(valueListService, workflowUsers, new[] { "OrderNo_ValueList" });
                AddUserDefinedFields(valueListService, workflowUsers, new[] { "DeliveryNoteNumber_ValueList" });
                AddUserDefinedFields(valueListService, workflowUsers, new[] { "JobNumber_ValueList" });
            }
            catch (Exception ex)
            {
                _log.Error(ex);
            }
            // Create-if-missing default for the master-data sync connection; on an empty database
            // with the activity flag below set, it is overwritten with a different catalogue.
            profile.GetCustomSettingAndCreateIfNotSet(ProfileCustomSettingConstants.MasterDataSync_ConnectionString, @"Data Source=(local)\Instance;Initial Catalog=CaptureThis_Views;Persist Security Info=True;User Id=<user>; Password=<password>");
            profile.GetCustomSettingAndCreateIfNotSet(ProfileCustomSettingConstants.CLEANUP_REFRESH_INDEX_AND_STATISTICS, true);

            // The QUANETRO block below overwrites several settings on every run, so its values win
            // over the create-if-missing defaults elsewhere.
            var useQuanetro = profile.GetCustomSettingValue(ProfileCustomSettingConstants.CAN_USE_QUANETRO, false);
            // The four activity fields are created first and three of them are then marked global
            // with SetDataIsGlobal; ActivityLevel is created but not marked.
            if (useQuanetro)
            {
                writeInfoToUi("Erstelle/Prüfe Felder für QUANETRO");
                CreateActivityNumberField(fieldService, isNewDbVersion, textFielType, serviceFactory, writeInfoToUi);
                CreateDefaultActivityField(fieldService, isNewDbVersion, textFielType, serviceFactory, writeInfoToUi);
                CreateActivityLevel(fieldService, isNewDbVersion, textFielType, serviceFactory, writeInfoToUi);
                CreateActivityTitleField(fieldService, isNewDbVersion, textFielType, serviceFactory, writeInfoToUi);

                SetDataIsGlobal("ActivityNumber");
                SetDataIsGlobal("DefaultActivity");
                SetDataIsGlobal("ActivityTitle");

                // These six settings are forced on every run while the flag is set, overriding
                // values written earlier such as CanFillPositionsFromCommoditiesManagement.
                profile.SetCustomSettingValue(ProfileCustomSettingConstants.EnableClientRecognition, true);
                profile.SetCustomSettingValue(ProfileCustomSettingConstants.EnableClientRecognitionThroughObjectAddress, true);
                profile.SetCustomSettingValue(ProfileCustomSettingConstants.CanFillPositionsFromCommoditiesManagement, false);
                profile.SetCustomSettingValue(ProfileCustomSettingConstants.COMPLETION_ACTIVATE_SEARCH_FILTER_BY_FIELD_VALUES, true);
                profile.SetCustomSettingValue(ProfileCustomSettingConstants.RECOGNITION_SOLVE_TEXT_PLACEHOLDERS, true);
                profile.SetCustomSettingValue(ProfileCustomSettingConstants.MASTERDATA_SENDERNO_GLOBAL, true);

                // Only on an empty database: client assignment from e-mail import off, a different
                // sync catalogue, posting text without sender name, and tax keys with base rates.
                // The keys use a comma decimal suffix, so the 19 percent rate is stored under
                // Default_TaxKey followed by _19,00.
                if (UpdaterSession.Instance.IsDatabaseEmpty)
                {
                    profile.SetCustomSettingValue(ProfileCustomSettingConstants.EMAIL_IMPORT_SET_CLIENT, false);
                    profile.SetCustomSettingValue(ProfileCustomSettingConstants.MasterDataSync_ConnectionString, @"Data Source=(local)\Instance;Initial Catalog=QUANETRO4000;Persist Security Info=True;User Id=<user>; Password=<password>");
                    /// Neu für 4.1
                    profile.SetCustomSettingValue(ProfileCustomSettingConstants.ACCOUNTING_USE_SENDERNAME_FOR_POSTINGTEXT, false);

                    profile.SetCustomSettingValue(ProfileCustomSettingConstants.Default_TaxKey + "_19,00", "V19");
                    profile.SetCustomSettingValue(ProfileCustomSettingConstants.Default_TaxKey + "_7,00", "V07");
                    profile.SetCustomSettingValue(ProfileCustomSettingConstants.Default_TaxKey + "_0,00", "kein");
                    profile.SetCustomSettingValue(ProfileCustomSettingConstants.BaseTaxRate1, 19.0m);
                    profile.SetCustomSettingValue(ProfileCustomSettingConstants.BaseTaxRate2, 7.0m);
                    profile.SetCustomSettingValue(ProfileCustomSettingConstants.BaseTaxRate3, 0.0m);
                }

                if (UpdaterSession.Instance.DatabaseVersion <= new Version(4, 10, 12))
                {
                    // das muss JETZT gesetzt werden für alte Systeme, es reicht aber auch in jeder neunen Version einmal zu machen
                    SetIsVirtualFields(fieldService, true, writeInfoToUi, new[] {
                        "ObjectNumber",
                        "ActivityNumber",
                        "AccountingArea"
                    });

                    // das muss JETZT gesetzt werden für alte Systeme, es reicht aber auch in jeder neunen Version einmal zu machen
                    SetDoNotShowInTrainingFields(fieldService, true, writeInfoToUi, new[] {
                        "Owner",
                        "Tenant",
                        "RentalUnit",
                        "AreaCode"
                    });

                    // muss sein, ansonsten ist das als neues Feld bei altkunden im Training nicht sichtbar!
                    SetDoNotShowInTrainingFields(fieldService, false, writeInfoToUi, new[] {
                        "FactualCheckStatus",
                        "FactualCheckText"
                    });
                    SetDoNotShowInTrainingFields(fieldService, false, writeInfoToUi, new[] {
                        "FormalCheckStatus",
                        "FormalCheckText"
                    });
                    // muss sein, ansonsten ist das als neues Feld bei altkunden im Training nicht sichtbar!
                    SetDoNotShowInTrainingFields(fieldService, false, writeInfoToUi, InternalNameFieldMapper.GetFormalCheckFields().ToArray());
                    // muss sein, ansonsten ist das als neues Feld bei altkunden im Training nicht sichtbar!
                    SetDoNotShowInTrainingFields(fieldService, false, writeInfoToUi, InternalNameFieldMapper.GetFactualCheckFields(true).ToArray());

                    // Export file names switch to the COUNTER behaviour and the client recognition
                    // result is turned OFF in object recognition, both forced only for these older
                    // databases with the activity flag set.
                    profile.SetCustomSettingValue(ProfileCustomSettingConstants.EXPORT_FILENAME_CREATIONBEHAVIOUR, "COUNTER");

                    profile.SetCustomSettingValue(ProfileCustomSettingConstants.CLIENT_RECOGNITIONRESULT_USAGEBEHAVIOUR_IN_OBJECTRECOGNITION, "OFF");
                }
            }

            /// Neu für 4.1
            profile.GetCustomSettingAndCreateIfNotSet(ProfileCustomSettingConstants.Recognition_AddressRecognition_FreeFormFallbackEnabled, false);

            // The cleanup applies only to an existing ContactAtReceiver field that has full-text
            // or keyword search on; the null test comes first, so a missing field skips the block
            // without touching its properties.
            var contactAtReceiverField = fieldService.GetFieldByInternalName("ContactAtReceiver");
            if (contactAtReceiverField != null &&
                (contactAtReceiverField.IsFullTextSearchEnabled || contactAtReceiverField.IsFullTextKeywordSearchEnabled))
            {
                // Export source columns stop being used for recognition only on new databases,
                // profiles with the QUANETRO or Jalretor flag set, or sample-document profiles. Other
                // upgraded systems keep their configuration.
                if (isNewDbVersion || useQuanetro || useJalretor || useCaptureTest)
                {
                    fieldService.SetUseColumnForRecognition("ContactAtReceiver", false, x => x.ValueListColumnType == ValueListColumnType.ExportSource);
                }
            }

            // LineCategory's grouping properties are set on the returned object, which is then
            // passed to InitLineCategoryField; this method issues no separate Update for them.
            var lineCategoryField = CreateFieldHelper.GetOrCreateFieldByInternalName(textFielType, fieldService, "LineCategory", "Zeilenkategorie", isVirtual: true, isVisible: true, value: FieldValueType.Value.User);
            lineCategoryField.GroupingAction = GroupingAction.Automatic;
            lineCategoryField.IsGroupingField = true;
            lineCategoryField.LineCategory = "";
            InitLineCategoryField(serviceFactory, fieldService, fieldTypeService, lineCategoryField);

            // The calculated totals, the exchange rate and the two currency fields are created
            // only when missing; each currency field goes through InitCurrencyField only on that
            // creation path, so an existing currency field is not re-initialised here.
            var totalPriceNetCalculatedField = fieldService.GetFieldByInternalName("TotalPriceNetCalculated");
            if (totalPriceNetCalculatedField == null)
            {
                totalPriceNetCalculatedField = CreateFieldHelper.GetOrCreateFieldByInternalName(doctypeFieldTypeAmount, fieldService, "TotalPriceNetCalculated", "Gesamtpreis kalkuliert", isVirtual: false, isVisible: true, value: FieldValueType.Value.Auto);
            }
            var unitPriceNetCalculatedField = fieldService.GetFieldByInternalName("UnitPriceNetCalculated");
            if (unitPriceNetCalculatedField == null)
            {
                unitPriceNetCalculatedField = CreateFieldHelper.GetOrCreateFieldByInternalName(doctypeFieldTypeAmount, fieldService, "UnitPriceNetCalculated", "Einzelpreis kalkuliert", isVirtual: false, isVisible: true, value: FieldValueType.Value.Auto);
            }
            var currencyUnitCalculatedField = fieldService.GetFieldByInternalName("CurrencyUnitCalculated");
            if (currencyUnitCalculatedField == null)
            {
                currencyUnitCalculatedField = CreateFieldHelper.GetOrCreateFieldByInternalName(doctypeFieldTypeText, fieldService, "CurrencyUnitCalculated", "WKZ kalkuliert", isVirtual: false, isVisible: true, value: FieldValueType.Value.User);
                InitCurrencyField(currencyUnitCalculatedField, serviceFactory, fieldService, doctypeFieldTypeText);
            }
            var currencyUnitField = fieldService.GetFieldByInternalName("CurrencyUnit");
            if (currencyUnitField == null)
            {
                currencyUnitField = CreateFieldHelper.GetOrCreateFieldByInternalName(doctypeFieldTypeText, fieldService, "CurrencyUnit", "WKZ", isVirtual: false, isVisible: true, value: FieldValueType.Value.User);
                InitCurrencyField(currencyUnitField, serviceFactory, fieldService, doctypeFieldTypeText);
            }
            var exchangeRateField = fieldService.GetFieldByInternalName("ExchangeRate");
            if (exchangeRateField == null)
            {
                exchangeRateField = CreateFieldHelper.GetOrCreateFieldByInternalName(doctypeFieldTypeNumber, fieldService, "ExchangeRate", "Wechselkurs", isVirtual: false, isVisible: true, value: FieldValueType.Value.Auto);
            }
            CreateAmountFields(fieldService, doctypeFieldTypeAmount);

            // New or development database branch. The first condition wins: a sample-document
            // profile or a development database forces all export configs active; otherwise an
            // empty database gets Positionsdaten as default exclusion and the formal check on
            // export switched off. A development database that is also empty takes the first
            // branch.
            if (isNewDbVersion)
            {
                if (useCaptureTest || UpdaterSession.Instance.IsDevelopmentDatabase)
                {
                    profile.SetCustomSettingValue(ProfileCustomSettingConstants.CSV_ExportSettingNameParts_Not_To_Export, "AllExportConfigsActive");
                }
                else if (UpdaterSession.Instance.IsDatabaseEmpty)
                {
                    profile.GetCustomSettingAndCreateIfNotSet(ProfileCustomSettingConstants.CSV_ExportSettingNameParts_Not_To_Export, "Positionsdaten");
                    profile.SetCustomSettingValue(ProfileCustomSettingConstants.EXPORT_RUN_FORMALCHECK, false);
                }
                // Forced on every new-database run: monitor behaviour, recognition placeholders,
                // master-data sync scope, an empty default client number, and 0.1 as both the
                // order and job amount tolerance.
                profile.SetCustomSettingValue(ProfileCustomSettingConstants.DOCUMENTMONITOR_REMEMBER_LAST_FILTER, true);
                profile.SetCustomSettingValue(ProfileCustomSettingConstants.CheckPackagingAndDeliveryNetVsDataFromERP, false);
                profile.SetCustomSettingValue(ProfileCustomSettingConstants.CanFillPositionsFromCommoditiesManagement, false);
                profile.SetCustomSettingValue(ProfileCustomSettingConstants.OrderCheckAmountToleranceInPercent, 0.1);
                profile.SetCustomSettingValue(ProfileCustomSettingConstants.JobCheckAmountToleranceInPercent, 0.1);
                profile.SetCustomSettingValue(ProfileCustomSettingConstants.DOCUMENTMONITOR_SHOW_DOCUMENTISSUE, true);
                profile.SetCustomSettingValue(ProfileCustomSettingConstants.RECOGNITION_SOLVE_TEXT_PLACEHOLDERS, true);
                profile.SetCustomSettingValue(ProfileCustomSettingConstants.MasterData_DataToSync, "All");
                profile.SetCustomSettingValue(ProfileCustomSettingConstants.MasterData_DataNotToSync, "Debitor");
                profile.SetCustomSettingValue(ProfileCustomSettingConstants.DEFAULT_MANDANT_NO, string.Empty);
                profile.SetCustomSettingValue(ProfileCustomSettingConstants.COMPLETION_VALIDATION_CONTEXT_TO_IGNORE, "Lieferpositionstabelle");
                profile.SetCustomSettingValue(ProfileCustomSettingConstants.DOCUMENTMONITOR_SHOW_CREATION_TIME, true);
                profile.GetCustomSettingAndCreateIfNotSet(ProfileCustomSettingConstants.Recognition_AddressRecognition_EnableFreeFormForReceiver, true);

                // At most one marker branch runs: the markers are tested in this order, so a name
                // carrying several gets only the first match, and a name with none gets the XtCon
                // job and file type settings.
                if (useFibuNetSettings)
                {
                    SetFibuNetSettings(profile, fieldService);
                }
                else if (useBecauseSettings)
                {
                    SetBecauseSoftwareSettings(profile);
                }
                else if (useValderoSettings)
                {
                    // The literals "\\t" and "\\0" hold a backslash followed by t or 0, so the
                    // stored values are two-character texts, not a tab or NUL character;
                    // auto-detection of separator and quote character is switched off alongside.
                    profile.SetCustomSettingValue(ProfileCustomSettingConstants.MasterDataSync_CSV_AutoDetectColumnSeparator, false);
                    profile.SetCustomSettingValue(ProfileCustomSettingConstants.MasterDataSync_CSV_ColumnSeparator, "\\t");
                    profile.SetCustomSettingValue(ProfileCustomSettingConstants.MasterDataSync_CSV_AutoDetectQuoteChar, false);
                    profile.SetCustomSettingValue(ProfileCustomSettingConstants.MasterDataSync_CSV_QuoteChar, "\\0");
                }
                else
                {
                    profile.SetCustomSettingValue(ProfileCustomSettingConstants.XtCon_job, "CIM_Rechnungseingang");
                    profile.SetCustomSettingValue(ProfileCustomSettingConstants.XtCon_varfiletype, "CIM_Rechnungseingang");
                }
            }
            else
            {
                // Upgraded databases get these monitor and master-data settings only where
                // missing, with creation time hidden by default, whereas the new-database branch
                // forces it visible.
                profile.GetCustomSettingAndCreateIfNotSet(ProfileCustomSettingConstants.DOCUMENTMONITOR_SHOW_CREATION_TIME, false);
                profile.GetCustomSettingAndCreateIfNotSet(ProfileCustomSettingConstants.DOCUMENTMONITOR_SHOW_DOCUMENTISSUE, true);
                profile.GetCustomSettingAndCreateIfNotSet(ProfileCustomSettingConstants.MasterData_DataToSync, "All");
                profile.GetCustomSettingAndCreateIfNotSet(ProfileCustomSettingConstants.MasterData_DataNotToSync, "Debitor");
                if (useFibuNetSettings)
                {
                    profile.GetCustomSettingAndCreateIfNotSet(ProfileCustomSettingConstants.CSV_ExportSettingNameParts_Not_To_Export, "AllExportConfigsActive");
                }
            }

            // The default follows DebugTools.IsDeveloperPC() on the machine running the update and
            // is written only when missing; on an empty database it is forced to true further
            // down.
            profile.GetCustomSettingAndCreateIfNotSet(ProfileCustomSettingConstants.DOCUMENTMONITOR_FULLTEXTSEARCH_ENABLED, DebugTools.IsDeveloperPC());
            profile.GetCustomSettingAndCreateIfNotSet(ProfileCustomSettingConstants.DOCUMENTMONITOR_LOAD_OCR, true);
            profile.GetCustomSettingAndCreateIfNotSet(ProfileCustomSettingConstants.EnableOpenFileWithExternalViewerFunction, true);
            CreateSenderAndReceiverFields(textFielType, serviceFactory, fieldService);
            // 28 days is only a default; on an automated test server or development database the
            // value is forced to 7300 below.
            profile.GetCustomSettingAndCreateIfNotSet(ProfileCustomSettingConstants.CLEANUP_DAYS_TO_KEEP, 28);
            profile.GetCustomSettingAndCreateIfNotSet(ProfileCustomSettingConstants.REMOTE_FILE_IMPORT_DIRECTORIES, string.Empty);
            profile.GetCustomSettingAndCreateIfNotSet(ProfileCustomSettingConstants.REMOTE_FILE_IMPORT_SEARCH_SUBDIRECTORIES, false);
            profile.GetCustomSettingAndCreateIfNotSet(ProfileCustomSettingConstants.REMOTE_FILE_IMPORT_SEARCH_SUBDIRECTORIES_ONLY, false);
            profile.GetCustomSettingAndCreateIfNotSet(ProfileCustomSettingConstants.REMOTE_FILE_IMPORT_BARCODE_SCOPE, "Email");
            profile.GetCustomSettingAndCreateIfNotSet(ProfileCustomSettingConstants.REMOTE_FILE_IMPORT_ENABLE_BARCODE_CREATION, true);
            profile.GetCustomSettingAndCreateIfNotSet(ProfileCustomSettingConstants.REMOTE_FILE_IMPORT_USE_PARENTFOLDER_AS_CLIENTNUMBER, true);
            profile.GetCustomSettingAndCreateIfNotSet(ProfileCustomSettingConstants.REMOTE_FILE_IMPORT_CHECKINTERVAL_IN_SECONDS, 60);
            profile.GetCustomSettingAndCreateIfNotSet(ProfileCustomSettingConstants.DOCUMENTMONITOR_REMEMBER_LAST_FILTER, true);
            profile.GetCustomSettingAndCreateIfNotSet(ProfileCustomSettingConstants.AddressesShowVatId, true);
            profile.GetCustomSettingAndCreateIfNotSet(ProfileCustomSettingConstants.AddressesShowTaxNo, false);
            profile.GetCustomSettingAndCreateIfNotSet(ProfileCustomSettingConstants.ACCOUNTING_EnablePaymentConditions, false);

            // Simple numeric tax keys are only created on an empty database. Keys already set
            // earlier in this run, as in the QUANETRO block, are kept.
            if (UpdaterSession.Instance.IsDatabaseEmpty)
            {
                profile.GetCustomSettingAndCreateIfNotSet(ProfileCustomSettingConstants.Default_TaxKey + "_19,00", "19");
                profile.GetCustomSettingAndCreateIfNotSet(ProfileCustomSettingConstants.Default_TaxKey + "_7,00", "7");
                profile.GetCustomSettingAndCreateIfNotSet(ProfileCustomSettingConstants.Default_TaxKey + "_0,00", "0");
            }
            // Base rates default to 19, 7 and 0 on any database where they are missing; the
            // alternative rates 16, 5 and 0 and the keys for 16 and 5 are only created on an empty
            // database.
            profile.GetCustomSettingAndCreateIfNotSet(ProfileCustomSettingConstants.BaseTaxRate1, 19.0m);
            profile.GetCustomSettingAndCreateIfNotSet(ProfileCustomSettingConstants.BaseTaxRate2, 7.0m);
            profile.GetCustomSettingAndCreateIfNotSet(ProfileCustomSettingConstants.BaseTaxRate3, 0.0m);
            if (UpdaterSession.Instance.IsDatabaseEmpty)
            {
                profile.GetCustomSettingAndCreateIfNotSet(ProfileCustomSettingConstants.BaseTaxRate1Alternative, 16.0m);
                profile.GetCustomSettingAndCreateIfNotSet(ProfileCustomSettingConstants.BaseTaxRate2Alternative, 5.0m);
                profile.GetCustomSettingAndCreateIfNotSet(ProfileCustomSettingConstants.BaseTaxRate3Alternative, 0.0m);
                profile.GetCustomSettingAndCreateIfNotSet(ProfileCustomSettingConstants.Default_TaxKey + "_16,00", "16");
                profile.GetCustomSettingAndCreateIfNotSet(ProfileCustomSettingConstants.Default_TaxKey + "_5,00", "5");
            }

            // On an empty database free-form line-item recognition is disabled for ordinary
            // documents but left enabled for e-invoices; the setting names are interpolated into
            // the progress messages.
            if (UpdaterSession.Instance.IsDatabaseEmpty)
            {
                writeInfoToUi($"Erstelle/Prüfe Feld: Freiform Erkennung für Positionsdaten deaktiviert ({ProfileCustomSettingConstants.REC_Disable_LineItem_FF}=true)");
                profile.GetCustomSettingAndCreateIfNotSet(ProfileCustomSettingConstants.REC_Disable_LineItem_FF, true);

                writeInfoToUi($"Erstelle/Prüfe Feld: Freiform Erkennung für Positionsdaten in eRechungen aktiviert ({ProfileCustomSettingConstants.REC_Disable_eInvoice_LineItem_FF}=false)");
                profile.GetCustomSettingAndCreateIfNotSet(ProfileCustomSettingConstants.REC_Disable_eInvoice_LineItem_FF, false);
            }

            // Row-match defaults come from static default methods of the recognition and check
            // helpers; each key receives its helper's default only when it is missing.
            profile.GetCustomSettingAndCreateIfNotSet(ProfileCustomSettingConstants.ROWMATCH_ARTICLE, Recognition4ArticlePositionDataByValidationInputRow.GET_ROWMATCH_ARTICLE_DEFAULT());
            profile.GetCustomSettingAndCreateIfNotSet(ProfileCustomSettingConstants.ROWMATCH_ORDERS, OrderCheckHelper.GET_ROWMATCH_ORDER_DEFAULT());
            profile.GetCustomSettingAndCreateIfNotSet(ProfileCustomSettingConstants.ROWMATCH_ORDERPOSITIONS, OrderCheckHelper.GET_ROWMATCH_ORDERPOSITIONS_DEFAULT());
            profile.GetCustomSettingAndCreateIfNotSet(ProfileCustomSettingConstants.ROWMATCH_DELIVERIES, DeliveryCheckHelper.GET_ROWMATCH_DELIVERY_DEFAULT());
            profile.GetCustomSettingAndCreateIfNotSet(ProfileCustomSettingConstants.ROWMATCH_DELIVERYPOSITIONS, DeliveryCheckHelper.GET_ROWMATCH_DELIVERYPOSITIONS_DEFAULT());
            profile.GetCustomSettingAndCreateIfNotSet(ProfileCustomSettingConstants.ROWMATCH_JOBS, JobNoCheckHelper.GET_ROWMATCH_JOBS_DEFAULT());
            profile.GetCustomSettingAndCreateIfNotSet(ProfileCustomSettingConstants.ROWMATCH_JOBS_BY_REFERENCE, JobNoCheckHelper.GET_ROWMATCH_JOBS_BY_REFERENCE_DEFAULT());
            profile.GetCustomSettingAndCreateIfNotSet(ProfileCustomSettingConstants.ROWMATCH_JOBPOSITIONS, JobNoCheckHelper.GET_ROWMATCH_JOBPOSITIONS_DEFAULT());

            profile.GetCustomSettingAndCreateIfNotSet(ProfileCustomSettingConstants.ACCOUNTING_COMPANY_CURRENCY, "EUR");

            // 1031 is the Windows LCID for German (Germany).
            profile.GetCustomSettingAndCreateIfNotSet(ProfileCustomSettingConstants.TRANSLATION_DEFAULT_LCID, 1031);
            profile.GetCustomSettingAndCreateIfNotSet(ProfileCustomSettingConstants.ENABLE_USER_FILTER, false);

            // EXPORT_WRITE_OCR_DOCUMENT defaults to true only for a development database, so an
            // automated test server on another database gets false. OCR loading and the 7300-day
            // cleanup are forced in both cases.
            if (DebugCTTools.IsAutomatedTestServer() || UpdaterSession.Instance.IsDevelopmentDatabase)
            {
                profile.GetCustomSettingAndCreateIfNotSet(ProfileCustomSettingConstants.EXPORT_WRITE_OCR_DOCUMENT, UpdaterSession.Instance.IsDevelopmentDatabase);

                profile.SetCustomSettingValue(ProfileCustomSettingConstants.DOCUMENTMONITOR_LOAD_OCR, true);
                profile.SetCustomSettingValue(ProfileCustomSettingConstants.CLEANUP_DAYS_TO_KEEP, 7300);

            }

            //Neu für V4.1 - Zusatz in der Keywordsuche für den Ort!!!!
            profile.GetCustomSettingAndCreateIfNotSet(ProfileCustomSettingConstants.Recognition_UseSenderZipNameAndStreet, false);

            // Empty database only. Unless the database is predefined, every lookup table named by
            // InternalNameLookupTableMapper is deactivated and every task setting switched off,
            // and only then is Task_OnlyDetermineDocumentFields switched on, so that one task is
            // the one left active.
            if (UpdaterSession.Instance.IsDatabaseEmpty)
            {

                if (!UpdaterSession.Instance.IsPreDefinedDatabase)
                {
                    //Deaktivieren vorhandener freier Wenn-Dann-Regeln in einem Neuen System
                    var lookupTableService = IoC_Kernel.Kernel.Instance.Get<ILookupTableService>();
                    var allLookupTables = InternalNameLookupTableMapper.GetAllInternalNames();
                    foreach (var tableNameToCheck in allLookupTables)
                    {
                        // Null or empty internal names are skipped rather than passed to the
                        // lookup table service.
                        if (string.IsNullOrEmpty(tableNameToCheck))
                        {
                            continue;
                        }
                        lookupTableService.SetIsActiveForLookupTable(tableNameToCheck, false, false);
                    }
                    var tasksToCheck = ProfileCustomSettingConstants.GetAllInternalNamesForTasks();
                    foreach (var task in tasksToCheck)
                    {
                        profile.SetCustomSettingValue(task, false);
                    }

                    profile.SetCustomSettingValue(ProfileCustomSettingConstants.Task_OnlyDetermineDocumentFields, true);
                }

                // Login log entries are deleted on every empty-database run, predefined databases
                // included.
                IoC_Kernel.Kernel.Instance.Get<ILoginLogService>().DeleteAllEntries();

                profile.SetCustomSettingValue(ProfileCustomSettingConstants.DOCUMENTMONITOR_LOAD_OCR, true);
                // Full-text search is forced to true here, replacing the developer-machine default
                // written earlier.
                profile.SetCustomSettingValue(ProfileCustomSettingConstants.DOCUMENTMONITOR_FULLTEXTSEARCH_ENABLED, true);

                // Tabpage Workflow einblenden!
                profile.SetCustomSettingValue(ProfileCustomSettingConstants.COMPLETION_SHOW_APPROVALWORKFLOW_TAB, true);

                // Tabpage Verschiedenes einblenden!
                profile.SetCustomSettingValue(ProfileCustomSettingConstants.Completion_ShowMiscellanenousTabControl, true);
            }
            else
            {
                // Upgraded database: Task_FormalCheck is recomputed and overwritten on each run,
                // true exactly when at least one relevant field of the profile is a formal-check
                // field. Example: relevant fields without any formal-check internal name give
                // false, even if the task was switched on before.
                var triggerRuleSettingRelevant = profileService.GetRelevantFieldsForProfile(profile).Any(x => InternalNameFieldMapper.IsFormalCheck(x.InternalName));
                profile.SetCustomSettingValue(ProfileCustomSettingConstants.Task_FormalCheck, triggerRuleSettingRelevant);
            }

            //Import Avis

            PrepareForAvis(serviceFactory);

            //Import Debit-Avis

            PrepareForDebitAvis(serviceFactory);

            //Import Zahlungsanforderung

            PrepareForRequestForPayment(serviceFactory);

            // Rechnungsanlage
            PrepareForInvoiceAttachment(serviceFactory);

            // Lieferpositionen
            CreateDeliveryTable(serviceFactory);

            // Import Auftragsbestätigung
            writeInfoToUi("Erstelle/Prüfe Feld: Auftragsbestätigung");
            // Order confirmation and order preparation, like the document-type preparations above,
            // run on every kind of database with only serviceFactory.
            PrepareForConfirmationOfOrder(serviceFactory);

            // Import Bestellung
            writeInfoToUi("Erstelle/Prüfe Feld: Bestellung");
            PrepareForOrder(serviceFactory);

            //Verifikation einschalten für EasyImport
            if (DebugTools.IsSupporterPC() || DebugTools.IsDeveloperPC() || DebugCTTools.IsAutomatedTestServer() || UpdaterSession.Instance.IsDevelopmentDatabase)
            {
                // On supporter or developer machines, automated test servers and development
                // databases the export source is shown in the document monitor and OCR loading is
                // forced on.
                profile.SetCustomSettingValue(ProfileCustomSettingConstants.DOCUMENTMONITOR_SHOW_EXPORTSOURCE, true);
                profile.SetCustomSettingValue(ProfileCustomSettingConstants.DOCUMENTMONITOR_LOAD_OCR, true);
            }

            // Kontoauszug
            writeInfoToUi("Erstelle/Prüfe Feld: Kontoauszug");
            PrepareForBankStatement(serviceFactory);

            #region Verschieben von 4.0 nach 4.1 LookupTable Spalten
            // Umbenennen alter SelektGruppen
            writeInfoToUi("Benenne alte Wertelisten Spalten um");
            // The value-list column steps run in this fixed order on every update, each working on
            // the state left by the step before it.
            RenameOldValueListColumns();

            // löschen der alten Spalten
            writeInfoToUi("Entferne alte Wertelisten Spalten");
            DeleteOldValueListColumns();

            // UpdaterSession mit Mapping der ExterneKeys füllen (interne Name zu id)
            writeInfoToUi("Aktualisiere Wertelisten Spalten Mapping");
            UpdateValueListColumnMapping(writeInfoToUi);

            // UpdaterSession mit der updatedValueListColumns füllen
            writeInfoToUi("Aktualisiere Wertelisten Spalten Typen");
            UpdateValueListColumnTypes(writeInfoToUi);
            #endregion Verschieben von 4.0 nach 4.1 LookupTable Spalten

            writeInfoToUi("Aktualisiere Interne Namen der Wertelisten");
            // Lookup table internal names are updated after the column migration above has
            // finished.
            var lookupTableInternalNameUpdater = new LookupTableInternalNameUpdater();
            lookupTableInternalNameUpdater.UpdateLookupTableInternalNames(serviceFactory);

            // korrektes GroupingAction für alle Felder!!
            writeInfoToUi("Gruppierverhalten der Felder");
            // die IdFelder immer ev. interessant
            SetGroupingFields(fieldService, isUsed: true, GroupingAction.Automatic, writeInfoToUi,
                new[]
                {
                    "JobNumber", "OrderNo", "DeliveryNoteNumber", // z.b. wichtig wenn aus 2 Seiten der Brief/Rechnung genau eine Order nachher/vorher identifiziert wird!
                    "SenderGroup", "SupplierRefId", "SenderNumber2",
                    "PostingAccount", "PostingText", "PostingText2",
                    "Category", "LineCategory", "DeliveryCheckStatus", "JobNumberCheckStatus", "OrderCheckStatus", "ArticleCheckStatus",
                    "JobPositionId", "DeliveryCheckPositionId", "OrderPositionId", "OrderPositionNumber", "InternalOrderNo",
                    "AccountingPeriod",
                    "ServiceDate", "ServiceDateEnd", "Servicecode", "Servicedescription",
                    "CostCentre", "CostCentre2", "CostObject",  "CostType", "Project", "DebitAndCreditSign",
                });
            // die Namen der organizationalunits kommen eher wenig durch als das man evtl ev. auf etwas komplexes zusammen gruppieren will (z.b. DebitAndCreditSign)
            SetGroupingFields(fieldService, isUsed: true, GroupingAction.Automatic, writeInfoToUi,
                new[]
                {
                    "CompanyOrganizationvalreZa2",
                    "CompanyOrganizationvalreZa3",
                    "CompanyOrganizationvalreZa4",
                    "CompanyOrganizationvalreZa5",
                    "CompanyOrganizationvalreZa6",
                    "CompanyOrganizationvalreZa7",
                    "WorkflowStep1User",
                    "WorkflowStep2User",
                    "WorkflowStep3User",
                    "WorkflowStep4User",
                    "WorkflowStep5User",
                });
            // The price fields are set to GroupingAction.Add with isUsed false, while the two
            // lists above use Automatic with isUsed true.
            SetGroupingFields(fieldService, isUsed: false, GroupingAction.Add, writeInfoToUi,
                new[]
                {
                    "UnitPrice",
                    "UnitPriceGross",
                    "UnitPriceNetBeforeDiscount",
                    "TotalPrice",
                    "TotalPriceGross",
                    "TotalPriceVat",
                });

            // Virtual flags are forced on each run: check statuses, check texts, SubDoctype and
            // the sender grouping fields become virtual, while document numbers, dates and avis
            // totals become non-virtual.
            writeInfoToUi("Passe virtuelle Felder an");
            // die virtual angeben
            SetIsVirtualFields(fieldService, isVirtual: true, writeInfoToUi,
                new[]
                {
                    "SubDoctype", "DeliveryCheckStatus", "JobNumberCheckStatus", "OrderCheckStatus", "ArticleCheckStatus",
                    "DeliveryCheckText", "JobNumberCheckText", "OrderCheckText",
                    "BankDataCheckStatus", "BankDataCheckText",
                    "SupplierRefId", "SenderGroup"
                });

            // diese den DisplayText des Dokumenttypen bekleiern lassen
            SetIsVirtualFields(fieldService, isVirtual: false, writeInfoToUi,
                new[]
                {
                    "DocumentNumber", "DocumentDate", "InternalInvoiceNumber", "InternalDocumentNumber", "InternalInvoiceDate",
                    "AvisPositionCashDiscount", "AvisPositionDelkredere", "AvisPositionGrossAfterCashDiscount", "AvisPositionGrossBeforeCashDiscount",
                    "TotalAvisGrossAfterCashDiscount", "TotalAvisGrossBeforeCashDiscount", "TotalAvisPositionCashDiscount"
                });

            writeInfoToUi("Passe Felder für den autom. Export an");
            SetIsDarkFields(fieldService, isVirtualField: true, writeInfoToUi,
                new[]
                {
                    "SubDoctype", "PersonalAccount",
                    "DeliveryCheckStatus", "JobNumberCheckStatus", "OrderCheckStatus", "ArticleCheckStatus",
                    "BankDataCheckStatus", "DocumentFormat",
                    "CompanyOrganizationvalreZa2", "CompanyOrganizationvalreZa3"
                });

            // Statistik wissen und aktualisieren
            writeInfoToUi("Passe Felder für die Statistik an");
            // HouseholdServiceAmount and HouseholdServiceType are excluded from statistics on
            // every run.
            SetIgnoreForStatistic(fieldService, ignoreForStatistic: true, writeInfoToUi,
                new[]
                {
                    "HouseholdServiceAmount", "HouseholdServiceType", // wird sonst durch Hardcoded lookup verdeckt und ist verwriet
                });

            // Databases older than 5.0.3 get PersonalAccount and CompanyOrganizationvalreZa3
            // included in statistics again. Example: 5.0.2 passes, 5.0.3 does not.
            if (UpdaterSession.Instance.DatabaseVersion < new Version(5, 0, 3))
            {
                SetIgnoreForStatistic(fieldService, ignoreForStatistic: false, writeInfoToUi, new[]
                    {
                        "PersonalAccount",
                        "CompanyOrganizationvalreZa3",
                    }
                );
            }

            // On an empty database the formal and factual check fields and NoDecimalPlaceDiffValue
            // are excluded from statistics.
            if (UpdaterSession.Instance.IsDatabaseEmpty)
            {
                SetIgnoreForStatistic(fieldService, ignoreForStatistic: true, writeInfoToUi,
                    new[]
                    {
                        "FormalCheckStatus", "FormalCheckText",
                        "FactualCheckStatus", "FactualCheckText",  "NoDecimalPlaceDiffValue",
                    }
                );
            }

            writeInfoToUi("Passe Felder für die Anzeige im Training an");
            // TaxRate1 to TaxRate3 are hidden in training on every run.
            SetDoNotShowInTrainingFields(fieldService, doNotShow: true, writeInfoToUi,
                new[]
                {
                    "TaxRate1", "TaxRate2", "TaxRate3",
                });

            // The admin tab is passed as an assembly-qualified type name string made of type,
            // assembly, version, culture and public key token.
            UpdateAdminTabs(profile, writeInfoToUi, "valreza.Learning.WinForms.DocumentMonitor.DocumentMonitorAdminSettingsControl, valreza.Learning.WinForms, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null");
            UpdateFactualCheckSettings(writeInfoToUi, profile, fieldService, profileService);

            // bissle umbenennen
            profile.RenameCustomSetting("Recognition_Enable_TopDownFilter_On_OeResults", ProfileCustomSettingConstants.Recognition_EnableTopDownFilterOnOeResults);
            // On an existing database active lookup tables stay active; on an empty one they follow
            // the tasks. The profile is saved right after this.
            profileService.HandleSelectedTasks(profile, keepActive: !UpdaterSession.Instance.IsDatabaseEmpty);

            // noch einmal abspeicherng für die Customsetting!
            profileService.Update(profile);

            // Field order is reset to the default only on a new or development database; upgraded
            // systems keep their document type field order.
            if (isNewDbVersion)
            {
                writeInfoToUi("Feldreihenfolge in den Dokumenttypen angepasst");
                DoctypeFieldSorter doctypeFieldSorter = new DoctypeFieldSorter();
                doctypeFieldSorter.SortFieldsByDefaultOrder();
            }

            // Azure Cache anlegen
            writeInfoToUi("Erstelle Azure Cache");
            // The token cache persistence is created on every run, after the profile has been
            // saved.
            var azureUserTokenCacheService = IoC_Kernel.Kernel.Instance.Get<IAzureUserTokenCacheService>();
            azureUserTokenCacheService.CreatePersistence();

            writeInfoToUi("Lösche alte nicht mehr verwendete Felder...");
            // The old check result fields OrderNoOK, JobNumberOK and DeliveryNoteNumberOK are
            // removed.
            DeleteOldNonUsedFields(fieldService, writeInfoToUi,
                new string[]
                {
                    "OrderNoOK", "JobNumberOK", "DeliveryNoteNumberOK"
                });

            // Normalized-value tables are ensured before the group columns of all value lists are
            // checked and corrected.
            ValueListNormalizedValuesHelper.CreateValueListNormalizedValuesTablesIfNotExist();
            writeInfoToUi("Prüfen und ggf erstellen der Gruppierungsspalten in allen Wertelisten.");
            CheckAndCorrectGroupColumnsOfAllValueLists(serviceFactory, writeInfoToUi);

            writeInfoToUi("Tabellen Standardisieren");
            var tableStandardizer = IoC_Kernel.Kernel.Instance.Get<ITableStandardizer>();
            // The standardizer receives IsDatabaseEmpty, so its work on the standard table
            // definitions can depend on whether this is a fresh database.
            tableStandardizer.AddOrUpdateTablesToStandardTableDefinitions(UpdaterSession.Instance.IsDatabaseEmpty);

            CheckActivityList();

            // The switch from sender to personal account runs in three steps: lookup tables first,
            // then automatic export rules, then the SupplierRefId condition.
            ExchangeSenderWithPersonalAccountInLookupTables(serviceFactory, fieldService, writeInfoToUi);
            ExchangeSenderWithPersonalAccountInAutomaticExportRulesAndActivatePersonalAccountForRules(fieldService, writeInfoToUi);
            // Bedingung für die SupplierRefId muss die Gruppierung "PersonalAccount" sein... und nicht mehr "Sender"
            ChangeLookupCondition(fieldService, "SupplierRefId", "PersonalAccount", writeInfoToUi);

            PrepareSenderGroupField(fieldService);

            // Opos wird auch benötigt für den Export.
            CreateFieldHelper.GetOrCreateBooleanField("PayLock", TranslationKeys.PayLock, serviceFactory);
            fieldService.SetUseColumnForExport("PayLock", true, x => x.ValueListColumnType == ValueListColumnType.ExportSource); // wird im PayLock Feld in der Rule verwendet... WICHTIG ANDERS SIEHTS CUSTOMSETTING FALSCH AUS IM LOOKUP!

            // The statistic migration runs only in the step after the update of the components
            // (PostUpdate), never before it.
            if (updateStep == UpdateStep.PostUpdate)
            {
                // neue einheitliche statistiken!
                var newTablesStatisticConfigurationService = serviceFactory.Get<ITablesStatisticConfigurationService>();
                // PostUpdate migration order: sender fields leave the statistic, non-configurable
                // fields are ignored, default table statistic configurations are written, trained
                // line items move to the new table and field behaviour is copied to tables. The
                // Action<string> wraps writeInfoToUi for the move step.
                var docTypeService = serviceFactory.Get<IDoctypeService>();
                var fileService = IoC_Kernel.Kernel.Instance.Get<IFileService>();
                var resultService = IoC_Kernel.Kernel.Instance.Get<IResultService>();
                Action<string> log = new((s) => writeInfoToUi(s));

                RemoveSenderAndSenderGroupFromStatistic(fieldService);
                SetAllNotConfigurableFieldsToIgnoreInStatistic(fieldService);
                SetDefaultTablesStatisticConfigurations(newTablesStatisticConfigurationService, lineItemService, fieldService, docTypeService);
                MoveTrainedLineItemToNewLineItemTable(lineItemService, fileService, profile, resultService, docTypeService, fieldService, out bool executed, log);
                CopyFieldBehaviourToTable(profile);
            }
            // Reached only when no earlier step threw; with deferredExecution still false, the run
            // marks itself as executed here.
            if (!deferredExecution)
            {
                _executed = true;
            }
            // Final progress message, written only after every step above has returned.
            writeInfoToUi("Standard Buchhalter aktualisiert");
        }

        #endregion Public Methods
    }
}

/*
 * Sets up, as one versioned update of the CaptureThis.Core module, the fields, field type and
 * value lists for recording senders and receivers of goods. It also adds document-sender address
 * and bank fields for the doctypes named Rechnung and Gutschrift, plus two plain text fields.
 * ExecuteUpdate first resolves every service into instance fields, then runs four creation steps
 * in a fixed order, and every private method reads those fields. The Department field type is
 * created ahead of the goods fields because the value-list builder handed to the goods step looks
 * that field type up and dereferences its Id.
 */
using valreza.AF.Common.Logging;
using valreza.AF.Core.Services;
using valreza.Learning.Core.IServices.Completion;
using valreza.Learning.Core.IServices;
using valreza.VersionUpdater.Attributes;
using valreza.VersionUpdater.Interfaces;
using System.Collections.Generic;
using System.Linq;
using valreza.Learning.Domain.Entities.CI;
using valreza.Learning.Domain.Entities.Doctypes;
using valreza.Learning.Domain.Entities.Recognition.ValueLists;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.Domain.ValueObjects.CI;
using valreza.Learning.Domain.ValueObjects.Recognition;
using valreza.Learning.Domain.ValueObjects.ValueLists;
using valreza.AF.Common.IoC_Kernel;
using valreza.Translation;
using valreza.Translation.Service;
using System;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.CaptureThis.Common.Profiles;
using Ninject;


namespace valreza.VersionUpdater.VersionUpdates._4._11._17;

/// <summary>
/// The version numbers given here match the namespace and class name of this update.
/// </summary>
[Version(4, 11, 17)]
[VersionDescription("Erkennung von Adressaten und Adressdaten für Warenabsender und Warenempfänger")]

public class UpdateV_4_11_17 : VersionUpdaterBase
{
    private static readonly ILog Log = LogManager.GetLogger(typeof(UpdateV_4_11_00));

    /// <summary>
    /// These service references stay null until ExecuteUpdate assigns them at its start. The
    /// private methods below read them directly, so they must only run from within ExecuteUpdate,
    /// after those assignments.
    /// </summary>
    private IServiceFactory _serviceFactory;
    private IFieldTypeService _fieldTypeService;
    private IFieldService _fieldService;
    private IValueListService _valueListService;
    private ITranslationService _translationService;
    private IDoctypeService _doctypeService;
    private ICompletionFieldBehaviorService _completionFieldBehaviorService;
    private IProfileService _profileService;

    public override string Module => "CaptureThis.Core";

    /// <summary>
    /// Entry point of the update: it fills the service fields, runs the four creation steps one
    /// after another, and returns a result. No exception is caught here, so a failure in any step
    /// propagates out and the steps that already ran are not undone by this method.
    /// </summary>
    public override IVersionUpdateResult ExecuteUpdate(IServiceFactory serviceFactory)
    {
        _serviceFactory = serviceFactory;
        _fieldTypeService = serviceFactory.Get<IFieldTypeService>();
        _fieldService = serviceFactory.Get<IFieldService>();
        _valueListService = serviceFactory.Get<IValueListService>();
        // Unlike the other services, the translation service comes from the global Kernel instance
        // rather than from the passed serviceFactory. A translation service registered only in the
        // factory is therefore not the one used here.
        _translationService = Kernel.Instance.Get<ITranslationService>();
        _doctypeService = serviceFactory.Get<IDoctypeService>();
        _completionFieldBehaviorService = serviceFactory.Get<ICompletionFieldBehaviorService>();
        _profileService = serviceFactory.Get<IProfileService>();
        
        // The Department field type must exist before the goods step runs. The value-list builder
        // used there reads fieldTypeDepartment.Id, which would throw on a null lookup result.
        CreateDepartmentFieldTypeIfNotExists();
        CreateFieldsForSenderOfGoodsAndReceiverOfGoods();
        CreateFieldsForSenderDataFromDocument();
        CreateCreditNoteNumberAndJobDateField();
        
        // Success is set to true whenever all four steps return without throwing; no step reports
        // a partial outcome through this result.
        return new StandardVersionUpdateResult
        {
            Success = true
        };
    }

    /// <summary>
    /// Creates the sender fields read from the document and gives a chosen subset of them a display
    /// setting on each matching doctype. The first twelve fields (name, street, city, zip, country,
    /// VAT id, tax number, phone, email and the first IBAN, account number and bank code) always
    /// get settings. Bank slots 2 to 5 are created in every case but get settings only when the
    /// profile enables extended sender bank data.
    /// </summary>
    private void CreateFieldsForSenderDataFromDocument()
    {
        var fieldTypeText = _fieldTypeService.GetFieldTypeByInternalName("Text");
        // String.Equals here is ordinal and case-sensitive, so only doctypes whose internal name
        // is exactly Rechnung or Gutschrift take part. If none match, the array is empty, and the
        // fields are still created but receive no display settings.
        var doctypes = _doctypeService.GetDoctypes().Where(d => d.InternalName.Equals("Rechnung") || d.InternalName.Equals("Gutschrift")).ToArray();
        var profile = _profileService.GetDefaultProfile();
        // The setting is read from the default profile only, with false passed as the fallback
        // value. This single flag decides whether bank slots 2 to 5 go into the dictionary.
        var showMultipleBankAccounts = profile.GetCustomSettingValue(ProfileCustomSettingConstants.Completion_ShowExtendedSenderBankData, false);
        // The dictionary holds the fields whose completion behaviour is set below, keyed by Field.
        // Add throws if the same field is added twice. The translation value is the display name
        // that the loop below sets on each doctype.
        var fieldsAndTranslations = new Dictionary<Field, string>();

        // Each call passes the long Absender translation key for the field itself. The short key
        // added to the dictionary on the next line is the one used as the per-doctype display
        // name.
        var fieldForValueList = StandardBookingSettings.CreateFieldWithTranslation(_fieldService, _translationService, fieldTypeText, "SenderNameDocument", TranslationKeys.AbsenderName, FieldValueType.Value.Value, false, "SenderNameDocument");
        fieldsAndTranslations.Add(fieldForValueList, TranslationKeys.Name);

        fieldForValueList = StandardBookingSettings.CreateFieldWithTranslation(_fieldService, _translationService, fieldTypeText, "SenderStreetDocument", TranslationKeys.AbsenderStraße, FieldValueType.Value.Value, false, "SenderStreetDocument");
        fieldsAndTranslations.Add(fieldForValueList, TranslationKeys.Straße);

        fieldForValueList = StandardBookingSettings.CreateFieldWithTranslation(_fieldService, _translationService, fieldTypeText, "SenderCityDocument", TranslationKeys.AbsenderStadt, FieldValueType.Value.Value, false, "SenderCityDocument");
        fieldsAndTranslations.Add(fieldForValueList, TranslationKeys.Stadt);

        fieldForValueList = StandardBookingSettings.CreateFieldWithTranslation(_fieldService, _translationService, fieldTypeText, "SenderZipDocument", TranslationKeys.AbsenderPlz, FieldValueType.Value.Value, false, "SenderZipDocument");
        fieldsAndTranslations.Add(fieldForValueList, TranslationKeys.Plz);

        fieldForValueList = StandardBookingSettings.CreateFieldWithTranslation(_fieldService, _translationService, fieldTypeText, "SenderCountryDocument", TranslationKeys.AbsenderLand, FieldValueType.Value.Value, false, "SenderCountryDocument");
        fieldsAndTranslations.Add(fieldForValueList, TranslationKeys.Land);

        fieldForValueList = StandardBookingSettings.CreateFieldWithTranslation(_fieldService, _translationService, fieldTypeText, "SenderVatIdDocument", TranslationKeys.AbsenderUmsatzsteuerId, FieldValueType.Value.Value, false, "SenderVatIdDocument");
        fieldsAndTranslations.Add(fieldForValueList, TranslationKeys.UmsatzsteuerId);

        fieldForValueList = StandardBookingSettings.CreateFieldWithTranslation(_fieldService, _translationService, fieldTypeText, "SenderTaxNoDocument", TranslationKeys.AbsenderSteuernummer, FieldValueType.Value.Value, false, "SenderTaxNoDocument");
        fieldsAndTranslations.Add(fieldForValueList, TranslationKeys.Steuernummer);

        fieldForValueList = StandardBookingSettings.CreateFieldWithTranslation(_fieldService, _translationService, fieldTypeText, "SenderPhoneDocument", TranslationKeys.AbsenderTelefon, FieldValueType.Value.Value, false, "SenderPhoneDocument");
        fieldsAndTranslations.Add(fieldForValueList, TranslationKeys.Telefon);

        fieldForValueList = StandardBookingSettings.CreateFieldWithTranslation(_fieldService, _translationService, fieldTypeText, "SenderEmailDocument", TranslationKeys.AbsenderEmail, FieldValueType.Value.Value, false, "SenderEmailDocument");
        fieldsAndTranslations.Add(fieldForValueList, TranslationKeys.Email);

        fieldForValueList = StandardBookingSettings.CreateFieldWithTranslation(_fieldService, _translationService, fieldTypeText, "SenderIban1Document", TranslationKeys.AbsenderIban1, FieldValueType.Value.Value, false, "SenderIban1Document");
        // Bank slot 1 is added unconditionally, so at least one IBAN, account number and bank code
        // are always shown regardless of the profile flag.
        fieldsAndTranslations.Add(fieldForValueList, TranslationKeys.Iban);

        fieldForValueList = StandardBookingSettings.CreateFieldWithTranslation(_fieldService, _translationService, fieldTypeText, "SenderAccountNo1Document", TranslationKeys.AbsenderKontonummer1, FieldValueType.Value.Value, false, "SenderAccountNo1Document");
        fieldsAndTranslations.Add(fieldForValueList, TranslationKeys.Kontonummer);

        fieldForValueList = StandardBookingSettings.CreateFieldWithTranslation(_fieldService, _translationService, fieldTypeText, "SenderBankCode1Document", TranslationKeys.AbsenderBankleitzahl1, FieldValueType.Value.Value, false, "SenderBankCode1Document");
        fieldsAndTranslations.Add(fieldForValueList, TranslationKeys.Bankleitzahl);

        fieldForValueList = StandardBookingSettings.CreateFieldWithTranslation(_fieldService, _translationService, fieldTypeText, "SenderIban2Document", TranslationKeys.AbsenderIban2, FieldValueType.Value.Value, false, "SenderIban2Document");
        // The field is created before the flag is checked, so slots 2 to 5 exist as fields even
        // when the flag is off. They simply never reach the loop below.
        if (showMultipleBankAccounts) fieldsAndTranslations.Add(fieldForValueList, TranslationKeys.Iban2);

        fieldForValueList = StandardBookingSettings.CreateFieldWithTranslation(_fieldService, _translationService, fieldTypeText, "SenderAccountNo2Document", TranslationKeys.AbsenderKontonummer2, FieldValueType.Value.Value, false, "SenderAccountNo2Document");
        if (showMultipleBankAccounts) fieldsAndTranslations.Add(fieldForValueList, TranslationKeys.Kontonummer2);

        fieldForValueList = StandardBookingSettings.CreateFieldWithTranslation(_fieldService, _translationService, fieldTypeText, "SenderBankCode2Document", TranslationKeys.AbsenderBankleitzahl2, FieldValueType.Value.Value, false, "SenderBankCode2Document");
        if (showMultipleBankAccounts) fieldsAndTranslations.Add(fieldForValueList, TranslationKeys.Bankleitzahl2);

        fieldForValueList = StandardBookingSettings.CreateFieldWithTranslation(_fieldService, _translationService, fieldTypeText, "SenderIban3Document", TranslationKeys.AbsenderIban3, FieldValueType.Value.Value, false, "SenderIban3Document");
        if (showMultipleBankAccounts) fieldsAndTranslations.Add(fieldForValueList, TranslationKeys.Iban3);

        fieldForValueList = StandardBookingSettings.CreateFieldWithTranslation(_fieldService, _translationService, fieldTypeText, "SenderAccountNo3Document", TranslationKeys.AbsenderKontonummer3, FieldValueType.Value.Value, false, "SenderAccountNo3Document");
        if (showMultipleBankAccounts) fieldsAndTranslations.Add(fieldForValueList, TranslationKeys.Kontonummer3);

        fieldForValueList = StandardBookingSettings.CreateFieldWithTranslation(_fieldService, _translationService, fieldTypeText, "SenderBankCode3Document", TranslationKeys.AbsenderBankleitzahl3, FieldValueType.Value.Value, false, "SenderBankCode3Document");
        if (showMultipleBankAccounts) fieldsAndTranslations.Add(fieldForValueList, TranslationKeys.Bankleitzahl3);

        fieldForValueList = StandardBookingSettings.CreateFieldWithTranslation(_fieldService, _translationService, fieldTypeText, "SenderIban4Document", TranslationKeys.AbsenderIban4, FieldValueType.Value.Value, false, "SenderIban4Document");
        if (showMultipleBankAccounts) fieldsAndTranslations.Add(fieldForValueList, TranslationKeys.Iban4);

        fieldForValueList = StandardBookingSettings.CreateFieldWithTranslation(_fieldService, _translationService, fieldTypeText, "SenderAccountNo4Document", TranslationKeys.AbsenderKontonummer4, FieldValueType.Value.Value, false, "SenderAccountNo4Document");
        if (showMultipleBankAccounts) fieldsAndTranslations.Add(fieldForValueList, TranslationKeys.Kontonummer4);

        fieldForValueList = StandardBookingSettings.CreateFieldWithTranslation(_fieldService, _translationService, fieldTypeText, "SenderBankCode4Document", TranslationKeys.AbsenderBankleitzahl4, FieldValueType.Value.Value, false, "SenderBankCode4Document");
        if (showMultipleBankAccounts) fieldsAndTranslations.Add(fieldForValueList, TranslationKeys.Bankleitzahl4);

        fieldForValueList = StandardBookingSettings.CreateFieldWithTranslation(_fieldService, _translationService, fieldTypeText, "SenderIban5Document", TranslationKeys.AbsenderIban5, FieldValueType.Value.Value, false, "SenderIban5Document");
        if (showMultipleBankAccounts) fieldsAndTranslations.Add(fieldForValueList, TranslationKeys.Iban5);

        fieldForValueList = StandardBookingSettings.CreateFieldWithTranslation(_fieldService, _translationService, fieldTypeText, "SenderAccountNo5Document", TranslationKeys.AbsenderKontonummer5, FieldValueType.Value.Value, false, "SenderAccountNo5Document");
        if (showMultipleBankAccounts) fieldsAndTranslations.Add(fieldForValueList, TranslationKeys.Kontonummer5);

        fieldForValueList = StandardBookingSettings.CreateFieldWithTranslation(_fieldService, _translationService, fieldTypeText, "SenderBankCode5Document", TranslationKeys.AbsenderBankleitzahl5, FieldValueType.Value.Value, false, "SenderBankCode5Document");
        if (showMultipleBankAccounts) fieldsAndTranslations.Add(fieldForValueList, TranslationKeys.Bankleitzahl5);

        // The loop makes one display-setting call per field per doctype. For example, with both
        // doctypes present and the flag on, the dictionary holds 12 + 12 = 24 fields and 24 × 2 =
        // 48 calls are made; with the flag off, 12 × 2 = 24 calls are made.
        foreach (var fieldAndTranslation in fieldsAndTranslations)
        {
            foreach (var doctype in doctypes)
            {
                // The field is set visible and editable (an optional field) on the doctype, under
                // the short translation kept in the dictionary.
                CreateFieldHelper.SetDoctypeDisplaySetting(_completionFieldBehaviorService, fieldAndTranslation.Key.Id, doctype.Id, fieldAndTranslation.Value, Learning.Domain.ValueObjects.FieldBehaviour.CompletionFieldBehavior.OptionalField);
            }
        }
    }

    /// <summary>
    /// Adds the Department field type only when no field type with that internal name exists yet.
    /// Running the update again therefore leaves an existing Department type, and its special
    /// format, untouched.
    /// </summary>
    private void CreateDepartmentFieldTypeIfNotExists()
    {
        var existingFieldType = _fieldTypeService.GetFieldTypeByInternalName("Department");

        // A field type found under the internal name Department returns here as it is, even if its
        // category or formats differ from those built below.
        if (existingFieldType != null)
            return;

        // The special format shares its Name and InternalName with the field type. It is attached
        // only through the field type's AssignedSpecialFormats list and is not inserted on its own
        // here.
        var specialFormat = new SpecialFormat
        {
            Name = "Abteilung",
            InternalName = "Department"
        };

        var fieldType = new SpecialFormatFieldType
        {
            Name = "Abteilung",
            InternalName = "Department",
            Category = FieldTypeCategory.GetCategory(FieldTypeCategory.FieldTypeCategoryEnum.Orgunit),
            AssignedSpecialFormats = new List<SpecialFormat> { specialFormat }
        };

        // Insertion happens only on the path where the lookup returned null, so each run inserts
        // at most one Department field type.
        _fieldTypeService.InsertFieldtype(fieldType);
    }

    /// <summary>
    /// Builds two parallel groups of fields, one for the sender of goods and one for the receiver
    /// of goods. Each group has one value-list field followed by twelve plain Text fields for
    /// region, description, company, salutation, title, first name, surname, department, street,
    /// zip, city and country. Both value-list fields share the same builder method.
    /// </summary>
    private void CreateFieldsForSenderOfGoodsAndReceiverOfGoods()
    {
        var fieldTypeText = _fieldTypeService.GetFieldTypeByInternalName("Text");
        // The value-list field is passed InitSenderOfGoodsAndReceiverOfGoodsValueList as a
        // delegate, so the columns of its value list are defined by that method rather than here.
        StandardBookingSettings.CreateFieldAndValueListIfNotExitsWithTranslation(WriteInfoToUI, _serviceFactory, _fieldService, _translationService, fieldTypeText, 
            "SenderOfGoods", TranslationKeys.Warenabsender, FieldValueType.Value.ValueList, InitSenderOfGoodsAndReceiverOfGoodsValueList);
        // Region is the only field in each group passed true for the boolean argument; all other
        // plain fields in both groups pass false.
        StandardBookingSettings.CreateFieldWithTranslation(_fieldService, _translationService, fieldTypeText, "SenderOfGoodsRegion", TranslationKeys.Warenabsenderregion, FieldValueType.Value.Value, true);
        StandardBookingSettings.CreateFieldWithTranslation(_fieldService, _translationService, fieldTypeText, "SenderOfGoodsDescription", TranslationKeys.WarenabsenderBeschriftung, FieldValueType.Value.Value, false);
        StandardBookingSettings.CreateFieldWithTranslation(_fieldService, _translationService, fieldTypeText, "SenderOfGoodsCompany", TranslationKeys.WarenabsenderFirma, FieldValueType.Value.Value, false);
        StandardBookingSettings.CreateFieldWithTranslation(_fieldService, _translationService, fieldTypeText, "SenderOfGoodsSalutation", TranslationKeys.WarenabsenderAnrede, FieldValueType.Value.Value, false);
        StandardBookingSettings.CreateFieldWithTranslation(_fieldService, _translationService, fieldTypeText, "SenderOfGoodsTitle", TranslationKeys.WarenabsenderTitel, FieldValueType.Value.Value, false);
        StandardBookingSettings.CreateFieldWithTranslation(_fieldService, _translationService, fieldTypeText, "SenderOfGoodsFirstName", TranslationKeys.WarenabsenderVorname, FieldValueType.Value.Value, false);
        StandardBookingSettings.CreateFieldWithTranslation(_fieldService, _translationService, fieldTypeText, "SenderOfGoodsSurname", TranslationKeys.WarenabsenderNachname, FieldValueType.Value.Value, false);
        StandardBookingSettings.CreateFieldWithTranslation(_fieldService, _translationService, fieldTypeText, "SenderOfGoodsDepartment", TranslationKeys.WarenabsenderAbteilung, FieldValueType.Value.Value, false);
        StandardBookingSettings.CreateFieldWithTranslation(_fieldService, _translationService, fieldTypeText, "SenderOfGoodsStreet", TranslationKeys.WarenabsenderStrasse, FieldValueType.Value.Value, false);
        StandardBookingSettings.CreateFieldWithTranslation(_fieldService, _translationService, fieldTypeText, "SenderOfGoodsZip", TranslationKeys.WarenabsenderPlz, FieldValueType.Value.Value, false);
        StandardBookingSettings.CreateFieldWithTranslation(_fieldService, _translationService, fieldTypeText, "SenderOfGoodsCity", TranslationKeys.WarenabsenderOrt, FieldValueType.Value.Value, false);
        StandardBookingSettings.CreateFieldWithTranslation(_fieldService, _translationService, fieldTypeText, "SenderOfGoodsCountry", TranslationKeys.WarenabsenderLand, FieldValueType.Value.Value, false);

        // The receiver group uses the same builder as the sender group, so both value lists get an
        // identical set of columns.
        StandardBookingSettings.CreateFieldAndValueListIfNotExitsWithTranslation(WriteInfoToUI, _serviceFactory, _fieldService, _translationService, fieldTypeText,
            "ReceiverOfGoods", TranslationKeys.Warenempfaenger, FieldValueType.Value.ValueList, InitSenderOfGoodsAndReceiverOfGoodsValueList);
        StandardBookingSettings.CreateFieldWithTranslation(_fieldService, _translationService, fieldTypeText, "ReceiverOfGoodsRegion", TranslationKeys.Warenempfaengerregion, FieldValueType.Value.Value, true);
        StandardBookingSettings.CreateFieldWithTranslation(_fieldService, _translationService, fieldTypeText, "ReceiverOfGoodsDescription", TranslationKeys.WarenempfaengerBeschriftung, FieldValueType.Value.Value, false);
        StandardBookingSettings.CreateFieldWithTranslation(_fieldService, _translationService, fieldTypeText, "ReceiverOfGoodsCompany", TranslationKeys.WarenempfaengerFirma, FieldValueType.Value.Value, false);
        StandardBookingSettings.CreateFieldWithTranslation(_fieldService, _translationService, fieldTypeText, "ReceiverOfGoodsSalutation", TranslationKeys.WarenempfaengerAnrede, FieldValueType.Value.Value, false);
        StandardBookingSettings.CreateFieldWithTranslation(_fieldService, _translationService, fieldTypeText, "ReceiverOfGoodsTitle", TranslationKeys.WarenempfaengerTitel, FieldValueType.Value.Value, false);
        StandardBookingSettings.CreateFieldWithTranslation(_fieldService, _translationService, fieldTypeText, "ReceiverOfGoodsFirstName", TranslationKeys.WarenempfaengerVorname, FieldValueType.Value.Value, false);
        StandardBookingSettings.CreateFieldWithTranslation(_fieldService, _translationService, fieldTypeText, "ReceiverOfGoodsSurname", TranslationKeys.WarenempfaengerNachname, FieldValueType.Value.Value, false);
        StandardBookingSettings.CreateFieldWithTranslation(_fieldService, _translationService, fieldTypeText, "ReceiverOfGoodsDepartment", TranslationKeys.WarenempfaengerAbteilung, FieldValueType.Value.Value, false);
        StandardBookingSettings.CreateFieldWithTranslation(_fieldService, _translationService, fieldTypeText, "ReceiverOfGoodsStreet", TranslationKeys.WarenempfaengerStrasse, FieldValueType.Value.Value, false);
        StandardBookingSettings.CreateFieldWithTranslation(_fieldService, _translationService, fieldTypeText, "ReceiverOfGoodsZip", TranslationKeys.WarenempfaengerPlz, FieldValueType.Value.Value, false);
        StandardBookingSettings.CreateFieldWithTranslation(_fieldService, _translationService, fieldTypeText, "ReceiverOfGoodsCity", TranslationKeys.WarenempfaengerOrt, FieldValueType.Value.Value, false);
        StandardBookingSettings.CreateFieldWithTranslation(_fieldService, _translationService, fieldTypeText, "ReceiverOfGoodsCountry", TranslationKeys.WarenempfaengerLand, FieldValueType.Value.Value, false);
    }

    /// <summary>
    /// Builds the address-book value list for a goods sender or receiver field. It looks up the
    /// needed field types, gets or creates the list, adds or updates thirteen columns, stores the
    /// list, and then links it to the field if the field has none yet. The passed fieldService is
    /// used for the list and field, while _valueListService and _translationService come from the
    /// instance fields.
    /// </summary>
    private IValueList InitSenderOfGoodsAndReceiverOfGoodsValueList(Field fieldForValueList, IServiceFactory serviceFactory, IFieldService fieldService)
    {
        // Each lookup result is later dereferenced through .Id when its column is added. A field
        // type that cannot be found by its internal name makes this method throw before the list
        // is stored.
        var fieldTypeDescription = _fieldTypeService.GetFieldTypeByInternalName("Description");
        var fieldTypeCompany = _fieldTypeService.GetFieldTypeByInternalName("Company");
        var fieldTypeSalutation = _fieldTypeService.GetFieldTypeByInternalName("Salutation");
        var fieldTypeTitle = _fieldTypeService.GetFieldTypeByInternalName("Title");
        var fieldTypeFirstName = _fieldTypeService.GetFieldTypeByInternalName("Firstname");
        var fieldTypeSurname = _fieldTypeService.GetFieldTypeByInternalName("Surname");
        // This lookup depends on CreateDepartmentFieldTypeIfNotExists having run earlier in
        // ExecuteUpdate.
        var fieldTypeDepartment = _fieldTypeService.GetFieldTypeByInternalName("Department");
        var fieldTypeStreet = _fieldTypeService.GetFieldTypeByInternalName("Street");
        var fieldTypeZipCode = _fieldTypeService.GetFieldTypeByInternalName("ZipCode");
        var fieldTypeCity = _fieldTypeService.GetFieldTypeByInternalName("City");
        var fieldTypeCountry = _fieldTypeService.GetFieldTypeByInternalName("Country");

        // The list is requested with the EditorAdressbook type for the given field. The same call
        // serves both the sender and the receiver field.
        var valueList = ValueListHelper.GetOrCreateValueList(fieldService, fieldForValueList, _valueListService, ValueListType.Value.EditorAdressbook, true);
        // The Number column passes ValueListColumnType.Number with 0 as the field-type id and
        // false as the final argument. The category-based columns below instead pass a looked-up
        // field-type Id and true.
        ValueListHelper.AddOrUpdateValueListColumnWithTranslation(_translationService, valueList, "Number", TranslationKeys.Nummer, true, true, true, ValueListColumnType.Number, 0, false, false);
        // Company and Number are the only two columns passed true as the first boolean. Every
        // column from Description onward passes false there.
        ValueListHelper.AddOrUpdateValueListColumnWithTranslation(_translationService, valueList, "Company", TranslationKeys.Firma, true, true, true, ValueListColumnType.ValueListCategoryBased, fieldTypeCompany.Id, false, true);
        ValueListHelper.AddOrUpdateValueListColumnWithTranslation(_translationService, valueList, "Description", TranslationKeys.Beschriftung, false, true, true, ValueListColumnType.ValueListCategoryBased, fieldTypeDescription.Id, false, true);
        ValueListHelper.AddOrUpdateValueListColumnWithTranslation(_translationService, valueList, "Department", TranslationKeys.Abteilung, false, true, true, ValueListColumnType.ValueListCategoryBased, fieldTypeDepartment.Id, false, true);
        ValueListHelper.AddOrUpdateValueListColumnWithTranslation(_translationService, valueList, "Title", TranslationKeys.Titel, false, true, true, ValueListColumnType.ValueListCategoryBased, fieldTypeTitle.Id, false, true);
        ValueListHelper.AddOrUpdateValueListColumnWithTranslation(_translationService, valueList, "Salutation", TranslationKeys.Anrede, false, true, true, ValueListColumnType.ValueListCategoryBased, fieldTypeSalutation.Id, false, true);
        ValueListHelper.AddOrUpdateValueListColumnWithTranslation(_translationService, valueList, "FirstName", TranslationKeys.Vorname, false, true, true, ValueListColumnType.ValueListCategoryBased, fieldTypeFirstName.Id, false, true);
        ValueListHelper.AddOrUpdateValueListColumnWithTranslation(_translationService, valueList, "Surname", TranslationKeys.Nachname, false, true, true, ValueListColumnType.ValueListCategoryBased, fieldTypeSurname.Id, false, true);
        ValueListHelper.AddOrUpdateValueListColumnWithTranslation(_translationService, valueList, "Street", TranslationKeys.Straße, false, true, true, ValueListColumnType.ValueListCategoryBased, fieldTypeStreet.Id, false, true);
        ValueListHelper.AddOrUpdateValueListColumnWithTranslation(_translationService, valueList, "Zipcode", TranslationKeys.Plz, false, true, true, ValueListColumnType.ValueListCategoryBased, fieldTypeZipCode.Id, false, true);
        ValueListHelper.AddOrUpdateValueListColumnWithTranslation(_translationService, valueList, "City", TranslationKeys.Ort, false, true, true, ValueListColumnType.ValueListCategoryBased, fieldTypeCity.Id, false, true);
        ValueListHelper.AddOrUpdateValueListColumnWithTranslation(_translationService, valueList, "Country", TranslationKeys.Land, false, true, true, ValueListColumnType.ValueListCategoryBased, fieldTypeCountry.Id, false, true);
        // Like Number, this column is not category-based and passes 0 in place of a field-type id.
        ValueListHelper.AddOrUpdateValueListColumnWithTranslation(_translationService, valueList, "CompanyOrganizationalUnit3", TranslationKeys.CompanyOrganizationalUnit3, false, true, true, ValueListColumnType.CompanyOrganizationalUnit3, 0, false, false);

        // The list is stored through the value-list service before the field is linked to it and
        // updated.
        _valueListService.InsertOrUpdate(valueList);

        // A field that already holds any value list gets nothing added. Rerunning the update
        // therefore does not attach a list twice, but it also leaves an existing list in place
        // rather than this one.
        if (fieldForValueList.ValueLists.Count == 0)
            fieldForValueList.ValueLists.Add(valueList);

        // The field is updated even when no list was added, so any changes made to it by
        // GetOrCreateValueList are persisted as well.
        fieldService.Update(fieldForValueList);

        // The returned list is the same instance that was stored and, when the field had none,
        // linked to the field.
        return valueList;
    }
    
    /// <summary>
    /// Creates two Text-type fields with fixed German display names passed directly, not through
    /// the translation service. It sets no doctype display settings for them.
    /// </summary>
    private void CreateCreditNoteNumberAndJobDateField()
    {
        var fieldTypeText = _fieldTypeService.GetFieldTypeByInternalName("Text");
        // Unlike the other creation calls in this class, CreateField takes no translation service
        // and no translation key.
        StandardBookingSettings.CreateField(_fieldService, fieldTypeText, "CreditNoteNumber", "Gutschriftsnummer", FieldValueType.Value.Value);
        StandardBookingSettings.CreateField(_fieldService, fieldTypeText, "JobDate", "Auftragsdatum", FieldValueType.Value.Value);
    }
}

/*
 * Brings a CaptureThis.Core installation to version 4.7.14. It runs an embedded SQL script and the
 * 4.7.12 updater, then gets or creates a set of fields and seeds value lists for the three
 * list-typed fields only when they have none. It may also switch on the default profile's
 * CAN_USE_QUANETRO flag based on its display name, and when that flag is set it attaches the
 * payment and household-service fields to two document types and creates or tops up two lookup
 * tables. The Init* methods share one order: require a saved field, build columns, save the list
 * and field, reload the list, then add rows by key. The Check* methods add only fields whose Id is
 * absent and save a table only when something was added.
 */
namespace valreza.VersionUpdater.VersionUpdates
{
    using System;
    using System.Linq;
    using valreza.AF.Common.Logging;
    using valreza.AF.Common.Tools;
    using valreza.AF.Core.Services;
    using valreza.CaptureThis.Common.Profiles;
    using valreza.Learning.Core.IServices;
    using valreza.Learning.Core.IServices.Lookup;
    using valreza.Learning.Domain.Entities.Addresses.Clients;
    using valreza.Learning.Domain.Entities.Lookup;
    using valreza.Learning.Domain.Entities.Profiles;
    using valreza.Learning.Domain.Entities.Recognition;
    using valreza.Learning.Domain.Entities.Recognition.ValueLists;
    using valreza.Learning.Domain.ValueObjects.Recognition;
    using valreza.Learning.Domain.ValueObjects.ValueLists;
    using valreza.VersionUpdater.Attributes;
    using valreza.VersionUpdater.Interfaces;
    using FieldType = valreza.Learning.Domain.Entities.CI.FieldType;
    using Properties = valreza.VersionUpdater.Properties;

    /// <summary>
    /// The class keeps no per-run state: every service is fetched from the IServiceFactory passed
    /// to ExecuteUpdate, so the private members below receive the factory or its services as
    /// arguments.
    /// </summary>
    [Version( 4, 7, 14, 0, 0 )]
    [VersionDescription( "UstId des Empfängers + ExternalArchiveKey + Quanetro Navi Erweiterungen" )]
    public class UpdateV_4_7_14 : VersionUpdaterBase
    {
        private static readonly ILog _log = LogManager.GetLogger( typeof( UpdateV_4_7_14 ) );

        public override string Module
        {
            get { return "CaptureThis.Core"; }
        }

        /// <summary>
        /// Returns a successful result once every step has completed; nothing here catches
        /// exceptions, so a failure from a service or from an Init* guard propagates to the caller
        /// instead of producing a result.
        /// </summary>
        public override IVersionUpdateResult ExecuteUpdate( IServiceFactory serviceFactory )
        {
            // The script runs before any service call, so everything below works against the
            // database state the script leaves.
            SqlScriptRunner.RunScriptFile( Properties.Resources.UpdateV_4_7_14 );
            // Runs the 4.7.12 updater through the base class with the same service factory before
            // any field work starts.
            ExecuteUpdate(serviceFactory, new UpdateV_4_7_12());
            
            var fieldTypeService = serviceFactory.Get<IFieldTypeService>();
            var fieldService = serviceFactory.Get<IFieldService>();

            // Both types are looked up once by internal name and reused for every field created
            // below; Text backs the string and value-list fields, and Currency backs only the
            // household service amount.
            var textType = fieldTypeService.GetFieldTypeByInternalName( "Text" );
            var currencyType = fieldTypeService.GetFieldTypeByInternalName( "Currency" );

            // These three calls only make sure the fields exist; their returned fields are not
            // used again in this method.
            CreateFieldHelper.GetOrCreateBooleanField("ReceiverVatIdFromDbFoundOnDocument", "ReceiverVatIdFromDbFoundOnDocument", serviceFactory);
            CreateFieldHelper.GetOrCreateFieldByInternalName( textType, fieldService, "ReceiverVatId", "ReceiverVatId", false );
            CreateFieldHelper.GetOrCreateFieldByInternalName( textType, fieldService, "ExternalArchiveKey", "ExternalArchiveKey", true );

            // ActivityCategory is created as a value-list field; its list is seeded only when the
            // field has none, so a list already present, including an edited one, is left
            // untouched on a rerun.
            var activityCategory = CreateFieldHelper.GetOrCreateFieldByInternalName( textType, fieldService, "ActivityCategory", "ActivityCategory", "Aktivitätskategorie", true, false, FieldValueType.Value.ValueList );

            if (!activityCategory.ValueLists.Any())
                InitActivityCategory(serviceFactory, fieldService, activityCategory);

            var householdServiceAmount = CreateFieldHelper.GetOrCreateFieldByInternalName( currencyType, fieldService, "HouseholdServiceAmount", "HouseholdServiceAmount", "Betrag Haushaltsnahe Dienstleistung", false, true );
            var householdServiceType = CreateFieldHelper.GetOrCreateFieldByInternalName( textType, fieldService, "HouseholdServiceType", "HouseholdServiceType", "Art Haushaltsnahe Dienstleistung", true, true, FieldValueType.Value.ValueList );

            // The household service type list follows the same empty-only seeding rule as
            // ActivityCategory.
            if (!householdServiceType.ValueLists.Any())
                InitHouseholdServiceType(serviceFactory, fieldService, householdServiceType);

            var profileService = serviceFactory.Get<IProfileService>();

            // Only the default profile is examined, and the name match below runs only while its
            // flag reads false; a missing setting also counts as false through the default
            // argument.
            var profile = profileService.GetDefaultProfile();
            if ( !profile.GetCustomSettingValue( ProfileCustomSettingConstants.CAN_USE_QUANETRO, false ) )
            {
                // Normalizes the display name for substring matching by lowercasing it and
                // dropping spaces and dots, e.g. "Haus Verwaltung A.B." becomes "haus verwaltung
                // a.b.", then "hausverwaltunga.b.", then "hausverwaltungab".
                var companyName = profile.DisplayName.ToLower().Replace( " ", "" ).Replace( ".", "" );
                // A match on any one of the three fixed substrings is enough; on a match the flag
                // is set to true and the profile is saved, otherwise the profile is not written.
                if ( companyName.Contains("northwind")
                  || companyName.Contains("drexample") 
                  || companyName.Contains("immobilien"))
                {
                    profile.SetCustomSettingValue( ProfileCustomSettingConstants.CAN_USE_QUANETRO, true );
                    profileService.Update(profile);
                }
            }

            // PaymentType is created and seeded whatever the flag says, but it is attached to
            // document types only in the flagged block below.
            var paymentType = CreateFieldHelper.GetOrCreateFieldByInternalName( textType, fieldService, "PaymentType", "PaymentType", "Zahlart", true, false, FieldValueType.Value.ValueList );

            if (!paymentType.ValueLists.Any())
                InitPaymentType(serviceFactory, fieldService, paymentType);

            // Reads the flag again on the same profile object, so a profile switched on just above
            // is also handled in this run.
            if ( profile.GetCustomSettingValue( ProfileCustomSettingConstants.CAN_USE_QUANETRO, false ) )
            {
                var doctypeService = serviceFactory.Get<IDoctypeService>();
                // Adds the payment type and both household service fields to the document types
                // named Rechnung and Gutschrift.
                DoctypeHelper.AddFieldToDoctype(doctypeService, "Rechnung", paymentType, householdServiceType, householdServiceAmount);
                DoctypeHelper.AddFieldToDoctype(doctypeService, "Gutschrift", paymentType, householdServiceType, householdServiceAmount);
                // Both lookup tables are created only when absent and then checked either way, so
                // existing tables also gain any missing fields.
                CreateOrUpdateAccountingLookupTable(serviceFactory, fieldService);
                CreateOrUpdateApprovalLookupTable( serviceFactory, fieldService );   
            }

            return new StandardVersionUpdateResult{Success = true};
        }
        
        /// <summary>
        /// Builds a CaptureThis value list with a hidden Key column, a searchable default
        /// Description column and a hidden Synonyms column, attaches it to the field and seeds five
        /// payment rows keyed by their own description text. Throws OperationCanceledException when
        /// the field has no positive Id, so the field must already be saved.
        /// </summary>
        private void InitPaymentType( IServiceFactory serviceFactory, IFieldService fieldService, Field fieldForValueList )
        {
            if ( fieldForValueList.Id <= 0 )
                throw new OperationCanceledException( "Das Feld muss vorher gespeichert werden!" );

            var valueListService = serviceFactory.Get<IValueListService>();

            // The field is passed by ref, so the helper can replace the caller's field reference;
            // every later step works on whatever instance it leaves in fieldForValueList.
            var valueList = ValueListHelper.ClearOldValueListsAndCreateNew( fieldService, ref fieldForValueList, valueListService, ValueListType.Value.CaptureThis );

            ValueListHelper.AddOrUpdateValueListColumn( valueList, "Key", "Schlüssel", isVisible: false, useSynchronization: true, valueListColumnType: ValueListColumnType.Key );
            ValueListHelper.AddOrUpdateValueListColumn( valueList, "Description", "Bezeichnung", searchable: true, useSynchronization: true, isDefaultColumn: true, valueListColumnType: ValueListColumnType.Description );
            ValueListHelper.AddOrUpdateValueListColumn( valueList, "Synonyms", "Synonyme", isVisible: false, useSynchronization: true, valueListColumnType: ValueListColumnType.Synonyms );

            fieldForValueList.ValueLists.Add( valueList );
            // The list is saved before the field update, so valueList.Id, which the reload below
            // uses, refers to the stored list.
            valueListService.InsertOrUpdate( valueList );

            fieldService.Update( fieldForValueList );
            // Reloads the stored list by Id and takes column indexes and rows from it, so they
            // follow the saved column layout rather than the in-memory one built above.
            valueList = (ValueList)valueListService.GetValueList( valueList.Id );

            // Column positions are looked up by column type instead of being assumed from the
            // order in which the columns were added.
            var keyIndex = valueList.GetColumnIndex( ValueListColumnType.Key );
            var descriptionIndex = valueList.GetColumnIndex( ValueListColumnType.Description );
            var synonymsIndex = valueList.GetColumnIndex( ValueListColumnType.Synonyms );

            // AddRowIfNotExists compares on the key column, so a key already in the list is not
            // added twice on a rerun; each row is created with Client.NonClientId, and the
            // synonyms cell holds a comma-separated string, e.g. the card row carries three terms.
            ValueListHelper.AddRowIfNotExists(valueList, keyIndex, ValueListHelper.CreateValueListRow(keyIndex, "Barzahlung", descriptionIndex, "Barzahlung", Client.NonClientId).SetCellValue(synonymsIndex, "Barzahlung"));
            ValueListHelper.AddRowIfNotExists(valueList, keyIndex, ValueListHelper.CreateValueListRow(keyIndex, "Kreditkarte", descriptionIndex, "Kreditkarte", Client.NonClientId).SetCellValue(synonymsIndex, "Kreditkarte, VISA, Mastercard"));
            ValueListHelper.AddRowIfNotExists(valueList, keyIndex, ValueListHelper.CreateValueListRow(keyIndex, "Lastschrift", descriptionIndex, "Lastschrift", Client.NonClientId).SetCellValue(synonymsIndex, "Lastschrift, Bankeinzug"));
            ValueListHelper.AddRowIfNotExists(valueList, keyIndex, ValueListHelper.CreateValueListRow(keyIndex, "Überweisung", descriptionIndex, "Überweisung", Client.NonClientId).SetCellValue(synonymsIndex, "Überweisung"));
            ValueListHelper.AddRowIfNotExists(valueList, keyIndex, ValueListHelper.CreateValueListRow(keyIndex, "Vorkasse", descriptionIndex, "Vorkasse", Client.NonClientId).SetCellValue(synonymsIndex, "Vorkasse"));

            // A second save stores the rows added after the reload.
            valueListService.InsertOrUpdate( valueList );
        }

        /// <summary>
        /// Looks for the lookup table whose InternalName is Accounting and inserts a new one named
        /// Kontierung with Prio 2 when none exists; either table then goes to the check step
        /// without a field factory, so the AdjustLookupTable branch there does not run from this
        /// call.
        /// </summary>
        private void CreateOrUpdateAccountingLookupTable( IServiceFactory serviceFactory, IFieldService fieldService )
        {
            var lookupTableService = serviceFactory.Get<ILookupTableService>();
            var lookupTables = lookupTableService.GetLookupTables();

            var tableAccounting = lookupTables.FirstOrDefault( lookupTable => lookupTable.InternalName == "Accounting" );

            if ( tableAccounting == null )
            {
                tableAccounting = new LookupTable { InternalName = "Accounting", Name = "Kontierung", Prio = 2 };
                tableAccounting.DisplayNameTranslationContainer.Init( "Kontierung" );

                lookupTableService.InsertLookupTable( tableAccounting );
            }

            CheckAccountingLookupTable( tableAccounting, fieldService, lookupTableService );
        }

        /// <summary>
        /// Same find-or-insert pattern for InternalName ApprovalWorkflow, creating a table named
        /// Verteilen with Prio 3.
        /// </summary>
        private static void CreateOrUpdateApprovalLookupTable( IServiceFactory serviceFactory, IFieldService fieldService )
        {
            var lookupTableService = serviceFactory.Get<ILookupTableService>();
            var lookupTables = lookupTableService.GetLookupTables();

            var lookupTable = lookupTables.FirstOrDefault( x => x.InternalName == "ApprovalWorkflow" );

            if ( lookupTable == null )
            {
                lookupTable = new LookupTable { InternalName = "ApprovalWorkflow", Name = "Verteilen", Prio = 3 };
                lookupTable.DisplayNameTranslationContainer.Init( "Verteilen" );

                lookupTableService.InsertLookupTable( lookupTable );
            }

            CheckApprovalLookupTable( lookupTable, fieldService, lookupTableService );
        }

        /// <summary>
        /// Adds four fixed fields and every doctype field to Fields, and the household service type
        /// to VirtualFields, each only when no entry with the same Id is present. isClosed turns
        /// true on any addition and gates a single UpdateLookupTable call; e.g. a table missing
        /// only FullText gains that one field and is saved once, while a complete table is not
        /// saved at all.
        /// </summary>
        private void CheckAccountingLookupTable( LookupTable lookupTable, IFieldService fieldService, ILookupTableService lookupTableService, CreateLookupHelper.LookupTableFieldFactory lookupTableFieldFactory = null )
        {
            var externalClientField = fieldService.GetFieldByInternalName( "ExternalClientNumber" );
            var doctypeFields = fieldService.GetDoctypeFields();
            var senderNoField = fieldService.GetFieldByInternalName( "SupplierRefId" );
            var fullTextPage1Field = fieldService.GetFieldByInternalName( "FullTextPage1" );
            var fullTextField = fieldService.GetFieldByInternalName( "FullText" );
            var householdServiceTypeField = fieldService.GetFieldByInternalName( "HouseholdServiceType" );

            var isClosed = false;

            if ( lookupTable.Fields.All( x => x.Id != externalClientField.Id ) )
            {
                lookupTable.Fields.Add( FieldForLookup.Convert( externalClientField ) );
                isClosed = true;
            }

            if ( lookupTable.Fields.All( x => x.Id != fullTextPage1Field.Id ) )
            {
                lookupTable.Fields.Add( FieldForLookup.Convert( fullTextPage1Field ) );
                isClosed = true;
            }

            if ( lookupTable.Fields.All( x => x.Id != fullTextField.Id ) )
            {
                lookupTable.Fields.Add( FieldForLookup.Convert( fullTextField ) );
                isClosed = true;
            }

            if ( lookupTable.Fields.All( x => x.Id != senderNoField.Id ) )
            {
                lookupTable.Fields.Add( FieldForLookup.Convert( senderNoField ) );
                isClosed = true;
            }

            // Each doctype field is checked against the list as it grows, so a doctype field whose
            // Id matches one of the four fixed fields added above is not added a second time.
            foreach ( var doctypeField in doctypeFields )
            {
                if ( lookupTable.Fields.All( x => x.Id != doctypeField.Id ) )
                {
                    lookupTable.Fields.Add( FieldForLookup.Convert( doctypeField ) );
                    isClosed = true;
                }
            }

            // VirtualFields is a separate collection with its own Id check, independent of the
            // entries in Fields.
            if ( lookupTable.VirtualFields.All( x => x.Id != householdServiceTypeField.Id ) )
            {
                lookupTable.VirtualFields.Add( FieldForLookup.Convert( householdServiceTypeField ) );
                isClosed = true;
            }

            if ( lookupTableFieldFactory != null )
            {
                // AdjustLookupTable sits before the ||, so it runs even when isClosed is already
                // true; its result can only add to the change flag and never clears it.
                isClosed = CreateLookupHelper.AdjustLookupTable( lookupTable, fieldService, lookupTableFieldFactory ) || isClosed;
            }

            if ( isClosed )
            {
                lookupTableService.UpdateLookupTable( lookupTable );
            }
        }

        /// <summary>
        /// Mirrors the accounting check over the same five field sources and the same Id-based
        /// rule, but its virtual fields are ActivityCategory and ActivityNumber, and it takes no
        /// field factory.
        /// </summary>
        private static void CheckApprovalLookupTable( LookupTable lookupTable, IFieldService fieldService, ILookupTableService lookupTableService )
        {
            var externalClientField = fieldService.GetFieldByInternalName( "ExternalClientNumber" );
            var doctypeFields = fieldService.GetDoctypeFields();
            var senderNoField = fieldService.GetFieldByInternalName( "SupplierRefId" );
            var fullTextPage1Field = fieldService.GetFieldByInternalName( "FullTextPage1" );
            var fullTextField = fieldService.GetFieldByInternalName( "FullText" );
            // ActivityNumber is only looked up here; unlike ActivityCategory, nothing in this
            // class creates it.
            var activityCategoryField = fieldService.GetFieldByInternalName( "ActivityCategory" );
            var activityNumberField = fieldService.GetFieldByInternalName( "ActivityNumber" );
            
            var isClosed = false;

            if ( lookupTable.Fields.All( x => x.Id != externalClientField.Id ) )
            {
                lookupTable.Fields.Add( FieldForLookup.Convert( externalClientField ) );
                isClosed = true;
            }

            if ( lookupTable.Fields.All( x => x.Id != fullTextPage1Field.Id ) )
            {
                lookupTable.Fields.Add( FieldForLookup.Convert( fullTextPage1Field ) );
                isClosed = true;
            }

            if ( lookupTable.Fields.All( x => x.Id != fullTextField.Id ) )
            {
                lookupTable.Fields.Add( FieldForLookup.Convert( fullTextField ) );
                isClosed = true;
            }

            if ( lookupTable.Fields.All( x => x.Id != senderNoField.Id ) )
            {
                lookupTable.Fields.Add( FieldForLookup.Convert( senderNoField ) );
                isClosed = true;
            }

            foreach ( var doctypeField in doctypeFields )
            {
                if ( lookupTable.Fields.All( x => x.Id != doctypeField.Id ) )
                {
                    lookupTable.Fields.Add( FieldForLookup.Convert( doctypeField ) );
                    isClosed = true;
                }
            }

            if ( lookupTable.VirtualFields.All( x => x.Id != activityCategoryField.Id ) )
            {
                lookupTable.VirtualFields.Add( FieldForLookup.Convert( activityCategoryField ) );
                isClosed = true;
            }

            if ( lookupTable.VirtualFields.All( x => x.Id != activityNumberField.Id ) )
            {
                lookupTable.VirtualFields.Add( FieldForLookup.Convert( activityNumberField ) );
                isClosed = true;
            }

            // The table is saved only when at least one field or virtual field was added above.
            if ( isClosed )
            {
                lookupTableService.UpdateLookupTable( lookupTable );
            }
        }

        /// <summary>
        /// Follows the same sequence and saved-field guard as InitPaymentType, but with only Key
        /// and Description columns, and seeds four rows whose key equals their description.
        /// </summary>
        private void InitHouseholdServiceType( IServiceFactory serviceFactory, IFieldService fieldService, Field fieldForValueList )
        {
            if ( fieldForValueList.Id <= 0 )
                throw new OperationCanceledException( "Das Feld muss vorher gespeichert werden!" );

            var valueListService = serviceFactory.Get<IValueListService>();
            var valueList = ValueListHelper.ClearOldValueListsAndCreateNew( fieldService, ref fieldForValueList, valueListService, ValueListType.Value.CaptureThis );

            ValueListHelper.AddOrUpdateValueListColumn( valueList, "Key", "Schlüssel", isVisible: false, useSynchronization: true, valueListColumnType: ValueListColumnType.Key );
            ValueListHelper.AddOrUpdateValueListColumn( valueList, "Description", "Bezeichnung", searchable: true, useSynchronization: true, isDefaultColumn: true, valueListColumnType: ValueListColumnType.Description );

            fieldForValueList.ValueLists.Add( valueList );
            valueListService.InsertOrUpdate( valueList );

            fieldService.Update( fieldForValueList );
            valueList = (ValueList)valueListService.GetValueList( valueList.Id );

            var keyIndex = valueList.GetColumnIndex( ValueListColumnType.Key );
            var descriptionIndex = valueList.GetColumnIndex( ValueListColumnType.Description );

            ValueListHelper.AddRowIfNotExists(valueList, keyIndex, ValueListHelper.CreateValueListRow(keyIndex, "Handwerksleistung, EStG § 35", descriptionIndex, "Handwerksleistung, EStG § 35", Client.NonClientId));
            ValueListHelper.AddRowIfNotExists(valueList, keyIndex, ValueListHelper.CreateValueListRow(keyIndex, "Dienstleistung, EStG § 35", descriptionIndex, "Dienstleistung, EStG § 35", Client.NonClientId));
            ValueListHelper.AddRowIfNotExists(valueList, keyIndex, ValueListHelper.CreateValueListRow(keyIndex, "Minijob, EStG § 35", descriptionIndex, "Minijob, EStG § 35", Client.NonClientId));
            ValueListHelper.AddRowIfNotExists(valueList, keyIndex, ValueListHelper.CreateValueListRow(keyIndex, "Lohnanteil. SV.pfl.Besch.§ 35", descriptionIndex, "Lohnanteil. SV.pfl.Besch.§ 35", Client.NonClientId));

            valueListService.InsertOrUpdate( valueList );
        }

        /// <summary>
        /// Uses the same two-column setup as the household list, but the nine category rows are
        /// added only when DebugTools.IsValrezaPC() returns true. Otherwise the field keeps an
        /// empty list, and because that list now exists, a later run skips seeding even on a
        /// machine where the check would pass.
        /// </summary>
        private static void InitActivityCategory( IServiceFactory serviceFactory, IFieldService fieldService, Field fieldForValueList )
        {
            if ( fieldForValueList.Id <= 0 )
                throw new OperationCanceledException( "Das Feld muss vorher gespeichert werden!" );

            var valueListService = serviceFactory.Get<IValueListService>();
            var valueList = ValueListHelper.ClearOldValueListsAndCreateNew( fieldService, ref fieldForValueList, valueListService, ValueListType.Value.CaptureThis );

            ValueListHelper.AddOrUpdateValueListColumn( valueList, "Key", "Schlüssel", isVisible: false, useSynchronization: true, valueListColumnType: ValueListColumnType.Key );
            ValueListHelper.AddOrUpdateValueListColumn( valueList, "Description", "Bezeichnung", searchable: true, useSynchronization: true, isDefaultColumn: true, valueListColumnType: ValueListColumnType.Description );

            fieldForValueList.ValueLists.Add( valueList );
            valueListService.InsertOrUpdate( valueList );

            fieldService.Update( fieldForValueList );
            valueList = (ValueList)valueListService.GetValueList( valueList.Id );

            var keyIndex = valueList.GetColumnIndex( ValueListColumnType.Key );
            var descriptionIndex = valueList.GetColumnIndex( ValueListColumnType.Description );

            if ( DebugTools.IsValrezaPC() )
            {
                ValueListHelper.AddRowIfNotExists(valueList, keyIndex, ValueListHelper.CreateValueListRow(keyIndex, "Wasserschaden", descriptionIndex, "Wasserschaden", Client.NonClientId));
                ValueListHelper.AddRowIfNotExists(valueList, keyIndex, ValueListHelper.CreateValueListRow(keyIndex, "Instandhaltung", descriptionIndex, "Instandhaltung", Client.NonClientId));
                ValueListHelper.AddRowIfNotExists(valueList, keyIndex, ValueListHelper.CreateValueListRow(keyIndex, "Mieterwechsel", descriptionIndex, "Mieterwechsel", Client.NonClientId));
                ValueListHelper.AddRowIfNotExists(valueList, keyIndex, ValueListHelper.CreateValueListRow(keyIndex, "Reinigung", descriptionIndex, "Reinigung", Client.NonClientId));
                ValueListHelper.AddRowIfNotExists(valueList, keyIndex, ValueListHelper.CreateValueListRow(keyIndex, "Grundsteuer", descriptionIndex, "Grundsteuer", Client.NonClientId));
                ValueListHelper.AddRowIfNotExists(valueList, keyIndex, ValueListHelper.CreateValueListRow(keyIndex, "Mülltonnen", descriptionIndex, "Mülltonnen", Client.NonClientId));
                ValueListHelper.AddRowIfNotExists(valueList, keyIndex, ValueListHelper.CreateValueListRow(keyIndex, "Heizkostenabrechnung", descriptionIndex, "Heizkostenabrechnung", Client.NonClientId));
                ValueListHelper.AddRowIfNotExists(valueList, keyIndex, ValueListHelper.CreateValueListRow(keyIndex, "Winterdienst", descriptionIndex, "Winterdienst", Client.NonClientId));
                ValueListHelper.AddRowIfNotExists(valueList, keyIndex, ValueListHelper.CreateValueListRow(keyIndex, "Gartenpflege", descriptionIndex, "Gartenpflege", Client.NonClientId));
            }

            // Saved whether or not rows were added, so any rows from the branch above are stored
            // along with the list.
            valueListService.InsertOrUpdate( valueList );
        }

    }
}

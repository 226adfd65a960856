/*
 * Sets up booking-related profile settings, doctypes and fields while the updater runs.
 * Factual-check flags on a profile are re-validated against the profile's fields and value-list
 * contents, and the matching admin tab is registered when the factual-check task is on. The order
 * and invoice-attachment doctypes are fetched by name or created. Each gets a fixed set of active
 * fields that are registered in the doctype configuration, and completion behaviours are set for
 * its number and date fields before the completion-behaviour cache is reloaded. Other helpers
 * create missing quantity, unit and amount fields, fill a currency value list, and delete named
 * fields. Several steps depend on UpdaterSession.Instance.IsDatabaseEmpty, and services come
 * either from the passed IServiceFactory or from Kernel.Instance.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using valreza.AF.Core.Services;
using valreza.CaptureThis.Common.Doctypes;
using valreza.CaptureThis.Common.Profiles;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.Completion;
using valreza.Learning.Core.Services;
using valreza.Learning.Domain.Entities.Addresses.Clients;
using valreza.Learning.Domain.Entities.CI;
using valreza.Learning.Domain.Entities.Doctypes;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.Domain.Entities.Recognition.ValueLists;
using valreza.Learning.Domain.ValueObjects.FieldBehaviour;
using valreza.Learning.Domain.ValueObjects.Recognition;
using valreza.Learning.Domain.ValueObjects.ValueLists;
using valreza.VersionUpdater.Interfaces;
using valreza.VersionUpdater.Standard;
using valreza.VersionUpdater.VersionUpdates;
using Ninject;
using Kernel = valreza.AF.Common.IoC_Kernel.Kernel;

namespace valreza.VersionUpdater
{
    /// <summary>
    /// Standard booking settings
    /// </summary>
    public partial class StandardBookingSettings : StandardSettingsBase
    {
        #region Private methods
        /// <summary>Updates the factual check settings.</summary>
        /// <param name="writeInfoToUi">The write information to UI.</param>
        /// <param name="profile">The profile.</param>
        /// <param name="fieldService">The field service.</param>
        /// <param name="profileService">The profile service.</param>
        private static void UpdateFactualCheckSettings(WriteLog writeInfoToUi, Profile profile, IFieldService fieldService, IProfileService profileService)
        {
            // The three flags are re-validated only for a database that already holds data. On an
            // empty database the method goes straight to the admin-tab step below.
            if (!UpdaterSession.Instance.IsDatabaseEmpty)
            {
                // Becomes true if at least one of the three checks passes, using |=. This lets a
                // single passing check switch the combined task flag on.
                var factualCheckEnabled = false;
                var fields = profileService.GetRelevantFieldsForProfile(profile);

                // A flag is re-checked only when it is already on. The check result then
                // overwrites it, so an enabled flag can be switched off but a disabled one is
                // never switched on. Example: orders enabled, OrderNo is a value-list field,
                // OrderCheckStatus exists, but the list has 0 rows, so the flag becomes false.
                if (profile.GetCustomSettingValue(ProfileCustomSettingConstants.FactualCheckOrdersEnabled, false))
                {
                    var check = CheckForFactualCheckRequiredFields(fields, "OrderNo", "OrderCheckStatus");
                    profile.SetCustomSettingValue(ProfileCustomSettingConstants.FactualCheckOrdersEnabled, check);
                    factualCheckEnabled |= check;
                }

                if (profile.GetCustomSettingValue(ProfileCustomSettingConstants.FactualCheckDeliveriesEnabled, false))
                {
                    var check = CheckForFactualCheckRequiredFields(fields, "DeliveryNoteNumber", "DeliveryCheckStatus");
                    profile.SetCustomSettingValue(ProfileCustomSettingConstants.FactualCheckDeliveriesEnabled, check);
                    factualCheckEnabled |= check;
                }

                if (profile.GetCustomSettingValue(ProfileCustomSettingConstants.FactualCheckJobsEnabled, false))
                {
                    var check = CheckForFactualCheckRequiredFields(fields, "JobNumber", "JobNumberCheckStatus");
                    profile.SetCustomSettingValue(ProfileCustomSettingConstants.FactualCheckJobsEnabled, check);
                    factualCheckEnabled |= check;
                }

                // Task_FactualCheck is only ever set to true here. If every check fails, the
                // stored value is left as it was rather than cleared.
                if (factualCheckEnabled)
                {
                    profile.SetCustomSettingValue(ProfileCustomSettingConstants.Task_FactualCheck, factualCheckEnabled);
                }                
            }

            // This is read after any update above and also runs on an empty database. The admin
            // tab is added whenever the task flag is true, whether it was set just now or earlier.
            if (profile.GetCustomSettingValue(ProfileCustomSettingConstants.Task_FactualCheck, false))
            {
                // The control is identified by an assembly-qualified type name string.
                // UpdateAdminTabs skips it if the profile already lists it.
                UpdateAdminTabs(profile, writeInfoToUi, "valreza.Learning.WinForms.Email.FactualCheckAdminControl, valreza.Learning.WinForms, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null");
            }
        }

        /// <summary>Checks for factual check required fields.</summary>
        /// <param name="relevantFieldsForProfile">The relevant fields for profile.</param>
        /// <param name="valueListInternalFieldName">Name of the value list internal field.</param>
        /// <param name="statusInternalFieldName">Name of the status internal field.</param>
        /// <returns>
        ///   <c>true</c> if both fields exist and the value list contains rows; otherwise <c>false</c>.
        /// </returns>
        private static bool CheckForFactualCheckRequiredFields(List<Field> relevantFieldsForProfile, string valueListInternalFieldName, string statusInternalFieldName)
        {
            // Takes the first field whose internal name matches. It only counts if it is a
            // value-list field; otherwise the result is false.
            var orderNoField = relevantFieldsForProfile.FirstOrDefault(x => x.InternalName == valueListInternalFieldName);
            if (orderNoField != null && orderNoField.IsValueList)
            {
                // The status field only has to be present among the profile's relevant fields. Its
                // type is not checked.
                var containsAllRequiredFields = relevantFieldsForProfile.Any(x => x.InternalName == statusInternalFieldName);
                if (containsAllRequiredFields)
                {
                    // Only the first value list attached to the field is counted. Any further
                    // lists are ignored.
                    var valueList = orderNoField.ValueLists.FirstOrDefault();
                    // The value-list service is resolved from the global kernel, not from a
                    // parameter.
                    var valueListService = Kernel.Instance.Get<IValueListService>();
                    var rowCount = valueListService.GetRowCount(valueList);
                    // True requires all three conditions: the value-list field exists, the status
                    // field exists, and the first list has at least one row.
                    if (rowCount > 0)
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>Updates the admin tabs.</summary>
        /// <param name="profile">The profile.</param>
        /// <param name="writeInfoToUi">The write information to UI.</param>
        /// <param name="assemblyQualifiedName">Name of the assembly qualified.</param>
        private static void UpdateAdminTabs(Profile profile, WriteLog writeInfoToUi, string assemblyQualifiedName)
        {
            // Blank names and names already in AdminTabControls are skipped. Repeated updater runs
            // therefore add each control once, and the log line is written only when something is
            // added.
            if (!string.IsNullOrWhiteSpace(assemblyQualifiedName) && !profile.AdminTabControls.Contains(assemblyQualifiedName))
            {
                writeInfoToUi($"Add {assemblyQualifiedName} to Profile.AdminTabControls");
                profile.AdminTabControls.Add(assemblyQualifiedName);
            }
        }

        /// <summary>
        /// Gets or creates the "Bestellung" doctype and appends a fixed set of fields to its
        /// ActiveFields. It then registers each active field with the doctype, except five
        /// accounting fields, which are removed and hidden. Finally it sets overwrite completion
        /// for the Belegnummer and Belegdatum fields and reloads the completion cache.
        /// </summary>
        private void PrepareForOrder(IServiceFactory serviceFactory)
        {
            var doctypeService = serviceFactory.Get<IDoctypeService>();
            var orderDoctype = this.CreateOrderDoctype(doctypeService);
            var fieldTypeService = serviceFactory.Get<IFieldTypeService>();
            var dateType = fieldTypeService.GetFieldTypeByInternalName("Date");
            var textType = fieldTypeService.GetFieldTypeByInternalName("Text");
            var currencyType = fieldTypeService.GetFieldTypeByInternalName("Currency");
            var fieldService = serviceFactory.Get<IFieldService>();
            orderDoctype.ActiveFields.Add(fieldService.GetFieldByInternalName("Barcode"));
            orderDoctype.ActiveFields.Add(fieldService.GetFieldByInternalName("ExternalClientNumber"));
            orderDoctype.ActiveFields.Add(fieldService.GetFieldByInternalName("SupplierRefId"));
            orderDoctype.ActiveFields.Add(fieldService.GetFieldByInternalName("NetTotal"));
            orderDoctype.ActiveFields.Add(fieldService.GetFieldByInternalName("VatTotal"));
            orderDoctype.ActiveFields.Add(fieldService.GetFieldByInternalName("Gross"));
            // The text-typed InvoiceNumber field is created with display name "Belegnummer" if
            // missing. The same instance is reused for the completion setting at the end.
            var invoiceNumberField = CreateFieldHelper.GetOrCreateFieldByInternalName(textType, fieldService, "InvoiceNumber", "Belegnummer");
            orderDoctype.ActiveFields.Add(invoiceNumberField);
            var invoiceDateField = CreateFieldHelper.GetOrCreateFieldByInternalName(dateType, fieldService, "InvoiceDate", "Belegdatum");
            orderDoctype.AddField(invoiceDateField);
            // This one service instance is used both inside the loop and for the final settings
            // and cache reload.
            var completionFieldBehaviorService = Kernel.Instance.Get<ICompletionFieldBehaviorService>();
            // Fields in Dokumenttypkonfiguration anlegen
            foreach (var doctype in orderDoctype.ActiveFields)
            {
                // Each field is handled in its own try block. A failure on one field is logged and
                // the loop continues with the rest.
                try
                {
                    // Any of these five accounting fields found in ActiveFields is not registered
                    // for orders. It is removed from the doctype and given hidden completion
                    // behaviour instead. All other fields are added to the doctype configuration.
                    if (doctype.InternalName == "BookingCode"
                        || doctype.InternalName == "PostingAccount"
                        || doctype.InternalName == "CostCentre"
                        || doctype.InternalName == "CostCentre2"
                        || doctype.InternalName == "CostObject")
                    {
                        // Removal is attempted only for a doctype with a stored id. The hidden
                        // setting on the next step is applied either way.
                        if (orderDoctype.Id > 0)
                        {
                            doctypeService.RemoveFieldFromDoctype(doctype.Id, orderDoctype.Id);
                        }

                        CreateFieldHelper.SetDoctypeDisplaySetting(completionFieldBehaviorService, doctype.Id, orderDoctype.Id, doctype.DisplayName, CompletionFieldBehavior.HiddenField);
                    }
                    else
                    {
                        doctypeService.AddFieldToDoctype(doctype.Id, orderDoctype.Id);
                    }
                }
                catch (Exception e)
                {
                    _log.Error(e);
                }
            }

            // Runs after the loop so the two fields are already registered. CompleteOverwrite
            // applies to the order doctype, unlike CompleteIfNotSet used for attachments.
            CreateFieldHelper.SetDoctypeDisplaySetting(completionFieldBehaviorService, invoiceNumberField.Id, orderDoctype.Id, "Belegnummer", CompletionFieldBehavior.CompleteOverwrite);
            CreateFieldHelper.SetDoctypeDisplaySetting(completionFieldBehaviorService, invoiceDateField.Id, orderDoctype.Id, "Belegdatum", CompletionFieldBehavior.CompleteOverwrite);
            // Reloading the cache with true makes the behaviour settings written above take effect
            // for later reads in this run.
            completionFieldBehaviorService.InitCache(true);
        }

        /// <summary>
        /// Returns an existing "Bestellung" doctype unchanged. Otherwise it builds one from a saved
        /// copy of "Rechnung" if that doctype is found, or from a new instance. It sets the names,
        /// export value and StandardDoctype.Order, persists it, and returns a freshly loaded
        /// instance.
        /// </summary>
        private Doctype CreateOrderDoctype(IDoctypeService doctypeService)
        {
            var orderDoctype = doctypeService.TryGetDoctypeByName("Bestellung");
            if (orderDoctype == null)
            {
                var invoiceDoctype = doctypeService.GetDoctypeByName("Rechnung");
                if (invoiceDoctype != null)
                {
                    var doctypeCopyHelper = new DoctypeCopyHelper(doctypeService);
                    // The copy is created and saved under the new name, so it already has an id.
                    // It is therefore updated, not inserted, below.
                    orderDoctype = doctypeCopyHelper.CreateAndSaveCopyOf(invoiceDoctype, "Bestellung");
                }
                else
                {
                    // A fresh instance has no stored id, so it takes the insert branch below.
                    orderDoctype = new Doctype();                    
                }

                orderDoctype.Name = "Bestellung";
                orderDoctype.InternalName = "Bestellung";
                orderDoctype.DisplayNameTranslationContainer.Init("Bestellung");
                orderDoctype.ExportValue = "Bestellung";
                orderDoctype.StandardDoctype = StandardDoctype.Order;

                // An id below 1 means the doctype is not stored yet. It is inserted and gets its
                // doctype-field record; a saved copy is only updated with the names set above.
                if (orderDoctype.Id < 1)
                {
                    doctypeService.Insert(orderDoctype);
                    doctypeService.CreateDoctypeFieldForDoctype(orderDoctype);
                }
                else
                {
                    doctypeService.Update(orderDoctype);
                }

                // Reloading by id hands the caller the stored state, including the id assigned on
                // insert.
                orderDoctype = doctypeService.GetDoctype(orderDoctype.Id);
            }

            return orderDoctype;
        }

        /// <summary>
        /// Gets or creates the "Beleganhang" doctype. Unlike the order path, an existing doctype is
        /// not returned early, so the field list is appended and registered on every call.
        /// Completion for Belegnummer and Belegdatum is set to CompleteIfNotSet, and the cache is
        /// then reloaded.
        /// </summary>
        private void PrepareForInvoiceAttachment(IServiceFactory serviceFactory)
        {
            var doctypeService = serviceFactory.Get<IDoctypeService>();
            var attachmentDoctype = doctypeService.TryGetDoctypeByName("Beleganhang");
            if (attachmentDoctype == null)
            {
                // A new attachment doctype is inserted and gets its doctype-field record before
                // fields are attached. This gives it an id for the registration loop.
                attachmentDoctype = new Doctype();
                attachmentDoctype.Name = "Beleganhang";
                attachmentDoctype.InternalName = "Beleganhang";
                attachmentDoctype.StandardDoctype = StandardDoctype.InvoiceAttachment;
                doctypeService.Insert(attachmentDoctype);
                doctypeService.CreateDoctypeFieldForDoctype(attachmentDoctype);
            }

            var fieldTypeService = serviceFactory.Get<IFieldTypeService>();
            var dateType = fieldTypeService.GetFieldTypeByInternalName("Date");
            var textType = fieldTypeService.GetFieldTypeByInternalName("Text");
            var currencyType = fieldTypeService.GetFieldTypeByInternalName("Currency");
            var fieldService = serviceFactory.Get<IFieldService>();
            attachmentDoctype.ActiveFields.Add(fieldService.GetFieldByInternalName("Barcode"));
            attachmentDoctype.ActiveFields.Add(fieldService.GetFieldByInternalName("ExternalClientNumber"));
            attachmentDoctype.ActiveFields.Add(fieldService.GetFieldByInternalName("SupplierRefId"));
            attachmentDoctype.ActiveFields.Add(fieldService.GetFieldByInternalName("SenderGroup"));
            attachmentDoctype.ActiveFields.Add(fieldService.GetFieldByInternalName("ReceiverRegion"));            
            var invoiceNumberField = CreateFieldHelper.GetOrCreateFieldByInternalName(textType, fieldService, "InvoiceNumber", "Belegnummer");
            attachmentDoctype.ActiveFields.Add(invoiceNumberField);
            var invoiceDateField = CreateFieldHelper.GetOrCreateFieldByInternalName(dateType, fieldService, "InvoiceDate", "Belegdatum");
            attachmentDoctype.AddField(invoiceDateField);
            attachmentDoctype.ActiveFields.Add(fieldService.GetFieldByInternalName("OrderNo"));
            attachmentDoctype.ActiveFields.Add(fieldService.GetFieldByInternalName("JobNumber"));
            attachmentDoctype.ActiveFields.Add(fieldService.GetFieldByInternalName("DeliveryNoteNumber"));
            attachmentDoctype.ActiveFields.Add(fieldService.GetFieldByInternalName("UserDefined1"));
            var importBatchNumberField = fieldService.GetFieldByInternalName("ImportBatchNumber");
            // ImportBatchNumber is the only lookup guarded against null. The other fields are
            // added exactly as returned by the field service.
            if(importBatchNumberField != null) attachmentDoctype.ActiveFields.Add(importBatchNumberField);
            
            // Fields in Dokumenttypkonfiguration anlegen
            foreach (var doctype in attachmentDoctype.ActiveFields)
            {
                // There is no try block here, unlike the order path. An exception while adding one
                // field stops the loop and skips the completion settings that follow.
                doctypeService.AddFieldToDoctype(doctype.Id, attachmentDoctype.Id);
            }

            var completionFieldBehaviorService = Kernel.Instance.Get<ICompletionFieldBehaviorService>();
            // CompleteIfNotSet is used for attachments, in contrast to CompleteOverwrite on the
            // order doctype.
            CreateFieldHelper.SetDoctypeDisplaySetting(completionFieldBehaviorService, invoiceNumberField.Id, attachmentDoctype.Id, "Belegnummer", CompletionFieldBehavior.CompleteIfNotSet);
            CreateFieldHelper.SetDoctypeDisplaySetting(completionFieldBehaviorService, invoiceDateField.Id, attachmentDoctype.Id, "Belegdatum", CompletionFieldBehavior.CompleteIfNotSet);
            completionFieldBehaviorService.InitCache(true);
        }

        /// <summary>
        /// Makes sure eight fields exist, each created only when the lookup returns null. Four are
        /// number-typed (container quantity, packaging quantity, price quantity, service duration)
        /// and four are text-typed units for them. Every creation passes the same trailing
        /// arguments: false, true, 0.
        /// </summary>
        private static void QuantityDurationPriceAndUnitFields(IFieldService fieldService, FieldType numberType, FieldType textType)
        {
            var quantityOfContainerField = fieldService.GetFieldByInternalName("QuantityOfContainer");
            if (quantityOfContainerField == null)
            {
                CreateFieldHelper.GetOrCreateFieldByInternalName(numberType, fieldService, "QuantityOfContainer", "Gebindemenge", false, true, 0);
            }

            var containerUnitField = fieldService.GetFieldByInternalName("ContainerUnit");
            if (containerUnitField == null)
            {
                CreateFieldHelper.GetOrCreateFieldByInternalName(textType, fieldService, "ContainerUnit", "Gebindeeinheit", false, true, 0);
            }

            var quantityOfPackaging = fieldService.GetFieldByInternalName("QuantityOfPackaging");
            if (quantityOfPackaging == null)
            {
                CreateFieldHelper.GetOrCreateFieldByInternalName(numberType, fieldService, "QuantityOfPackaging", "Verpackungsmenge", false, true, 0);
            }

            var packageUnitField = fieldService.GetFieldByInternalName("PackageUnit");
            if (packageUnitField == null)
            {
                CreateFieldHelper.GetOrCreateFieldByInternalName(textType, fieldService, "PackageUnit", "Verpackungseinheit", false, true, 0);
            }

            var unitOfPriceQuantity = fieldService.GetFieldByInternalName("UnitOfPriceQuantity");
            if (unitOfPriceQuantity == null)
            {
                CreateFieldHelper.GetOrCreateFieldByInternalName(numberType, fieldService, "UnitOfPriceQuantity", "Preiseinheit Menge", false, true, 0);
            }

            var unitOfPriceField = fieldService.GetFieldByInternalName("UnitOfPrice");
            if (unitOfPriceField == null)
            {
                CreateFieldHelper.GetOrCreateFieldByInternalName(textType, fieldService, "UnitOfPrice", "Preiseinheit", false, true, 0);
            }

            var serviceDurationField = fieldService.GetFieldByInternalName("ServiceDuration");
            if (serviceDurationField == null)
            {
                CreateFieldHelper.GetOrCreateFieldByInternalName(numberType, fieldService, "ServiceDuration", "Leistungsdauer", false, true, 0);
            }

            var serviceDurationUnitField = fieldService.GetFieldByInternalName("ServiceDurationUnit");
            if (serviceDurationUnitField == null)
            {
                CreateFieldHelper.GetOrCreateFieldByInternalName(textType, fieldService, "ServiceDurationUnit", "Leistungsdauereinheit", false, true, 0);
            }
        }

        /// <summary>
        /// Rebuilds the value list of a stored currency-unit field. It adds Value, Description and
        /// Synonyms columns and inserts five currency rows for Client.NonClientId. Only the Text
        /// column is marked for recognition.
        /// </summary>
        private void InitCurrencyField(Field currencyUnitField, IServiceFactory serviceFactory, IFieldService fieldService, FieldType textType)
        {
            // The field must already be saved, i.e. have an id above 0. Otherwise the method
            // aborts with OperationCanceledException before touching any value list.
            if (currencyUnitField.Id <= 0)
            {
                throw new OperationCanceledException("Das Feld muss vorher gespeichert werden!");
            }

            var valueListService = serviceFactory.Get<IValueListService>();
            // The field is passed by ref, so the variable may refer to a different instance
            // afterwards. All later steps, including the field update, use that instance.
            var currencyUnitValueList = ValueListHelper.ClearOldValueListsAndCreateNew(fieldService, ref currencyUnitField, valueListService, ValueListType.Value.RamCstColumn);

            // Only the Value column is given the text field type id. Description and Synonyms pass
            // 0 and are typed by their ValueListColumnType.
            ValueListHelper.AddValueListColumnIfNotExists(currencyUnitValueList, "Value", "Wert", true, true, false, ValueListColumnType.Text, textType.Id, false, false);
            ValueListHelper.AddValueListColumnIfNotExists(currencyUnitValueList, "Description", "Bezeichnung", false, true, true, ValueListColumnType.Description, 0, false, false);
            ValueListHelper.AddValueListColumnIfNotExists(currencyUnitValueList, "Synonyms", "Synonyme", false, false, true, ValueListColumnType.Synonyms, 0, false, false);

            // Leaves the field linked to this single list before the list and field are saved.
            currencyUnitField.ValueLists.Clear();
            currencyUnitField.ValueLists.Add(currencyUnitValueList);
            valueListService.InsertOrUpdate(currencyUnitValueList);
            fieldService.Update(currencyUnitField);
            // Column indexes are read from the reloaded list after saving. Rows are placed by
            // those indexes, not by fixed positions.
            currencyUnitValueList = (ValueList)valueListService.GetValueList(currencyUnitValueList.Id);
            var valueColumnIndex = currencyUnitValueList.GetColumnIndex(ValueListColumnType.Text);
            var descriptionColumnIndex = currencyUnitValueList.GetColumnIndex(ValueListColumnType.Description);
            var synonymsColumnIndex = currencyUnitValueList.GetColumnIndex(ValueListColumnType.Synonyms);
            // Each row is passed the value column index along with the row. The synonyms cell
            // holds a comma-separated list of quoted strings.
            ValueListHelper.AddRowIfNotExists(
                currencyUnitValueList,
                valueColumnIndex,
                ValueListHelper.CreateValueListRow(Client.NonClientId, valueColumnIndex, "EUR", descriptionColumnIndex, "Euro", synonymsColumnIndex, "\"Euro\",\"€\",\"EUR\",\"eur\""));
            ValueListHelper.AddRowIfNotExists(
                currencyUnitValueList,
                valueColumnIndex,
                ValueListHelper.CreateValueListRow(Client.NonClientId, valueColumnIndex, "CHF", descriptionColumnIndex, "Schweizer Franken", synonymsColumnIndex, "\"CHF\",\"Schweizer Franken\""));
            ValueListHelper.AddRowIfNotExists(
                currencyUnitValueList,
                valueColumnIndex,
                ValueListHelper.CreateValueListRow(Client.NonClientId, valueColumnIndex, "USD", descriptionColumnIndex, "US-Dollar", synonymsColumnIndex, "\"USD\",\"$\",\"US-Dollar\""));
            ValueListHelper.AddRowIfNotExists(
                currencyUnitValueList,
                valueColumnIndex,
                ValueListHelper.CreateValueListRow(Client.NonClientId, valueColumnIndex, "GBP", descriptionColumnIndex, "Britische Pfund", synonymsColumnIndex, "\"GBP\",\"Britische Pfund \""));
            ValueListHelper.AddRowIfNotExists(
                currencyUnitValueList,
                valueColumnIndex,
                ValueListHelper.CreateValueListRow(Client.NonClientId, valueColumnIndex, "JPY", descriptionColumnIndex, "Japanischer Yen", synonymsColumnIndex, "\"JPY\",\"Japanischer Yen\""));

            // A second save persists the rows added after the reload. Without it only the columns
            // would be stored.
            valueListService.InsertOrUpdate(currencyUnitValueList);
            // The predicate selects only columns of type Text, so the Value column is marked for
            // recognition.
            ValueListHelper.SetUseColumnForRecognition(currencyUnitField, true, description => description.ValueListColumnType == ValueListColumnType.Text);
        }

        /// <summary>
        /// Fifteen currency-typed fields are looked up by internal name. Each missing one is
        /// created with its internal name also used as its display name.
        /// </summary>
        private static void CreateAmountFields(IFieldService fieldService, FieldType currencyType)
        {
            var currencyFields = new[] {"Discount", "Discount2", "Discount3", "Discount4", "DiscountTotal", "AdditionalCharge1", "AdditionalCharge2", "AdditionalCharge3", "AdditionalCharge4", "AdditionalChargeTotal", "UnitPriceNetBeforeDiscount", "UnitPriceGrossBeforeDiscount", "TotalPriceNetBeforeDiscount", "TotalPriceGrossBeforeDiscount", "NoDecimalPlaceDiffValue"};
            foreach (var internalName in currencyFields)
            {
                var discount = fieldService.GetFieldByInternalName(internalName);
                if (discount == null)
                {
                    discount = CreateFieldHelper.GetOrCreateFieldByInternalName(currencyType, fieldService, internalName, internalName, false, true, 0);
                }
            }
        }

        /// <summary>
        /// Deletes each named field that exists, but only while UpdaterSession reports an empty
        /// database. Missing names are skipped, and an exception for one name is logged and shown
        /// in the UI without stopping the rest.
        /// </summary>
        private void DeleteOldNonUsedFields(IFieldService fieldService, WriteLog writeInfoToUi, params string[] internalNames)
        {
            foreach (var fieldName in internalNames)
            {
                try
                {
                    // The empty-database test sits inside the loop, so it is evaluated once per
                    // name. On a database with data, nothing is looked up or deleted.
                    if (UpdaterSession.Instance.IsDatabaseEmpty)
                    {
                        var field = fieldService.GetFieldByInternalName(fieldName);
                        if (field != null)
                        {
                            fieldService.DeleteField(field);
                        }
                    }
                }
                catch (Exception e)
                {
                    _log.Error(e);
                    writeInfoToUi($"Error at Delete Field: {fieldName}: {e.Message}");
                }
            }
        }
        #endregion
    }
}

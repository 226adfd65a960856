/*
 * Adds three workflow user fields, grants client permissions to every user, adds a net total
 * column to the delivery note number value list and finally runs the 4.4.9 script. A workflow
 * field is created only when its internal name is not found; a new field gets the Text field type
 * with a Number value type. It then receives a fresh lookup value list with key, synonyms and
 * description columns. Errors for each field are logged and the loop moves on, while the later
 * steps have no such guard. Services come partly from serviceFactory and partly from the static
 * IoC_Kernel instance.
 */
using System;
using System.Linq;
using valreza.AF.Common;
using valreza.AF.Common.IoC_Kernel;
using valreza.AF.Common.Logging;
using valreza.AF.Core.Services;
using valreza.Learning.Core.IServices.Addresses.Clients;
using valreza.Learning.Core.IServices.Login;
using valreza.Learning.Domain.Entities.Addresses.Clients;
using valreza.Learning.Domain.Entities.Login;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.Core.IServices;
using valreza.VersionUpdater.Attributes;
using valreza.VersionUpdater.Interfaces;
using valreza.VersionUpdater.Properties;
using Ninject;
using valreza.Learning.Domain.Entities.Recognition.ValueLists;
using valreza.Learning.Domain.ValueObjects.Recognition;
using valreza.Learning.Domain.ValueObjects.ValueLists;
using valreza.Learning.Domain.Entities.CI;

namespace valreza.VersionUpdater.VersionUpdates
{
    [Version(4, 4, 15)]
    [VersionDescription("Felder für Genemigungsworkflow hinzufügen, Mandatenberechtigungen für existierende Benutzer hinzufügen, Gesamt Netto bei Lieferscheinen hinzufügen")]
    public class UpdateV_4_4_15 : VersionUpdaterBase
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(UpdateV_4_4_15));

        public override IVersionUpdateResult ExecuteUpdate(IServiceFactory serviceFactory)
        {
            var fieldService = serviceFactory.Get<IFieldService>();
            var fieldTypeService = serviceFactory.Get<IFieldTypeService>();
            var textFieldType = fieldTypeService.GetFieldTypeByInternalName("Text");

            var fieldInternalNames = new[] { "JalretorWorkflowStep1User", "JalretorWorkflowStep2User", "JalretorWorkflowStep3User" };
            foreach (var fieldInternalName in fieldInternalNames)
            {
                try
                {
                    var field = fieldService.GetFieldByInternalName(fieldInternalName);
                    if (field == null)
                    {
                        // The step 1 and step 3 fields are created as security fields; only
                        // JalretorWorkflowStep2User is not.
                        var isSecurityField = fieldInternalName != "JalretorWorkflowStep2User";
                        field = CreateFieldHelper.GetOrCreateFieldByInternalName(textFieldType, fieldService, fieldInternalName, isSecurityField, true,
                            FieldValueType.Value.Number);

                        // If the created field has an Id of 0 or less, InitWorkflowUserField
                        // throws, and the catch below logs it; the field is then left without a
                        // value list.
                        InitWorkflowUserField(serviceFactory, fieldService, field);
                    }
                }
                catch (Exception exception)
                {
                    // Logging instead of rethrowing lets the remaining names and the later steps
                    // still run, and the update still reports success.
                    _log.Error(exception);
                }
            }

            AddClientRightsForOldInstallations();

            UpdateDeliveryNoteNumberListForNetTotal(fieldTypeService, fieldService);

            // The 4.4.9 script runs last, after the service-based changes; UpdateV_4_4_16 runs the
            // same script.
            SqlScriptRunner.RunScriptFile(Resources.UpdateV_4_4_9); 
            return new StandardVersionUpdateResult {Success = true};
        }

        private static void UpdateDeliveryNoteNumberListForNetTotal(IFieldTypeService fieldTypeService, IFieldService fieldService)
        {
            // Nothing happens when the DeliveryNoteNumber field or its value list is missing, and
            // only the field's first value list is extended.
            var deliveryNoteNumberField = fieldService.GetFieldByInternalName("DeliveryNoteNumber");
            if (deliveryNoteNumberField != null)
            {
                var valueList = deliveryNoteNumberField.ValueLists.FirstOrDefault();
                if (valueList != null)
                {
                    var currencyFieldType = fieldTypeService.GetFieldTypeByInternalName("Currency");
                    // The column is added or updated with "Gesamt Netto" as both name and caption,
                    // typed as Currency and linked to the Currency field type's Id.
                    ValueListHelper.AddOrUpdateValueListColumn((ValueList) valueList, "Gesamt Netto", "Gesamt Netto", false, true, true, ValueListColumnType.Currency, currencyFieldType.Id);

                    var valueListService = IoC_Kernel.Kernel.Instance.Get<IValueListService>();
                    valueListService.InsertOrUpdate(valueList);
                }
            }
        }

        /// <summary>
        /// Every user gets UsersRead and UsersUpdate on every client, one call per pair: 10 users
        /// and 3 clients give 60 grant calls.
        /// </summary>
        private static void AddClientRightsForOldInstallations()
        {
            var userService = IoC_Kernel.Kernel.Instance.Get<IUserLoginService>();
            var users = userService.GetAllUsers();

            var clientService = IoC_Kernel.Kernel.Instance.Get<IClientService>();
            var clients = clientService.GetClients();

            foreach (var user in users)
            {
                foreach (var client in clients)
                {
                    userService.GrantUserClientPermission(Permissions.UsersRead, user, client.Id);
                    userService.GrantUserClientPermission(Permissions.UsersUpdate, user, client.Id);
                }
            }
        }

        private void InitWorkflowUserField(IServiceFactory serviceFactory, IFieldService fieldService, Field field)
        {
            // Value list creation needs the field's stored Id, so an unsaved field stops here.
            if (field.Id <= 0) throw new OperationCanceledException("Das Feld muss vorher gespeichert werden!");

            var valueListService = serviceFactory.Get<IValueListService>();
            // field is passed by ref because the helper reloads it by Id; the steps below work on
            // the reloaded instance.
            var valueList = ClearOldValueListsAndCreateNew(fieldService, ref field, valueListService);

            ValueListHelper.AddOrUpdateValueListColumn(valueList, "Key", "Schlüssel", false, true, false, ValueListColumnType.Primary);
            ValueListHelper.AddOrUpdateValueListColumn(valueList, "Synonyms", "Synonyme", false, true, false, ValueListColumnType.Varchar);
            ValueListHelper.AddOrUpdateValueListColumn(valueList, "Description", "Bezeichnung", true, true, true, ValueListColumnType.DisplayVariable);

            // The list is attached to the field and saved before the field itself is updated.
            field.ValueLists.Add(valueList);
            valueListService.InsertOrUpdate(valueList);

            fieldService.Update(field);
        }

        private static ValueList ClearOldValueListsAndCreateNew(IFieldService fieldService, ref Field field, IValueListService valueListService)
        {
            // Existing value lists are deleted first; afterward the field is reloaded by Id and
            // its list ids and lists are cleared in memory.
            foreach (ValueList oldValueList in field.ValueLists)
            {
                valueListService.DeleteValueList(oldValueList);
            }
            field = fieldService.GetField(field.Id);

            field.ValueListIds.Clear();
            field.ValueLists.Clear();
            // The value type is set to Number, matching the value type passed when the field was
            // created.
            field.ValueType = FieldValueType.GetValueType(FieldValueType.Value.Number);

            var valueList = valueListService.CreateValueListForField(field, ValueListType.Value.LookupList);
            // The new lookup list is reset before the caller adds its three columns.
            valueList.ResetConfig();
            return valueList;
        }

        public override string Module
        {
            get { return "CaptureThis.Core"; }
        }
    }
}

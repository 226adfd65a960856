/*
 * Prepares the fields, value list and doctype assignments for a formal check during a version
 * update. A mapping from internal field names to translation keys is loaded into a static
 * dictionary when an instance is constructed. That mapping drives both the creation of one text
 * field per check and the removal of those fields. InitCheckStates overrides the base hook: it
 * builds a static value list for a saved status field. AddFieldToDoctypesAndTables then attaches
 * the status, text and check fields to doctypes and registers status fields on a lookup table.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using valreza.AF.Core.Services;
using valreza.CaptureThis.Common.Recognition;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.Completion;
using valreza.Learning.Core.IServices.Lookup;
using valreza.Learning.Core.IServices.Validation;
using valreza.Learning.Core.Services.Validation;
using valreza.Learning.Domain.Entities.Addresses.Clients;
using valreza.Learning.Domain.Entities.CI;
using valreza.Learning.Domain.Entities.Doctypes;
using valreza.Learning.Domain.Entities.Lookup;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.Domain.Entities.Recognition.ValueLists;
using valreza.Translation;
using valreza.Translation.Service;

namespace valreza.VersionUpdater.VersionUpdates
{
    public class InitFormalCheckStatesHelper : InitCheckStatesHelperBase
    {
        /// <summary>
        /// Keys are internal field names and values are translation keys used for display names.
        /// Because the dictionary is static, it is shared by all instances.
        /// </summary>
        private static Dictionary<string, string> _formalCheckFieldsInternalNames;

        public InitFormalCheckStatesHelper()
        {
            // Each construction replaces the shared mapping, so every instance reads whatever
            // mapping the latest constructor loaded.
            _formalCheckFieldsInternalNames= new FormalCheckToTranslationKeyMapper().GetMapping();
        }

        public Field InitStatusField(IServiceFactory serviceFactory)
        {
            // Hands the fixed internal name and its translation key to the base overload, which
            // does the actual field setup.
            return InitStatusField(serviceFactory, "FormalCheckStatus", TranslationKeys.Status_der_formalen_Pruefung);
        }

        public Field InitTextField(IServiceFactory serviceFactory)
        {
            return InitTextField(serviceFactory, "FormalCheckText", TranslationKeys.Text_der_formalen_Pruefung);
        }

        /// <summary>
        /// Deletes every mapped check field, then FormalCheckText, then the status value list, then
        /// FormalCheckStatus. Any field or list that is not found is skipped without error.
        /// </summary>
        public void DeleteAllFormalCheckFields(IServiceFactory serviceFactory)
        {
            var fieldService = serviceFactory.Get<IFieldService>();
            Field fieldForValueList = null;
            foreach (var statusField in _formalCheckFieldsInternalNames)
            {
                fieldForValueList = fieldService.GetFieldByInternalName(statusField.Key);
                if (fieldForValueList != null)
                {
                    fieldService.DeleteField(fieldForValueList);
                }
            }
            fieldForValueList = fieldService.GetFieldByInternalName("FormalCheckText");
            if (fieldForValueList != null)
            {
                fieldService.DeleteField(fieldForValueList);
            }
            
            // formalCheckStatusField ValueList löschen, damit anschließend das Feld gelöscht werden kann
            var valuelistCount=0;
            var valuelistName =  "FormalCheckStatus_ValueList";
            var valueListService = serviceFactory.Get<IValueListService>();
            // SingleOrDefault throws if more than one value list carries this internal name. If
            // none matches, it yields null and the delete is skipped.
            var valueList = valueListService.GetValueLists().SingleOrDefault(x => x.InternalName.Equals(valuelistName));
            if (valueList != null)
            {
                valueListService.DeleteValueList(valueList.Id);
            }
            
            fieldForValueList = fieldService.GetFieldByInternalName("FormalCheckStatus");
            if (fieldForValueList != null)
            {
                fieldService.DeleteField(fieldForValueList);
            }
        }

        /// <summary>
        /// For each mapped check, finds the field or creates a Text-typed one. It marks the field
        /// as unused for custom settings and hidden in training, writes display names for three
        /// locale ids, saves the field and returns all of them in mapping order.
        /// </summary>
        public List<Field> InitFormalCheckFields(IServiceFactory serviceFactory, ITranslationService translationService)
        {
            var formalCheckFields = new List<Field>();
            var fieldService = serviceFactory.Get<IFieldService>();
            var fieldTypeService = serviceFactory.Get<IFieldTypeService>();
            // The field type is looked up once and reused for every field created in the loop.
            var fieldType = fieldTypeService.GetFieldTypeByInternalName("Text");
            foreach (var formalCheckField in _formalCheckFieldsInternalNames)
            {
                //Internal Name
                Field field = fieldService.GetFieldByInternalName(formalCheckField.Key);
                if (field == null)
                {
                    field = CreateFieldHelper.GetOrCreateFieldByInternalName(fieldType, fieldService, formalCheckField.Key, 
                        formalCheckField.Value, true, true);
                }

                // These flags are set and saved on every run, including for fields that already
                // existed.
                field.UseForCustomSettings = false;
                field.DoNotShowInTraining = true;
                
                //Display Name
                var statusString = formalCheckField.Key.EndsWith("Status")? TranslationKeys.Status : TranslationKeys.Text;
                const int deutsch = 1031;
                const int schweiz = 2057;
                const int oesterreich = 1036;
                
                // The entry for the first locale joins the raw keys without translating them. The
                // other two entries pass each key to Translate with the key itself as the third
                // argument.
                var de=statusString + " " + formalCheckField.Value;
                var ch=translationService.Translate(statusString, schweiz, statusString) + " " + translationService.Translate(formalCheckField.Value, schweiz, formalCheckField.Value);
                var at=translationService.Translate(statusString, oesterreich, statusString) + " " + translationService.Translate(formalCheckField.Value, oesterreich, formalCheckField.Value);
                const string dot = ";";
                const string quotes = "\"";
                // Builds three quoted id=name pairs separated by semicolons. With prefix S and
                // value V this gives "1031=S V";"2057=<ch>";"1036=<at>", with each pair wrapped in
                // double quotes.
                var displayNames = quotes + deutsch + "=" + de + quotes + dot + quotes + schweiz + "=" + ch + quotes + dot + quotes + 
                                   oesterreich + "=" + at + quotes;
                
                field.DisplayNameTranslationCSV = displayNames;
                fieldService.Update(field);
                formalCheckFields.Add(field);
            }

            return formalCheckFields;
        }
        
        protected override void InitCheckStates(IServiceFactory serviceFactory, IFieldService fieldService, Field fieldForValueList)
        {
            // The field must already be saved with a positive Id; otherwise the operation is
            // cancelled with an exception.
            if (fieldForValueList.Id <= 0) throw new OperationCanceledException("Das Feld muss vorher gespeichert werden!");

            //Wertelisten-Definition
            var valueListService = serviceFactory.Get<IValueListService>();
            // The field is passed by ref, so after this call fieldForValueList may refer to the
            // instance the helper returns.
            var valueList = ValueListHelper.ClearOldValueListsAndCreateNew(
                fieldService, ref fieldForValueList,  valueListService, Learning.Domain.ValueObjects.Recognition.ValueListType.Value.Static);

            ValueListHelper.AddOrUpdateValueListColumn(valueList, "Key", TranslationKeys.Schluessel, false, true, false, Learning.Domain.ValueObjects.ValueLists.ValueListColumnType.Key);
            ValueListHelper.AddOrUpdateValueListColumn(valueList, "Description", TranslationKeys.Beschreibung, true, true, true, Learning.Domain.ValueObjects.ValueLists.ValueListColumnType.Description);

            // Clearing the list first makes the new value list the field's only one.
            fieldForValueList.ValueLists.Clear();
            fieldForValueList.ValueLists.Add(valueList);
            valueListService.InsertOrUpdate(valueList);

            fieldService.Update(fieldForValueList);

            // Reloads the list after saving, so the column indexes are read from the list the
            // service returns rather than the in-memory one.
            valueList = (ValueList) valueListService.GetValueList(valueList.Id);
            var lookupTableCodeColumnIndex = valueList.GetColumnIndex(Learning.Domain.ValueObjects.ValueLists.ValueListColumnType.Key);
            var lookupTableDescriptionColumnIndex = valueList.GetColumnIndex(Learning.Domain.ValueObjects.ValueLists.ValueListColumnType.Description);
            
            //mit dem untenstehenden Code wird nur sichergestellt, dass es die beiden Werte "FORMALCHECK_NOK" und "FORMALCHECK_OK" nur einmal gibt
            var row = ValueListHelper.CreateValueListRow(lookupTableCodeColumnIndex, "FORMALCHECK_NOK", 
                lookupTableDescriptionColumnIndex, "NOK", Client.NonClientId);
            ValueListHelper.AddRowIfNotExists(valueList, lookupTableCodeColumnIndex, row);
            var row2 = ValueListHelper.CreateValueListRow(lookupTableCodeColumnIndex, "FORMALCHECK_OK", 
                lookupTableDescriptionColumnIndex, "OK", Client.NonClientId);
            ValueListHelper.AddRowIfNotExists(valueList, lookupTableCodeColumnIndex, row2);
            // Saves again, because rows were added after the earlier InsertOrUpdate.
            valueListService.InsertOrUpdate(valueList);
        }

        /// <summary>
        /// Adds the status, text and check fields to doctypes and sets each one's display
        /// behaviour. The status field is visible, while the text and check fields are hidden. It
        /// also registers status fields on the lookup table.
        /// </summary>
        public static void AddFieldToDoctypesAndTables(IServiceFactory serviceFactory, Field formalCheckStatusField, 
            LookupTable checkLookupTable, ILookupTableService lookupTableService, Field formalCheckTextField, 
            List<Field> checkFields, List<string> doctypesToSet=null)
        {
            var doctypeService = serviceFactory.Get<IDoctypeService>();
            // Both caches are reinitialised before reading, so the doctype list and behaviour
            // settings reflect the current store.
            doctypeService.InitCache(true);
            var fieldBehaviorService = serviceFactory.Get<ICompletionFieldBehaviorService>();
            fieldBehaviorService.InitCache(true);

            var doctypes = doctypeService.GetDoctypes();
            // A null or empty doctypesToSet means all doctypes are processed.
            if (doctypesToSet != null && doctypesToSet.Any())
            {
                doctypes = doctypes.Where(dt => doctypesToSet.Contains(dt.InternalName)).ToList();
            }
            var doctypesWithout = doctypes.Where(dt => !dt.ActiveFields.Contains(formalCheckStatusField)).ToList();
            if (doctypesWithout.Any())
            {
                // Once any doctype lacks the field, the whole filtered doctypes list is passed,
                // not only the doctypes missing it. The display setting is then applied to every
                // one of them.
                CreateFieldHelper.AddFieldToDoctypes(formalCheckStatusField, doctypeService, doctypes);
                foreach (var doctype in doctypes)
                {
                    CreateFieldHelper.SetDoctypeDisplaySetting(fieldBehaviorService,
                        formalCheckStatusField.Id, doctype.Id, formalCheckStatusField.DisplayName,
                        Learning.Domain.ValueObjects.FieldBehaviour.CompletionFieldBehavior.DisplayField);
                }
            }
            
            var doctypesWithoutText = doctypes.Where(dt => !dt.ActiveFields.Contains(formalCheckTextField)).ToList();
            if (doctypesWithoutText.Any())
            {
                CreateFieldHelper.AddFieldToDoctypes(formalCheckTextField, doctypeService, doctypes);
                foreach (var doctype in doctypes)
                {
                    CreateFieldHelper.SetDoctypeDisplaySetting(fieldBehaviorService,
                        formalCheckTextField.Id, doctype.Id, formalCheckTextField.DisplayName,
                        Learning.Domain.ValueObjects.FieldBehaviour.CompletionFieldBehavior.HiddenField);
                }
            }
            
            foreach (var checkField in checkFields)
            {
                var doctypesWithoutFeld = doctypes.Where(dt => !dt.ActiveFields.Contains(checkField))
                    .ToList();
                if (doctypesWithoutFeld.Any())
                {
                    // IgnoreForStatistic is set only when the field is being added to at least one
                    // doctype.
                    checkField.IgnoreForStatistic = true;
                    CreateFieldHelper.AddFieldToDoctypes(checkField, doctypeService, doctypes);
                    foreach (var doctype in doctypes)
                    {
                        CreateFieldHelper.SetDoctypeDisplaySetting(fieldBehaviorService,
                            checkField.Id, doctype.Id, checkField.DisplayName,
                            Learning.Domain.ValueObjects.FieldBehaviour.CompletionFieldBehavior.HiddenField);
                    }
                }

                // Only check fields recognised as formal-check status fields are added to the
                // table's Fields. They are matched by internal name, so reruns do not add them
                // twice.
                if (InternalNameFieldMapper.IsAnyFormalCheckStatusField(checkField.InternalName) &&
                    !checkLookupTable.Fields.Any(f => f.InternalNameOfField == checkField.InternalName))
                {
                    checkLookupTable.Fields.Add(FieldForLookup.Convert(checkField, ""));
                }
            }

            
            var newStatusField = FieldForLookup.Convert(formalCheckStatusField, "");
            // The lookup table is saved only in this branch. Additions made to Fields in the loop
            // above are written here only when the virtual status field is new.
            if (!checkLookupTable.VirtualFields.Contains(newStatusField))
            {
                checkLookupTable.VirtualFields.Add(newStatusField);
                lookupTableService.UpdateLookupTable(checkLookupTable);
            }
        }
    }
}

/*
 * Adds a lookup value-list field DocumentFormat with two rows, Electronic_Document and
 * Other_Document. ExecuteUpdate acts only when no field with that internal name exists, so a later
 * run leaves an existing field and its list untouched. InitValueList builds Key and Description
 * columns, attaches the list to the field, saves both, reloads the list to read column positions,
 * and adds the translated rows.
 */
using System;
using System.Linq;
using valreza.AF.Common;
using valreza.AF.Core.Services;
using valreza.CaptureThis.Common.Recognition.ValueLists;
using valreza.Learning.Core.IServices;
using valreza.Learning.Domain.Entities.Addresses.Clients;
using valreza.Learning.Domain.Entities.CI;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.Domain.Entities.Recognition.ValueLists;
using valreza.Learning.Domain.ValueObjects.Recognition;
using valreza.Learning.Domain.ValueObjects.ValueLists;
using valreza.Translation;
using valreza.Translation.Service;
using valreza.VersionUpdater.Attributes;
using valreza.VersionUpdater.Interfaces;
using Ninject;

namespace valreza.VersionUpdater.VersionUpdates._5._0._0
{
    [Version(5, 00, 00, 0, 1)]
    [VersionDescription("Hinzufügen des Auswahlfelds Dokumentenformat")]
    public class UpdateV_5_0_0_AddDocumentFormatField : VersionUpdaterBase
    {
        private IFieldTypeService _fieldTypeService;
        private IFieldService _fieldService;
        private IValueListService _valueListService;

        public override string Module
        {
            get { return "CaptureThis.Core"; }
        }

        public override IVersionUpdateResult ExecuteUpdate(IServiceFactory serviceFactory)
        {
            _fieldService = serviceFactory.Get<IFieldService>();
            _fieldTypeService = serviceFactory.Get<IFieldTypeService>();
            _valueListService = serviceFactory.Get<IValueListService>();

            FieldType textFieldType = _fieldTypeService.GetFieldTypeByInternalName("Text");

            var fieldForValueList = _fieldService.GetFieldByInternalName("DocumentFormat"); 
            // The null check makes the step repeatable: a field that is already present is not
            // rebuilt.
            if(fieldForValueList == null)
            {
                fieldForValueList = CreateFieldHelper.GetOrCreateFieldByInternalName(textFieldType, _fieldService, "DocumentFormat",
                                                        "Dokumentformat", true, true, FieldValueType.Value.Value, null);
                // The German and English display names are set before InitValueList saves the
                // field through _fieldService.Update.
                fieldForValueList.DisplayNameTranslationContainer.SetTexts(de:"Dokumentformat", en:"Document format");
                InitValueList(fieldForValueList);
            }

            return new StandardVersionUpdateResult {Success = true};
        }

         private void InitValueList(Field fieldForValueList)
         {
             // The field is passed by ref, so the helper may replace the caller's Field reference;
             // the lines below use whatever reference it leaves.
             var valueList = ValueListHelper.ClearOldValueListsAndCreateNew(_fieldService, ref fieldForValueList, _valueListService, ValueListType.Value.Lookup,
                                                          true);

             ValueListHelper.AddOrUpdateValueListColumn(valueList, "Key", TranslationKeys.Schluessel, false, true, false, ValueListColumnType.ValueByLanguage, 0, false, false);
             ValueListHelper.AddOrUpdateValueListColumn(valueList, "Description", TranslationKeys.Beschreibung, true, true, true, ValueListColumnType.LargeTextByLanguage, 0, false, false);

             // Clearing first leaves the new list as the field's only value list.
             fieldForValueList.ValueLists.Clear();
             fieldForValueList.ValueLists.Add(valueList);

             _valueListService.InsertOrUpdate(valueList);
             _fieldService.Update(fieldForValueList);

             // Ermittelt den Index der benötigten Spalten
             valueList = (ValueList) _valueListService.GetValueList(valueList.Id);
             var keyIndex = valueList.GetColumnIndex(ValueListColumnType.ValueByLanguage);
             var descriptionIndex = valueList.GetColumnIndex(ValueListColumnType.LargeTextByLanguage);

             var translator = IoC_Kernel.Kernel.Instance.Get<ITranslationService>();

             var translatedElectronicDocumentText = translator.Translate(TranslationKeys.ElectronicDocument, "Elektronisches Dokument");
             // Each row puts its key into keyIndex and its translated description into
             // descriptionIndex, with Client.NonClientId as the client.
             var electronicDocument = ValueListHelper.CreateValueListRow(keyIndex, "Electronic_Document", descriptionIndex, translatedElectronicDocumentText, Client.NonClientId);

             ValueListHelper.AddRowIfNotExists(valueList, keyIndex, electronicDocument);

             var translatedOtherDocumentText = translator.Translate(TranslationKeys.OtherDocument, "Sonstiges Dokument");
             var otherDocument = ValueListHelper.CreateValueListRow(keyIndex, "Other_Document", descriptionIndex, translatedOtherDocumentText, Client.NonClientId);
             ValueListHelper.AddRowIfNotExists(valueList, keyIndex, otherDocument);

             // A second InsertOrUpdate stores the rows added after the first save.
             _valueListService.InsertOrUpdate(valueList);
        }

    }
}

/*
 * Adds synonym columns for description, company and street to the first value list of four
 * address-type fields. ExecuteUpdate takes the translation service from the global kernel and
 * calls CreateOrUpdateSynonymColumns once per field, with a flag that is false only for
 * PersonalAccount. That method skips fields without a value list, adds up to three columns through
 * CreateOrUpdateSynonymColumn, and saves the list once at the end.
 */
using System;
using System.Linq;
using Ninject;
using valreza.AF.Common.IoC_Kernel;
using valreza.AF.Common.Logging;
using valreza.AF.Core.Services;
using valreza.CaptureThis.Common.Profiles;
using valreza.Learning.Core.IServices;
using valreza.Learning.Domain.Entities.CI;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.Domain.Entities.Recognition.ValueLists;
using valreza.Learning.Domain.ValueObjects.ValueLists;
using valreza.Translation;
using valreza.Translation.Service;
using valreza.VersionUpdater.Attributes;
using valreza.VersionUpdater.Interfaces;
using valreza.VersionUpdater.Properties;

namespace valreza.VersionUpdater.VersionUpdates._4._11._19
{
    /// <summary>
    /// Release 4.11.19 vom 13.10.2023
    ///
    /// BAF-4503 (Zentrale Pflege von Synonymen für alle Adressaten)
    /// Anpassung Sollstellungs-Artikelkonto und Empfängerdaten
    /// - Anlage der Spalten DescriptionSynonyms, CompanySynonyms, StreetSynonyms in den ValueLists der Felder
    ///   PersonalAccount, SenderOfGoods, ReceiverOfGoods und ReceiverOfInvoice
    /// </summary>
    [Version(4, 11, 19, 0, 0, false, false)]
    [VersionDescription("Zentrale Pflege von Synonymen für alle Adressaten")]
    public class UpdateV_4_11_19 : VersionUpdaterBase
    {

        private readonly static ILog Log = LogManager.GetLogger(typeof(UpdateV_4_11_19));
        /// <summary>
        /// Both fields are set at the start of ExecuteUpdate and read by the column methods, so
        /// those methods depend on ExecuteUpdate running first.
        /// </summary>
        private IServiceFactory _serviceFactory;
        private ITranslationService _translationService;

        public override string Module { get { return "CaptureThis.Core"; } }

        public override IVersionUpdateResult ExecuteUpdate(IServiceFactory serviceFactory)
        {
            //Context Initialisierung
            _serviceFactory = serviceFactory;
            _translationService = Kernel.Instance.Get<ITranslationService>();

            // PersonalAccount gets the synonym columns with recognition use off; the three other
            // fields pass true.
            CreateOrUpdateSynonymColumns("PersonalAccount", false);
            CreateOrUpdateSynonymColumns("SenderOfGoods", true) ;
            CreateOrUpdateSynonymColumns("ReceiverOfGoods", true) ;
            CreateOrUpdateSynonymColumns("ReceiverOfInvoice", true) ;

            return new StandardVersionUpdateResult() { Success = true };
        }

        //ValueList des Feldes anpassen (NEU: Spalten "DescriptionSynonyms","CompanySynonyms", "StreetSynonyms")
        private void CreateOrUpdateSynonymColumns(string fieldInternalName, bool useColumnsForRecognition)
        {
            var fieldService = _serviceFactory.Get<IFieldService>();
            var field = fieldService.GetFieldByInternalName(fieldInternalName);
            // A missing field, a missing list collection or an empty list all lead to null, and
            // the field is then skipped without an error.
            var valueList = field?.ValueLists?.FirstOrDefault();
            if (valueList != null)
            {
                var fieldTypeService = _serviceFactory.Get<IFieldTypeService>();
                var valueListService = _serviceFactory.Get<IValueListService>();
                var textFieldType = fieldTypeService.GetFieldTypeByInternalName("Text");

                // A synonym column is added only when its source column (Description, Company or
                // Street) exists in the list.
                CreateOrUpdateSynonymColumn(valueList, "Description", "DescriptionSynonyms", TranslationKeys.BeschriftungSynonyme, useColumnsForRecognition, textFieldType);
                CreateOrUpdateSynonymColumn(valueList, "Company", "CompanySynonyms", TranslationKeys.FirmaSynonyme, useColumnsForRecognition, textFieldType);
                CreateOrUpdateSynonymColumn(valueList, "Street", "StreetSynonyms", TranslationKeys.StrasseSynonyme, useColumnsForRecognition, textFieldType);

                // One update persists all synonym columns added to this list.
                valueListService.Update(valueList);

            }
        }

        private void CreateOrUpdateSynonymColumn(IValueList valueList, string dataColumnName, string synonymColumnName, string displayName, bool useForRecognition, FieldType textFieldType)
        {
            // SingleOrDefault throws if two columns share this name; if none matches, no synonym
            // column is added.
            var valueListColumn = valueList.ValueListDescription.ValueListColumnDescriptions.SingleOrDefault(x => x.ColumnName == dataColumnName);
            if (valueListColumn != null)
            {
                var fieldTypeId = textFieldType.Id;
                // A synonym column copies the first field type of a Reference source column. For
                // example, a Company column referencing the Company field type makes
                // CompanySynonyms use that type, while a non-Reference column falls back to Text.
                // An empty FieldTypeIds yields the default value.
                if (valueListColumn.ValueListColumnType == ValueListColumnType.Reference)
                {
                    fieldTypeId = valueListColumn.FieldTypeIds.FirstOrDefault();
                }
                // The synonym column is always of type String; only the field type id and the
                // recognition flag vary between calls.
                ValueListHelper.AddOrUpdateValueListColumnWithTranslation(_translationService, valueList, synonymColumnName, displayName, false, true, true, ValueListColumnType.String, fieldTypeId, false, useForRecognition);
            }
        }

    }
}

/*
 * Performs the 5.0.0 migration in a fixed sequence. Two embedded SQL scripts run first. Then Xml
 * is added to the input station's file types in the default profile, four fields for electronic
 * data interchange validation results are created, and missing export file-name suffixes are
 * filled into the default profile's custom settings. ExecuteUpdate stores the services in fields
 * that the private methods read, so those methods rely on it having run first.
 */
using System.Collections.Generic;
using valreza.AF.Common;
using valreza.AF.Core.Services;
using valreza.CaptureThis.Common.Profiles;
using valreza.Learning;
using valreza.Learning.Domain.Entities.CI;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.ValueObjects;
using valreza.VersionUpdater.Attributes;
using valreza.VersionUpdater.Interfaces;
using valreza.VersionUpdater.Properties;
using valreza.CaptureThis.Common.Recognition;
using valreza.Learning.Core.IServices;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.Domain.ValueObjects.Recognition;
using valreza.Translation;
using valreza.Translation.Service;
using valreza.CaptureThis.Common.Recognition.ValueLists;
using valreza.Learning.Domain.ValueObjects.ValueLists;
using System;
using valreza.Learning.Domain.Entities;
using Ninject;

namespace valreza.VersionUpdater.VersionUpdates._5._0._0
{
    [Version(5, 00, 00, 0)]
    [VersionDescription("Aktualisierung auf 5.0.0")]
    public class UpdateV_5_0_0 : VersionUpdaterBase
    {
        private IServiceFactory _serviceFactory;
        private IFieldTypeService _fieldTypeService;
        private IFieldService _fieldService;

        private Learning.Core.IServices.IProfileService _profileService;

        public override string Module
        {
            get { return "CaptureThis.Core"; }
        }

        public override IVersionUpdateResult ExecuteUpdate(IServiceFactory serviceFactory)
        {
            _serviceFactory = serviceFactory;
            _profileService = serviceFactory.Get<Learning.Core.IServices.IProfileService>();
            _fieldService = serviceFactory.Get<IFieldService>();
            _fieldTypeService = serviceFactory.Get<IFieldTypeService>();

            // The DocumentFiles script runs before the column-removal script. Both show progress,
            // and neither suppresses script exceptions, so the profile and field steps below come
            // only after both scripts.
            SqlScriptRunner.RunScriptFile(Properties.Resources.UpdateV_5_0_0_CreateDocumentFilesTableFromDocumentsTable, ignoreScriptExceptions: false, showProgress: true);

            SqlScriptRunner.RunScriptFile(Properties.Resources.UpdateV_5_0_0_Documents_Remove_Unused_Columns, ignoreScriptExceptions: false, showProgress: true);

            // AddXmlAsInputFileType and UpdateProfileCustomSettings each fetch the default profile
            // and call Update on their own.
            AddXmlAsInputFileType();

            AddFieldsForElectronicDataInterchangeValidationResults();

            UpdateProfileCustomSettings();

            return new StandardVersionUpdateResult { Success = true };
        }

        /// <summary>
        /// Fills each export suffix setting only when its current value is null, empty or
        /// whitespace, so values an installation already set are kept. All changes go into one
        /// profile object, which is saved once at the end. Example: a PDF suffix of "" becomes
        /// "pdf", while an existing "PDF" stays.
        /// </summary>
        private void UpdateProfileCustomSettings()
        {
            // Profil
            var profile = _profileService.GetDefaultProfile();

            // Export_FileExport_ExportPdf_FileNameSuffix
            var setting = profile.GetCustomSettingValue(ProfileCustomSettingConstants.Export_FileExport_ExportPdf_FileNameSuffix, "");
            if (string.IsNullOrWhiteSpace(setting))
            {
                profile.SetCustomSettingValue(ProfileCustomSettingConstants.Export_FileExport_ExportPdf_FileNameSuffix, "pdf");
            }

            // Export_FileExport_ExportTiff_FileNameSuffix
            setting = profile.GetCustomSettingValue(ProfileCustomSettingConstants.Export_FileExport_ExportTiff_FileNameSuffix, "");
            if (string.IsNullOrWhiteSpace(setting))
            {
                profile.SetCustomSettingValue(ProfileCustomSettingConstants.Export_FileExport_ExportTiff_FileNameSuffix, "tiff");
            }

            // Export_FileExport_ExportXml_FileNameSuffix
            setting = profile.GetCustomSettingValue(ProfileCustomSettingConstants.Export_FileExport_ExportXml_FileNameSuffix, "");
            if (string.IsNullOrWhiteSpace(setting))
            {
                profile.SetCustomSettingValue(ProfileCustomSettingConstants.Export_FileExport_ExportXml_FileNameSuffix, "Sonstige XML.xml");
            }

            // Export_FileExport_ExportZugferdPdf_FileNameSuffix
            setting = profile.GetCustomSettingValue(ProfileCustomSettingConstants.Export_FileExport_ExportZugferdPdf_FileNameSuffix, "");
            if (string.IsNullOrWhiteSpace(setting))
            {
                profile.SetCustomSettingValue(ProfileCustomSettingConstants.Export_FileExport_ExportZugferdPdf_FileNameSuffix, "pdf");
            }

            // Export_FileExport_ExportZugferdXml_FileNameSuffix
            setting = profile.GetCustomSettingValue(ProfileCustomSettingConstants.Export_FileExport_ExportZugferdXml_FileNameSuffix, "");
            if (string.IsNullOrWhiteSpace(setting))
            {
                profile.SetCustomSettingValue(ProfileCustomSettingConstants.Export_FileExport_ExportZugferdXml_FileNameSuffix, "ZUGFeRD.xml");
            }

            // Export_FileExport_ExportXrechnungPdf_FileNameSuffix
            setting = profile.GetCustomSettingValue("Export_FileExport_ExportXrechnungPdf_FileNameSuffix", "");
            if (string.IsNullOrWhiteSpace(setting))
            {
                profile.SetCustomSettingValue("Export_FileExport_ExportXrechnungPdf_FileNameSuffix", "pdf");
            }

            // Export_FileExport_ExportXrechnungXml_FileNameSuffix
            setting = profile.GetCustomSettingValue(ProfileCustomSettingConstants.Export_FileExport_ExportXrechnungXml_FileNameSuffix, "");
            if (string.IsNullOrWhiteSpace(setting))
            {
                profile.SetCustomSettingValue(ProfileCustomSettingConstants.Export_FileExport_ExportXrechnungXml_FileNameSuffix, "XRechnung.xml");
            }

            // Export_DataExport_ExportCsv_FileNameSuffix
            setting = profile.GetCustomSettingValue(ProfileCustomSettingConstants.Export_DataExport_ExportCsv_FileNameSuffix, "");
            if (string.IsNullOrWhiteSpace(setting))
            {
                profile.SetCustomSettingValue(ProfileCustomSettingConstants.Export_DataExport_ExportCsv_FileNameSuffix, "csv");
            }

            // Export_DataExport_ExportXml_FileNameSuffix
            setting = profile.GetCustomSettingValue(ProfileCustomSettingConstants.Export_DataExport_ExportXml_FileNameSuffix, "");
            // The data-export XML suffix falls back to the legacy XML_EXPORT_EXTENSTION setting,
            // and to "xml" when that is absent too. Example: a legacy value "txt" becomes the new
            // suffix "txt".
            if (string.IsNullOrWhiteSpace(setting))
            {
                var legacyExtension = profile.GetCustomSettingValue("XML_EXPORT_EXTENSTION", "xml");
                profile.SetCustomSettingValue(ProfileCustomSettingConstants.Export_DataExport_ExportXml_FileNameSuffix, legacyExtension);
            }

            setting = profile.GetCustomSettingValue(ProfileCustomSettingConstants.DOCUMENTMONITOR_SHOW_DOCUMENTFORMAT, "");
            if (string.IsNullOrWhiteSpace(setting))
            {
                // Stored as boolean true, while the check above reads the same key with an
                // empty-string default.
                profile.SetCustomSettingValue(ProfileCustomSettingConstants.DOCUMENTMONITOR_SHOW_DOCUMENTFORMAT, true);
            }

            // A single Update call persists every change made above, so nothing from this method
            // is saved if an earlier line throws.
            _profileService.Update(profile);
        }

        /// <summary>
        /// Creates two text fields and two status fields, one pair for schema validation results
        /// and one for logical validation results. Each field gets a German display name and a
        /// dictionary whose numeric keys carry English and French texts. The status fields go
        /// through GetOrCreateSimpleStatusField, which takes the whole service factory instead of
        /// the field service.
        /// </summary>
        private void AddFieldsForElectronicDataInterchangeValidationResults()
        {
            // The Text field type is looked up once and reused for both text fields.
            FieldType textFieldType = _fieldTypeService.GetFieldTypeByInternalName("Text");


            var englishTextsTextsTextResult = new Dictionary<int, string>
                {
                    {2057, "Check result electronic data exchange structure text"},
                    {1036, "Résultat du contrôle de la structure de l'échange électronique de données texte"}
                };

            CreateFieldHelper.GetOrCreateFieldByInternalName(
                                                     textFieldType, 
                                                     _fieldService,
                                                     InternalNameFieldMapper.ElectronicDataInterchangeSchemaValidationResultText,
                                                     "Prüfungsergebnis Aufbau elektronischer Datenaustausch Text",
                                                     true, 
                                                     true, 
                                                     Learning.Domain.ValueObjects.Recognition.FieldValueType.Value.String,
                                                     englishTextsTextsTextResult
                                                    );

            var englishTextsTextsFieldStatus = new Dictionary<int, string>
                {
                    {2057, "Check result electronic data exchange structure status"},
                    {1036, "Résultat du contrôle de la structure de l'état d'échange de données électroniques"}
                };
            CreateFieldHelper.GetOrCreateSimpleStatusField(InternalNameFieldMapper.ElectronicDataInterchangeSchemaValidationResultStatus,
                                                           "Prüfungsergebnis Aufbau elektronischer Datenaustausch Status",
                                                           _serviceFactory, 
                                                           englishTextsTextsFieldStatus);



            var englishTextsTextsTextLogic = new Dictionary<int, string>
                {
                    {2057, "Check result electronic data exchange logic text"},
                    {1036, "Résultat du contrôle de la logique du texte d'échange de données électroniques"}
                };

            CreateFieldHelper.GetOrCreateFieldByInternalName(
                                                     textFieldType, 
                                                     _fieldService,
                                                     InternalNameFieldMapper.ElectronicDataInterchangeLogicalValidationResultText,
                                                     "Prüfungsergebnis Logik elektronischer Datenaustausch Text",
                                                     true, 
                                                     true, 
                                                     Learning.Domain.ValueObjects.Recognition.FieldValueType.Value.String,
                                                     englishTextsTextsTextLogic
                                                    );

            var englishTextsTextsFieldStatusLogic = new Dictionary<int, string>
                {
                    {2057, "Check result electronic data exchange logic status"},
                    {1036, "Résultat du contrôle de la logique de l'état de l'échange électronique de données"}
                };
            CreateFieldHelper.GetOrCreateSimpleStatusField(InternalNameFieldMapper.ElectronicDataInterchangeLogicalValidationResultStatus,
                                                           "Prüfungsergebnis Logik elektronischer Datenaustausch Status",
                                                           _serviceFactory, 
                                                           englishTextsTextsFieldStatusLogic);
        }




        /// <summary>
        /// Appends "Xml" to the semicolon-separated InputFileTypes setting of the default profile's
        /// input station, unless the text already contains xml in any letter case. A separator is
        /// added only when the list is not empty. Example: "Pdf;Tiff" becomes "Pdf;Tiff;Xml", ""
        /// becomes "Xml", and "pdf;XML" stays unchanged and is not saved.
        /// </summary>
        private void AddXmlAsInputFileType()
        {
            // The profile service comes from the static IoC_Kernel container rather than from the
            // factory passed to ExecuteUpdate.
            var profileService = IoC_Kernel.Kernel.Instance.Get<Learning.Core.IServices.IProfileService>();

            var profile = profileService.GetDefaultProfile();
            var inputStationSettings = profile.WorkflowConfig.StationSettings["input"];
            var fileTypes = inputStationSettings.Settings["InputFileTypes"];

            // This is a substring search, so any entry containing the letters xml counts as
            // present.
            if (fileTypes.IndexOf("Xml", StringComparison.OrdinalIgnoreCase) == -1)
            {
                if (fileTypes.Length > 0)
                {
                    fileTypes += ";";
                }

                fileTypes += "Xml";

                // The extended string is written back through the same key path, and the profile
                // is saved only in this changed case.
                profile.WorkflowConfig.StationSettings["input"].Settings["InputFileTypes"] = fileTypes;
                profileService.Update(profile);
            }
        }
    }
}

/*
 * Replaces the hand-written line layout of the base export with a configurable one: CreateIniFile
 * hands the document to a CustomCSVExport driven by the configuration files listed in the profile,
 * turns its output into a data table and passes that table to the base class's WriteFile for the
 * actual output.
 */
using valreza.CaptureThis.Common.Assemblies;
using valreza.CaptureThis.Common.Profiles;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Workflow.Core;
using valreza.Workflow.Core.Document;
using valreza.Learning.Core.IServices.Programmability;
using System;
using System.Collections.Generic;
using valreza.ImportExport.DocumentContainerExport.StandardExport;
using valreza.ImportExport.DocumentContainerExport;

namespace valreza.Nornetix.Export
{
    [Programmability("XtCon Custom Export für Rechnungen an Nscale -> CUSTOMSETTING.CUSTOM_NSCALE_EXPORT_CONFIG_FILES", PreExportPosition.APPEND_LATE)]
    public class NornetixCustomExport : NornetixExportBase, IPreExportFileProcessing
    {
        protected override void CreateIniFile(Profile profile, string fullVarFileName, DocumentContainer doc, DocumentContainerFile documentContainerFile, string fullImageFileName, List<Field> fields, string externalClientNumber)
        {
            if (profile == null) throw new ArgumentNullException("profile");
            if (doc == null) throw new ArgumentNullException("doc");

            CustomCSVExport export = new CustomCSVExport();
            // Every entry of the custom setting is taken as a configuration file; with no entry
            // the export stops with OperationCanceledException before anything is written.
            string[] configFiles = profile.GetCustomSettingValues(ProfileCustomSettingConstants.CUSTOM_NSCALE_EXPORT_CONFIG_FILES);

            if (configFiles.Length == 0) throw new OperationCanceledException("Keine Konfigurationsdateien angegeben!");

            export.ConfigFiles = configFiles;
            var dataTable = export.ExportToDataTable(doc, documentContainerFile, profile, fullImageFileName);

            WriteFile(profile, fullVarFileName, fullImageFileName, dataTable, externalClientNumber);
        }
    }
}

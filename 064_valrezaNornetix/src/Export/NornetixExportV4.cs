/*
 * Five export classes each override CreateIniFile from NornetixExportBase. Each one turns a
 * captured document into a data table and hands it to the inherited WriteFile, together with the
 * profile, target file name, image file name and external client number. The classes are identical
 * except for the exporter they construct: StandardExportV4, or one of the CSV exporters for V7,
 * V8, V9 or the latest version. Each override rejects a null profile or document before any
 * exporter is created, so on that input no table is built and nothing is written.
 */
using System;
using System.Collections.Generic;
using valreza.AF.Common.Logging;
using valreza.CaptureThis.Common.Assemblies;
using valreza.ImportExport.DocumentContainerExport.StandardExport;
using valreza.Learning.Core.IServices.Programmability;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Workflow.Core;
using valreza.Workflow.Core.Document;

namespace valreza.Nornetix.Export
{
    /// <summary>
    /// The attribute text names the Nscale version this class targets; apart from that and the
    /// exporter type, V4 is the same as the sibling classes below.
    /// </summary>
    [Programmability("XtCon für Rechnungen an Nscale V4", 999999)]
    public class NornetixExportV4 : NornetixExportBase, IPreExportFileProcessing
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(NornetixExportV4));

        protected override void CreateIniFile(Profile profile, string fullVarFileName, DocumentContainer doc,
            DocumentContainerFile documentContainerFile, string fullImageFileName, List<Field> fields,
            string externalClientNumber)
        {
            // Only profile and doc are checked here; documentContainerFile, fullImageFileName and
            // externalClientNumber pass through unchecked to the exporter and to WriteFile.
            if (profile == null) throw new ArgumentNullException(nameof(profile));
            if (doc == null) throw new ArgumentNullException(nameof(doc));

            // Unlike its siblings, this class uses StandardExportV4 rather than a
            // StandardCSVExport type; a new instance is created on every call, so no exporter
            // state carries over between documents.
            var export = new StandardExportV4();
            var dt = export.ExportToDataTable(doc, documentContainerFile, profile, fullImageFileName);
            // WriteFile comes from NornetixExportBase and receives the finished table; if the
            // exporter throws, the exception propagates and WriteFile is never reached.
            WriteFile(profile, fullVarFileName, fullImageFileName, dt, externalClientNumber);
        }
    }

    /// <summary>
    /// Same flow as the V4 class, but the table comes from StandardCSVExportV7.
    /// </summary>
    [Programmability("XtCon für Rechnungen an Nscale V7", 999999)]
    public class NornetixExportV7 : NornetixExportBase, IPreExportFileProcessing
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(NornetixExportV7));

        protected override void CreateIniFile(Profile profile, string fullVarFileName, DocumentContainer doc,
            DocumentContainerFile documentContainerFile, string fullImageFileName, List<Field> fields,
            string externalClientNumber)
        {
            if (profile == null) throw new ArgumentNullException(nameof(profile));
            if (doc == null) throw new ArgumentNullException(nameof(doc));

            var export = new StandardCSVExportV7();
            var dt = export.ExportToDataTable(doc, documentContainerFile, profile, fullImageFileName);
            WriteFile(profile, fullVarFileName, fullImageFileName, dt, externalClientNumber);
        }
    }

    /// <summary>
    /// Its attribute text marks this variant for tests only; the flow matches the V4 class, with
    /// StandardCSVExportLatestVersion as the exporter.
    /// </summary>
    [Programmability("XtCon für Rechnungen an Nscale (Neuste/Letzte Version) - Achtung nur für Tests", 999999)]
    public class NornetixExportLatestVersion : NornetixExportBase, IPreExportFileProcessing
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(NornetixExportLatestVersion));

        protected override void CreateIniFile(Profile profile, string fullVarFileName, DocumentContainer doc,
            DocumentContainerFile documentContainerFile, string fullImageFileName, List<Field> fields,
            string externalClientNumber)
        {
            if (profile == null) throw new ArgumentNullException(nameof(profile));
            if (doc == null) throw new ArgumentNullException(nameof(doc));

            var export = new StandardCSVExportLatestVersion();
            var dt = export.ExportToDataTable(doc, documentContainerFile, profile, fullImageFileName);
            WriteFile(profile, fullVarFileName, fullImageFileName, dt, externalClientNumber);
        }
    }

    /// <summary>
    /// Same flow as the V4 class, with StandardCSVExportV8 building the table.
    /// </summary>
    [Programmability("XtCon für Rechnungen an Nscale V8", 999999)]
    public class NornetixExportV8 : NornetixExportBase, IPreExportFileProcessing
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(NornetixExportV8));

        protected override void CreateIniFile(Profile profile, string fullVarFileName, DocumentContainer doc,
            DocumentContainerFile documentContainerFile, string fullImageFileName, List<Field> fields,
            string externalClientNumber)
        {
            if (profile == null) throw new ArgumentNullException(nameof(profile));
            if (doc == null) throw new ArgumentNullException(nameof(doc));

            var export = new StandardCSVExportV8();
            var dt = export.ExportToDataTable(doc, documentContainerFile, profile, fullImageFileName);
            WriteFile(profile, fullVarFileName, fullImageFileName, dt, externalClientNumber);
        }
    }

    /// <summary>
    /// Same flow as the V4 class, with StandardCSVExportV9 building the table.
    /// </summary>
    [Programmability("XtCon für Rechnungen an Nscale V9", 999999)]
    public class NornetixExportV9 : NornetixExportBase, IPreExportFileProcessing
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(NornetixExportV9));

        protected override void CreateIniFile(Profile profile, string fullVarFileName, DocumentContainer doc,
            DocumentContainerFile documentContainerFile, string fullImageFileName, List<Field> fields,
            string externalClientNumber)
        {
            if (profile == null) throw new ArgumentNullException(nameof(profile));
            if (doc == null) throw new ArgumentNullException(nameof(doc));

            var export = new StandardCSVExportV9();
            var dt = export.ExportToDataTable(doc, documentContainerFile, profile, fullImageFileName);
            WriteFile(profile, fullVarFileName, fullImageFileName, dt, externalClientNumber);
        }
    }
}

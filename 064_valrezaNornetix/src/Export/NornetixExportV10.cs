/*
 * Writes the variable file for one exported document in the V10 layout. CreateIniFile fills a data
 * table with StandardCSVExportV10 and hands it to the inherited WriteFile; everything else is
 * inherited from NornetixExportBase.
 */
using System;
using System.Collections.Generic;
using valreza.AF.Common.Logging;
using valreza.CaptureThis.Common.Assemblies;
using valreza.ImportExport.DocumentContainerExport.StandardExport;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Workflow.Core;
using valreza.Workflow.Core.Document;

namespace valreza.Nornetix.Export
{
    using valreza.Learning.Core.IServices.Programmability;

    /// <summary>
    /// Registers the class under this display label through the Programmability attribute.
    /// </summary>
    [Programmability("XtCon für Rechnungen an Nscale V10", 999999)]
    public class NornetixExportV10 : NornetixExportBase, IPreExportFileProcessing
    {
        /// <summary>
        /// Logger for this type.
        /// </summary>
        private static readonly ILog _log = LogManager.GetLogger(typeof(NornetixExportV10));

        protected override void CreateIniFile(Profile profile, string fullVarFileName, DocumentContainer doc,
            DocumentContainerFile documentContainerFile, string fullImageFileName, List<Field> fields, string externalClientNumber)
        {
            // Profile is checked before doc, so with both null the exception names profile and
            // nothing is written.
            if (profile == null) throw new ArgumentNullException("profile");
            if (doc == null) throw new ArgumentNullException("doc");

            // ReSharper disable once UseObjectOrCollectionInitializer
            StandardCSVExportV10 export = new StandardCSVExportV10();
            // A new generator per call keeps no instance state between documents.
            var dataTable = export.ExportToDataTable(doc, documentContainerFile, profile, fullImageFileName);
            // Passes the caller's client number through unchanged.
            WriteFile(profile, fullVarFileName, fullImageFileName, dataTable, externalClientNumber);
        }
    }
}

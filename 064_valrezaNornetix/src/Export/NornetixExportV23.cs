/*
 * Produces the variable file for one exported document in the V23 layout by building a data table
 * with StandardCSVExportV23 and passing it to the inherited WriteFile; all other export steps come
 * from NornetixExportBase.
 */
using System;
using System.Collections.Generic;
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
    /// Makes the class selectable under this label via the Programmability attribute.
    /// </summary>
    [Programmability("XtCon für Rechnungen an Nscale V23", 999999)]
    public class NornetixExportV23 : NornetixExportBase, IPreExportFileProcessing
    {
        protected override void CreateIniFile(Profile profile, string fullVarFileName, DocumentContainer doc,
            DocumentContainerFile documentContainerFile, string fullImageFileName, List<Field> fields, string externalClientNumber)
        {
            // Profile is checked first, so with both null the exception names profile.
            if (profile == null) throw new ArgumentNullException("profile");
            if (doc == null) throw new ArgumentNullException("doc");

            // ReSharper disable once UseObjectOrCollectionInitializer
            StandardCSVExportV23 export = new StandardCSVExportV23();
            // Each call builds its own generator instance.
            var dataTable = export.ExportToDataTable(doc, documentContainerFile, profile, fullImageFileName);
            // The client number is forwarded unchanged.
            WriteFile(profile, fullVarFileName, fullImageFileName, dataTable, externalClientNumber);
        }
    }
}

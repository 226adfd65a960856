/*
 * Exports a recognized document to the PropertyExpert database in place of the normal filestore
 * export. Container fields whose key names a profile-relevant field become import fields.
 * Line-item tables whose key matches a relevant table id become tables of rows, keeping only cells
 * that have a column, a page and text. Each exported field and cell adds a line to one log text,
 * which is written before the document is saved under its document number. Save errors are logged
 * and rethrown, but logging errors are swallowed.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using valreza.CaptureThis.Common.Recognition.LineItems;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.Log;
using valreza.Learning.Core.IServices.Programmability;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.Domain.Entities.Recognition.LineItems;
using valreza.Workflow.Core;
using Ninject;
using PropertyExpert.DataLayer.Save;
using PropertyExpert.DataTransferObjects.Valreza.CompletionData;
using valreza.ValnoVia;

namespace valreza.PropertyExpert.Export
{
    /// <summary>
    /// PE-Export
    /// </summary>
    public class PropertyExport : IPreExportFileProcessing
    {
        /// <summary>
        /// Resolved from the shared IoC kernel when the instance is created, and used only by
        /// WriteLog.
        /// </summary>
        private ILogService _logService = valreza.AF.Common.IoC_Kernel.Kernel.Instance.Get<ILogService>();
       

        /// <summary>
        /// Prozessiert die Felder und die Positionsdaten
        /// </summary>
        /// <param name="directoryName">Zielverzeichnis</param>
        /// <param name="profile">Das Profil</param>
        /// <param name="DocumentContainer">Der Documentcontainer</param>
        /// <param name="skipNormalExport">überspringt den Normalen Filestore-Export</param>
        public void Process(string directoryName, Profile profile, object documentContainer, out bool skipNormalExport)
        {
            
            // Always set to true first, so this export replaces the normal filestore export.
            skipNormalExport = true;
            KernelManager.Bind();
            
            ValrezaImportDocument Doc = new ValrezaImportDocument();

            // Callers must pass a DocumentContainer, since every later step reads from cont.
            DocumentContainer cont = documentContainer as DocumentContainer;
            
            //lade alle für das Profil relevanten Felder
            IProfileService profileService = valreza.AF.Common.IoC_Kernel.Kernel.Instance.Get<IProfileService>();
            // A container field is exported only when its collection key equals one of these field
            // names (case-sensitive string comparison).
            List<Field> fields = profileService.GetRelevantFieldsForProfile(profile);

            // Gathers one line per exported field and cell, with newlines only between entries,
            // and is logged as a single entry before saving.
            string log = "";
            

            #region zu exportierende Schlüsselfelder hinzufügen
            foreach (var field in cont.FieldCollection)
            {
                if (fields.Any(c => c.Name == field.Key))
                {
                    Doc.Fields.Add(new ValrezaImportField()
                    {
                        Fieldname = field.Value.FieldName,
                        Page = field.Value.Page,
                        Region = field.Value.Region,
                        Text = field.Value.Text,
                    });
                    if (!string.IsNullOrEmpty(log)) log += Environment.NewLine;
                    log += "Feld:" + field.Value.FieldName + " Seite: " + field.Value.Page + " Region:" + field.Value.Region.ToString() + " Text:" + field.Value.Text;
                }
            }
            #endregion

            #region zu exportierende Positionsfelder hinzufügen
            //Positionday-Daten
            var tables = profileService.GetRelevantTablesForProfile(profile, true);
            // The document number field must be in the collection. Its text tags every log entry
            // and, parsed as an int, is the key the document is saved under.
            var belegId = cont.FieldCollection[Constants.BelegId_Fieldname].Text;
            if (cont.LineItemData != null)
            {
                foreach (var lineItemTable in cont.LineItemData )
                {
                    ValrezaLineItemTable tab;
                    //Konsistenzprüfung
                    if (tables.Any(c => c.Id == lineItemTable.Key))
                    {
                        // In this first pass, a cell with an empty region takes its scaled region,
                        // so the Region values exported below are filled in. It runs before
                        // SortRows.
                        foreach (var row in lineItemTable.Value.Rows)
                        {
                            if (row == null) continue;
                            foreach(var cell in row.LinkedDataCells) 
                            {
                                var lineItemCell = cell;
                                if (lineItemCell == null) continue;
                                if (lineItemCell.Region == Rectangle.Empty) 
                                lineItemCell.Region = lineItemCell.ScaledRegion;
                            }
                            
                        }

                        lineItemTable.Value.SortRows();

                        

                        // The table is added to Doc even if none of its rows end up with columns.
                        tab = new ValrezaLineItemTable { TableName = lineItemTable.Value.TableName };

                        foreach (var row in lineItemTable.Value.Rows)
                        {
                            if (row == null) continue;

                            ValrezaLineItemRow cRow = new ValrezaLineItemRow();
                            // Keeps the source row's index rather than the position in the sorted
                            // list.
                            cRow.Index = row.Index;

                            var firstCellWithPage = row.LinkedDataCells.FirstOrDefault(c => c.Page > 0);
                            int page = -1;
                            if (firstCellWithPage != null)
                            {
                                page = firstCellWithPage.Page;
                            }

                            foreach (var cell in row.LinkedDataCells)
                            {

                                var lineItemCell = cell;
                                var cellPage = lineItemCell.Page;
                                // A cell is kept only if it has a parent column, a page of 1 or
                                // more, and non-empty text. For example, a cell on page 0 or with
                                // empty text is dropped.
                                if (lineItemCell.ParentColumn == null) continue;

                                if (lineItemCell == null) continue;
                                if (lineItemCell.Page < 1) continue;
                                if (String.IsNullOrEmpty(lineItemCell.Text)) continue;

                                cRow.Columns.Add(new ValrezaImportField()
                                {
                                    Fieldname = lineItemCell.ParentColumn.ColumnName,
                                    Page = cellPage,
                                    Region = lineItemCell.Region,
                                    Text = lineItemCell.Text,
                                });

                                string logtext = "Zelle:" + lineItemCell.ParentColumn.ColumnName + " Seite: " + cellPage + " Region:" + lineItemCell.Region.ToString() + " Text:" + lineItemCell.Text + " Region:" + lineItemCell.Region;
                                if (!string.IsNullOrEmpty(log)) log += Environment.NewLine;
                                log += logtext;

                            }

                            
                            // Exceptions from adding the row or building its log line are
                            // swallowed, so one row cannot stop the export.
                            try
                            {
                                // Rows without exported columns are left out. IndexOf then returns
                                // -1 in the log line below.
                                if (cRow.Columns.Count > 0)
                                {
                                    tab.Rows.Add(cRow);
                                }
                                
                                WriteLog("Index PE:" + tab.Rows.IndexOf(cRow) + " Seite:" + row.Page + " " + row.Region(row.Page).ToString() + " " + row.ToString(), belegId, cont.Header.DocumentId.ToString(), "Info");
                            }
                            catch (Exception)
                            {
                            }
                            
                        }
                        Doc.Tables.Add(tab);

                    }
                    
                }
            }
            #endregion

            // The gathered field and cell lines go out as one entry, which WriteLog cuts to 2000
            // characters.
            WriteLog(log, belegId, cont.Header.DocumentId.ToString(), "Info");
            WriteLog("Export wird ausgeführt", belegId, cont.Header.DocumentId.ToString(), "Info");

            #region PropertyExpert Export
            try
            {
                // int.Parse runs inside the try, so a non-numeric document number is logged and
                // rethrown just like a save failure.
                new SaveValrezaDataIntoDatabase().SaveValrezaImportDocument(Doc, int.Parse(belegId));
            }
            catch (Exception e)
            {

                WriteLog(e.Message, belegId, cont.Header.DocumentId.ToString(), "Error");
                WriteLog(e.StackTrace, belegId, cont.Header.DocumentId.ToString(), "Error");
                // Rethrows with the original stack, so the caller sees the failed export after
                // both error entries are written.
                throw;
            }
            #endregion
            
        }

        /// <summary>
        /// schreibt Logeintrag
        /// </summary>
        /// <param name="message"></param>
        /// <param name="belegId"></param>
        /// <param name="archiveId"></param>
        /// <param name="logtype"></param>
        private void WriteLog(string message, string belegId, string archiveId, string logtype = "Info")
        {
            // Any failure while logging is swallowed, so logging never interrupts the export.
            try
            {
                // Without a document number nothing is logged, for example when the number field's
                // text is empty.
                if (!string.IsNullOrEmpty(belegId))
                {
                    // Caps the entry length. A 2500-character message keeps only its first 2000
                    // characters.
                    if (message.Length > 2000) message = message.Substring(0, 2000);

                    // Records the name of the user running the process and "Export" as the source,
                    // with the container's document id as the archive id.
                    _logService.Insert(archiveId, message, belegId, logtype, Environment.UserName, "Export");
                }
            }
            catch (Exception)
            {
            }
        }
    }
}

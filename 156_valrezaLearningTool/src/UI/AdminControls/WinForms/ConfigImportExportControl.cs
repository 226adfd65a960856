/*
 * Builds one XML document from the configuration parts whose check boxes are ticked and saves it
 * to the file chosen in a save dialog. Each part gets its own exporter object, which is fed item
 * by item from the matching service; its root element is then appended under a Configuration root
 * in a fixed order: profile, document types, fields, field types, tables with cell types, lookup
 * tables. The date option is passed to every exporter.
 */
using System;
using System.Windows.Forms;
using System.Xml.Linq;
using valreza.AF.Common.IoC_Kernel;
using valreza.CaptureThis.Common.Presentation;
using valreza.ImportExport.DocumentContainerExport;
using valreza.ImportExport.DocumentContainerExport.XMLExport;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.Lookup;
using Ninject;

namespace valreza.Learning.WinForms
{
    /// <summary>
    /// The admin tab "Konfigurationen" (VALREZA users only): writes the configuration of the
    /// chosen profile (profile, document types, fields, field types, tables, cell types, lookup
    /// tables) into one XML file through the Xml*Export classes of the import/export part.
    /// </summary>
    public class ConfigImportExportControl : ControlBase
    {
        private readonly FlowLayoutPanel optionPanel = new FlowLayoutPanel { Dock = DockStyle.Fill, FlowDirection = FlowDirection.TopDown };
        private readonly CheckBox chkProfile = new CheckBox { Text = "Profil", Checked = true, AutoSize = true };
        private readonly CheckBox chkDoctypes = new CheckBox { Text = "Dokumenttypen", Checked = true, AutoSize = true };
        private readonly CheckBox chkFields = new CheckBox { Text = "Felder", Checked = true, AutoSize = true };
        private readonly CheckBox chkFieldtypes = new CheckBox { Text = "Feldtypen", Checked = true, AutoSize = true };
        private readonly CheckBox chkTables = new CheckBox { Text = "Tabellen und Zelltypen", Checked = true, AutoSize = true };
        private readonly CheckBox chkLookups = new CheckBox { Text = "Wenn-Dann-Regeln", Checked = true, AutoSize = true };
        /// <summary>
        /// The only option unchecked at the start; it sets IgnoreDate on every exporter.
        /// </summary>
        private readonly CheckBox chkIgnoreDate = new CheckBox { Text = "Datum nicht exportieren", AutoSize = true };
        private readonly Button btnExport = new Button { Text = "Exportieren...", AutoSize = true };

        public ConfigImportExportControl()
        {
            optionPanel.Controls.AddRange(new Control[] { chkProfile, chkDoctypes, chkFields, chkFieldtypes, chkTables, chkLookups, chkIgnoreDate, btnExport });
            Controls.Add(optionPanel);
            btnExport.Click += BtnExport_Click;
        }

        private void BtnExport_Click(object sender, EventArgs e)
        {
            try
            {
                using (var dialog = new SaveFileDialog { Filter = "XML (*.xml)|*.xml", FileName = "Konfiguration.xml" })
                {
                    if (dialog.ShowDialog(this) != DialogResult.OK) return;
                    // The wait cursor is set only after the dialog has closed, and finally resets
                    // it also when building or saving throws.
                    Cursor = Cursors.WaitCursor;
                    // The whole document is built before anything is written, so a failing service
                    // call writes no file.
                    CreateConfiguration().Save(dialog.FileName);
                }
            }
            catch (Exception ex)
            {
                HandleException(ex);
            }
            finally
            {
                Cursor = Cursors.Default;
            }
        }

        private XDocument CreateConfiguration()
        {
            var root = new XElement("Configuration");
            // Read from the shared working object rather than passed in; it can be null.
            var profile = valreza.LearningTool.WorkingObject.Instance.ChosenProfile;
            var ignoreDate = chkIgnoreDate.Checked;
            // Without a chosen profile the profile part is skipped even when its box is ticked.
            if (chkProfile.Checked && profile != null)
            {
                var export = new XmlProfileExport { IgnoreDate = ignoreDate };
                export.AddProfile(profile);
                root.Add(export.GetRootElement());
            }
            if (chkDoctypes.Checked)
            {
                var export = new XmlDocumenttypeExport { IgnoreDate = ignoreDate };
                var doctypeService = Kernel.Instance.Get<IDoctypeService>();
                // Document types are limited to the chosen profile; with no profile, all document
                // types are exported.
                foreach (var doctype in profile != null ? doctypeService.GetDoctypesForProfile(profile) : doctypeService.GetDoctypes()) export.AddDocumenttype(doctype);
                root.Add(export.GetRootElement());
            }
            if (chkFields.Checked)
            {
                var export = new XmlFieldExport { IgnoreDate = ignoreDate };
                // Fields, field types, tables, cell types and lookup tables are exported in full,
                // whatever profile is chosen.
                foreach (var field in Kernel.Instance.Get<IFieldService>().GetAllFields()) export.AddField(field);
                root.Add(export.GetRootElement());
            }
            if (chkFieldtypes.Checked)
            {
                var export = new XmlFieldtypeExport { IgnoreDate = ignoreDate };
                foreach (var fieldType in Kernel.Instance.Get<IFieldTypeService>().GetFieldtypes()) export.AddFieldtype(fieldType);
                root.Add(export.GetRootElement());
            }
            if (chkTables.Checked)
            {
                // One check box covers two parts: tables and cell types end up as two sibling
                // elements under the root.
                var tableExport = new XmlTableExport { IgnoreDate = ignoreDate };
                foreach (var table in Kernel.Instance.Get<ILineItemService>().GetTables()) tableExport.AddTable(table);
                root.Add(tableExport.GetRootElement());
                var cellTypeExport = new XmlCellTypeExport { IgnoreDate = ignoreDate };
                foreach (var cellType in Kernel.Instance.Get<ILineItemTypeService>().GetLineItemTypes()) cellTypeExport.AddCelltype(cellType);
                root.Add(cellTypeExport.GetRootElement());
            }
            if (chkLookups.Checked)
            {
                var export = new XmlLookupExport { IgnoreDate = ignoreDate };
                foreach (var lookupTable in Kernel.Instance.Get<ILookupTableService>().GetLookupTables()) export.AddLookup(lookupTable);
                root.Add(export.GetRootElement());
            }
            // With nothing ticked, the document holds only an empty Configuration element.
            return new XDocument(root);
        }
    }
}

/*
 * Lets a user pick one company organisation level (3 to 7) and writes its value-list rows to a
 * semicolon-separated UTF-8 file, each row followed by the matching rows of every lower-numbered
 * level down to 3. The constructor builds one CompanyLevelItem per recognised field and registers
 * it both in the combo box and in a level-keyed dictionary. The export click then runs Export,
 * which first loads rows and writes the headline for each level, then resolves parent rows through
 * each level's RowsByKey while writing values. WriteColumnValues keeps header and value columns
 * aligned by walking the same column descriptions.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using valreza.CaptureThis.Common.Presentation;
using valreza.CaptureThis.Common.Recognition;
using valreza.CaptureThis.Common.Recognition.ValueLists;
using valreza.Learning.Core.IServices;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.Domain.Entities.Recognition.ValueLists;
using valreza.Learning.Domain.ValueObjects.ValueLists;
using valreza.Translation;

namespace valreza.LearningTool.UI.Admin.Controls.ProfileControls
{
    public partial class ExportCompanyOrganizationvalreZaForm : valreza.CaptureThis.Common.Presentation.FormBaseWithServices
    {
        public ExportCompanyOrganizationvalreZaForm()
        {
            InitializeComponent();

            // Service lookups and data loading run only at runtime; in the designer the form keeps
            // its designer layout, including the visible progress bar.
            if (!DesignMode && !valreza.AF.Common.Tools.DebugTools.IsVisualStudio)
            {
                var fieldService = ServiceFactory.Get<IFieldService>();

                // Sorted so the combo box lists levels in name order; each name's field is mapped
                // to a level, and names that GetLevel does not know (level 0) are skipped.
                var companyLevelFieldNames = InternalNameFieldMapper.GetCompanyOrganizationvalreZaFieldNames().OrderBy(x => x);

                foreach (var companyLevelFieldName in companyLevelFieldNames)
                {
                    var companyLevelField = fieldService.GetFieldByInternalName(companyLevelFieldName);
                    var level = GetLevel(companyLevelField);

                    if (level <= 0)
                    {
                        continue;
                    }

                    var companyLevelItem = new CompanyLevelItem(companyLevelField, level);

                    cbCompanyOrganizationvalreZa.Items.Add(companyLevelItem);
                    // Dictionary.Add throws if two fields map to the same level, so each level may
                    // appear only once. Export later looks up every level from the selected one
                    // down to 3 here.
                    this.companyLevelItemsByLevel.Add(level, companyLevelItem);
                }

                btnExport.Enabled = false;
                lblProgressStatus.Text = string.Empty;
                lblProgressStatus.Visible = false;
                progExport.Visible = false;
                // Export adds the same amount back before it shows the progress bar.
                Height = Height - progExport.Height - 5; // Shrink the form to deactivate the progressbar
                Translate();
            }
        }

        private void Translate()
        {
            Text = TranslationService.Translate(TranslationKeys.ExportCompanyOrganizationvalreZas);
            lblUserInstruction.Text = TranslationService.Translate(TranslationKeys.ExportCompanyOrganizationvalreZasUserInstruction);
            btnExport.Text = TranslationService.Translate(TranslationKeys.Export);
            btnCancel.Text = TranslationService.Translate(TranslationKeys.Abbrechen);
        }

        private void cbCompanyOrganizationvalreZa_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Export stays disabled until an item is chosen.
            btnExport.Enabled = (cbCompanyOrganizationvalreZa.SelectedItem != null);
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            Close();
        }

        private void btnExport_Click(object sender, EventArgs e)
        {
            try
            {
                SaveFileDialog saveFileDialog = new SaveFileDialog();
                saveFileDialog.Filter = "*.csv|*.csv";
                saveFileDialog.Title = "Exportdatei festlegen";
                saveFileDialog.InitialDirectory = "C:\\VALREZA";
                // Cancelling the dialog or an empty file name leaves the form open; any exception
                // from the export goes to HandleException and the form is not closed.
                if (saveFileDialog.ShowDialog() == DialogResult.OK)
                {
                    if (string.IsNullOrEmpty(saveFileDialog.FileName))
                    {
                        return;
                    }

                    var companyLevelItem = cbCompanyOrganizationvalreZa.SelectedItem as CompanyLevelItem;
                    Export(companyLevelItem, saveFileDialog.FileName);

                    Close();
                }
            }
            catch (Exception exp)
            {
                HandleException(exp, "");
            }
        }

        private void Export(CompanyLevelItem companyLevelItemToExport, string filename)
        {
            btnExport.Enabled = false; // Avoid an other export

            lblProgressStatus.Visible = true;
            progExport.Visible = true;
            // Reverses the shrink made in the constructor.
            Height = Height + progExport.Height + 5; // Enlarge the Form to "activate" the progressbar

            FileInfo file = new FileInfo(filename);

            if (file.Exists)
            {
                file.Delete();
            }

            var valueListService = ServiceFactory.Get<IValueListServiceTemp>();

            using (StreamWriter fileStream = new StreamWriter(filename, false, Encoding.UTF8))
            {
                // Write headline:
                lblProgressStatus.Text = "Lade Daten...";
                // The export runs on the UI thread, so DoEvents lets the status label and progress
                // bar repaint between steps.
                Application.DoEvents();

                var level = companyLevelItemToExport.Level;

                // Walks from the selected level down to level 3, e.g. level 5 gives 5, 4, 3; the
                // indexer throws if any level in that range was not registered in the constructor.
                for (int levelIndex = level; levelIndex >= 3; levelIndex--)
                {
                    var levelItem = this.companyLevelItemsByLevel[levelIndex];

                    var valueList = levelItem.Field.ValueLists[0];
                    // Rows are loaded here for every level, including the selected one, so the
                    // value phase below reads RowsForDb that this loop already filled.
                    valueList.RowsForDb = valueListService.LoadRows(valueList, ValueListRow.ValueListRowGroupLoadType.All);

                    // Build Dictionary of Rows by key value
                    levelItem.RowsByKey = valueList.RowsForDb.ToDictionary(x => x.Values[levelItem.KeyColumnIndex].ToString());

                    // Each header cell is "field - column" with semicolons removed so a name
                    // cannot split into extra cells; every cell ends with ';'.
                    foreach (ValueListColumnDescription columnDescription in valueList.ValueListDescription.ValueListColumnDescriptions)
                    {
                        StringBuilder columnNameBuilder = new StringBuilder();
                        columnNameBuilder.Append(levelItem.Field.DisplayName.Replace(";", ""));
                        columnNameBuilder.Append(" - ");
                        columnNameBuilder.Append(columnDescription.Displayname.Replace(";", ""));

                        fileStream.Write(columnNameBuilder.ToString());
                        fileStream.Write(";");
                    }
                }

                fileStream.Write(System.Environment.NewLine);

                // Write values:
                lblProgressStatus.Text = "Exportiere Daten...";
                Application.DoEvents();

                int processCount = 0;

                var companyValueList = companyLevelItemToExport.Field.ValueLists[0];

                foreach (ValueListRow row in companyValueList.RowsForDb)
                {
                    WriteColumnValues(companyValueList, row, fileStream);

                    // Lower levels follow in the same descending order as the headline, so value
                    // cells line up with their headers.
                    for (int levelIndex = level - 1; levelIndex >= 3; levelIndex--)
                    {
                        var levelItem = this.companyLevelItemsByLevel[levelIndex];

                        // The selected level's row carries each lower level's key in a column
                        // named like that level's key column; its value selects the parent row.
                        var rowColumnIndex = companyValueList.GetColumnIndex(levelItem.KeyColumnName, true);
                        var rowColumnValue = row.Values[rowColumnIndex]?.ToString() ?? string.Empty;

                        // If no parent row matches, parentValueRow stays null and
                        // WriteColumnValues writes only separators, keeping the column count
                        // intact.
                        levelItem.RowsByKey.TryGetValue(rowColumnValue, out var parentValueRow);

                        WriteColumnValues(levelItem.Field.ValueLists[0], parentValueRow, fileStream);
                    }

                    fileStream.Write(System.Environment.NewLine);

                    // Progress updates every tenth row: with 250 rows, row 10 gives 10 * 100 / 250
                    // = 4 percent and row 250 gives 100.
                    if (++processCount % 10 == 0)
                    {
                        int percentage = processCount * 100 / companyValueList.RowsForDb.Count;
                        progExport.Value = percentage;
                        Application.DoEvents();
                    }
                }
            }
            
            lblProgressStatus.Text = "Fertig.";
            progExport.Value = 100;

            MessageBox.Show("Daten wurden erfolgreich exportiert.", "Export abgeschlossen", MessageBoxButtons.OK, MessageBoxIcon.Information);

            // Opens the folder that contains the export file.
            Process.Start(file.Directory.FullName);
        }

        /// <summary>
        /// Writes one cell per column description in description order, the same order used for the
        /// headers. A null row, a column index absent from row.Values, or a null value yields an
        /// empty cell; semicolons are stripped from values, and every cell ends with ';'.
        /// </summary>
        private void WriteColumnValues(IValueList valueList, ValueListRow row, StreamWriter fileStream)
        {
            foreach (ValueListColumnDescription columnDescription in valueList.ValueListDescription.ValueListColumnDescriptions)
            {
                var colIndex = valueList.GetColumnIndex(columnDescription.ColumnName, true);

                if (row != null && row.Values.TryGetValue(colIndex, out var value))
                {
                    var columnValue = value?.ToString().Replace(";", "") ?? string.Empty;

                    fileStream.Write(columnValue);
                }
                
                fileStream.Write(";");
            }
        }

        /// <summary>
        /// Maps the five known internal names to levels 3 to 7; any other name gives 0, which the
        /// constructor treats as not a company level.
        /// </summary>
        private int GetLevel(Field companyLevelField)
        {
            switch (companyLevelField.InternalName)
            {
                case "CompanyOrganizationvalreZa3":
                    return 3;
                case "CompanyOrganizationvalreZa4":
                    return 4;
                case "CompanyOrganizationvalreZa5":
                    return 5;
                case "CompanyOrganizationvalreZa6":
                    return 6;
                case "CompanyOrganizationvalreZa7":
                    return 7;
                default:
                    return 0;
            }
        }

        /// <summary>
        /// Filled once in the constructor; Export reads it by level number for the headline and for
        /// parent lookups.
        /// </summary>
        private readonly Dictionary<int, CompanyLevelItem> companyLevelItemsByLevel = new Dictionary<int, CompanyLevelItem>();

        /// <summary>
        /// Holds one company level field with its level and key column, both read from the field's
        /// first value list at construction. RowsByKey is empty until Export fills it, and ToString
        /// gives the text shown in the combo box.
        /// </summary>
        private class CompanyLevelItem
        {
            public CompanyLevelItem(Field companyField, int level)
            {
                this.Field = companyField;
                this.Level = level;

                var valueList = this.Field.ValueLists[0];

                this.KeyColumnName = valueList.GetKeyColumnName();
                this.KeyColumnIndex = valueList.GetColumnIndex(this.KeyColumnName, true);
            }

            public Field Field { get; }

            public int Level { get; }

            public string KeyColumnName { get; }

            public int KeyColumnIndex { get; }

            public Dictionary<string, ValueListRow> RowsByKey { get; set; } = new Dictionary<string, ValueListRow>();

            public override string ToString()
            {
                return this.Field.DisplayName + " (" + this.Field.InternalName + ")";
            }
        }
    }
}

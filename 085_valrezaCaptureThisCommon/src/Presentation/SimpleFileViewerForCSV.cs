/*
 * Form that reads a CSV file into a DataTable and shows it in a read-only grid. A file comes from
 * the Open dialog or from the first command-line argument ending in .csv, and LoadFile records its
 * name so the Aktualisieren menu can read it again. The same DataTable is handed to the pivot and
 * extended-grid forms, and Ctrl+F searches the grid for a remembered text.
 */
using System;
using System.Collections.Concurrent;
using System.Data;
using System.Windows.Forms;

using valreza.AF.Common;
using valreza.AF.Common.CSV;
using valreza.AF.Common.Extensions;
using valreza.AF.Data.UnitOfWork;
using valreza.AF.Presentation;
using valreza.AF.Presentation.Forms;
using valreza.CaptureThis.Common.Extensions;
using valreza.CaptureThis.Common.Tools;

namespace valreza.CaptureThis.Common.Presentation
{
    public partial class SimpleFileViewerForCSV : FormBaseWithServices
    {
        private string _fileName;
        /// <summary>
        /// Kept between Ctrl+F searches so the input box opens with the previous search text.
        /// </summary>
        private string _searchText = "";
        
        private DataTable _importedDataTable;
        private DataGridView dataGridView1;

        public SimpleFileViewerForCSV()
        {
            InitializeComponent();
        }
       
        private void openToolStripMenuItem_Click(object sender, EventArgs e)
        {
            OpenFileDialog ofd = new OpenFileDialog
            {
                CheckFileExists = true,
                RestoreDirectory = true,
                AddExtension = true,
                DefaultExt = "csv",
                Filter = "csv files (*.csv)|*.csv|All files (*.*)|*.*",
                Multiselect = true
            };

            DialogResult result = ofd.ShowDialog();

            if (result == DialogResult.OK)
            {
                // With Multiselect on, FileName holds the first selected file, and only that one
                // is loaded.
                LoadFile(ofd.FileName);
            }
        }



        private void aktualisierenToolStripMenuItem_Click(object sender, EventArgs e)
        {
            ReLoadFile();
        }

        private void beendenToolStripMenuItem_Click(object sender, EventArgs e)
        {
            Close();
        }

        private void detailsToolStripMenuItem_Click(object sender, EventArgs e)
        {
            string version = VersionHelper.GetAssemblyFileVersion().ToStringByDefaultFormat();

            MessageBoxAdapter.Show(version);
        }

        private void SimpleFileViewerForCSV_Load(object sender, EventArgs e)
        {
           // The list includes the program path, which normally does not end in .csv; the check
           // ignores case, and break loads only the first matching argument.
           string[] args = Environment.GetCommandLineArgs();

            foreach (var arg in args )
            {
                if ( arg.ToLower().EndsWith(".csv"))
                {
                    LoadFile(arg);
                    break;

                }
            }
        }
        private void ReLoadFile()
        {
            if (!String.IsNullOrWhiteSpace(_fileName))
            {
                LoadFile(_fileName);
            }
        }
        public void LoadFile(string fileName)
        {
            // The name is stored before reading, so reloading retries this file even when reading
            // it throws.
            this._fileName = fileName;

            // Clearing the source first makes the grid drop the previous file's columns before
            // they are generated again from the new table.
            dataGridView1.DataSource = null;
            dataGridView1.AutoGenerateColumns = true;

            var csvConfig = CreateCSVConfig();

            CSVtoDataTableConverter converter = new CSVtoDataTableConverter();
            this._importedDataTable = converter.ReadFromFile(fileName, csvConfig);

            dataGridView1.DataSource = this._importedDataTable;
        }

        private CSVConfig CreateCSVConfig()
        {
            CSVConfig csvConfig = CSVConfig.DEFAULT;
            csvConfig.QuoteChar = '"';
            csvConfig.ColumnSeparator = ';';
            csvConfig.AutoDetectColumnSeparator = true;
            csvConfig.AutoDetectQuoteChar = true;
            csvConfig.DetectEncoding = true;

            return csvConfig;
        }

        private void dataGridView1_PreviewKeyDown(object sender, PreviewKeyDownEventArgs e)
        {
            try
            {
                if (e.Control && e.KeyCode == Keys.F)
                {
                    // The last search text is offered as the default and the answer replaces it; a
                    // blank answer skips the search but is still kept.
                    _searchText = InputBox.Show(_searchText, "Text zur Suche:",true, true,false, false);

                    if (!String.IsNullOrWhiteSpace(_searchText))
                    {
                        this.dataGridView1.SearchAndSelectCell(_searchText);
                    }
                }
            }
            catch (Exception ex)
            {
                // Any failure during the search is shown with its full ToString text instead of
                // being passed on.
                MessageBoxAdapter.Show(ex.ToString());
            }
        }

        private void pivotToolStripMenuItem_Click(object sender, EventArgs e)
        {
            PivotForm pivotForm = new PivotForm();
            // Before any file is loaded _importedDataTable is null, and that null is what the
            // pivot and extended-grid forms receive.
            pivotForm.DataSource = this._importedDataTable;
            pivotForm.Show(this);
        }

        private void extendedGridToolStripMenuItem_Click(object sender, EventArgs e)
        {
            DevExpressDataGridForm devExpressDataGridForm = new DevExpressDataGridForm();
            devExpressDataGridForm.InitData( this._importedDataTable);
            devExpressDataGridForm.Show(this);
        }

        private void dataGridView1_CellContentClick(object sender, DataGridViewCellEventArgs e)
        {

        }
    }
}

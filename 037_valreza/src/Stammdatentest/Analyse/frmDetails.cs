/*
 * Shows a grid of analysis results for one field, filtered by the checked radio button and
 * compared against the recognized value. Results must be set before the first call. Initialize
 * then stores its arguments, filters Results through GetResults and rebuilds a DataTable whose
 * columns come from the first result's results keys. The radio handlers call Initialize again with
 * the stored arguments. Cell painting colors each cell by whether it matches the row's
 * DetailTablename value, and entering a row records that row's image path.
 */
using valreza.AF.Common.Extensions;
using valreza.CaptureThis.Common.QA;
using valreza.CaptureThis.Common.Recognition;
using valreza.Learning.Domain.ValueObjects.Profiles;
using valreza.Learning.Domain.ValueObjects.QA;
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;

namespace Stammdatentest.Analyse
{
    public partial class frmDetails : valreza.AF.Presentation.Forms.FormBase
    {
        /// <summary>
        /// Key looked up in each result's results dictionary and compared with Recognition;
        /// Initialize overwrites it.
        /// </summary>
        private string detailTablename;

        public string DetailTablename
        {
            get { return detailTablename; }
            set { detailTablename = value; }
        }

        private List<AnalyzingResult> results;

        public List<AnalyzingResult> Results
        {
            get { return results; }
            set { results = value; }
        }

        /// <summary>
        /// Filters by whichever radio button is checked, tested in this order; with none checked,
        /// all results come back. The filters are lazy, so each enumeration in Initialize reruns
        /// them, including the File.Exists checks.
        /// </summary>
        private IEnumerable<AnalyzingResult> GetResults()
        {
            if (chkAll.Checked)
            {
                return results;
            }
            else if (chkDarkAndWrong.Checked)
            {
                // Example: Valid true, results[detailTablename] "42" and Recognition "41" is kept;
                // a result lacking the key makes the indexer throw.
                return results.Where(c => c.Valid && c.results[detailTablename] != c.Recognition);
            }
            else if (chkWrong.Checked)
            {
                return results.Where(c => c.results[detailTablename] != c.Recognition);
            }
            else if(chkHasText.Checked)
            {
                // Kept when the path that GetNewFileName("txt") derives from FileName exists on
                // disk.
                return results.Where(c => System.IO.File.Exists(c.FileName.GetNewFileName("txt")));
            }
            else if(chkWrongAndFilled.Checked)
            {
                // Like the wrong filter, but it also drops results whose Recognition is null or
                // empty.
                return results.Where(c => (c.results[detailTablename] != c.Recognition) && (!string.IsNullOrEmpty(c.Recognition)));
            }
            else
            {
                return results;
            }

        }

        /// <summary>
        /// Table bound to the grid and read by CellPainting; it stays null until Initialize finds
        /// results.
        /// </summary>
        private DataTable table = null;
        private HeaderQsResult resultContainer = null;
        private string currentFile = null;
        private int changeCount = 0;
        private HeaderConfig profile;
        private string fieldName;
        public frmDetails()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Column layout comes only from the first filtered result. With keys A and B the columns
        /// are Filename, A, B, Dark, Region, Page, Folder and Object, and every later result must
        /// have those keys too.
        /// </summary>
        public void Initialize(string mainTablename, HeaderConfig profile, HeaderQsResult resultContainer, string fieldName)
        {
            this.fieldName = fieldName;
            this.resultContainer = resultContainer;
            this.profile = profile;
            this.detailTablename = mainTablename;
            var currentResults = GetResults();
            if (currentResults != null && currentResults.Any())
            {
                label2.Text = currentResults.Count().ToString();
                table = new DataTable();
                table.Columns.Add("Filename");
                foreach (var restab in currentResults.ElementAt(0).results)
                {
                    table.Columns.Add(restab.Key);
                }
                table.Columns.Add("Dark");
                table.Columns.Add("Region");
                table.Columns.Add("Page");
                table.Columns.Add("Folder");
                table.Columns.Add("Object", typeof(object));

                foreach (var res in currentResults)
                {
                    DataRow row = table.NewRow();
                    row["Filename"] = res.FileName;
                    foreach (var restab in currentResults.ElementAt(0).results)
                    {
                        row[restab.Key] = res.results[restab.Key];
                    }
                    // Dark is true only for ValidityState.Safe.
                    row["Dark"] = res.Validity.State == ValidityState.Safe ? true : false;
                    row["Region"] = res.Region;
                    row["Page"] = res.Page;
                    row["Folder"] = res.Folder;
                    // The hidden Object column keeps the AnalyzingResult itself with its row.
                    row["Object"] = res;
                    table.Rows.Add(row);

                }
                dataGridView1.DataSource = table;
                dataGridView1.Columns["Object"].Visible = false;
                dataGridView1.Columns["Page"].Visible = false;
                dataGridView1.Columns["Region"].Visible = false;
                dataGridView1.Columns["Folder"].Visible = false;
            }
            else
            {
                // When no results match, the grid is cleared and the count shows 0.
                label2.Text = "0";
                dataGridView1.DataSource = null;
            }
        }

        private void dataGridView1_CellContentClick(object sender, DataGridViewCellEventArgs e)
        {

        }

        private void dataGridView1_RowEnter(object sender, DataGridViewCellEventArgs e)
        {
            // Any failure, such as a non-numeric Page, is swallowed, so moving between rows never
            // raises.
            try
            {
                // The row is taken from the grid row's bound item, so it stays right when the grid
                // is sorted.
                var row = ((DataRowView)dataGridView1.Rows[e.RowIndex].DataBoundItem).Row;
                if (row != null)
                {
                    // Builds Folder\Filename.tif; an empty Folder still leaves the backslash, so
                    // file inv1 gives \inv1.tif.
                    string currentFileName = row["Folder"]?.ToString() + "\\" + row["Filename"].ToString() + ".tif";
                    currentFile = currentFileName;
                    int page = Int32.Parse(row["Page"].ToString());
                    

                    Rectangle regionRect = row["Region"].ToString().ToRectangle();
                    if (!File.Exists(currentFileName))
                    {
                        currentFileName = Application.StartupPath + currentFileName;
                    }

                }
            }
            catch { }
        }

        /// <summary>
        /// Switching radios raises CheckedChanged on both the old and the new button, so the grid
        /// is rebuilt twice.
        /// </summary>
        private void chkAll_CheckedChanged(object sender, EventArgs e)
        {
            Initialize(detailTablename, profile, resultContainer, fieldName);
        }

        private void chkDarkAndWrong_CheckedChanged(object sender, EventArgs e)
        {
            Initialize(detailTablename, profile, resultContainer, fieldName);
        }

        private void chkWrong_CheckedChanged(object sender, EventArgs e)
        {
            Initialize(detailTablename, profile, resultContainer, fieldName);
        }

        /// <summary>
        /// Cells outside the DetailTablename column turn green when their text equals that column's
        /// value in the same row and peach otherwise; headers (index -1) are left alone.
        /// </summary>
        private void dataGridView1_CellPainting(object sender, DataGridViewCellPaintingEventArgs e)
        {
            if (e.RowIndex != -1 && e.ColumnIndex != -1 && e.RowIndex < table.Rows.Count)
            {
                DataRow row = ((DataRowView)dataGridView1.Rows[e.RowIndex].DataBoundItem).Row;
                if (table.Columns[e.ColumnIndex].ColumnName != detailTablename)
                {
                    if (row[detailTablename].ToString() == e.Value.ToString())
                    {
                        e.CellStyle.BackColor = Color.GreenYellow;
                    }
                    else
                    {
                        e.CellStyle.BackColor = Color.PeachPuff;
                    }
                }
            }
        }

        private void chkHasText_CheckedChanged(object sender, EventArgs e)
        {
            Initialize(detailTablename, profile, resultContainer, fieldName);
        }

        private void dataGridView1_CellValueChanged(object sender, DataGridViewCellEventArgs e)
        {

        }

        private void btnSave_Click(object sender, EventArgs e)
        {

        }

        private void chkWrongAndFilled_CheckedChanged(object sender, EventArgs e)
        {
        }

        private void toolStripMenuItemCorrectInDb_Click(object sender, EventArgs e)
        {
           
        }

        private void btnSaveToDB_Click(object sender, EventArgs e)
        {
           
        }

        private void frmDetails_FormClosing(object sender, FormClosingEventArgs e)
        {
            
        }
    }
}

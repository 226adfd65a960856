/*
 * Shows the export states of one document in a grid and writes changed states back through
 * IDocumentExportStateService. FillWithDocumentId loads the states and adds one row per state.
 * Only the State combo column is editable. When a cell changes, the handler rebuilds a
 * DocumentExportState from all six cells of that row and passes it to the service's Update. Rows
 * whose type name is FAKEDUMP, as made by FillWithFakeSampleData, are not saved. Parse or service
 * errors are shown in a message box.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using DevExpress.Data;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Columns;
using valreza.AF.Common.IoC_Kernel;
using valreza.CaptureThis.Common.Presentation;
using valreza.Data;
using valreza.Learning.Core.IServices;
using valreza.Learning.Data.IRepositories;
using valreza.Learning.Data.Repositories;
using valreza.Learning.Domain.Entities;
using valreza.Learning.Domain.Entities.ImportExport;
using valreza.Translation.Service;
using valreza.Translation;
using Ninject;

namespace valreza.Completion.DocumentMonitor.Controls
{
    public class FrmShowDocumentExportStates : FormBaseWithServices
    {

        /// <summary>
        /// Used only by FillWithFakeSampleData to pick random states.
        /// </summary>
        private Random rnd;
        /// <summary>
        /// Resolved once in the constructor. The same instance reads states in FillWithDocumentId
        /// and saves them in the change handler.
        /// </summary>
        private IDocumentExportStateService duplicateRecordService;

        public FrmShowDocumentExportStates()
        {
            InitializeComponent();
            rnd = new Random();
            duplicateRecordService = Kernel.Instance.Get<IDocumentExportStateService>();
            this.Text = Kernel.Instance.Get<ITranslationService>().Translate(TranslationKeys.Exportstatus);
        }

        private void FrmShowDocumentExportStates_Load(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// The id cell takes the row count at the time each row is added. A grid holding 3 rows
        /// gets ids 3, 4, 5 for three entries. rnd.Next(0, 4) yields 0 to 3, because its upper
        /// bound is exclusive.
        /// </summary>
        private void FillWithFakeSampleData(string docId, int howManyEntries)
        {            

            for (int i = 0; i < howManyEntries; i++)
            {
                // The change handler compares the upper-cased type name with this value and skips
                // saving on a match.
                var name = "FAKEDUMP";
                var message = "some message here";
                ExportState state = (ExportState)rnd.Next(0, 4);
                var lastChanged = DateTime.Now;
                this._dgMain.Rows.Add(new object[] { this._dgMain.Rows.Count, docId, name, message, state.ToString(), lastChanged });
            }
        }

        public void FillWithDocumentId(string docId)
        {            
            System.Collections.Generic.List<DocumentExportState> result = duplicateRecordService.GetStates(docId);
            
            // An empty result adds nothing. Rows already in the grid are kept, so a second call
            // appends to them.
            if (result.Count > 0)
            {
                // The change handler is detached while rows are added: Mono raises CellValueChanged
                // for each cell of a row being added, before the row holds all its values.
                this._dgMain.CellValueChanged -= this._dgMain_CellValueChanged;
                foreach (DocumentExportState item in result)
                {
                    // The first cell holds the id of the stored record. The change handler passes
                    // it to the DocumentExportState constructor.
                    this._dgMain.Rows.Add(new object[] { item.Id, docId, item.TypeName, item.Message, item.State.ToString(), item.LastChangeOn });
                }
                // Reattached only after every row is complete, so later user edits reach the
                // service.
                this._dgMain.CellValueChanged += this._dgMain_CellValueChanged;
            }
        }

        private void _dgMain_CellValueChanged(object sender, DataGridViewCellEventArgs e)
        {
            try
            {
                // Header cells report index -1 and carry no record.
                if (e.ColumnIndex == -1 || e.RowIndex == -1){
                    return;
                }

                DataGridViewRow row = _dgMain.Rows[e.RowIndex];

                var contentOfRow = "";

                DocumentExportState des = null;
                // Cell indexes map to properties by position, so the column order set in
                // InitializeComponent must match this chain.
                for (int i = 0; i < _dgMain.ColumnCount; i++)
                {
                    // A null cell becomes "", so TypeName is never null at the FAKEDUMP check
                    // below.
                    var cellContent = row.Cells[i].Value?.ToString() ?? "";
                    if (i == 0)
                    {
                        // An empty or non-numeric id makes int.Parse throw, which the catch below
                        // handles.
                        des = new DocumentExportState(int.Parse(cellContent));
                    }
                    else if (i == 1)
                    {
                        des.DocumentId = cellContent;
                    }
                    else if (i == 2)
                    {
                        des.TypeName = cellContent;
                    }
                    else if (i == 3)
                    {
                        des.Message = cellContent;
                    }
                    else if (i == 4)
                    {
                        // Case is ignored. The text comes from the combo items or from
                        // ExportState.ToString().
                        des.State = (ExportState)Enum.Parse(typeof(ExportState), cellContent, true); 
                    }
                    else if (i == 5)
                    {
                        // The stored DateTime is turned into text and parsed back under the
                        // current culture.
                        des.LastChangeOn = DateTime.Parse(cellContent);
                    }
                }

                if (des.TypeName.ToUpper().Equals("FAKEDUMP"))
                {
                    // do not update . part of sample data.
                }
                else
                {
                    duplicateRecordService.Update(des);
                }



            }
            catch (Exception ex)
            {
                // A parse or service failure ends here without saving, and the user is told. The grid
                // still shows the edited value.
                MessageBox.Show(this, ex.Message, this.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

        }


        #region Designer code stuff
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private System.ComponentModel.IContainer components = null;

        private DataGridView _dgMain;
        private DataGridViewTextBoxColumn colId;
        private DataGridViewTextBoxColumn colDocumentId;
        private DataGridViewTextBoxColumn colTypeName;
        private DataGridViewTextBoxColumn colMessage;
        /// <summary>
        /// This is the only column that is not read-only. With EditOnEnter, picking an item here
        /// raises CellValueChanged.
        /// </summary>
        private DataGridViewComboBoxColumn colState;
        private DataGridViewTextBoxColumn colLastChangeOn;

        /// <summary>
        /// The handler is attached here, before any rows exist, which is why FillWithDocumentId
        /// detaches it while loading.
        /// </summary>
        private void InitializeComponent()
        {
            this._dgMain = new System.Windows.Forms.DataGridView();
            this.colId = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colDocumentId = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colTypeName = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colMessage = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colState = new System.Windows.Forms.DataGridViewComboBoxColumn();
            this.colLastChangeOn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            ((System.ComponentModel.ISupportInitialize)(this._dgMain)).BeginInit();
            this.SuspendLayout();
            // 
            // _dgMain
            // 
            this._dgMain.AllowUserToAddRows = false;
            this._dgMain.AllowUserToDeleteRows = false;
            this._dgMain.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this._dgMain.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.colId,
            this.colDocumentId,
            this.colTypeName,
            this.colMessage,
            this.colState,
            this.colLastChangeOn});
            this._dgMain.Dock = System.Windows.Forms.DockStyle.Fill;
            this._dgMain.EditMode = System.Windows.Forms.DataGridViewEditMode.EditOnEnter;
            this._dgMain.Location = new System.Drawing.Point(0, 0);
            this._dgMain.Name = "_dgMain";
            this._dgMain.RowHeadersVisible = false;
            this._dgMain.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.CellSelect;
            this._dgMain.Size = new System.Drawing.Size(733, 362);
            this._dgMain.TabIndex = 52;
            this._dgMain.CellValueChanged += new System.Windows.Forms.DataGridViewCellEventHandler(this._dgMain_CellValueChanged);
            // 
            // colId
            // 
            this.colId.HeaderText = "Id";
            this.colId.Name = "colId";
            this.colId.ReadOnly = true;
            // 
            // colDocumentId
            // 
            this.colDocumentId.HeaderText = "DocumentId";
            this.colDocumentId.Name = "colDocumentId";
            this.colDocumentId.ReadOnly = true;
            this.colDocumentId.Width = 135;
            // 
            // colTypeName
            // 
            this.colTypeName.HeaderText = "TypeName";
            this.colTypeName.Name = "colTypeName";
            this.colTypeName.ReadOnly = true;
            this.colTypeName.Width = 115;
            // 
            // colMessage
            // 
            this.colMessage.HeaderText = "Message";
            this.colMessage.Name = "colMessage";
            this.colMessage.ReadOnly = true;
            this.colMessage.Width = 150;
            // 
            // colState
            // 
            this.colState.HeaderText = "State";
            this.colState.Items.AddRange(new object[] {
            "Unknown",
            "InProgress",
            "Wait",
            "Successful",
            "Failed"});
            this.colState.Name = "colState";
            this.colState.Width = 110;
            // 
            // colLastChangeOn
            // 
            this.colLastChangeOn.HeaderText = "LastChangeOn";
            this.colLastChangeOn.Name = "colLastChangeOn";
            this.colLastChangeOn.ReadOnly = true;
            this.colLastChangeOn.Width = 120;
            // 
            // FrmShowDocumentExportStates
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(733, 362);
            this.Controls.Add(this._dgMain);
            this.Name = "FrmShowDocumentExportStates";
            this.Text = "DocumentExportStates";
            this.Load += new System.EventHandler(this.FrmShowDocumentExportStates_Load);
            ((System.ComponentModel.ISupportInitialize)(this._dgMain)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion
    }
}

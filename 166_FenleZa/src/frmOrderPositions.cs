/*
 * Dialog that loads the positions of one order from the first value list of the
 * "OrderPositionData" field and lets the user pick one. Search fills the grid from the order
 * number in the text box, filtered by the session's client and sorted by position number. Use asks
 * for confirmation, stores the current row's position number, sets DialogResult to OK and closes.
 * The caller reads SelectedOrderNo, SelectedOrderPositionNo and OrderPositionData in its Closing
 * handler, so these must be set before Close.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using valreza.AF.Common.Exceptionhandling.ExceptionHandlers;
using valreza.AF.Common.Extensions;
using valreza.AF.Common.IoC_Kernel;
using valreza.AF.Common.Logging;
using valreza.AF.Presentation.Forms;
using valreza.CaptureThis.Common.Recognition.ValueLists;
using valreza.CompletionV2.Services;
using valreza.CompletionV2.WinForm;
using valreza.Learning.Core.IServices;
using valreza.Learning.Domain;
using valreza.Learning.Domain.Entities;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.Domain.ValueObjects.Addresses;
using valreza.Learning.Domain.ValueObjects.ValueLists;
using valreza.Validation.Core;
using Ninject;

namespace FenleZa
{
    public
    class frmOrderPositions : FormBase
    {
        #region fields for data

        /// <summary>
        /// Grid column name and data property for the position number. Use reads the selection from
        /// this column.
        /// </summary>
        private const string PositionnumberColumnName = "OrderPositionNumber";
        /// <summary>
        /// Result of the last search, also used as the grid's DataSource. It is null after a search
        /// with an empty order number.
        /// </summary>
        private List<valreza.Learning.Domain.Validation.FactualCheck.OrderPositionData> _orderPositionData;
        private string _selectedOrderPositionNo;

        #endregion 

        #region Properties
        public List<valreza.Learning.Domain.Validation.FactualCheck.OrderPositionData> OrderPositionData
        {
            get { return _orderPositionData; }
        }
        #endregion

        #region properties for FormData

        public frmOrderPositions()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Backed directly by the text box, so setting it before Search decides what Search looks
        /// up.
        /// </summary>
        public string SelectedOrderNo
        {
            get { return orderNoTextBox.Text; }
            set { orderNoTextBox.Text = value; }
        }

        /// <summary>
        /// Set by Use: the current row's position on Yes, "" on No.
        /// </summary>
        public string SelectedOrderPositionNo
        {
            get { return _selectedOrderPositionNo; }
            set { _selectedOrderPositionNo = value; }
        }
        #endregion

        #region events

        private void searchButton_Click(object sender, EventArgs e)
        {
            try
            {
                Search();
            }
            catch (Exception ex)
            {
                HandleException(ex);
            }
        }

        public void Search()
        {
            // InternalRepository is initialised with the session's profile and client before it
            // turns value rows into order position data.
            var repo = new valreza.Learning.Core.Services.Validation.InternalRepository();
            repo.Initialize(CompletionSession.Instance.ChosenProfile, CompletionSession.Instance.ClientId);
            var orderNo = orderNoTextBox.Text;
            // Columns are cleared and rebuilt on every search. With AutoGenerateColumns off, only
            // these ten columns appear, bound by property name.
            orderPositionDataGridView.Columns.Clear();
            orderPositionDataGridView.AutoGenerateColumns = false;
            SetLayout("OrderNumber", "Bestellnummer", 0);
            SetLayout(PositionnumberColumnName, "Bestellposition", 1);
            SetLayout("ArticleNumber1", "Artikelnummer1", 2);
            SetLayout("ArticleNumber2", "Artikelnummer2", 3);
            SetLayout("ArticleNumber3", "Artikelnummer3", 4);
            SetLayout("Description", "Beschreibung", 5);
            SetLayout("Quantity", "Menge", 6);
            SetLayout("UnitPrice", "Einzelpreis", 7);
            SetLayout("WKZ", "Währung", 8);
            SetLayout("GoodsBooked", "Wareneingang gebucht", 9);
            // An order number of only whitespace counts as empty and clears both the grid and the
            // data.
            if (!string.IsNullOrWhiteSpace(orderNo))
            {
                var fieldService = Kernel.Instance.Get<IFieldService>();
                var field = fieldService.GetFieldByInternalName("OrderPositionData");
                // If the field is missing or has no value lists, _orderPositionData and the
                // DataSource keep their previous values.
                if (field != null)
                {
                    var vListService = Kernel.Instance.Get<IValueListService>();
                    // Only the first value list is queried; break ends the loop after it.
                    foreach (var valueList in field.ValueLists)
                    {
                        //IDatabaseSearchCache
                        var cache = vListService.CreateDatabaseSearchCache(valueList.Id);
                        var clientIds = new List<int> { CompletionSession.Instance.ClientId };
                        // Fetches the rows whose "Bestellnummer" column equals the order number,
                        // limited to the session's client.
                        var valueRows = cache.GetByColumnValue("Bestellnummer", orderNo, clientIds);
                        _orderPositionData = repo.CreateOrderPositionData(valueRows).OrderBy(x => x.OrderPositionNumber).ToList();
                        orderPositionDataGridView.DataSource = _orderPositionData;
                        break;
                    }
                }
            }
            else
            {
                _orderPositionData = null;
                orderPositionDataGridView.DataSource = null;
            }
        }

        private void SetLayout(string columnName, string headerName, int index)
        {
            // After Columns.Clear in Search the lookup finds nothing, so a new text column is
            // created. DisplayIndex then sets its position.
            DataGridViewColumn column = this.orderPositionDataGridView.Columns[columnName];
            if (column == null)
            {
                column = new DataGridViewTextBoxColumn();
                column.Name = columnName;
                column.DataPropertyName = columnName;
                this.orderPositionDataGridView.Columns.Add(column);
            }
            column.DisplayIndex = index;
            column.HeaderText = headerName;
            column.SortMode = DataGridViewColumnSortMode.Automatic;
        }
        
        private void Use()
        {


            // Yes confirms and closes the form. No clears the selected position and leaves the
            // form open.
            var result = MessageBoxAdapter.Show($"Achtung dies überschreibt die erkannten Positionen für die Bestellnummer {SelectedOrderNo}! Möchten Sie fortfahren?", "?",MessageBoxButtons.YesNo);
            if (result == DialogResult.Yes)
            {
                // Must run before Close, because Close raises Closing, where the caller reads this
                // value.
                SelectedOrderPositionNo = GetValueFromCurrentRow(PositionnumberColumnName);
                this.DialogResult = DialogResult.OK;
                this.Close();
            }
            else
            {
                SelectedOrderPositionNo = "";
            }
        }

        /// <summary>
        /// Returns "" when no row is current or the cell value is null.
        /// </summary>
        private string GetValueFromCurrentRow(string columnName)
        {
            var result = "";
            if (orderPositionDataGridView.CurrentRow!=null)
            {
                var cell = orderPositionDataGridView.CurrentRow.Cells[columnName];
                if (cell != null)
                {
                    result = cell.Value?.ToString() ?? "";
                }
                else
                {
                    result = "";
                }
            }
            return result;
        }


        private void usePositionsButton_Click(object sender, EventArgs e)
        {
            try
            {
                Use();
            }
            catch (Exception ex)
            {
                HandleException(ex);
            }
        }

        private void cancelButton_Click(object sender, EventArgs e)
        {
            try
            {
                // Cancel makes the caller's Closing handler skip the table update.
                this.DialogResult = DialogResult.Cancel;
                Close();
            }
            catch (Exception ex)
            {
                HandleException(ex);
            }
        }

        private void orderNoTextBox_KeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                // Pressing Enter in the order number box runs the same search as the button.
                if (e.KeyCode == Keys.Enter || e.KeyCode == Keys.Return)
                {
                    Search();
                }
            }
            catch (Exception ex)
            {
                HandleException(ex);
            }
        }



        #endregion

        #region methods

        private void HandleException(Exception ex)
        {
            var exceptionHandler = Kernel.Instance.Get<IExceptionHandler>();
            exceptionHandler.HandleException(ex);
        }

        #endregion

        /// <summary>
        /// Disposes the designer container when disposing is true, then disposes the base form.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Vom Designer verwaltete Komponenten

        /// <summary>
        /// Designer component container; it stays null unless the designer adds components.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Erforderliche Methode für die Designerunterstützung - 
        /// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
        /// </summary>
        private void InitializeComponent()
        {
            this.cancelButton = new System.Windows.Forms.Button();
            this.label1 = new System.Windows.Forms.Label();
            this.orderNoTextBox = new System.Windows.Forms.TextBox();
            this.usePositionsButton = new System.Windows.Forms.Button();
            this.orderPositionDataGridView = new System.Windows.Forms.DataGridView();
            this.searchButton = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.orderPositionDataGridView)).BeginInit();
            this.SuspendLayout();
            // 
            // cancelButton
            // 
            this.cancelButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.cancelButton.Location = new System.Drawing.Point(767, 563);
            this.cancelButton.Name = "cancelButton";
            this.cancelButton.Size = new System.Drawing.Size(87, 23);
            this.cancelButton.TabIndex = 0;
            this.cancelButton.Text = "Abbrechen";
            this.cancelButton.UseVisualStyleBackColor = true;
            this.cancelButton.Click += new System.EventHandler(this.cancelButton_Click);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(12, 20);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(76, 13);
            this.label1.TabIndex = 1;
            this.label1.Text = "Bestellnummer";
            // 
            // orderNoTextBox
            // 
            this.orderNoTextBox.Location = new System.Drawing.Point(94, 17);
            this.orderNoTextBox.Name = "orderNoTextBox";
            this.orderNoTextBox.Size = new System.Drawing.Size(124, 21);
            this.orderNoTextBox.TabIndex = 2;
            this.orderNoTextBox.KeyDown += new System.Windows.Forms.KeyEventHandler(this.orderNoTextBox_KeyDown);
            // 
            // usePositionsButton
            // 
            this.usePositionsButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.usePositionsButton.Location = new System.Drawing.Point(651, 563);
            this.usePositionsButton.Name = "usePositionsButton";
            this.usePositionsButton.Size = new System.Drawing.Size(97, 23);
            this.usePositionsButton.TabIndex = 0;
            this.usePositionsButton.Text = "Übernehmen";
            this.usePositionsButton.UseVisualStyleBackColor = true;
            this.usePositionsButton.Click += new System.EventHandler(this.usePositionsButton_Click);
            // 
            // orderPositionDataGridView
            // 
            this.orderPositionDataGridView.AllowUserToAddRows = false;
            this.orderPositionDataGridView.AllowUserToDeleteRows = false;
            this.orderPositionDataGridView.Anchor = ((System.Windows.Forms.AnchorStyles)(((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right))));
            this.orderPositionDataGridView.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.orderPositionDataGridView.Location = new System.Drawing.Point(15, 44);
            this.orderPositionDataGridView.Name = "orderPositionDataGridView";
            this.orderPositionDataGridView.ReadOnly = true;
            this.orderPositionDataGridView.Size = new System.Drawing.Size(839, 513);
            this.orderPositionDataGridView.TabIndex = 3;
            // 
            // searchButton
            // 
            this.searchButton.Location = new System.Drawing.Point(224, 15);
            this.searchButton.Name = "searchButton";
            this.searchButton.Size = new System.Drawing.Size(97, 23);
            this.searchButton.TabIndex = 0;
            this.searchButton.Text = "Suchen";
            this.searchButton.UseVisualStyleBackColor = true;
            this.searchButton.Click += new System.EventHandler(this.searchButton_Click);
            // 
            // frmOrderPositions
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.cancelButton;
            this.ClientSize = new System.Drawing.Size(866, 598);
            this.Controls.Add(this.orderPositionDataGridView);
            this.Controls.Add(this.orderNoTextBox);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.searchButton);
            this.Controls.Add(this.usePositionsButton);
            this.Controls.Add(this.cancelButton);
            this.Name = "frmOrderPositions";
            this.Text = "Bestellpositionen";
            ((System.ComponentModel.ISupportInitialize)(this.orderPositionDataGridView)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private Button cancelButton;
        private Label label1;
        private TextBox orderNoTextBox;
        private Button usePositionsButton;
        private DataGridView orderPositionDataGridView;
        private Button searchButton;

    }
}

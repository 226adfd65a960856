/*
 * Debug view for one recognized line-item row, spread over four tabs: the current cell, the row's
 * linked cells, the trained rule's cells and a monospaced text dump. ShowData is the entry point.
 * Each call rebuilds the dump, but it replaces the grids and cell text only for the arguments it
 * is given.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using valreza.CaptureThis.Common.Presentation;
using valreza.CaptureThis.Common.Recognition.LineItems;
using valreza.Learning.Domain.Entities.Recognition.LineItems;
using valreza.Learning.Domain.ValueObjects.Recognition.LineItems;

namespace valreza.LearningTool.LineItems
{
    public class TrainedLineItemDebugControl : ControlBase
    {
        private TextBox detailsTextBox;
        private Label ruleNoLabel;
        private DataGridView trainingRuleDataGridView;
        private TabControl tabControl1;
        private TabPage recognizedTabPage;
        private DataGridView recognizedDataGridView;
        private TabPage trainedTabPage;
        private TabPage detailTextTabPage;
        private TextBox cellDetailsTextBox;
        private TabPage cellTabPage;
        private IContainer components = null;

        public TrainedLineItemDebugControl()
        {
            InitializeComponent();
        }

        public void ShowData(LineItemDataRow row, TrainedLineItem trainedLineItem = null, LineItemDataCell currentCell = null)
        {
            if (row == null) throw new ArgumentNullException("row");

            StringBuilder sb = new StringBuilder();
            // With no trained item the label shows "N/A".
            string strTrainedLineItemId = trainedLineItem == null ? "N/A" : trainedLineItem.Id.ToString() ?? "";
            ruleNoLabel.Text = "TrainedLineItemId #" + strTrainedLineItemId;

            // When no trained item is given, the trained grid keeps whatever DataSource it had
            // before.
            if (trainedLineItem != null)
            {
                List<TrainedLineItemCellData> trainedCells = trainedLineItem.Data.TrainedCells.Values.ToList();
                trainingRuleDataGridView.DataSource = trainedCells;
                sb.AppendLine("TrainedCells".PadRight(80, '_'));

                foreach (TrainedLineItemCellData cellData in trainedCells)
                {
                    sb.AppendFormat("[{0}] {1} {2}", cellData.Value, cellData.Region, Environment.NewLine);
                }

                sb.AppendLine();
                sb.AppendFormat("Region: {0} {1}", trainedLineItem.LineItemRegion.ToString(), Environment.NewLine);
                sb.AppendLine();
            }
            else
            {
                sb.AppendLine("(Position ist nicht aus dem Training)");
            }

            // A null cell leaves the Cell tab showing the previous cell's details.
            if (currentCell != null)
            {
                cellDetailsTextBox.Font = new Font("Courier New", 12f);
                cellDetailsTextBox.Text = GetCellDetails(currentCell);
            }

            sb.AppendLine("Source:" + row.RecognitionSource.ToString());

            sb.AppendLine("RowCells".PadRight(80, '_'));
            // The longest ArrayName sets the field width. The row must contain at least one cell,
            // since Max throws on an empty sequence.
            var maxLength = row.Max(x => x.ArrayName.Length);

            recognizedDataGridView.DataSource = row.LinkedDataCells;

            foreach (var cell in row)
            {
                // With maxLength 12 the format becomes "{0,12}", so names are right-aligned to 12
                // characters; the line index gets 2, the region 30 and validity 10.
                sb.AppendFormat("Field: {0," + maxLength + "} LineIndex: {1,2} {2,30} {3,10} Text: {4} Value: {5} {6}",
                    cell.ArrayName,
                    cell.Line,
                    cell.Region,
                    cell.Validity,
                    cell.Text, cell.InternalValue,
                    Environment.NewLine);
            }

            sb.AppendLine();

            detailsTextBox.Font = new Font("Courier New", 12f);
            detailsTextBox.Text = sb.ToString();
        }

        /// <summary>
        /// The LookupRuleId line is added only when the cell has a lookup result.
        /// </summary>
        private static string GetCellDetails(LineItemDataCell currentCell)
        {
            StringBuilder result = new StringBuilder();
            result.AppendLine("Text:" + currentCell.Text);
            result.AppendLine("InternalValue:" + currentCell.InternalValue);
            result.AppendLine("Validity:" + currentCell.Validity);

            if (currentCell.LookupViewResult != null)
            {
                result.AppendLine("LookupRuleId:" + currentCell.LookupViewResult.LookupRuleId);
            }
            string strCellDetails = result.ToString();
            return strCellDetails;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.detailsTextBox = new TextBox();
            this.ruleNoLabel = new Label();
            this.trainingRuleDataGridView = new DataGridView();
            this.tabControl1 = new TabControl();
            this.recognizedTabPage = new TabPage();
            this.recognizedDataGridView = new DataGridView();
            this.trainedTabPage = new TabPage();
            this.detailTextTabPage = new TabPage();
            this.cellDetailsTextBox = new TextBox();
            this.cellTabPage = new TabPage();
            ((ISupportInitialize)(this.trainingRuleDataGridView)).BeginInit();
            this.tabControl1.SuspendLayout();
            this.recognizedTabPage.SuspendLayout();
            ((ISupportInitialize)(this.recognizedDataGridView)).BeginInit();
            this.trainedTabPage.SuspendLayout();
            this.detailTextTabPage.SuspendLayout();
            this.cellTabPage.SuspendLayout();
            this.SuspendLayout();
            // 
            // detailsTextBox
            // 
            this.detailsTextBox.Anchor = ((AnchorStyles)((((AnchorStyles.Top | AnchorStyles.Bottom)
            | AnchorStyles.Left)
            | AnchorStyles.Right)));
            this.detailsTextBox.Location = new Point(6, 6);
            this.detailsTextBox.Multiline = true;
            this.detailsTextBox.Name = "detailsTextBox";
            this.detailsTextBox.ReadOnly = true;
            this.detailsTextBox.ScrollBars = ScrollBars.Both;
            this.detailsTextBox.Size = new Size(920, 540);
            this.detailsTextBox.TabIndex = 0;
            // 
            // ruleNoLabel
            // 
            this.ruleNoLabel.Anchor = AnchorStyles.Top;
            this.ruleNoLabel.AutoSize = true;
            this.ruleNoLabel.Location = new Point(416, 0);
            this.ruleNoLabel.Name = "ruleNoLabel";
            this.ruleNoLabel.Size = new Size(115, 13);
            this.ruleNoLabel.TabIndex = 1;
            this.ruleNoLabel.Text = "Regelnummer: #12345";
            // 
            // trainingRuleDataGridView
            // 
            this.trainingRuleDataGridView.AllowUserToAddRows = false;
            this.trainingRuleDataGridView.AllowUserToDeleteRows = false;
            this.trainingRuleDataGridView.Anchor = ((AnchorStyles)((((AnchorStyles.Top | AnchorStyles.Bottom)
            | AnchorStyles.Left)
            | AnchorStyles.Right)));
            this.trainingRuleDataGridView.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.trainingRuleDataGridView.Location = new Point(6, 6);
            this.trainingRuleDataGridView.Name = "trainingRuleDataGridView";
            this.trainingRuleDataGridView.ReadOnly = true;
            this.trainingRuleDataGridView.Size = new Size(920, 540);
            this.trainingRuleDataGridView.TabIndex = 2;
            // 
            // tabControl1
            // 
            this.tabControl1.Anchor = ((AnchorStyles)((((AnchorStyles.Top | AnchorStyles.Bottom)
            | AnchorStyles.Left)
            | AnchorStyles.Right)));
            this.tabControl1.Controls.Add(this.cellTabPage);
            this.tabControl1.Controls.Add(this.recognizedTabPage);
            this.tabControl1.Controls.Add(this.trainedTabPage);
            this.tabControl1.Controls.Add(this.detailTextTabPage);
            this.tabControl1.Location = new Point(3, 16);
            this.tabControl1.Name = "tabControl1";
            this.tabControl1.SelectedIndex = 0;
            this.tabControl1.Size = new Size(940, 671);
            this.tabControl1.TabIndex = 3;
            // 
            // recognizedTabPage
            // 
            this.recognizedTabPage.Controls.Add(this.recognizedDataGridView);
            this.recognizedTabPage.Location = new Point(4, 22);
            this.recognizedTabPage.Name = "recognizedTabPage";
            this.recognizedTabPage.Padding = new Padding(3);
            this.recognizedTabPage.Size = new Size(932, 552);
            this.recognizedTabPage.TabIndex = 0;
            this.recognizedTabPage.Text = "Row";
            this.recognizedTabPage.UseVisualStyleBackColor = true;
            // 
            // recognizedDataGridView
            // 
            this.recognizedDataGridView.AllowUserToAddRows = false;
            this.recognizedDataGridView.AllowUserToDeleteRows = false;
            this.recognizedDataGridView.Anchor = ((AnchorStyles)((((AnchorStyles.Top | AnchorStyles.Bottom)
            | AnchorStyles.Left)
            | AnchorStyles.Right)));
            this.recognizedDataGridView.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.recognizedDataGridView.Location = new Point(6, 4);
            this.recognizedDataGridView.Name = "recognizedDataGridView";
            this.recognizedDataGridView.ReadOnly = true;
            this.recognizedDataGridView.Size = new Size(920, 542);
            this.recognizedDataGridView.TabIndex = 3;
            // 
            // trainedTabPage
            // 
            this.trainedTabPage.Controls.Add(this.trainingRuleDataGridView);
            this.trainedTabPage.Location = new Point(4, 22);
            this.trainedTabPage.Name = "trainedTabPage";
            this.trainedTabPage.Padding = new Padding(3);
            this.trainedTabPage.Size = new Size(932, 552);
            this.trainedTabPage.TabIndex = 1;
            this.trainedTabPage.Text = "Trained";
            this.trainedTabPage.UseVisualStyleBackColor = true;
            // 
            // detailTextTabPage
            // 
            this.detailTextTabPage.Controls.Add(this.detailsTextBox);
            this.detailTextTabPage.Location = new Point(4, 22);
            this.detailTextTabPage.Name = "detailTextTabPage";
            this.detailTextTabPage.Padding = new Padding(3);
            this.detailTextTabPage.Size = new Size(932, 552);
            this.detailTextTabPage.TabIndex = 2;
            this.detailTextTabPage.Text = "Details";
            this.detailTextTabPage.UseVisualStyleBackColor = true;
            // 
            // cellDetailsTextBox
            // 
            this.cellDetailsTextBox.Anchor = ((AnchorStyles)((((AnchorStyles.Top | AnchorStyles.Bottom)
            | AnchorStyles.Left)
            | AnchorStyles.Right)));
            this.cellDetailsTextBox.Location = new Point(7, 3);
            this.cellDetailsTextBox.Multiline = true;
            this.cellDetailsTextBox.Name = "cellDetailsTextBox";
            this.cellDetailsTextBox.ReadOnly = true;
            this.cellDetailsTextBox.ScrollBars = ScrollBars.Both;
            this.cellDetailsTextBox.Size = new Size(922, 639);
            this.cellDetailsTextBox.TabIndex = 4;
            // 
            // cellTabPage
            // 
            this.cellTabPage.Controls.Add(this.cellDetailsTextBox);
            this.cellTabPage.Location = new Point(4, 22);
            this.cellTabPage.Name = "cellTabPage";
            this.cellTabPage.Size = new Size(932, 645);
            this.cellTabPage.TabIndex = 3;
            this.cellTabPage.Text = "Cell";
            this.cellTabPage.UseVisualStyleBackColor = true;
            // 
            // TrainedLineItemDebugControl
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.tabControl1);
            this.Controls.Add(this.ruleNoLabel);
            this.Name = "TrainedLineItemDebugControl";
            this.Size = new Size(946, 690);
            ((ISupportInitialize)(this.trainingRuleDataGridView)).EndInit();
            this.tabControl1.ResumeLayout(false);
            this.recognizedTabPage.ResumeLayout(false);
            ((ISupportInitialize)(this.recognizedDataGridView)).EndInit();
            this.trainedTabPage.ResumeLayout(false);
            this.detailTextTabPage.ResumeLayout(false);
            this.detailTextTabPage.PerformLayout();
            this.cellTabPage.ResumeLayout(false);
            this.cellTabPage.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}

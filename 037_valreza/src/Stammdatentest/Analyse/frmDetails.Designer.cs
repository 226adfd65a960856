namespace Stammdatentest.Analyse
{
    partial class frmDetails
    {
        private System.ComponentModel.IContainer components = null;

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
            this.components = new System.ComponentModel.Container();
            this.dataGridView1 = new System.Windows.Forms.DataGridView();
            this.contextMenuStrip1 = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.toolStripMenuItemCorrectInDb = new System.Windows.Forms.ToolStripMenuItem();
            this.chkDarkAndWrong = new System.Windows.Forms.RadioButton();
            this.chkAll = new System.Windows.Forms.RadioButton();
            this.chkWrong = new System.Windows.Forms.RadioButton();
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.chkHasText = new System.Windows.Forms.RadioButton();
            this.richTextBox = new System.Windows.Forms.RichTextBox();
            this.btnSave = new DevExpress.XtraEditors.SimpleButton();
            this.chkWrongAndFilled = new System.Windows.Forms.RadioButton();
            this.btnSaveToDB = new DevExpress.XtraEditors.SimpleButton();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView1)).BeginInit();
            this.contextMenuStrip1.SuspendLayout();
            this.SuspendLayout();
            // 
            // dataGridView1
            // 
            this.dataGridView1.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dataGridView1.ContextMenuStrip = this.contextMenuStrip1;
            this.dataGridView1.Location = new System.Drawing.Point(12, 45);
            this.dataGridView1.Name = "dataGridView1";
            this.dataGridView1.Size = new System.Drawing.Size(786, 359);
            this.dataGridView1.TabIndex = 0;
            this.dataGridView1.CellContentClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.dataGridView1_CellContentClick);
            this.dataGridView1.CellPainting += new System.Windows.Forms.DataGridViewCellPaintingEventHandler(this.dataGridView1_CellPainting);
            this.dataGridView1.CellValueChanged += new System.Windows.Forms.DataGridViewCellEventHandler(this.dataGridView1_CellValueChanged);
            this.dataGridView1.RowEnter += new System.Windows.Forms.DataGridViewCellEventHandler(this.dataGridView1_RowEnter);
            // 
            // contextMenuStrip1
            // 
            this.contextMenuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripMenuItemCorrectInDb});
            this.contextMenuStrip1.Name = "contextMenuStrip1";
            this.contextMenuStrip1.Size = new System.Drawing.Size(205, 26);
            // 
            // toolStripMenuItemCorrectInDb
            // 
            this.toolStripMenuItemCorrectInDb.Name = "toolStripMenuItemCorrectInDb";
            this.toolStripMenuItemCorrectInDb.Size = new System.Drawing.Size(204, 22);
            this.toolStripMenuItemCorrectInDb.Text = "in Datenbank korrigieren";
            this.toolStripMenuItemCorrectInDb.Click += new System.EventHandler(this.toolStripMenuItemCorrectInDb_Click);
            // 
            // chkDarkAndWrong
            // 
            this.chkDarkAndWrong.AutoSize = true;
            this.chkDarkAndWrong.Location = new System.Drawing.Point(140, 11);
            this.chkDarkAndWrong.Name = "chkDarkAndWrong";
            this.chkDarkAndWrong.Size = new System.Drawing.Size(102, 17);
            this.chkDarkAndWrong.TabIndex = 2;
            this.chkDarkAndWrong.TabStop = true;
            this.chkDarkAndWrong.Text = "Dunkel && Falsch";
            this.chkDarkAndWrong.UseVisualStyleBackColor = true;
            this.chkDarkAndWrong.CheckedChanged += new System.EventHandler(this.chkDarkAndWrong_CheckedChanged);
            // 
            // chkAll
            // 
            this.chkAll.AutoSize = true;
            this.chkAll.Location = new System.Drawing.Point(21, 11);
            this.chkAll.Name = "chkAll";
            this.chkAll.Size = new System.Drawing.Size(88, 17);
            this.chkAll.TabIndex = 3;
            this.chkAll.TabStop = true;
            this.chkAll.Text = "Alle anzeigen";
            this.chkAll.UseVisualStyleBackColor = true;
            this.chkAll.CheckedChanged += new System.EventHandler(this.chkAll_CheckedChanged);
            // 
            // chkWrong
            // 
            this.chkWrong.AutoSize = true;
            this.chkWrong.Location = new System.Drawing.Point(270, 11);
            this.chkWrong.Name = "chkWrong";
            this.chkWrong.Size = new System.Drawing.Size(56, 17);
            this.chkWrong.TabIndex = 4;
            this.chkWrong.TabStop = true;
            this.chkWrong.Text = "Falsch";
            this.chkWrong.UseVisualStyleBackColor = true;
            this.chkWrong.CheckedChanged += new System.EventHandler(this.chkWrong_CheckedChanged);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(629, 13);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(39, 13);
            this.label1.TabIndex = 5;
            this.label1.Text = "Anzahl";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(688, 14);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(13, 13);
            this.label2.TabIndex = 6;
            this.label2.Text = "0";
            // 
            // chkHasText
            // 
            this.chkHasText.AutoSize = true;
            this.chkHasText.Location = new System.Drawing.Point(485, 13);
            this.chkHasText.Name = "chkHasText";
            this.chkHasText.Size = new System.Drawing.Size(125, 17);
            this.chkHasText.TabIndex = 10;
            this.chkHasText.TabStop = true;
            this.chkHasText.Text = "Fehlertext vorhanden";
            this.chkHasText.UseVisualStyleBackColor = true;
            this.chkHasText.CheckedChanged += new System.EventHandler(this.chkHasText_CheckedChanged);
            // 
            // richTextBox
            // 
            this.richTextBox.Location = new System.Drawing.Point(12, 434);
            this.richTextBox.Name = "richTextBox";
            this.richTextBox.Size = new System.Drawing.Size(786, 82);
            this.richTextBox.TabIndex = 11;
            this.richTextBox.Text = "";
            // 
            // btnSave
            // 
            this.btnSave.Location = new System.Drawing.Point(632, 410);
            this.btnSave.Name = "btnSave";
            this.btnSave.Size = new System.Drawing.Size(166, 23);
            this.btnSave.TabIndex = 12;
            this.btnSave.Text = "Änderungen speichern";
            this.btnSave.Click += new System.EventHandler(this.btnSave_Click);
            // 
            // chkWrongAndFilled
            // 
            this.chkWrongAndFilled.AutoSize = true;
            this.chkWrongAndFilled.Location = new System.Drawing.Point(341, 11);
            this.chkWrongAndFilled.Name = "chkWrongAndFilled";
            this.chkWrongAndFilled.Size = new System.Drawing.Size(111, 17);
            this.chkWrongAndFilled.TabIndex = 13;
            this.chkWrongAndFilled.TabStop = true;
            this.chkWrongAndFilled.Text = "Falsch && nicht leer";
            this.chkWrongAndFilled.UseVisualStyleBackColor = true;
            this.chkWrongAndFilled.CheckedChanged += new System.EventHandler(this.chkWrongAndFilled_CheckedChanged);
            // 
            // btnSaveToDB
            // 
            this.btnSaveToDB.Location = new System.Drawing.Point(460, 410);
            this.btnSaveToDB.Name = "btnSaveToDB";
            this.btnSaveToDB.Size = new System.Drawing.Size(166, 23);
            this.btnSaveToDB.TabIndex = 14;
            this.btnSaveToDB.Text = "IN DB speichern";
            this.btnSaveToDB.Click += new System.EventHandler(this.btnSaveToDB_Click);
            // 
            // frmDetails
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(810, 528);
            this.Controls.Add(this.btnSaveToDB);
            this.Controls.Add(this.chkWrongAndFilled);
            this.Controls.Add(this.btnSave);
            this.Controls.Add(this.richTextBox);
            this.Controls.Add(this.chkHasText);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.chkWrong);
            this.Controls.Add(this.chkAll);
            this.Controls.Add(this.chkDarkAndWrong);
            this.Controls.Add(this.dataGridView1);
            this.Name = "frmDetails";
            this.Text = "Details";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.frmDetails_FormClosing);
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView1)).EndInit();
            this.contextMenuStrip1.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.DataGridView dataGridView1;
        private System.Windows.Forms.RadioButton chkDarkAndWrong;
        private System.Windows.Forms.RadioButton chkAll;
        private System.Windows.Forms.RadioButton chkWrong;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.RadioButton chkHasText;
        private System.Windows.Forms.RichTextBox richTextBox;
        private DevExpress.XtraEditors.SimpleButton btnSave;
        private System.Windows.Forms.RadioButton chkWrongAndFilled;
        private System.Windows.Forms.ContextMenuStrip contextMenuStrip1;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItemCorrectInDb;
        private DevExpress.XtraEditors.SimpleButton btnSaveToDB;
    }
}

namespace valreza.AF.Presentation.ShortCuts
{
    partial class ShortCutListForm
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.ListView shortCutsListView;
        private System.Windows.Forms.ColumnHeader columnHeader1;
        private System.Windows.Forms.ColumnHeader columnHeader2;
        private System.Windows.Forms.FlowLayoutPanel headlinePanel;
        private DevExpress.XtraEditors.SimpleButton btnCancel;
        private DevExpress.XtraEditors.SimpleButton btnOk;
        private DevExpress.XtraEditors.SimpleButton btnSave;
        private DevExpress.XtraEditors.SimpleButton btnPrint;
        private DevExpress.XtraEditors.SimpleButton btnSaveAsHTML;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ShortCutListForm));
            this.shortCutsListView = new System.Windows.Forms.ListView();
            this.columnHeader1 = ((System.Windows.Forms.ColumnHeader)(new System.Windows.Forms.ColumnHeader()));
            this.columnHeader2 = ((System.Windows.Forms.ColumnHeader)(new System.Windows.Forms.ColumnHeader()));
            this.headlinePanel = new System.Windows.Forms.FlowLayoutPanel();
            this.btnSave = new DevExpress.XtraEditors.SimpleButton();
            this.btnOk = new DevExpress.XtraEditors.SimpleButton();
            this.btnPrint = new DevExpress.XtraEditors.SimpleButton();
            this.btnCancel = new DevExpress.XtraEditors.SimpleButton();
            this.btnSaveAsHTML = new DevExpress.XtraEditors.SimpleButton();
            this.headlinePanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // shortCutsListView
            //
            this.shortCutsListView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeader1,
            this.columnHeader2});
            this.shortCutsListView.Dock = System.Windows.Forms.DockStyle.Fill;
            this.shortCutsListView.Location = new System.Drawing.Point(0, 33);
            this.shortCutsListView.Name = "shortCutsListView";
            this.shortCutsListView.Size = new System.Drawing.Size(409, 648);
            this.shortCutsListView.TabIndex = 0;
            this.shortCutsListView.UseCompatibleStateImageBehavior = false;
            this.shortCutsListView.View = System.Windows.Forms.View.Details;
            this.shortCutsListView.DoubleClick += new System.EventHandler(this.listView1_DoubleClick);
            this.shortCutsListView.KeyDown += new System.Windows.Forms.KeyEventHandler(this.listView1_KeyDown);
            this.shortCutsListView.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.listView1_KeyPress);
            // 
            // columnHeader1
            // 
            this.columnHeader1.Text = "Tastenkürzel";
            this.columnHeader1.Width = 102;
            // 
            // columnHeader2
            // 
            this.columnHeader2.Text = "Beschreibung";
            this.columnHeader2.Width = 292;
            // 
            // headlinePanel
            // 
            this.headlinePanel.Controls.Add(this.btnSave);
            this.headlinePanel.Controls.Add(this.btnPrint);
            this.headlinePanel.Controls.Add(this.btnSaveAsHTML);
            this.headlinePanel.Controls.Add(this.btnOk);
            this.headlinePanel.Controls.Add(this.btnCancel);
            this.headlinePanel.Dock = System.Windows.Forms.DockStyle.Top;
            this.headlinePanel.Location = new System.Drawing.Point(0, 0);
            this.headlinePanel.Name = "headlinePanel";
            this.headlinePanel.Size = new System.Drawing.Size(409, 33);
            this.headlinePanel.TabIndex = 1;
            // 
            // btnSave
            // 
            this.btnSave.Location = new System.Drawing.Point(3, 3);
            this.btnSave.Name = "btnSave";
            this.btnSave.Size = new System.Drawing.Size(75, 23);
            this.btnSave.TabIndex = 3;
            this.btnSave.Text = "Speichern";
            this.btnSave.Visible = false;
            // 
            // btnOk
            // 
            this.btnOk.Location = new System.Drawing.Point(283, 3);
            this.btnOk.Name = "btnOk";
            this.btnOk.Size = new System.Drawing.Size(75, 23);
            this.btnOk.TabIndex = 2;
            this.btnOk.Text = "Schließen";
            this.btnOk.Click += new System.EventHandler(this.btnOk_Click);
            // 
            // btnPrint
            // 
            this.btnPrint.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnPrint.Location = new System.Drawing.Point(84, 3);
            this.btnPrint.Name = "btnPrint";
            this.btnPrint.Size = new System.Drawing.Size(75, 23);
            this.btnPrint.TabIndex = 1;
            this.btnPrint.Text = "Drucken";
            this.btnPrint.Click += new System.EventHandler(this.btnPrint_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnCancel.Location = new System.Drawing.Point(3, 32);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.TabIndex = 1;
            this.btnCancel.Text = "Abbrechen";
            this.btnCancel.Visible = false;
            // 
            // btnSaveAsHTML
            // 
            this.btnSaveAsHTML.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnSaveAsHTML.Location = new System.Drawing.Point(165, 3);
            this.btnSaveAsHTML.Name = "btnSaveAsHTML";
            this.btnSaveAsHTML.Size = new System.Drawing.Size(112, 23);
            this.btnSaveAsHTML.TabIndex = 1;
            this.btnSaveAsHTML.Text = "Als HTML speichern";
            this.btnSaveAsHTML.Click += new System.EventHandler(this.btnSaveAsHTML_Click);
            // 
            // ShortCutListForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(409, 681);
            this.Controls.Add(this.shortCutsListView);
            this.Controls.Add(this.headlinePanel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.SizableToolWindow;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.KeyPreview = true;
            this.MaximizeBox = false;
            this.MaximumSize = new System.Drawing.Size(600, 1600);
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(425, 400);
            this.Name = "ShortCutListForm";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Tastenkürzel";
            this.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.ShortCutListForm_KeyPress);
            this.PreviewKeyDown += new System.Windows.Forms.PreviewKeyDownEventHandler(this.ShortCutListForm_PreviewKeyDown);
            this.headlinePanel.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        #endregion

        #region IForm

        string IForm.Name
        {
            get { return this.Name; }
        }

        string IForm.AccessibleName
        {
            get { return this.AccessibleName; }
        }
        bool IForm.Disposing
        {
            get { return this.Disposing; }
        }
        bool IForm.IsDisposed
        {
            get { return this.IsDisposed; }
        }
        void IForm.Show()
        {
            this.Show();
        }

        void IForm.Close()
        {
            this.Close();
        }

        System.Windows.Forms.DialogResult IForm.ShowDialog()
        {
            return this.ShowDialog();
        }

        System.Windows.Forms.Control.ControlCollection IForm.Controls
        {
            get { return this.Controls; }
        }

        void IForm.Hide()
        {
            this.Hide();
        }
        #endregion
    }
}

namespace valreza.CompletionV2.WinForm.Controls
{
    partial class SpellCheckDictionaryEditControl
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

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

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.lstSpellCheckDictionary = new System.Windows.Forms.ListBox();
            this.txtSpell = new System.Windows.Forms.TextBox();
            this.lblEintrag = new System.Windows.Forms.Label();
            this.btnAdd = new DevExpress.XtraEditors.SimpleButton();
            this.btnEdit = new DevExpress.XtraEditors.SimpleButton();
            this.btnDelete = new DevExpress.XtraEditors.SimpleButton();
            this.txtSearch = new System.Windows.Forms.TextBox();
            this.lblSuche = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // lstSpellCheckDictionary
            // 
            this.lstSpellCheckDictionary.FormattingEnabled = true;
            this.lstSpellCheckDictionary.Location = new System.Drawing.Point(4, 4);
            this.lstSpellCheckDictionary.Name = "lstSpellCheckDictionary";
            this.lstSpellCheckDictionary.Size = new System.Drawing.Size(233, 433);
            this.lstSpellCheckDictionary.TabIndex = 0;
            this.lstSpellCheckDictionary.SelectedIndexChanged += new System.EventHandler(this.lstSpellCheckDictionary_SelectedIndexChanged);
            // 
            // txtSpell
            // 
            this.txtSpell.Location = new System.Drawing.Point(257, 27);
            this.txtSpell.Name = "txtSpell";
            this.txtSpell.Size = new System.Drawing.Size(183, 20);
            this.txtSpell.TabIndex = 2;
            // 
            // lblEintrag
            // 
            this.lblEintrag.AutoSize = true;
            this.lblEintrag.Location = new System.Drawing.Point(257, 8);
            this.lblEintrag.Name = "lblEintrag";
            this.lblEintrag.Size = new System.Drawing.Size(40, 13);
            this.lblEintrag.TabIndex = 3;
            this.lblEintrag.Text = "Eintrag";
            // 
            // btnAdd
            // 
            this.btnAdd.Location = new System.Drawing.Point(288, 76);
            this.btnAdd.Name = "btnAdd";
            this.btnAdd.Size = new System.Drawing.Size(110, 23);
            this.btnAdd.TabIndex = 4;
            this.btnAdd.Text = "Eintrag hinzufügen";
            this.btnAdd.Click += new System.EventHandler(this.btnAdd_Click);
            // 
            // btnEdit
            // 
            this.btnEdit.Location = new System.Drawing.Point(288, 105);
            this.btnEdit.Name = "btnEdit";
            this.btnEdit.Size = new System.Drawing.Size(110, 23);
            this.btnEdit.TabIndex = 5;
            this.btnEdit.Text = "Eintrag ändern";
            this.btnEdit.Click += new System.EventHandler(this.btnEdit_Click);
            // 
            // btnDelete
            // 
            this.btnDelete.Location = new System.Drawing.Point(288, 134);
            this.btnDelete.Name = "btnDelete";
            this.btnDelete.Size = new System.Drawing.Size(110, 23);
            this.btnDelete.TabIndex = 6;
            this.btnDelete.Text = "Eintrag löschen";
            this.btnDelete.Click += new System.EventHandler(this.btnDelete_Click);
            // 
            // txtSearch
            // 
            this.txtSearch.Location = new System.Drawing.Point(257, 241);
            this.txtSearch.Name = "txtSearch";
            this.txtSearch.Size = new System.Drawing.Size(183, 20);
            this.txtSearch.TabIndex = 7;
            this.txtSearch.TextChanged += new System.EventHandler(this.txtSearch_TextChanged);
            // 
            // lblSuche
            // 
            this.lblSuche.AutoSize = true;
            this.lblSuche.Location = new System.Drawing.Point(257, 225);
            this.lblSuche.Name = "lblSuche";
            this.lblSuche.Size = new System.Drawing.Size(44, 13);
            this.lblSuche.TabIndex = 8;
            this.lblSuche.Text = "Suchen";
            // 
            // SpellCheckDictionaryEditControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.lblSuche);
            this.Controls.Add(this.txtSearch);
            this.Controls.Add(this.btnDelete);
            this.Controls.Add(this.btnEdit);
            this.Controls.Add(this.btnAdd);
            this.Controls.Add(this.lblEintrag);
            this.Controls.Add(this.txtSpell);
            this.Controls.Add(this.lstSpellCheckDictionary);
            this.Name = "SpellCheckDictionaryEditControl";
            this.Size = new System.Drawing.Size(472, 442);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.ListBox lstSpellCheckDictionary;
        private System.Windows.Forms.TextBox txtSpell;
        private System.Windows.Forms.Label lblEintrag;
        private DevExpress.XtraEditors.SimpleButton btnAdd;
        private DevExpress.XtraEditors.SimpleButton btnEdit;
        private DevExpress.XtraEditors.SimpleButton btnDelete;
        private System.Windows.Forms.TextBox txtSearch;
        private System.Windows.Forms.Label lblSuche;
    }
}

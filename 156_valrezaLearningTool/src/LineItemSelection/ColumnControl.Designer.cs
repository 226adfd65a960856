using System.Drawing;

namespace valreza.LearningTool.LineItemSelection
{
    partial class ColumnControl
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
            this.lblSpalte = new System.Windows.Forms.Label();
            this.comboBoxField = new System.Windows.Forms.ComboBox();
            this.btnCancel = new DevExpress.XtraEditors.SimpleButton();
            this.SuspendLayout();
            // 
            // lblSpalte
            // 
            this.lblSpalte.AutoSize = true;
            this.lblSpalte.Location = new System.Drawing.Point(2, 3);
            this.lblSpalte.Name = "lblSpalte";
            this.lblSpalte.Size = new System.Drawing.Size(37, 13);
            this.lblSpalte.TabIndex = 0;
            this.lblSpalte.Text = "Spalte";
            // 
            // comboBoxField
            // 
            this.comboBoxField.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.comboBoxField.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.comboBoxField.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.comboBoxField.FormattingEnabled = true;
            this.comboBoxField.Location = new System.Drawing.Point(2, 18);
            this.comboBoxField.Name = "comboBoxField";
            this.comboBoxField.Size = new System.Drawing.Size(87, 21);
            this.comboBoxField.TabIndex = 1;
            this.comboBoxField.DropDown += new System.EventHandler(this.comboBoxField_DropDown);
            this.comboBoxField.SelectedIndexChanged += new System.EventHandler(this.comboBoxField_SelectedIndexChanged);
            this.comboBoxField.SelectionChangeCommitted += new System.EventHandler(this.comboBoxField_SelectionChangeCommitted);
            this.comboBoxField.SelectedValueChanged += new System.EventHandler(this.comboBoxField_SelectedValueChanged);
            this.comboBoxField.TextChanged += new System.EventHandler(this.comboBoxField_TextChanged);
            // 
            // btnCancel
            // 
            this.btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnCancel.Image = global::valreza.LearningTool.Properties.Resources.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(69, -1);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(19, 19);
            this.btnCancel.TabIndex = 3;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // ColumnControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.comboBoxField);
            this.Controls.Add(this.lblSpalte);
            this.Name = "ColumnControl";
            this.Size = new System.Drawing.Size(92, 37);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Label lblSpalte;
        private System.Windows.Forms.ComboBox comboBoxField;
        private DevExpress.XtraEditors.SimpleButton btnCancel;
    }
}

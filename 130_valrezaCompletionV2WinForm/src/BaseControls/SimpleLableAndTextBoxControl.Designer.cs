using System.Windows.Forms;

namespace valreza.CompletionV2.WinForm.BaseControls
{
    public partial class SimpleLableAndTextBoxControl
    {
        /// <summary>
        /// Erforderliche Designervariable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Verwendete Ressourcen bereinigen.
        /// </summary>
        /// <param name="disposing">True, wenn verwaltete Ressourcen gelöscht werden sollen; andernfalls False.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Vom Komponenten-Designer generierter Code

        /// <summary>
        /// Erforderliche Methode für die Designerunterstützung.
        /// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
        /// </summary>
        private void InitializeComponent()
        {
            panTxtBox = new System.Windows.Forms.Panel();
            txtText = new System.Windows.Forms.TextBox();
            panLbl = new System.Windows.Forms.Panel();
            lblText = new Label();
            panTxtBox.SuspendLayout();
            panLbl.SuspendLayout();
            SuspendLayout();
            panTxtBox.Controls.Add(txtText);
            panTxtBox.Dock = DockStyle.Right;
            panTxtBox.Location = new System.Drawing.Point(125, 0);
            panTxtBox.Name = "panTxtBox";
            panTxtBox.Size = new System.Drawing.Size(229, 21);
            panTxtBox.TabIndex = 0;
            // 
            // txtText
            // 
            txtText.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Left) | AnchorStyles.Right));
            txtText.BackColor = System.Drawing.Color.White;
            txtText.Location = new System.Drawing.Point(0, 0);
            txtText.Name = "txtText";
            txtText.Size = new System.Drawing.Size(229, 20);
            txtText.TabIndex = 0;
            // 
            // panLbl
            // 
            panLbl.Controls.Add(lblText);
            panLbl.Dock = DockStyle.Fill;
            panLbl.Location = new System.Drawing.Point(0, 0);
            panLbl.Name = "panLbl";
            panLbl.Size = new System.Drawing.Size(125, 21);
            panLbl.TabIndex = 1;
            // 
            // lblText
            // 
            lblText.AutoSize = true;
            lblText.Location = new System.Drawing.Point(3, 3);
            lblText.Margin = new Padding(3, 3, 3, 0);
            lblText.Name = "lblText";
            lblText.Size = new System.Drawing.Size(38, 13);
            lblText.TabIndex = 0;
            lblText.Text = "lblText";
            // 
            // SimpleLableAndTextBoxControl
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            Controls.Add(panLbl);
            Controls.Add(panTxtBox);
            Name = "SimpleLableAndTextBoxControl";
            Size = new System.Drawing.Size(354, 21);
            panTxtBox.ResumeLayout(false);
            panTxtBox.PerformLayout();
            panLbl.ResumeLayout(false);
            panLbl.PerformLayout();
            ResumeLayout(false);
        }

        #endregion

        private System.Windows.Forms.Panel panTxtBox;
        private System.Windows.Forms.TextBox txtText;
        private System.Windows.Forms.Panel panLbl;
        private System.Windows.Forms.Label lblText;
    }
}

using System;
using System.ComponentModel;
using System.Windows.Forms;
using valreza.CompletionV2.WinForm.BaseControls;

namespace valreza.CompletionV2.WinForm.Controls
{
    partial class DocumentInputTypeControl
    {
        /// <summary>
        /// Benötigte Designervariable.
        /// </summary>
        private IContainer components = null;

        /// <summary>
        /// Verwendete Ressourcen bereinigen.
        /// </summary>
        /// <param name="disposing">True, wenn verwaltete Ressourcen gelöscht werden sollen; andernfalls False.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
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
            this.CaptionLabel = new System.Windows.Forms.Label();
            this.cbField = new System.Windows.Forms.ComboBox();
            this.selectionPanel = new System.Windows.Forms.Panel();
            this.recSourceImage = new valreza.CompletionV2.WinForm.BaseControls.RecognitionSourceIcon();
            this.selectionPanel.SuspendLayout();
            this.SuspendLayout();     
            // 
            // CaptionLabel
            // 
            this.CaptionLabel.BackColor = System.Drawing.Color.Transparent;
            this.CaptionLabel.Dock = System.Windows.Forms.DockStyle.Left;
            this.CaptionLabel.Location = new System.Drawing.Point(0, 0);
            this.CaptionLabel.Name = "CaptionLabel";
            this.CaptionLabel.Size = new System.Drawing.Size(108, 36);
            this.CaptionLabel.TabIndex = 3;
            this.CaptionLabel.Text = "Dokumentenrichtung";
            this.CaptionLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;

            // 
            // cbField
            // 
            this.cbField.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left)));
            this.cbField.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbField.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
            this.cbField.FormattingEnabled = true;
            this.cbField.Location = new System.Drawing.Point(3, 5);
            this.cbField.Name = "cbField";
            this.cbField.Size = new System.Drawing.Size(220, 21);
            this.cbField.TabIndex = 4;
            this.cbField.SelectedIndexChanged += new System.EventHandler(this.cbField_SelectedIndexChanged);
            this.cbField.Validating += new CancelEventHandler(this.cbField_Validating);

            // 
            // selectionPanel
            // 
            this.selectionPanel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left)));
            this.selectionPanel.BackColor = System.Drawing.Color.Transparent;
            this.selectionPanel.Controls.Add(this.cbField);
            this.selectionPanel.Location = new System.Drawing.Point(132, 3);
            this.selectionPanel.Name = "selectionPanel";
            this.selectionPanel.Size = new System.Drawing.Size(227, 30);
            this.selectionPanel.TabIndex = 5;
            this.selectionPanel.TabStop = true;

            // 
            // recSourceImage
            // 
            this.recSourceImage.BackColor = System.Drawing.Color.Transparent;
            this.recSourceImage.Dock = System.Windows.Forms.DockStyle.Left;
            this.recSourceImage.Location = new System.Drawing.Point(108, 0);
            this.recSourceImage.Name = "recSourceImage";
            this.recSourceImage.Size = new System.Drawing.Size(24, 36);
            this.recSourceImage.TabIndex = 6;

            // 
            // DocumentInputTypeControl
            // 
            this.Appearance.BackColor = System.Drawing.SystemColors.Control;
            this.Appearance.Font = new System.Drawing.Font("Microsoft Sans Serif", 8F);
            this.Appearance.ForeColor = System.Drawing.Color.Black;
            this.Appearance.Options.UseBackColor = true;
            this.Appearance.Options.UseFont = true;
            this.Appearance.Options.UseForeColor = true;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.selectionPanel);
            this.Controls.Add(this.recSourceImage);
            this.Controls.Add(this.CaptionLabel);
            this.Name = "DocumentInputTypeControl";
            this.Size = new System.Drawing.Size(384, 36);
            this.Enter += new System.EventHandler(this.DocumentInputTypeControl_Enter);
            this.Leave += new System.EventHandler(this.DocumentInputTypeControl_Leave);
            this.selectionPanel.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.Label CaptionLabel;
        private System.Windows.Forms.ComboBox cbField;
        private System.Windows.Forms.Panel selectionPanel;
        private RecognitionSourceIcon recSourceImage;
    }
}

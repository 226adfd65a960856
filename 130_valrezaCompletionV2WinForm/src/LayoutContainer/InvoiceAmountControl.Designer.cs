using valreza.Learning.Domain.Entities.Recognition;

namespace valreza.CompletionV2.WinForm.LayoutContainer
{
    partial class InvoiceAmountControl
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
            this.txtGross = new valreza.CompletionV2.WinForm.Controls.InputFieldControl();
            this.betraegeLabel = new System.Windows.Forms.Label();
            this.txtVat1 = new valreza.CompletionV2.WinForm.Controls.InputFieldControl();
            this.txtNetCash1 = new valreza.CompletionV2.WinForm.Controls.InputFieldControl();
            this.percentLabel = new System.Windows.Forms.Label();
            this.percentLabel2 = new System.Windows.Forms.Label();
            this.cbVatOnePercent = new System.Windows.Forms.ComboBox();
            this.cbVat2Percent = new System.Windows.Forms.ComboBox();
            this.txtVat2 = new valreza.CompletionV2.WinForm.Controls.InputFieldControl();
            this.txtNetCash2 = new valreza.CompletionV2.WinForm.Controls.InputFieldControl();
            this.SuspendLayout();
            // 
            // txtGross
            // 
            this.txtGross.BackColor = System.Drawing.Color.Transparent;
            this.txtGross.Behavior = valreza.Learning.Domain.ValueObjects.FieldBehaviour.CompletionFieldBehavior.None;
            this.txtGross.Caption = "Endbetrag:";
            this.txtGross.FieldName = null;
            this.txtGross.Location = new System.Drawing.Point(7, 94);
            this.txtGross.LocationIsFixed = true;
            this.txtGross.MinimumSize = new System.Drawing.Size(100, 28);
            this.txtGross.Name = "txtGross";
            this.txtGross.ProcessIfNotFoused = false;
            this.txtGross.RecSourceVisible = false;
            this.txtGross.Size = new System.Drawing.Size(260, 28);
            this.txtGross.TabIndex = 11;
            this.txtGross.TextBoxWidth = 160;
            // 
            // betraegeLabel
            // 
            this.betraegeLabel.AutoSize = true;
            this.betraegeLabel.Font = new System.Drawing.Font("Arial", 9.75F, ((System.Drawing.FontStyle)((System.Drawing.FontStyle.Bold | System.Drawing.FontStyle.Underline))), System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.betraegeLabel.Location = new System.Drawing.Point(3, 0);
            this.betraegeLabel.Name = "betraegeLabel";
            this.betraegeLabel.Size = new System.Drawing.Size(62, 16);
            this.betraegeLabel.TabIndex = 31;
            this.betraegeLabel.Text = "Beträge:";
            // 
            // txtVat1
            // 
            this.txtVat1.BackColor = System.Drawing.Color.Transparent;
            this.txtVat1.Behavior = valreza.Learning.Domain.ValueObjects.FieldBehaviour.CompletionFieldBehavior.None;
            this.txtVat1.Caption = "Ust. Betrag 1:";
            this.txtVat1.FieldName = null;
            this.txtVat1.Location = new System.Drawing.Point(296, 26);
            this.txtVat1.LocationIsFixed = true;
            this.txtVat1.MinimumSize = new System.Drawing.Size(100, 28);
            this.txtVat1.Name = "txtVat1";
            this.txtVat1.ProcessIfNotFoused = false;
            this.txtVat1.RecSourceVisible = false;
            this.txtVat1.Size = new System.Drawing.Size(260, 28);
            this.txtVat1.TabIndex = 6;
            this.txtVat1.TextBoxWidth = 160;
            // 
            // txtNetCash1
            // 
            this.txtNetCash1.BackColor = System.Drawing.Color.Transparent;
            this.txtNetCash1.Behavior = valreza.Learning.Domain.ValueObjects.FieldBehaviour.CompletionFieldBehavior.None;
            this.txtNetCash1.Caption = "Netto Betrag 1:";
            this.txtNetCash1.FieldName = null;
            this.txtNetCash1.Location = new System.Drawing.Point(7, 26);
            this.txtNetCash1.LocationIsFixed = true;
            this.txtNetCash1.MinimumSize = new System.Drawing.Size(100, 28);
            this.txtNetCash1.Name = "txtNetCash1";
            this.txtNetCash1.ProcessIfNotFoused = false;
            this.txtNetCash1.RecSourceVisible = false;
            this.txtNetCash1.Size = new System.Drawing.Size(260, 28);
            this.txtNetCash1.TabIndex = 5;
            this.txtNetCash1.TextBoxWidth = 160;
            // 
            // percentLabel
            // 
            this.percentLabel.AutoSize = true;
            this.percentLabel.Font = new System.Drawing.Font("Arial", 8.25F);
            this.percentLabel.Location = new System.Drawing.Point(574, 33);
            this.percentLabel.Name = "percentLabel";
            this.percentLabel.Size = new System.Drawing.Size(47, 14);
            this.percentLabel.TabIndex = 35;
            this.percentLabel.Text = "Prozent:";
            this.percentLabel.Visible = false;
            // 
            // percentLabel2
            // 
            this.percentLabel2.AutoSize = true;
            this.percentLabel2.Font = new System.Drawing.Font("Arial", 8.25F);
            this.percentLabel2.Location = new System.Drawing.Point(574, 67);
            this.percentLabel2.Name = "percentLabel2";
            this.percentLabel2.Size = new System.Drawing.Size(47, 14);
            this.percentLabel2.TabIndex = 41;
            this.percentLabel2.Text = "Prozent:";
            this.percentLabel2.Visible = false;
            // 
            // cbVatOnePercent
            // 
            this.cbVatOnePercent.FormattingEnabled = true;
            this.cbVatOnePercent.Location = new System.Drawing.Point(629, 30);
            this.cbVatOnePercent.Name = "cbVatOnePercent";
            this.cbVatOnePercent.Size = new System.Drawing.Size(49, 21);
            this.cbVatOnePercent.TabIndex = 7;
            this.cbVatOnePercent.Visible = false;
            // 
            // cbVat2Percent
            // 
            this.cbVat2Percent.FormattingEnabled = true;
            this.cbVat2Percent.Location = new System.Drawing.Point(629, 64);
            this.cbVat2Percent.Name = "cbVat2Percent";
            this.cbVat2Percent.Size = new System.Drawing.Size(49, 21);
            this.cbVat2Percent.TabIndex = 10;
            this.cbVat2Percent.Visible = false;
            // 
            // txtVat2
            // 
            this.txtVat2.BackColor = System.Drawing.Color.Transparent;
            this.txtVat2.Behavior = valreza.Learning.Domain.ValueObjects.FieldBehaviour.CompletionFieldBehavior.None;
            this.txtVat2.Caption = "Ust. Betrag 2:";
            this.txtVat2.FieldName = null;
            this.txtVat2.Location = new System.Drawing.Point(296, 60);
            this.txtVat2.LocationIsFixed = true;
            this.txtVat2.MinimumSize = new System.Drawing.Size(100, 28);
            this.txtVat2.Name = "txtVat2";
            this.txtVat2.ProcessIfNotFoused = false;
            this.txtVat2.RecSourceVisible = false;
            this.txtVat2.Size = new System.Drawing.Size(260, 28);
            this.txtVat2.TabIndex = 9;
            this.txtVat2.TabStop = false;
            this.txtVat2.TextBoxWidth = 160;
            // 
            // txtNetCash2
            // 
            this.txtNetCash2.BackColor = System.Drawing.Color.Transparent;
            this.txtNetCash2.Behavior = valreza.Learning.Domain.ValueObjects.FieldBehaviour.CompletionFieldBehavior.None;
            this.txtNetCash2.Caption = "Netto Betrag 2:";
            this.txtNetCash2.FieldName = null;
            this.txtNetCash2.Location = new System.Drawing.Point(7, 60);
            this.txtNetCash2.LocationIsFixed = true;
            this.txtNetCash2.MinimumSize = new System.Drawing.Size(100, 28);
            this.txtNetCash2.Name = "txtNetCash2";
            this.txtNetCash2.ProcessIfNotFoused = false;
            this.txtNetCash2.RecSourceVisible = false;
            this.txtNetCash2.Size = new System.Drawing.Size(260, 28);
            this.txtNetCash2.TabIndex = 8;
            this.txtNetCash2.TabStop = false;
            this.txtNetCash2.TextBoxWidth = 160;
            // 
            // InvoiceAmountControl
            // 
            this.Appearance.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(230)))), ((int)(((byte)(230)))), ((int)(((byte)(230)))));
            this.Appearance.Options.UseBackColor = true;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.cbVat2Percent);
            this.Controls.Add(this.cbVatOnePercent);
            this.Controls.Add(this.percentLabel2);
            this.Controls.Add(this.txtVat2);
            this.Controls.Add(this.txtNetCash2);
            this.Controls.Add(this.percentLabel);
            this.Controls.Add(this.txtGross);
            this.Controls.Add(this.betraegeLabel);
            this.Controls.Add(this.txtVat1);
            this.Controls.Add(this.txtNetCash1);
            this.Name = "InvoiceAmountControl";
            this.Size = new System.Drawing.Size(695, 139);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
        private Controls.InputFieldControl txtGross;
        private System.Windows.Forms.Label betraegeLabel;
        private Controls.InputFieldControl txtVat1;
        private Controls.InputFieldControl txtNetCash1;
        private System.Windows.Forms.Label percentLabel;
        private System.Windows.Forms.Label percentLabel2;
        private Controls.InputFieldControl txtVat2;
        private Controls.InputFieldControl txtNetCash2;
        private System.Windows.Forms.ComboBox cbVatOnePercent;
        private System.Windows.Forms.ComboBox cbVat2Percent;
    }
}

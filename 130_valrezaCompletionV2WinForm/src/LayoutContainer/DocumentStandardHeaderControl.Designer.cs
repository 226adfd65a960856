namespace valreza.CompletionV2.WinForm.LayoutContainer
{
    partial class DocumentStandardHeaderControl
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Label lblHeaderdata;
        private Controls.InputFieldControl txtInvoiceDate;
        private Controls.InputFieldControl txtInvoiceNumber;
        private Controls.InputFieldControl txtPoNumber;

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
            this.lblHeaderdata = new System.Windows.Forms.Label();
            this.txtInvoiceDate = new valreza.CompletionV2.WinForm.Controls.InputFieldControl();
            this.txtInvoiceNumber = new valreza.CompletionV2.WinForm.Controls.InputFieldControl();
            this.txtPoNumber = new valreza.CompletionV2.WinForm.Controls.InputFieldControl();
            this.SuspendLayout();
            // 
            // lblHeaderdata
            // 
            this.lblHeaderdata.AutoSize = true;
            this.lblHeaderdata.Font = new System.Drawing.Font("Arial", 9.75F, ((System.Drawing.FontStyle)((System.Drawing.FontStyle.Bold | System.Drawing.FontStyle.Underline))));
            this.lblHeaderdata.Location = new System.Drawing.Point(3, 0);
            this.lblHeaderdata.Name = "lblHeaderdata";
            this.lblHeaderdata.Size = new System.Drawing.Size(77, 16);
            this.lblHeaderdata.TabIndex = 24;
            this.lblHeaderdata.Text = "Kopfdaten:";
            // 
            // txtInvoiceDate
            // 
            this.txtInvoiceDate.BackColor = System.Drawing.Color.Transparent;
            this.txtInvoiceDate.Behavior = valreza.Learning.Domain.ValueObjects.FieldBehaviour.CompletionFieldBehavior.None;
            this.txtInvoiceDate.Caption = "RG.-Datum:";
            this.txtInvoiceDate.FieldName = "InvoiceDate";
            this.txtInvoiceDate.Location = new System.Drawing.Point(11, 58);
            this.txtInvoiceDate.LocationIsFixed = true;
            this.txtInvoiceDate.MinimumSize = new System.Drawing.Size(100, 28);
            this.txtInvoiceDate.Name = "txtInvoiceDate";
            this.txtInvoiceDate.ProcessIfNotFoused = false;
            this.txtInvoiceDate.RecSourceVisible = false;
            this.txtInvoiceDate.Size = new System.Drawing.Size(357, 28);
            this.txtInvoiceDate.TabIndex = 3;
            this.txtInvoiceDate.TextBoxWidth = 257;
            // 
            // txtInvoiceNumber
            // 
            this.txtInvoiceNumber.BackColor = System.Drawing.Color.Transparent;
            this.txtInvoiceNumber.Behavior = valreza.Learning.Domain.ValueObjects.FieldBehaviour.CompletionFieldBehavior.None;
            this.txtInvoiceNumber.Caption = "RG-Nr:";
            this.txtInvoiceNumber.FieldName = "InvoiceNo";
            this.txtInvoiceNumber.Location = new System.Drawing.Point(11, 24);
            this.txtInvoiceNumber.LocationIsFixed = true;
            this.txtInvoiceNumber.MinimumSize = new System.Drawing.Size(100, 28);
            this.txtInvoiceNumber.Name = "txtInvoiceNumber";
            this.txtInvoiceNumber.ProcessIfNotFoused = false;
            this.txtInvoiceNumber.RecSourceVisible = false;
            this.txtInvoiceNumber.Size = new System.Drawing.Size(357, 28);
            this.txtInvoiceNumber.TabIndex = 2;
            this.txtInvoiceNumber.TextBoxWidth = 257;
            // 
            // txtPoNumber
            // 
            this.txtPoNumber.BackColor = System.Drawing.Color.Transparent;
            this.txtPoNumber.Behavior = valreza.Learning.Domain.ValueObjects.FieldBehaviour.CompletionFieldBehavior.None;
            this.txtPoNumber.Caption = "BestellNo";
            this.txtPoNumber.FieldName = "PoNumber";
            this.txtPoNumber.Location = new System.Drawing.Point(11, 92);
            this.txtPoNumber.LocationIsFixed = true;
            this.txtPoNumber.MinimumSize = new System.Drawing.Size(100, 28);
            this.txtPoNumber.Name = "txtPoNumber";
            this.txtPoNumber.ProcessIfNotFoused = false;
            this.txtPoNumber.RecSourceVisible = false;
            this.txtPoNumber.Size = new System.Drawing.Size(357, 28);
            this.txtPoNumber.TabIndex = 4;
            this.txtPoNumber.TextBoxWidth = 257;
            // 
            // DocumentStandardHeaderControl
            // 
            this.Appearance.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(230)))), ((int)(((byte)(230)))), ((int)(((byte)(230)))));
            this.Appearance.Options.UseBackColor = true;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.txtPoNumber);
            this.Controls.Add(this.lblHeaderdata);
            this.Controls.Add(this.txtInvoiceDate);
            this.Controls.Add(this.txtInvoiceNumber);
            this.Name = "DocumentStandardHeaderControl";
            this.Size = new System.Drawing.Size(378, 137);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
    }
}

using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Repository;

namespace valreza.CaptureThis.Common.Presentation
{
    partial class DateTimePickerDialog
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        private TimeEdit datetimeEditControl;
        private SimpleButton btnOk;
        private SimpleButton btnCancel;
        private LabelControl lblUserText;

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

        ////
        //// Required methods for Designer support - do not modify
        //// the contents of this method with the code editor.
        ////

        #region InitializeComponent
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
        	
            this.datetimeEditControl = new TimeEdit();
            this.btnOk = new SimpleButton();
            this.btnCancel = new SimpleButton();
            this.lblUserText = new LabelControl();
            ((System.ComponentModel.ISupportInitialize)(this.datetimeEditControl.Properties)).BeginInit();
            this.SuspendLayout();
            // 
            // datetimeEditControl
            // 
            this.datetimeEditControl.EditValue = new System.DateTime(2015, 4, 29, 0, 0, 0, 0);
            this.datetimeEditControl.Location = new System.Drawing.Point(13, 33);
            this.datetimeEditControl.Name = "datetimeEditControl";
            this.datetimeEditControl.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton()});
            this.datetimeEditControl.Properties.Mask.EditMask = "d";
            this.datetimeEditControl.Size = new System.Drawing.Size(116, 20);
            this.datetimeEditControl.TabIndex = 0;
            // 
            // okButton
            // 
            this.btnOk.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnOk.Location = new System.Drawing.Point(283, 61);
            this.btnOk.Name = "btnOk";
            this.btnOk.Size = new System.Drawing.Size(75, 23);
            this.btnOk.TabIndex = 1;
            this.btnOk.Text = "Übernehmen";
            this.btnOk.Click += new System.EventHandler(this.okButton_Click);
            // 
            // cancelButton
            // 
            this.btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(364, 61);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.TabIndex = 1;
            this.btnCancel.Text = "Abbrechen";
            this.btnCancel.Click += new System.EventHandler(this.cancelButton_Click);
            // 
            // lblUserText
            // 
            this.lblUserText.Location = new System.Drawing.Point(13, 14);
            this.lblUserText.Name = "lblUserText";
            this.lblUserText.Size = new System.Drawing.Size(41, 13);
            this.lblUserText.TabIndex = 2;
            this.lblUserText.Text = "Headline";
            // 
            // DateTimePickerDialog
            // 
            this.AcceptButton = this.btnOk;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(451, 96);
            this.Controls.Add(this.lblUserText);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOk);
            this.Controls.Add(this.datetimeEditControl);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MaximumSize = new System.Drawing.Size(909, 124);
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(226, 124);
            this.Name = "DateTimePickerDialog";
            this.ShowInTaskbar = false;
            this.Text = "Datumseingabe";
            this.TopMost = true;
            ((System.ComponentModel.ISupportInitialize)(this.datetimeEditControl.Properties)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        } 
        #endregion
    }
}

namespace valreza.AF.Presentation.ExceptionHandler
{
    partial class DetailedExceptionHandlerForm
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DetailedExceptionHandlerForm));
            this.lblErrorMessage = new System.Windows.Forms.LinkLabel();
            this.txtDetailedError = new System.Windows.Forms.TextBox();
            this.btnShowHideDetails = new DevExpress.XtraEditors.SimpleButton();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.tableLayoutPanel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // lblErrorMessage
            // 
            this.lblErrorMessage.AutoSize = true;
            this.lblErrorMessage.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblErrorMessage.Location = new System.Drawing.Point(3, 3);
            this.lblErrorMessage.Margin = new System.Windows.Forms.Padding(3);
            this.lblErrorMessage.Name = "lblErrorMessage";
            this.lblErrorMessage.Size = new System.Drawing.Size(123, 16);
            this.lblErrorMessage.TabIndex = 1;
            this.lblErrorMessage.TabStop = true;
            this.lblErrorMessage.Text = "lblErrorMessage";
            this.lblErrorMessage.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lblErrorMessage_LinkClicked);
            // 
            // txtDetailedError
            // 
            this.txtDetailedError.AcceptsReturn = true;
            this.txtDetailedError.AcceptsTab = true;
            this.tableLayoutPanel1.SetColumnSpan(this.txtDetailedError, 2);
            this.txtDetailedError.Dock = System.Windows.Forms.DockStyle.Fill;
            this.txtDetailedError.Location = new System.Drawing.Point(3, 32);
            this.txtDetailedError.Multiline = true;
            this.txtDetailedError.Name = "txtDetailedError";
            this.txtDetailedError.ReadOnly = true;
            this.txtDetailedError.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.txtDetailedError.Size = new System.Drawing.Size(568, 176);
            this.txtDetailedError.TabIndex = 2;
            this.txtDetailedError.Text = "txtDetailedError";
            // 
            // btnShowHideDetails
            // 
            this.btnShowHideDetails.Appearance.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnShowHideDetails.Appearance.Options.UseFont = true;
            this.btnShowHideDetails.Dock = System.Windows.Forms.DockStyle.Right;
            this.btnShowHideDetails.Location = new System.Drawing.Point(548, 3);
            this.btnShowHideDetails.Name = "btnShowHideDetails";
            this.btnShowHideDetails.Size = new System.Drawing.Size(23, 23);
            this.btnShowHideDetails.TabIndex = 0;
            this.btnShowHideDetails.Text = "-";
            this.btnShowHideDetails.Click += new System.EventHandler(this.btnShowHideDetails_Click);
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.ColumnCount = 2;
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanel1.Controls.Add(this.lblErrorMessage, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.txtDetailedError, 0, 1);
            this.tableLayoutPanel1.Controls.Add(this.btnShowHideDetails, 1, 0);
            this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel1.Location = new System.Drawing.Point(0, 0);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 2;
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel1.Size = new System.Drawing.Size(574, 211);
            this.tableLayoutPanel1.TabIndex = 5;
            // 
            // DetailedExceptionHandlerForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(574, 211);
            this.Controls.Add(this.tableLayoutPanel1);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.KeyPreview = true;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(461, 100);
            this.Name = "DetailedExceptionHandlerForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Error";
            this.Load += new System.EventHandler(this.DetailedExceptionHandlerForm_Load);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.DetailedExceptionHandlerForm_KeyDown);
            this.PreviewKeyDown += new System.Windows.Forms.PreviewKeyDownEventHandler(this.DetailedExceptionHandlerForm_PreviewKeyDown);
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            this.ResumeLayout(false);
        }

        private System.Windows.Forms.LinkLabel lblErrorMessage;
        private System.Windows.Forms.TextBox txtDetailedError;
        private DevExpress.XtraEditors.SimpleButton btnShowHideDetails;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
    }
}

using valreza.AF.Presentation.Properties;
using System;
using System.Windows.Forms;
using DevExpress.XtraEditors;

namespace valreza.AF.Presentation
{
	partial class ListSwitcherControl
	{
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;
		private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
		private System.Windows.Forms.Label captionLabel;
		private System.Windows.Forms.TextBox txtAuswahl;
		private SimpleButton btnPrevious;
		private SimpleButton btnNext;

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
			this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
			this.captionLabel = new System.Windows.Forms.Label();
			this.txtAuswahl = new System.Windows.Forms.TextBox();
			this.btnPrevious = new DevExpress.XtraEditors.SimpleButton();
			this.btnNext = new DevExpress.XtraEditors.SimpleButton();
			this.tableLayoutPanel1.SuspendLayout();
			this.SuspendLayout();
			// 
			// tableLayoutPanel1
			// 
			this.tableLayoutPanel1.ColumnCount = 3;
			this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 29F));
			this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
			this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 29F));
			this.tableLayoutPanel1.Controls.Add(this.captionLabel, 1, 0);
			this.tableLayoutPanel1.Controls.Add(this.txtAuswahl, 1, 1);
			this.tableLayoutPanel1.Controls.Add(this.btnPrevious, 0, 1);
			this.tableLayoutPanel1.Controls.Add(this.btnNext, 2, 1);
			this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.tableLayoutPanel1.Location = new System.Drawing.Point(0, 0);
			this.tableLayoutPanel1.Name = "tableLayoutPanel1";
			this.tableLayoutPanel1.RowCount = 2;
			this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 19F));
			this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.tableLayoutPanel1.Size = new System.Drawing.Size(154, 55);
			this.tableLayoutPanel1.TabIndex = 4;
			// 
			// captionLabel
			// 
			this.captionLabel.AutoSize = true;
			this.captionLabel.Dock = System.Windows.Forms.DockStyle.Fill;
			this.captionLabel.Location = new System.Drawing.Point(32, 0);
			this.captionLabel.Name = "captionLabel";
			this.captionLabel.Size = new System.Drawing.Size(90, 19);
			this.captionLabel.TabIndex = 4;
			this.captionLabel.Text = "Belege";
			this.captionLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// txtAuswahl
			// 
			this.txtAuswahl.Dock = System.Windows.Forms.DockStyle.Fill;
			this.txtAuswahl.Location = new System.Drawing.Point(32, 22);
			this.txtAuswahl.Name = "txtAuswahl";
			this.txtAuswahl.Size = new System.Drawing.Size(90, 20);
			this.txtAuswahl.TabIndex = 5;
			this.txtAuswahl.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
			this.txtAuswahl.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.txtAuswahl_KeyPress);
			this.txtAuswahl.Leave += new System.EventHandler(this.txtAuswahl_Leave);
			// 
			// btnPrevious
			// 
			this.btnPrevious.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.btnPrevious.ImageOptions.Image = Resources.Angle_left_Blue_16;
			this.btnPrevious.Location = new System.Drawing.Point(3, 22);
			this.btnPrevious.Name = "btnPrevious";
			this.btnPrevious.Size = new System.Drawing.Size(23, 20);
			this.btnPrevious.TabIndex = 6;
			this.btnPrevious.Click += new System.EventHandler(this.btnPrevious_Click);
			// 
			// btnNext
			// 
			this.btnNext.ImageOptions.Image = Resources.Angle_right_Blue_16;
			this.btnNext.Location = new System.Drawing.Point(128, 22);
			this.btnNext.Name = "btnNext";
			this.btnNext.Size = new System.Drawing.Size(23, 20);
			this.btnNext.TabIndex = 6;
			this.btnNext.Click += new System.EventHandler(this.btnNext_Click);
			// 
			// ListSwitcherControl
			// 
			this.Controls.Add(this.tableLayoutPanel1);
			this.Name = "ListSwitcherControl";
			this.Size = new System.Drawing.Size(154, 55);
			this.tableLayoutPanel1.ResumeLayout(false);
			this.tableLayoutPanel1.PerformLayout();
			this.ResumeLayout(false);

		}

		#endregion
	}
}

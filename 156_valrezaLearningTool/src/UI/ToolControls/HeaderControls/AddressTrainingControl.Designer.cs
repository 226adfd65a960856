namespace valreza.LearningTool.UI.ToolControls.HeaderControls
{
	partial class AddressTrainingControl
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

		#region Von Komponenten-Designer generierter Code

		/// <summary> 
		/// Erforderliche Methode für die Designerunterstützung. 
		/// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
			this.lblShowDecisionForTraining = new System.Windows.Forms.Label();
			this.lblRecSourceIcon = new System.Windows.Forms.Label();
			this.lblRecorded = new System.Windows.Forms.Label();
			this.panel1 = new System.Windows.Forms.Panel();
			this.lblRecognized = new System.Windows.Forms.Label();
			this.panelRecognizedValue = new System.Windows.Forms.Panel();
			this.tbRecognizedValue = new System.Windows.Forms.TextBox();
			this.panelCompletedValue = new System.Windows.Forms.Panel();
			this.tbCompletedValue = new System.Windows.Forms.TextBox();
			this.chkShowDecisionForTraining = new DevExpress.XtraEditors.CheckEdit();
			this.lblFieldCaption = new System.Windows.Forms.Label();
			this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
			this.panCaption = new System.Windows.Forms.Panel();
			this.headlineLabel = new System.Windows.Forms.Label();
			this.tableLayoutPanel1.SuspendLayout();
			this.panelRecognizedValue.SuspendLayout();
			this.panelCompletedValue.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.chkShowDecisionForTraining.Properties)).BeginInit();
			this.panCaption.SuspendLayout();
			this.SuspendLayout();
			// 
			// tableLayoutPanel1
			// 
			this.tableLayoutPanel1.AutoSize = true;
			this.tableLayoutPanel1.ColumnCount = 7;
			this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 65F));
			this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 40F));
			this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 32F));
			this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 40F));
			this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 20F));
			this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 100F));
			this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 102F));
			this.tableLayoutPanel1.Controls.Add(this.lblShowDecisionForTraining, 6, 0);
			this.tableLayoutPanel1.Controls.Add(this.lblRecSourceIcon, 2, 1);
			this.tableLayoutPanel1.Controls.Add(this.lblRecorded, 4, 0);
			this.tableLayoutPanel1.Controls.Add(this.panel1, 0, 1);
			this.tableLayoutPanel1.Controls.Add(this.lblRecognized, 3, 0);
			this.tableLayoutPanel1.Controls.Add(this.panelRecognizedValue, 3, 1);
			this.tableLayoutPanel1.Controls.Add(this.panelCompletedValue, 4, 1);
			this.tableLayoutPanel1.Controls.Add(this.chkShowDecisionForTraining, 6, 1);
			this.tableLayoutPanel1.Controls.Add(this.lblFieldCaption, 1, 1);
			this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.tableLayoutPanel1.Location = new System.Drawing.Point(0, 20);
			this.tableLayoutPanel1.Name = "tableLayoutPanel1";
			this.tableLayoutPanel1.RowCount = 3;
			this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 28F));
			this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 10F));
			this.tableLayoutPanel1.Size = new System.Drawing.Size(974, 51);
			this.tableLayoutPanel1.TabIndex = 0;
			// 
			// lblShowDecisionForTraining
			// 
			this.lblShowDecisionForTraining.AutoSize = true;
			this.lblShowDecisionForTraining.Dock = System.Windows.Forms.DockStyle.Fill;
			this.lblShowDecisionForTraining.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.lblShowDecisionForTraining.Location = new System.Drawing.Point(875, 0);
			this.lblShowDecisionForTraining.Name = "lblShowDecisionForTraining";
			this.lblShowDecisionForTraining.Size = new System.Drawing.Size(96, 13);
			this.lblShowDecisionForTraining.TabIndex = 11;
			this.lblShowDecisionForTraining.Text = "Pflichtfeld?";
			this.lblShowDecisionForTraining.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// lblRecSourceIcon
			// 
			this.lblRecSourceIcon.Dock = System.Windows.Forms.DockStyle.Fill;
			this.lblRecSourceIcon.Location = new System.Drawing.Point(338, 13);
			this.lblRecSourceIcon.Name = "lblRecSourceIcon";
			this.lblRecSourceIcon.Size = new System.Drawing.Size(26, 28);
			this.lblRecSourceIcon.TabIndex = 2;
			// 
			// lblRecorded
			// 
			this.lblRecorded.AutoSize = true;
			this.lblRecorded.Dock = System.Windows.Forms.DockStyle.Fill;
			this.lblRecorded.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.lblRecorded.Location = new System.Drawing.Point(640, 0);
			this.lblRecorded.Name = "lblRecorded";
			this.lblRecorded.Size = new System.Drawing.Size(129, 13);
			this.lblRecorded.TabIndex = 6;
			this.lblRecorded.Text = "Erfasstes Fachwissen";
			this.lblRecorded.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// panel1
			// 
			this.panel1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.panel1.Location = new System.Drawing.Point(0, 13);
			this.panel1.Margin = new System.Windows.Forms.Padding(0);
			this.panel1.Name = "panel1";
			this.panel1.Size = new System.Drawing.Size(65, 28);
			this.panel1.TabIndex = 0;
			// 
			// lblRecognized
			// 
			this.lblRecognized.AutoSize = true;
			this.lblRecognized.Dock = System.Windows.Forms.DockStyle.Fill;
			this.lblRecognized.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.lblRecognized.Location = new System.Drawing.Point(370, 0);
			this.lblRecognized.Name = "lblRecognized";
			this.lblRecognized.Size = new System.Drawing.Size(264, 13);
			this.lblRecognized.TabIndex = 8;
			this.lblRecognized.Text = "Ermitteltes Fachwissen";
			this.lblRecognized.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// panelRecognizedValue
			// 
			this.panelRecognizedValue.Controls.Add(this.tbRecognizedValue);
			this.panelRecognizedValue.Dock = System.Windows.Forms.DockStyle.Fill;
			this.panelRecognizedValue.Location = new System.Drawing.Point(370, 16);
			this.panelRecognizedValue.Name = "panelRecognizedValue";
			this.panelRecognizedValue.Size = new System.Drawing.Size(264, 22);
			this.panelRecognizedValue.TabIndex = 9;
			// 
			// tbRecognizedValue
			// 
			this.tbRecognizedValue.Dock = System.Windows.Forms.DockStyle.Fill;
			this.tbRecognizedValue.Location = new System.Drawing.Point(0, 0);
			this.tbRecognizedValue.Name = "tbRecognizedValue";
			this.tbRecognizedValue.ReadOnly = true;
			this.tbRecognizedValue.Size = new System.Drawing.Size(264, 20);
			this.tbRecognizedValue.TabIndex = 2;
			this.tbRecognizedValue.Click += new System.EventHandler(this.tbRecognizedValue_Click);
			// 
			// panelCompletedValue
			// 
			this.panelCompletedValue.Controls.Add(this.tbCompletedValue);
			this.panelCompletedValue.Dock = System.Windows.Forms.DockStyle.Fill;
			this.panelCompletedValue.Location = new System.Drawing.Point(640, 16);
			this.panelCompletedValue.Name = "panelCompletedValue";
			this.panelCompletedValue.Size = new System.Drawing.Size(129, 22);
			this.panelCompletedValue.TabIndex = 10;
			// 
			// tbCompletedValue
			// 
			this.tbCompletedValue.Dock = System.Windows.Forms.DockStyle.Fill;
			this.tbCompletedValue.Enabled = false;
			this.tbCompletedValue.Location = new System.Drawing.Point(0, 0);
			this.tbCompletedValue.Name = "tbCompletedValue";
			this.tbCompletedValue.ReadOnly = true;
			this.tbCompletedValue.Size = new System.Drawing.Size(129, 20);
			this.tbCompletedValue.TabIndex = 12;
			// 
			// chkShowDecisionForTraining
			// 
			this.chkShowDecisionForTraining.Anchor = System.Windows.Forms.AnchorStyles.None;
			this.chkShowDecisionForTraining.Location = new System.Drawing.Point(913, 17);
			this.chkShowDecisionForTraining.Name = "chkShowDecisionForTraining";
			this.chkShowDecisionForTraining.Properties.Caption = "";
			this.chkShowDecisionForTraining.Size = new System.Drawing.Size(19, 19);
			this.chkShowDecisionForTraining.TabIndex = 13;
			this.chkShowDecisionForTraining.CheckedChanged += new System.EventHandler(this.chkIgnoreStat_CheckedChanged);
			// 
			// lblFieldCaption
			// 
			this.lblFieldCaption.AutoSize = true;
			this.lblFieldCaption.Dock = System.Windows.Forms.DockStyle.Fill;
			this.lblFieldCaption.Location = new System.Drawing.Point(68, 16);
			this.lblFieldCaption.Margin = new System.Windows.Forms.Padding(3, 3, 3, 6);
			this.lblFieldCaption.Name = "lblFieldCaption";
			this.lblFieldCaption.Size = new System.Drawing.Size(264, 19);
			this.lblFieldCaption.TabIndex = 14;
			this.lblFieldCaption.Text = "Company";
			this.lblFieldCaption.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// panCaption
			// 
			this.panCaption.AutoSize = true;
			this.panCaption.Controls.Add(this.headlineLabel);
			this.panCaption.Dock = System.Windows.Forms.DockStyle.Top;
			this.panCaption.Location = new System.Drawing.Point(0, 0);
			this.panCaption.Margin = new System.Windows.Forms.Padding(0);
			this.panCaption.Name = "panCaption";
			this.panCaption.Size = new System.Drawing.Size(974, 20);
			this.panCaption.TabIndex = 26;
			// 
			// headlineLabel
			// 
			this.headlineLabel.AutoSize = true;
			this.headlineLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold);
			this.headlineLabel.Location = new System.Drawing.Point(9, 7);
			this.headlineLabel.Name = "headlineLabel";
			this.headlineLabel.Size = new System.Drawing.Size(56, 13);
			this.headlineLabel.TabIndex = 0;
			this.headlineLabel.Text = "Adressat";
			// 
			// AddressTrainingControl
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.AutoSize = true;
			this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.Controls.Add(this.tableLayoutPanel1);
			this.Controls.Add(this.panCaption);
			this.Name = "AddressTrainingControl";
			this.Size = new System.Drawing.Size(974, 71);
			this.Click += new System.EventHandler(this.Control_Click);
			this.Enter += new System.EventHandler(this.Control_Enter);
			this.GotFocus += new System.EventHandler(this.Control_GotFocus);
			this.tableLayoutPanel1.ResumeLayout(false);
			this.tableLayoutPanel1.PerformLayout();
			this.panelRecognizedValue.ResumeLayout(false);
			this.panelRecognizedValue.PerformLayout();
			this.panelCompletedValue.ResumeLayout(false);
			this.panelCompletedValue.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.chkShowDecisionForTraining.Properties)).EndInit();
			this.panCaption.ResumeLayout(false);
			this.panCaption.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();

		}

		#endregion

		private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
		private System.Windows.Forms.Panel panel1;
		private System.Windows.Forms.Label lblRecSourceIcon;
		private System.Windows.Forms.ToolTip toolTip1;
		private System.Windows.Forms.Label lblRecorded;
		private System.Windows.Forms.Label lblRecognized;
		private System.Windows.Forms.TextBox tbRecognizedValue;
		private System.Windows.Forms.Panel panCaption;
		private System.Windows.Forms.Label headlineLabel;
		private System.Windows.Forms.TextBox tbCompletedValue;
		private DevExpress.XtraEditors.CheckEdit chkShowDecisionForTraining;
		private System.Windows.Forms.Panel panelRecognizedValue;
		private System.Windows.Forms.Panel panelCompletedValue;
		private System.Windows.Forms.Label lblFieldCaption;
		private System.Windows.Forms.Label lblShowDecisionForTraining;
	}
}

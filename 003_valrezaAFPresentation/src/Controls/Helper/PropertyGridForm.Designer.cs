namespace valreza.AF.Presentation.Controls.Helper
{
	partial class PropertyGridForm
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

		#region Windows Form Designer generated code

		/// <summary>
		/// Required method for Designer support.
		/// </summary>
		private void InitializeComponent()
		{
			this.controlPropertyGrid = new System.Windows.Forms.PropertyGrid();
			this.panel1 = new System.Windows.Forms.Panel();
			this.classNameTextBox = new System.Windows.Forms.TextBox();
			this.openControlTreeButton = new System.Windows.Forms.Button();
			this.focusButton = new System.Windows.Forms.Button();
			this.refreshButton = new System.Windows.Forms.Button();
			this.codePathTextBox = new System.Windows.Forms.TextBox();
			this.panel1.SuspendLayout();
			this.SuspendLayout();
			// 
			// controlPropertyGrid
			// 
			this.controlPropertyGrid.Dock = System.Windows.Forms.DockStyle.Fill;
			this.controlPropertyGrid.Location = new System.Drawing.Point(0, 69);
			this.controlPropertyGrid.Name = "controlPropertyGrid";
			this.controlPropertyGrid.Size = new System.Drawing.Size(637, 494);
			this.controlPropertyGrid.TabIndex = 0;
			// 
			// panel1
			// 
			this.panel1.Controls.Add(this.codePathTextBox);
			this.panel1.Controls.Add(this.classNameTextBox);
			this.panel1.Controls.Add(this.openControlTreeButton);
			this.panel1.Controls.Add(this.focusButton);
			this.panel1.Controls.Add(this.refreshButton);
			this.panel1.Dock = System.Windows.Forms.DockStyle.Top;
			this.panel1.Location = new System.Drawing.Point(0, 0);
			this.panel1.Name = "panel1";
			this.panel1.Size = new System.Drawing.Size(637, 69);
			this.panel1.TabIndex = 1;
			// 
			// classNameTextBox
			// 
			this.classNameTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
			| System.Windows.Forms.AnchorStyles.Right)));
			this.classNameTextBox.Location = new System.Drawing.Point(255, 10);
			this.classNameTextBox.Name = "classNameTextBox";
			this.classNameTextBox.ReadOnly = true;
			this.classNameTextBox.Size = new System.Drawing.Size(370, 21);
			this.classNameTextBox.TabIndex = 1;
			// 
			// openControlTreeButton
			// 
			this.openControlTreeButton.Location = new System.Drawing.Point(174, 8);
			this.openControlTreeButton.Name = "openControlTreeButton";
			this.openControlTreeButton.Size = new System.Drawing.Size(75, 23);
			this.openControlTreeButton.TabIndex = 0;
			this.openControlTreeButton.Text = "ControlTree";
			this.openControlTreeButton.UseVisualStyleBackColor = true;
			this.openControlTreeButton.Click += new System.EventHandler(this.openControlTreeButton_Click);
			// 
			// focusButton
			// 
			this.focusButton.Location = new System.Drawing.Point(93, 8);
			this.focusButton.Name = "focusButton";
			this.focusButton.Size = new System.Drawing.Size(75, 23);
			this.focusButton.TabIndex = 0;
			this.focusButton.Text = "Focus/Blink";
			this.focusButton.UseVisualStyleBackColor = true;
			this.focusButton.Click += new System.EventHandler(this.focusButton_Click);
			// 
			// refreshButton
			// 
			this.refreshButton.Location = new System.Drawing.Point(12, 8);
			this.refreshButton.Name = "refreshButton";
			this.refreshButton.Size = new System.Drawing.Size(75, 23);
			this.refreshButton.TabIndex = 0;
			this.refreshButton.Text = "Aktualisieren";
			this.refreshButton.UseVisualStyleBackColor = true;
			this.refreshButton.Click += new System.EventHandler(this.refreshButton_Click);
			// 
			// codePathTextBox
			// 
			this.codePathTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
			| System.Windows.Forms.AnchorStyles.Right)));
			this.codePathTextBox.Location = new System.Drawing.Point(13, 38);
			this.codePathTextBox.Name = "codePathTextBox";
			this.codePathTextBox.ReadOnly = true;
			this.codePathTextBox.Size = new System.Drawing.Size(612, 21);
			this.codePathTextBox.TabIndex = 2;
			// 
			// PropertyGridForm
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(637, 563);
			this.Controls.Add(this.controlPropertyGrid);
			this.Controls.Add(this.panel1);
			this.Name = "PropertyGridForm";
			this.Text = "ControlPropertiesForm";
			this.Load += new System.EventHandler(this.PropertyGridForm_Load);
			this.panel1.ResumeLayout(false);
			this.panel1.PerformLayout();
			this.ResumeLayout(false);
		}

		#endregion

		private System.Windows.Forms.PropertyGrid controlPropertyGrid;
		private System.Windows.Forms.Panel panel1;
		private System.Windows.Forms.Button refreshButton;
		private System.Windows.Forms.TextBox classNameTextBox;
		private System.Windows.Forms.Button focusButton;
		private System.Windows.Forms.Button openControlTreeButton;
		private System.Windows.Forms.TextBox codePathTextBox;
	}
}

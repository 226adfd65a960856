namespace valreza.LearningTool.UI.ToolControls.HeaderControls.DoctypeControls
{
    partial class DocumentDirectionControl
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
            this.components = new System.ComponentModel.Container();
            this.cmDel = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.lblRecognized = new System.Windows.Forms.Label();
            this.tbRecognizedDirection = new System.Windows.Forms.TextBox();
            this.tbCompletedDirection = new System.Windows.Forms.TextBox();
            this.panel2 = new System.Windows.Forms.Panel();
            this.lblFieldCaption = new System.Windows.Forms.Label();
            this.lblRecorded = new System.Windows.Forms.Label();
            this.panel1 = new System.Windows.Forms.Panel();
            this.lblRecSourceIcon = new System.Windows.Forms.Label();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.panCaption = new System.Windows.Forms.Panel();
            this.headlineLabel = new System.Windows.Forms.Label();
            this.tableLayoutPanel1.SuspendLayout();
            this.panel1.SuspendLayout();
            this.panCaption.SuspendLayout();
            this.SuspendLayout();
            // 
            // cmDel
            // 
            this.cmDel.ImageScalingSize = new System.Drawing.Size(24, 24);
            this.cmDel.Name = "cmDel";
            this.cmDel.Size = new System.Drawing.Size(61, 4);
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
            this.tableLayoutPanel1.Controls.Add(this.lblRecognized, 3, 0);
            this.tableLayoutPanel1.Controls.Add(this.tbRecognizedDirection, 3, 1);
            this.tableLayoutPanel1.Controls.Add(this.tbCompletedDirection, 4, 1);
            this.tableLayoutPanel1.Controls.Add(this.panel2, 5, 1);
            this.tableLayoutPanel1.Controls.Add(this.lblFieldCaption, 1, 1);
            this.tableLayoutPanel1.Controls.Add(this.lblRecorded, 4, 0);
            this.tableLayoutPanel1.Controls.Add(this.panel1, 2, 1);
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
            // tbRecognizedDirection
            // 
            this.tbRecognizedDirection.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tbRecognizedDirection.Location = new System.Drawing.Point(370, 16);
            this.tbRecognizedDirection.Name = "tbRecognizedDirection";
            this.tbRecognizedDirection.ReadOnly = true;
            this.tbRecognizedDirection.Size = new System.Drawing.Size(264, 20);
            this.tbRecognizedDirection.TabIndex = 2;
            this.tbRecognizedDirection.Click += new System.EventHandler(this.tbRecognizedDirection_Click);
            this.tbRecognizedDirection.TextChanged += new System.EventHandler(this.cbRecognizedDoctype_TextChanged);
            this.tbRecognizedDirection.KeyDown += new System.Windows.Forms.KeyEventHandler(this.cbRecognizedDoctype_KeyDown);
            // 
            // tbCompletedDirection
            // 
            this.tbCompletedDirection.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tbCompletedDirection.Enabled = false;
            this.tbCompletedDirection.Location = new System.Drawing.Point(640, 16);
            this.tbCompletedDirection.Name = "tbCompletedDirection";
            this.tbCompletedDirection.ReadOnly = true;
            this.tbCompletedDirection.Size = new System.Drawing.Size(129, 20);
            this.tbCompletedDirection.TabIndex = 12;
            // 
            // panel2
            // 
            this.panel2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel2.Location = new System.Drawing.Point(773, 14);
            this.panel2.Margin = new System.Windows.Forms.Padding(1);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(98, 26);
            this.panel2.TabIndex = 3;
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
            this.lblFieldCaption.Text = "Dokumentenrichtung";
            this.lblFieldCaption.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lblRecorded
            // 
            this.lblRecorded.AutoSize = true;
            this.lblRecorded.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblRecorded.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblRecorded.Location = new System.Drawing.Point(640, 0);
            this.lblRecorded.Name = "lblRecorded";
            this.lblRecorded.Size = new System.Drawing.Size(129, 13);
            this.lblRecorded.TabIndex = 13;
            this.lblRecorded.Text = "Erfasstes Fachwissen";
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.lblRecSourceIcon);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel1.Location = new System.Drawing.Point(335, 13);
            this.panel1.Margin = new System.Windows.Forms.Padding(0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(32, 28);
            this.panel1.TabIndex = 0;
            // 
            // lblRecSourceIcon
            // 
            this.lblRecSourceIcon.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblRecSourceIcon.Location = new System.Drawing.Point(0, 0);
            this.lblRecSourceIcon.Name = "lblRecSourceIcon";
            this.lblRecSourceIcon.Size = new System.Drawing.Size(32, 28);
            this.lblRecSourceIcon.TabIndex = 2;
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
            this.headlineLabel.Size = new System.Drawing.Size(124, 13);
            this.headlineLabel.TabIndex = 0;
            this.headlineLabel.Text = "Dokumentenrichtung";
            // 
            // DocumentDirectionControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoSize = true;
            this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.Controls.Add(this.tableLayoutPanel1);
            this.Controls.Add(this.panCaption);
            this.Name = "DocumentDirectionControl";
            this.Size = new System.Drawing.Size(974, 71);
            this.Click += new System.EventHandler(this.DocumentDirectionControl_Click);
            this.Enter += new System.EventHandler(this.DoctypeFieldElementControl_Enter);
            this.GotFocus += new System.EventHandler(this.DocumentDirectionControl_GotFocus);
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            this.panel1.ResumeLayout(false);
            this.panCaption.ResumeLayout(false);
            this.panCaption.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.ContextMenuStrip cmDel;
        private System.Windows.Forms.Label lblRecSourceIcon;
        private System.Windows.Forms.ToolTip toolTip1;
        private System.Windows.Forms.Label lblRecognized;
        private System.Windows.Forms.TextBox tbRecognizedDirection;
        private System.Windows.Forms.Panel panCaption;
        private System.Windows.Forms.Label headlineLabel;
        private System.Windows.Forms.Panel panel2;
        private System.Windows.Forms.TextBox tbCompletedDirection;
        private System.Windows.Forms.Label lblRecorded;
        private System.Windows.Forms.Label lblFieldCaption;
    }
}

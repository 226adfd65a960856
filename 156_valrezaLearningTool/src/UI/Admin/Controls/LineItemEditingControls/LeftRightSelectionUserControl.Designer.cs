namespace valreza.LearningTool.UI.Admin.Controls.LineItemEditingControls
{
    partial class LeftRightSelectionUserControl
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
            this._rightListBox = new DevExpress.XtraEditors.ListBoxControl();
            this._leftListBox = new DevExpress.XtraEditors.ListBoxControl();
            this.RightLabel = new System.Windows.Forms.Label();
            this.LeftLabel = new System.Windows.Forms.Label();
            this.btnMoveDown = new valreza.CaptureThis.Common.Presentation.CaptureThisIconButton();
            this.btnMoveUp = new valreza.CaptureThis.Common.Presentation.CaptureThisIconButton();
            this.leftToRightButton = new valreza.CaptureThis.Common.Presentation.CaptureThisIconButton();
            this.rightToLeftButton = new valreza.CaptureThis.Common.Presentation.CaptureThisIconButton();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.toolTip1 = new System.Windows.Forms.ToolTip();
            ((System.ComponentModel.ISupportInitialize)(this._rightListBox)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._leftListBox)).BeginInit();
            this.tableLayoutPanel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // _rightListBox
            // 
            this._rightListBox.Cursor = System.Windows.Forms.Cursors.Default;
            this._rightListBox.Dock = System.Windows.Forms.DockStyle.Fill;
            this._rightListBox.Location = new System.Drawing.Point(279, 16);
            this._rightListBox.Name = "_rightListBox";
            this.tableLayoutPanel1.SetRowSpan(this._rightListBox, 3);
            this._rightListBox.SelectionMode = System.Windows.Forms.SelectionMode.MultiExtended;
            this._rightListBox.Size = new System.Drawing.Size(212, 363);
            this._rightListBox.TabIndex = 43;
            this._rightListBox.SelectedIndexChanged += new System.EventHandler(this._rightListBox_SelectedIndexChanged);
            this._rightListBox.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this._rightListBox_MouseDoubleClick);
            this._rightListBox.MouseHover += new System.EventHandler(this._rightListBox_MouseHover);
            // 
            // _leftListBox
            // 
            this._leftListBox.Cursor = System.Windows.Forms.Cursors.Default;
            this._leftListBox.Dock = System.Windows.Forms.DockStyle.Fill;
            this._leftListBox.Location = new System.Drawing.Point(32, 16);
            this._leftListBox.Name = "_leftListBox";
            this.tableLayoutPanel1.SetRowSpan(this._leftListBox, 3);
            this._leftListBox.SelectionMode = System.Windows.Forms.SelectionMode.MultiExtended;
            this._leftListBox.Size = new System.Drawing.Size(212, 363);
            this._leftListBox.TabIndex = 42;
            this._leftListBox.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this._leftListBox_MouseDoubleClick);
            this._leftListBox.MouseHover += new System.EventHandler(this._leftListBox_MouseHover);
            // 
            // RightLabel
            // 
            this.RightLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.RightLabel.Location = new System.Drawing.Point(279, 0);
            this.RightLabel.Name = "RightLabel";
            this.RightLabel.Size = new System.Drawing.Size(212, 13);
            this.RightLabel.TabIndex = 46;
            this.RightLabel.Text = "<Right>";
            // 
            // LeftLabel
            // 
            this.LeftLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.LeftLabel.Location = new System.Drawing.Point(32, 0);
            this.LeftLabel.Name = "LeftLabel";
            this.LeftLabel.Size = new System.Drawing.Size(212, 13);
            this.LeftLabel.TabIndex = 47;
            this.LeftLabel.Text = "<Left>";
            // 
            // btnMoveDown
            // 
            this.btnMoveDown.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(230)))), ((int)(((byte)(230)))), ((int)(((byte)(230)))));
            this.btnMoveDown.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.btnMoveDown.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnMoveDown.ForeColor = System.Drawing.Color.Black;
            this.btnMoveDown.Image = null;
            this.btnMoveDown.Location = new System.Drawing.Point(3, 45);
            this.btnMoveDown.MaximumSize = new System.Drawing.Size(32, 25);
            this.btnMoveDown.MinimumSize = new System.Drawing.Size(20, 20);
            this.btnMoveDown.Name = "btnMoveDown";
            this.btnMoveDown.Size = new System.Drawing.Size(23, 23);
            this.btnMoveDown.TabIndex = 49;
            this.btnMoveDown.UseVisualStyleBackColor = false;
            this.btnMoveDown.Click += new System.EventHandler(this.btnMoveDown_Click);
            // 
            // btnMoveUp
            // 
            this.btnMoveUp.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(230)))), ((int)(((byte)(230)))), ((int)(((byte)(230)))));
            this.btnMoveUp.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.btnMoveUp.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnMoveUp.ForeColor = System.Drawing.Color.Black;
            this.btnMoveUp.Image = null;
            this.btnMoveUp.Location = new System.Drawing.Point(3, 16);
            this.btnMoveUp.MaximumSize = new System.Drawing.Size(32, 25);
            this.btnMoveUp.MinimumSize = new System.Drawing.Size(20, 20);
            this.btnMoveUp.Name = "btnMoveUp";
            this.btnMoveUp.Size = new System.Drawing.Size(23, 23);
            this.btnMoveUp.TabIndex = 48;
            this.btnMoveUp.UseVisualStyleBackColor = false;
            this.btnMoveUp.Click += new System.EventHandler(this.btnMoveUp_Click);
            // 
            // leftToRightButton
            // 
            this.leftToRightButton.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(230)))), ((int)(((byte)(230)))), ((int)(((byte)(230)))));
            this.leftToRightButton.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.leftToRightButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.leftToRightButton.ForeColor = System.Drawing.Color.Black;
            this.leftToRightButton.Image = null;
            this.leftToRightButton.Location = new System.Drawing.Point(250, 16);
            this.leftToRightButton.MaximumSize = new System.Drawing.Size(32, 25);
            this.leftToRightButton.MinimumSize = new System.Drawing.Size(20, 20);
            this.leftToRightButton.Name = "leftToRightButton";
            this.leftToRightButton.Size = new System.Drawing.Size(23, 23);
            this.leftToRightButton.TabIndex = 45;
            this.leftToRightButton.UseVisualStyleBackColor = false;
            this.leftToRightButton.Click += new System.EventHandler(this.removeLineItemTypeButton_Click);
            // 
            // rightToLeftButton
            // 
            this.rightToLeftButton.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(230)))), ((int)(((byte)(230)))), ((int)(((byte)(230)))));
            this.rightToLeftButton.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.rightToLeftButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.rightToLeftButton.ForeColor = System.Drawing.Color.Black;
            this.rightToLeftButton.Image = null;
            this.rightToLeftButton.Location = new System.Drawing.Point(250, 45);
            this.rightToLeftButton.MaximumSize = new System.Drawing.Size(32, 25);
            this.rightToLeftButton.MinimumSize = new System.Drawing.Size(20, 20);
            this.rightToLeftButton.Name = "rightToLeftButton";
            this.rightToLeftButton.Size = new System.Drawing.Size(23, 23);
            this.rightToLeftButton.TabIndex = 44;
            this.rightToLeftButton.UseVisualStyleBackColor = false;
            this.rightToLeftButton.Click += new System.EventHandler(this.addLineItemTypeButton_Click);
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tableLayoutPanel1.ColumnCount = 4;
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableLayoutPanel1.Controls.Add(this.btnMoveDown, 0, 2);
            this.tableLayoutPanel1.Controls.Add(this.LeftLabel, 1, 0);
            this.tableLayoutPanel1.Controls.Add(this.rightToLeftButton, 2, 2);
            this.tableLayoutPanel1.Controls.Add(this.RightLabel, 3, 0);
            this.tableLayoutPanel1.Controls.Add(this.btnMoveUp, 0, 1);
            this.tableLayoutPanel1.Controls.Add(this.leftToRightButton, 2, 1);
            this.tableLayoutPanel1.Controls.Add(this._rightListBox, 3, 1);
            this.tableLayoutPanel1.Controls.Add(this._leftListBox, 1, 1);
            this.tableLayoutPanel1.Location = new System.Drawing.Point(3, 3);
            this.tableLayoutPanel1.MaximumSize = new System.Drawing.Size(500, 1200);
            this.tableLayoutPanel1.MinimumSize = new System.Drawing.Size(400, 100);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 4;
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel1.Size = new System.Drawing.Size(494, 382);
            this.tableLayoutPanel1.TabIndex = 50;
            // 
            // LeftRightSelectionUserControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.tableLayoutPanel1);
            this.Name = "LeftRightSelectionUserControl";
            this.Size = new System.Drawing.Size(500, 388);
            ((System.ComponentModel.ISupportInitialize)(this._rightListBox)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._leftListBox)).EndInit();
            this.tableLayoutPanel1.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        private valreza.CaptureThis.Common.Presentation.CaptureThisIconButton leftToRightButton;
        private valreza.CaptureThis.Common.Presentation.CaptureThisIconButton rightToLeftButton;
        private DevExpress.XtraEditors.ListBoxControl _rightListBox;
        private DevExpress.XtraEditors.ListBoxControl _leftListBox;
        private System.Windows.Forms.Label RightLabel;
        private System.Windows.Forms.Label LeftLabel;
        private valreza.CaptureThis.Common.Presentation.CaptureThisIconButton btnMoveDown;
        private valreza.CaptureThis.Common.Presentation.CaptureThisIconButton btnMoveUp;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private System.Windows.Forms.ToolTip toolTip1;
    }
}

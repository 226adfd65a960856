/*
 * A composite Windows Forms control that pairs a text box with a "..." button. Clicking the button
 * calls an open-file, folder-browser or save-file dialog extension on the inner text box, chosen
 * by ButtonClickBehavior. The control's Text reads and writes that inner text box. The
 * IUserControl region exposes the control's own position, size, visibility and tab settings
 * through explicit interface members that forward to the base Control.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using valreza.AF.Presentation.Extensions;

namespace valreza.AF.Presentation.Controls
{
    public class FileOrFolderTextbox : UserControl, IUserControl
    {
        /// <summary>
        /// The child controls must be built here first, because the Text property dereferences the
        /// inner text box.
        /// </summary>
        public FileOrFolderTextbox()
        {
            InitializeComponent();
        }

        public ButtonClickBehavior ButtonClickBehavior { get; set; }

        private void selectFileOrFolderButton_Click(object sender, EventArgs e)
        {
            // A ButtonClickBehavior value not listed below matches no case, so the click does
            // nothing.
            switch (ButtonClickBehavior)
            {
                case ButtonClickBehavior.OpenFile:
                    // The open and save dialogs get an empty string argument, while the folder
                    // browser takes none.
                    fileOrFolderTextBox.ShowOpenFileDialog("");
                    break;

                case ButtonClickBehavior.FolderBrowser:
                    fileOrFolderTextBox.ShowFolderBrowserDialog();
                    break;

                case ButtonClickBehavior.SaveFile:
                    fileOrFolderTextBox.ShowSaveFileDialog("");
                    break;
            }
         }

        /// <summary>
        /// The text is stored only in the inner text box, so the UserControl's own base Text is
        /// never set.
        /// </summary>
        public override String Text
        {
            get { return fileOrFolderTextBox.Text; }
            set { fileOrFolderTextBox.Text = value; }
        }

        #region UserControl members

        protected override void Dispose(bool disposing)
        {
            // The designer container is disposed only on explicit disposal, not during
            // finalization. The base call then disposes the child controls.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The text box is anchored left and right and the button only right. Widening the control
        /// stretches the text box, and the button stays at the right edge.
        /// </summary>
        private void InitializeComponent()
        {
            this.fileOrFolderTextBox = new System.Windows.Forms.TextBox();
            this.selectFileOrFolderButton = new DevExpress.XtraEditors.SimpleButton();
            this.SuspendLayout();
            // 
            // fileOrFolderTextBox
            // 
            this.fileOrFolderTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.fileOrFolderTextBox.Location = new System.Drawing.Point(3, 4);
            this.fileOrFolderTextBox.Name = "fileOrFolderTextBox";
            this.fileOrFolderTextBox.Size = new System.Drawing.Size(236, 20);
            this.fileOrFolderTextBox.TabIndex = 0;
            // 
            // selectFileOrFolderButton
            // 
            this.selectFileOrFolderButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Right)));
            this.selectFileOrFolderButton.Location = new System.Drawing.Point(245, 3);
            this.selectFileOrFolderButton.Name = "selectFileOrFolderButton";
            this.selectFileOrFolderButton.Size = new System.Drawing.Size(30, 23);
            this.selectFileOrFolderButton.TabIndex = 1;
            this.selectFileOrFolderButton.Text = "...";
            this.selectFileOrFolderButton.Click += new System.EventHandler(this.selectFileOrFolderButton_Click);
            // 
            // FileOrFolderTextbox
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.selectFileOrFolderButton);
            this.Controls.Add(this.fileOrFolderTextBox);
            this.Name = "FileOrFolderTextbox";
            this.Size = new System.Drawing.Size(278, 30);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        private IContainer components;
        private TextBox fileOrFolderTextBox;
        private DevExpress.XtraEditors.SimpleButton selectFileOrFolderButton;

        #endregion

        #region IUserControl

        /// <summary>
        /// Each member calls base explicitly, so the interface members do not call back into
        /// themselves.
        /// </summary>
        bool IControl.IsDisposed
        {
            get { return base.IsDisposed; }
        }

        int IControl.TabIndex
        {
            get { return base.TabIndex; }
            set { base.TabIndex = value; }
        }

        bool IControl.TabStop
        {
            get { return base.TabStop; }
            set { base.TabStop = value; }
        }

        Point IControl.Location
        {
            get { return base.Location; }
            set { base.Location = value; }
        }

        Region IControl.Region
        {
            get { return base.Region; }
            set { base.Region = value; }
        }

        int IControl.Top
        {
            get { return base.Top; }
            set { base.Top = value; }
        }

        int IControl.Width
        {
            get { return base.Width; }
            set { base.Width = value; }
        }

        int IControl.Height
        {
            get { return base.Height; }
            set { base.Height = value; }
        }

        int IControl.Bottom
        {
            get { return base.Bottom; }
        }

        int IControl.Left
        {
            get { return base.Left; }
            set { base.Left = value; }
        }

        Control IControl.TopLevelControl
        {
            get { return base.TopLevelControl; }
        }

        bool IControl.UseWaitCursor
        {
            get { return base.UseWaitCursor; }
            set { base.UseWaitCursor = value; }
        }

        bool IControl.Visible
        {
            get { return base.Visible; }
            set { base.Visible = value; }
        }

        bool IControl.IsHandleCreated
        {
            get { return base.IsHandleCreated; }
        }

        String IControl.Name
        {
            get { return base.Name; }
            set { base.Name = value; }
        }

        Control IControl.Parent
        {
            get { return base.Parent; }
            set { base.Parent = value; }
        }

        Padding IControl.Margin
        {
            get { return base.Margin; }
            set { base.Margin = value; }
        }

        #endregion
    }
}

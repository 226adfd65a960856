/*
 * Provides a modal dialog that asks for a line or a block of text under an optional heading.
 * CreateInputBox builds the form, choosing single or multiline mode, Enter handling and border
 * style, and fills in title, heading, text and selection through ShowMessage. ShowDialog shows the
 * form and returns the typed text on Ok, or the preset text otherwise. Obsolete overloads forward
 * to the current ones.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using valreza.AF.Presentation.Forms;

namespace valreza.AF.Presentation
{
    public class InputBox : FormBase
    {
        private readonly ToolTip _toolTip;
        private IContainer components;
        private SimpleButton btnOk;
        private Label lblHeadInfo;
        private TextBox txtInput;
        private SimpleButton btnCancel;
        private Panel panel1;
        private TableLayoutPanel tableLayoutPanel1;

        public InputBox()
        {
            InitializeComponent();
            btnOk.Text = Resource.Ok;
            btnCancel.Text = Resource.Cancel;
            _toolTip = new ToolTip();
            _toolTip.Active = true;
            // Setting AutomaticDelay recalculates the other delays, so the explicit values that
            // follow must come after it; all are in milliseconds, giving a 30 ms wait and a 10
            // second display.
            _toolTip.AutomaticDelay = 30;
            _toolTip.AutoPopDelay = 10000;
            _toolTip.InitialDelay = 30;
            _toolTip.ReshowDelay = 200;
            _toolTip.ShowAlways = true;
        }

        private void btnClose_Click(object sender, EventArgs e)
        {
            // Setting OK here lets ShowDialog tell this button apart from Cancel or closing the
            // window.
            DialogResult = DialogResult.OK;
            Close();
        }

        [Obsolete("use InputText")]
        public string GetInputText()
        {
            return InputText;
        }

        public string InputText
        {
            get { return TextBox.Text; }
            set { TextBox.Text = value; }
        }

        public string HeadInfo
        {
            get { return HeadInfoLabel.Text; }
            set
            {
                // Empty or whitespace hides the label but leaves its previous text and tooltip in
                // place.
                if (!string.IsNullOrWhiteSpace(value))
                {
                    _toolTip.SetToolTip(HeadInfoLabel, value);
                    HeadInfoLabel.Text = value;
                    HeadInfoLabel.Visible = true;
                }
                else
                {
                    HeadInfoLabel.Visible = false;
                }
            }
        }

        public bool UseSystemPasswordChar
        {
            get { return txtInput.UseSystemPasswordChar; }
            set { txtInput.UseSystemPasswordChar = value; }
        }

        public char PasswordChar
        {
            get { return txtInput.PasswordChar; }
            set { txtInput.PasswordChar = value; }
        }

        public Label HeadInfoLabel
        {
            get { return lblHeadInfo; }
        }

        public TextBox TextBox
        {
            get { return txtInput; }
        }

        public ToolTip ToolTip
        {
            get { return _toolTip; }
        }

        public bool CloseOnEnter
        {
            // Enter presses Ok only while Ok is the AcceptButton; CreateInputBox turns this off
            // for multiline input, so Enter stays with the text box there.
            get { return AcceptButton == btnOk; }
            set { AcceptButton = value ? btnOk : null; }
        }

        public void ShowMessage(string preSelectedText, string formTitle, string message, bool selectFullText = false)
        {
            try
            {
                Text = formTitle ?? string.Empty;
                HeadInfo = message ?? string.Empty;
                txtInput.Text = preSelectedText ?? string.Empty;
                txtInput.Focus();
                // With selectFullText the whole preset text is selected, so typing replaces it;
                // otherwise the caret sits after the last character with nothing selected.
                if (selectFullText)
                {
                    txtInput.SelectAll();
                }
                else
                {
                    txtInput.SelectionStart = txtInput.Text.Length;
                    txtInput.SelectionLength = 0;
                }
            }
            catch (Exception ex)
            {
                // Any failure while filling the form is shown as a message box with the exception
                // text instead of reaching the caller.
                MessageBoxAdapter.Show(ex.ToString(), "Fataler Fehler", MessageBoxButtons.OK, MessageBoxIcon.Hand,
                    MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
            }
        }

        [Obsolete("use ShowDialog")]
        public static string Show(string preSelectedText, string headMessage = "", bool resizeAble = true, bool showHeadline = true,
            bool multiLine = false, bool selectText = false)
        {
            // showHeadline is not passed on; headMessage serves as both the window title and the
            // message.
            return ShowDialog(preSelectedText, headMessage, headMessage, resizeAble, multiLine, selectText);
        }

        public static string ShowDialog(string preSelectedText, string formTitle = "", string message = "", bool resizeAble = true, 
            bool multiLine = false, bool selectText = false)
        {
            using (InputBox box = CreateInputBox(preSelectedText, formTitle, message, resizeAble, multiLine, selectText))
            { 
            string ret;
            // Only OK returns the edited text; Cancel, Escape or closing the window yields
            // preSelectedText, so a cancel looks the same to the caller as an unchanged entry.
            if (box.ShowDialog() == DialogResult.OK)
            {
                ret = box.GetInputText();
            }
            else
            {
                ret = preSelectedText;
            }

            return ret;
            }
        }

        [Obsolete("use CreateInputBox without 'bool showHeadline'")]
        public static InputBox CreateInputBox(string preSelectedText, string headMessage, bool resizeAble,
            bool showHeadline, bool multiLine = false, bool selectText = false)
        {
            return CreateInputBox(preSelectedText, headMessage, headMessage, resizeAble, multiLine, selectText);
        }

        public static InputBox CreateInputBox(string preSelectedText, string formTitle = "", string message = "", 
            bool resizeAble = true, bool multiLine = false, bool selectText = false)
        {
            InputBox box = new InputBox();
            box.txtInput.Multiline = multiLine;
            // Pinning the maximum height to the minimum height means a single-line box can only be
            // widened, up to 2000 pixels.
            if (!multiLine) box.MaximumSize = new Size(2000, box.MinimumSize.Height);
            box.CloseOnEnter = !multiLine;
            box.ShowMessage(preSelectedText,formTitle, message, selectText);
            if (resizeAble)
                box.FormBorderStyle = FormBorderStyle.SizableToolWindow;
            else
                box.FormBorderStyle = FormBorderStyle.FixedToolWindow;
            return box;
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
            Close();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Lays out a one-column table: the heading row sizes to its content, the text box row
        /// takes the remaining height, and the button row is 30 pixels high. The text box starts
        /// multiline here, and CreateInputBox sets the mode for each call.
        /// </summary>
        private void InitializeComponent()
        {
            btnOk = new SimpleButton();
            lblHeadInfo = new Label();
            txtInput = new TextBox();
            btnCancel = new SimpleButton();
            panel1 = new Panel();
            tableLayoutPanel1 = new TableLayoutPanel();
            panel1.SuspendLayout();
            tableLayoutPanel1.SuspendLayout();
            SuspendLayout();
            // 
            // btnOk
            // 
            btnOk.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            btnOk.DialogResult = DialogResult.Cancel;
            btnOk.Location = new Point(222, 0);
            btnOk.Name = "btnOk";
            btnOk.Size = new Size(75, 23);
            btnOk.TabIndex = 1;
            btnOk.Text = "Ok";
            btnOk.Click += btnClose_Click;
            // 
            // lblHeadInfo
            // 
            lblHeadInfo.AutoSize = true;
            lblHeadInfo.Dock = DockStyle.Fill;
            lblHeadInfo.Location = new Point(3, 3);
            lblHeadInfo.Margin = new Padding(3);
            lblHeadInfo.Name = "lblHeadInfo";
            lblHeadInfo.Padding = new Padding(3);
            lblHeadInfo.Size = new Size(381, 19);
            lblHeadInfo.TabIndex = 1;
            lblHeadInfo.Text = "lblHeadInfo";
            // 
            // txtInput
            // 
            txtInput.Dock = DockStyle.Fill;
            txtInput.Location = new Point(3, 28);
            txtInput.Multiline = true;
            txtInput.Name = "txtInput";
            txtInput.ScrollBars = ScrollBars.Vertical;
            txtInput.Size = new Size(381, 82);
            txtInput.TabIndex = 0;
            // 
            // btnCancel
            // 
            btnCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            btnCancel.DialogResult = DialogResult.Cancel;
            btnCancel.Location = new Point(303, 0);
            btnCancel.Name = "btnCancel";
            btnCancel.Size = new Size(75, 23);
            btnCancel.TabIndex = 2;
            btnCancel.Text = "Abbrechen";
            btnCancel.Click += btnCancel_Click;
            // 
            // panel1
            // 
            panel1.Controls.Add(btnOk);
            panel1.Controls.Add(btnCancel);
            panel1.Dock = DockStyle.Fill;
            panel1.Location = new Point(3, 116);
            panel1.Name = "panel1";
            panel1.Size = new Size(381, 24);
            panel1.TabIndex = 3;
            // 
            // tableLayoutPanel1
            // 
            tableLayoutPanel1.ColumnCount = 1;
            tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            tableLayoutPanel1.Controls.Add(txtInput, 0, 1);
            tableLayoutPanel1.Controls.Add(panel1, 0, 2);
            tableLayoutPanel1.Controls.Add(lblHeadInfo, 0, 0);
            tableLayoutPanel1.Dock = DockStyle.Fill;
            tableLayoutPanel1.Location = new Point(0, 0);
            tableLayoutPanel1.Name = "tableLayoutPanel1";
            tableLayoutPanel1.RowCount = 3;
            tableLayoutPanel1.RowStyles.Add(new RowStyle());
            tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Absolute, 30F));
            tableLayoutPanel1.Size = new Size(387, 143);
            tableLayoutPanel1.TabIndex = 4;
            // 
            // InputBox
            // 
            AcceptButton = btnOk;
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            CancelButton = btnCancel;
            ClientSize = new Size(387, 143);
            Controls.Add(tableLayoutPanel1);
            MaximizeBox = false;
            MaximumSize = new Size(800, 600);
            MinimizeBox = false;
            MinimumSize = new Size(228, 128);
            Name = "InputBox";
            ShowIcon = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            Text = "";
            panel1.ResumeLayout(false);
            tableLayoutPanel1.ResumeLayout(false);
            tableLayoutPanel1.PerformLayout();
            ResumeLayout(false);
        }
    }
}

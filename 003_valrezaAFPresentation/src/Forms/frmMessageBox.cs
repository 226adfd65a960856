/*
 * Builds and shows the program's modal message box. The static Show overloads and Show4Adapter all
 * go through CreateForm, which fills the designer's controls and wires each button to a result.
 * They then show the form and read Result before it is disposed.
 */
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraEditors;

namespace valreza.AF.Presentation.Forms
{
    /// <summary>
    /// The program's message box: text, optional detail text, up to three buttons plus a cancel
    /// button (an empty caption leaves a button out) and an optional check box. Result names the
    /// button that closed it; closing it any other way gives Cancel.
    /// </summary>
    public partial class frmMessageBox : frmMessageBoxBase
    {
        public frmMessageBox()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Stays Cancel unless a button click sets it, so closing the box from the title bar yields
        /// Cancel.
        /// </summary>
        public CustomDialogResult Result { get; private set; } = CustomDialogResult.Cancel;

        public bool CheckBoxChecked => checkBox.Checked;

        public static CustomDialogResult Show(string text, string caption = null, CustomMessageBoxIcon icon = CustomMessageBoxIcon.Information, string detailMessage = "",
            string button1Text = null, string button2Text = "", string button3Text = "", string buttonCancelText = "")
        {
            // A null first caption becomes the localized Ok text while the other buttons default
            // to empty and stay hidden, so Show("Saved") gives a single Ok button. With no owner
            // the box is centred on the screen.
            return Show4Adapter(null, text, caption, icon, detailMessage, button1Text ?? Resource.Ok, button2Text, button3Text, buttonCancelText);
        }

        public static CustomDialogResult Show(string text, string caption, CustomMessageBoxIcon icon, string detailMessage, string button1Text, out bool checkBoxChecked,
            string button2Text, string button3Text, string buttonCancelText, string checkBoxText)
        {
            // Shows the check box, labelled with the DontShowAgain resource text when no text is
            // given. The box is never top-most and has no owner.
            using (var form = CreateForm(text, caption, icon, detailMessage, button1Text, button2Text, button3Text, buttonCancelText,
                       true, false, string.IsNullOrEmpty(checkBoxText) ? Resource.DontShowAgain : checkBoxText, null))
            {
                form.ShowDialog();
                // The check box state must be read here, before the using block disposes the form.
                checkBoxChecked = form.CheckBoxChecked;
                return form.Result;
            }
        }

        /// <summary>An OK box with a check box of the given text, whose state comes back in checkBoxChecked.</summary>
        public static CustomDialogResult Show(string text, string caption, CustomMessageBoxIcon icon, string detailMessage, string checkBoxText, out bool checkBoxChecked)
        {
            return Show(text, caption, icon, detailMessage, Resource.Ok, out checkBoxChecked, "", "", "", checkBoxText);
        }

        public static CustomDialogResult Show4Adapter(IWin32Window owner, string text, string caption, CustomMessageBoxIcon icon, string detailMessage,
            string button1Text, string button2Text, string button3Text, string buttonCancelText)
        {
            // No check box and not top-most. The owner goes to ShowDialog, and only a null owner
            // makes CreateForm centre the box on the screen.
            using (var form = CreateForm(text, caption, icon, detailMessage, button1Text, button2Text, button3Text, buttonCancelText, false, false, "", owner))
            {
                form.ShowDialog(owner);
                return form.Result;
            }
        }

        public static frmMessageBox CreateForm(string text, string caption, CustomMessageBoxIcon icon, string detailMessage, string button1Text, string button2Text,
            string button3Text, string buttonCancelText, bool showCheckBox, bool topMost, string checkBoxText, IWin32Window owner)
        {
            var form = new frmMessageBox { Text = caption ?? string.Empty, TopMost = topMost };
            form.messageLabel.Text = text;
            form.detailMemo.Text = detailMessage;
            form.detailMemo.Visible = !string.IsNullOrEmpty(detailMessage);
            // Each form gets its own bitmap made from the chosen system icon.
            form.iconPictureBox.Image = GetIcon(icon).ToBitmap();
            form.checkBox.Text = checkBoxText;
            form.checkBox.Visible = showCheckBox;
            form.SetupButton(form.button1, button1Text, CustomDialogResult.Button1);
            form.SetupButton(form.button2, button2Text, CustomDialogResult.Button2);
            form.SetupButton(form.button3, button3Text, CustomDialogResult.Button3);
            form.SetupButton(form.buttonCancel, buttonCancelText, CustomDialogResult.Cancel);
            // Enter triggers button1; Esc is mapped only when a cancel caption makes that button
            // visible.
            form.AcceptButton = form.button1;
            if (form.buttonCancel.Visible)
            {
                form.CancelButton = form.buttonCancel;
            }

            if (owner == null)
            {
                // With an owner, the start position is left as the form already has it.
                form.StartPosition = FormStartPosition.CenterScreen;
            }

            return form;
        }

        private void SetupButton(SimpleButton button, string caption, CustomDialogResult result)
        {
            button.Text = caption;
            button.Visible = !string.IsNullOrEmpty(caption);
            // Every button closes the form with DialogResult.OK, so ShowDialog's return value does
            // not tell which button was pressed. Callers must read Result, which the handler sets
            // before closing. Each form is built fresh, so every button gets this handler only
            // once.
            button.Click += (sender, e) =>
            {
                Result = result;
                DialogResult = DialogResult.OK;
                Close();
            };
        }

        private static Icon GetIcon(CustomMessageBoxIcon icon)
        {
            // Question and Confirm share the question icon; any other value, including
            // Information, falls back to the information icon.
            switch (icon)
            {
                case CustomMessageBoxIcon.Error:
                    return SystemIcons.Error;
                case CustomMessageBoxIcon.Warning:
                    return SystemIcons.Warning;
                case CustomMessageBoxIcon.Question:
                case CustomMessageBoxIcon.Confirm:
                    return SystemIcons.Question;
                default:
                    return SystemIcons.Information;
            }
        }
    }
}

/*
 * Routes standard Windows Forms message-box calls to the custom frmMessageBox form. Each public
 * entry point turns the MessageBoxIcon into a CustomMessageBoxIcon and picks localized button
 * labels from Resource for the requested MessageBoxButtons layout. It then hands both to
 * frmMessageBox. The modal Show path converts the pressed slot, a CustomDialogResult, back into a
 * DialogResult, so slot positions must stay in step between GetMessageBoxText and
 * ConvertToDialogResult. The overloads without an owner pass a null owner to their full forms, and
 * ShowInfoMessageBox forwards to a separate InfoMessageBox dialog.
 */
using System.Drawing;
using System.Windows.Forms;

namespace valreza.AF.Presentation.Forms
{
    public static class MessageBoxAdapter
    {
        /// <summary>
        /// Behaves like the owner overload, with owner set to null, for callers that have no parent
        /// window.
        /// </summary>
        public static DialogResult Show(string text, string caption = null, MessageBoxButtons messageBoxButtons = MessageBoxButtons.OK, MessageBoxIcon messageBoxIcon = MessageBoxIcon.None, MessageBoxDefaultButton messageBoxDefaultButton = MessageBoxDefaultButton.Button1, MessageBoxOptions messageBoxOptions = MessageBoxOptions.DefaultDesktopOnly)
        {
            return Show(null, text, caption, messageBoxButtons, messageBoxIcon, messageBoxDefaultButton, messageBoxOptions);
        }

        /// <summary>
        /// Behaves like the owner overload of CreateMessageBoxAsNonDialog, with a null owner.
        /// </summary>
        public static frmMessageBox CreateMessageBoxAsNonDialog(string text, string caption = null, MessageBoxButtons messageBoxButtons = MessageBoxButtons.OK, MessageBoxIcon messageBoxIcon = MessageBoxIcon.None, MessageBoxDefaultButton messageBoxDefaultButton = MessageBoxDefaultButton.Button1, MessageBoxOptions messageBoxOptions = MessageBoxOptions.DefaultDesktopOnly)
        {
            return CreateMessageBoxAsNonDialog(null, text, caption, messageBoxButtons, messageBoxIcon, messageBoxDefaultButton, messageBoxOptions);
        }

        public static DialogResult Show(IWin32Window owner, string text, string caption = null, MessageBoxButtons messageBoxButtons = MessageBoxButtons.OK, MessageBoxIcon messageBoxIcon = MessageBoxIcon.None, MessageBoxDefaultButton messageBoxDefaultButton = MessageBoxDefaultButton.Button1, MessageBoxOptions messageBoxOptions = MessageBoxOptions.DefaultDesktopOnly)
        {
            // With the default MessageBoxIcon.None this yields Information, so a plain call still
            // shows an icon.
            CustomMessageBoxIcon customMessageBoxIcon = GetCustomMessageBoxIcon(messageBoxIcon);
            // This API takes no detail text, so the form always receives an empty detail message.
            string detailMessage = string.Empty;
            // Labels are assigned by slot: three numbered buttons plus a separate cancel slot. An
            // empty string is what this adapter passes for a slot the layout does not use.
            GetMessageBoxText(messageBoxButtons, out var buttonCancelText, out var button1Text, out var button2Text, out var button3Text);
            // The form reports which slot was pressed rather than a DialogResult, so that slot
            // must be translated back for the chosen layout.
            CustomDialogResult result = frmMessageBox.Show4Adapter(owner, text, caption, customMessageBoxIcon, detailMessage, button1Text, button2Text, button3Text, buttonCancelText);
            return ConvertToDialogResult(messageBoxButtons, result);
        }

        public static frmMessageBox CreateMessageBoxAsNonDialog(IWin32Window owner, string text, string caption = null, MessageBoxButtons messageBoxButtons = MessageBoxButtons.OK, MessageBoxIcon messageBoxIcon = MessageBoxIcon.None, MessageBoxDefaultButton messageBoxDefaultButton = MessageBoxDefaultButton.Button1, MessageBoxOptions messageBoxOptions = MessageBoxOptions.DefaultDesktopOnly)
        {
            CustomMessageBoxIcon customMessageBoxIcon = GetCustomMessageBoxIcon(messageBoxIcon);
            string detailMessage = string.Empty;
            GetMessageBoxText(messageBoxButtons, out var buttonCancelText, out var button1Text, out var button2Text, out var button3Text);
            // Unlike Show, this returns the form from CreateForm instead of a result, so the
            // caller decides when to display it and how to read its outcome. The two false flags
            // and the empty string are fixed here, and owner goes last in CreateForm's parameter
            // order.
            return frmMessageBox.CreateForm(text, caption, customMessageBoxIcon, detailMessage, button1Text, button2Text, button3Text, buttonCancelText, false, false, "", owner);
        }

        private static DialogResult ConvertToDialogResult(MessageBoxButtons messageBoxButtons, CustomDialogResult result)
        {
            // Checked before the layout switch, so a Cancel result maps to DialogResult.Cancel for
            // every layout, including OK, which gives the cancel slot no label.
            if (result == CustomDialogResult.Cancel)
            {
                return DialogResult.Cancel;
            }

            // Each case maps slots back to the meaning its labels had in GetMessageBoxText. For
            // example, YesNo with Button2 gives No, while OKCancel's Cancel arrives as the Cancel
            // result rather than as Button2.
            switch (messageBoxButtons)
            {
                case MessageBoxButtons.OK:
                    if (result == CustomDialogResult.Button1)
                    {
                        return DialogResult.OK;
                    }

                    break;
                case MessageBoxButtons.OKCancel:
                    if (result == CustomDialogResult.Button1)
                    {
                        return DialogResult.OK;
                    }

                    if (result == CustomDialogResult.Button2)
                    {
                        return DialogResult.Cancel;
                    }

                    break;
                case MessageBoxButtons.YesNo:
                    if (result == CustomDialogResult.Button1)
                    {
                        return DialogResult.Yes;
                    }

                    if (result == CustomDialogResult.Button2)
                    {
                        return DialogResult.No;
                    }

                    break;
                case MessageBoxButtons.YesNoCancel:
                    if (result == CustomDialogResult.Button1)
                    {
                        return DialogResult.Yes;
                    }

                    if (result == CustomDialogResult.Button2)
                    {
                        return DialogResult.No;
                    }

                    break;
                // Only Button1 (Retry) is mapped; the Cancel label sits in the cancel slot and is
                // handled by the check above.
                case MessageBoxButtons.RetryCancel:
                    if (result == CustomDialogResult.Button1)
                    {
                        return DialogResult.Retry;
                    }

                    break;
                case MessageBoxButtons.AbortRetryIgnore:
                    // Slots 1 and 2 return Retry and Ignore to match their labels; slot 3,
                    // labelled with Resource.Cancel in GetMessageBoxText, returns Abort.
                    if (result == CustomDialogResult.Button1)
                    {
                        return DialogResult.Retry;
                    }

                    if (result == CustomDialogResult.Button2)
                    {
                        return DialogResult.Ignore;
                    }

                    if (result == CustomDialogResult.Button3)
                    {
                        return DialogResult.Abort;
                    }

                    break;
            }

            // Reached when a slot has no meaning for the layout, such as Button2 with OK, or when
            // the layout is not listed. Callers then receive DialogResult.None.
            return DialogResult.None;
        }

        private static void GetMessageBoxText(MessageBoxButtons messageBoxButtons, out string buttonCancelText, out string button1Text, out string button2Text, out string button3Text)
        {
            // Cancel, where offered, goes in the dedicated cancel slot rather than a numbered one,
            // except in AbortRetryIgnore, where its text fills button3.
            switch (messageBoxButtons)
            {
                case MessageBoxButtons.OK:
                    button1Text = Resource.Ok;
                    button2Text = string.Empty;
                    button3Text = string.Empty;
                    buttonCancelText = string.Empty;
                    return;
                case MessageBoxButtons.OKCancel:
                    button1Text = Resource.Ok;
                    button2Text = string.Empty;
                    button3Text = string.Empty;
                    buttonCancelText = Resource.Cancel;
                    return;
                case MessageBoxButtons.YesNo:
                    button1Text = Resource.Yes;
                    button2Text = Resource.No;
                    button3Text = string.Empty;
                    buttonCancelText = string.Empty;
                    return;
                case MessageBoxButtons.YesNoCancel:
                    button1Text = Resource.Yes;
                    button2Text = Resource.No;
                    button3Text = string.Empty;
                    buttonCancelText = Resource.Cancel;
                    return;
                case MessageBoxButtons.RetryCancel:
                    button1Text = Resource.Retry;
                    button2Text = string.Empty;
                    button3Text = string.Empty;
                    buttonCancelText = Resource.Cancel;
                    return;
                case MessageBoxButtons.AbortRetryIgnore:
                    button1Text = Resource.Retry;
                    button2Text = Resource.Ignore;
                    button3Text = Resource.Cancel;
                    buttonCancelText = string.Empty;
                    return;
                // Any other layout falls back to a single OK button, but ConvertToDialogResult has
                // no case for it, so pressing that button yields DialogResult.None.
                default:
                    button1Text = Resource.Ok;
                    button2Text = string.Empty;
                    button3Text = string.Empty;
                    buttonCancelText = string.Empty;
                    break;
            }
        }

        private static CustomMessageBoxIcon GetCustomMessageBoxIcon(MessageBoxIcon messageBoxIcon)
        {
            CustomMessageBoxIcon result;
            // In the MessageBoxIcon enum, Error and Stop share Hand's value, Warning shares
            // Exclamation's and Information shares Asterisk's, so those aliases land on the same
            // cases.
            switch (messageBoxIcon)
            {
                case MessageBoxIcon.Hand:
                    result = CustomMessageBoxIcon.Error;
                    break;
                case MessageBoxIcon.Exclamation:
                    result = CustomMessageBoxIcon.Warning;
                    break;
                case MessageBoxIcon.Asterisk:
                    result = CustomMessageBoxIcon.Information;
                    break;
                case MessageBoxIcon.Question:
                    result = CustomMessageBoxIcon.Question;
                    break;
                // None and any unlisted value fall back to Information rather than showing no
                // icon.
                default:
                    result = CustomMessageBoxIcon.Information;
                    break;
            }

            return result;
        }

        /// <summary>
        /// Bypasses frmMessageBox entirely. headMessage defaults to an empty string and font to
        /// null, and both are passed as given to InfoMessageBox.Show.
        /// </summary>
        public static DialogResult ShowInfoMessageBox(string detailMessage, string headMessage = "", Font font = null)
        {
            return valreza.AF.Presentation.Dialogs.InfoMessageBox.Show(detailMessage, headMessage, font);
        }
    }
}

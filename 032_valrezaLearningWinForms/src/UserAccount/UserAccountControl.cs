/*
 * Lets a user set a new password for one given User. The constructor that takes a User chains to
 * the parameterless one, so the layout exists before the name label is filled. Typing in either
 * box recolors the repeat box through CheckPassword. Save trims both inputs, checks for empty
 * input, a length of 4 to 15 and equality, then writes ClearPassword on the user and stores it
 * through an IUserLoginService taken from the Ninject kernel. After the confirmation is
 * acknowledged with OK, the host form closes.
 */
using valreza.AF.Common;
using valreza.AF.Common.Tools;
using valreza.AF.Presentation.Forms;
using valreza.CaptureThis.Common.Presentation;
using valreza.CompletionV2.WinForm.Layout;
using valreza.Learning.Core.IServices.Login;
using valreza.Learning.Domain.Entities.Login;
using valreza.Translation;

using Ninject;

using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace valreza.Learning.WinForms.UserAccount
{
    public class UserAccountControl : ControlBase
    {
        private readonly Domain.Entities.Login.User _user;


        /// <summary>
        /// A null user throws before any label is touched; chaining to this() has already run
        /// InitializeComponent, so lblUsername exists.
        /// </summary>
        public UserAccountControl(User user) : this()
        {
            _user = user ?? throw new ArgumentNullException(nameof(user));
            this.lblUsername.Text = _user.Name;
        }

        public UserAccountControl()
        {
            InitializeComponent();
            // Translation is skipped in the designer and when DebugTools.IsVisualStudio is true,
            // so the German designer texts stay as they are.
            if ((!DesignMode) && (!DebugTools.IsVisualStudio))
            {
                Translate();
            }
        }

        private void Translate()
        {
            Text = TranslationService.Translate(Text);
            TranslationService.Translate(lblHeadlineForUser);
            TranslationService.Translate(lblPassword);
            TranslationService.Translate(lblPasswordRepeat);
            TranslationService.Translate(btnSavePassword);
        }

        private void btnSavePassword_Click(object sender, EventArgs e)
        {
            try
            {
                ValidateAndUpdatePassword(tbPassword.Text, tbPasswordRepeat.Text);
            }
            catch (Exception ex)
            {
                // Any exception from validation, the service lookup or the update is handed to
                // HandleException instead of escaping the click handler.
                this.HandleException(ex, false);
            }
        }

        private void ValidateAndUpdatePassword(string clearPassword, string passwordConfirmation)
        {
            // Trimming happens only here, while the live check uses the raw text; for example "abc
            // " colors the repeat box as valid (length 4) but is rejected after trimming to "abc".
            clearPassword = clearPassword.Trim();
            passwordConfirmation = passwordConfirmation.Trim();

            if (clearPassword.Length == 0 || passwordConfirmation.Length == 0)
            {
                string message = TranslationService.Translate(TranslationKeys.PleaseInsertPassword);
                string title = TranslationService.Translate(TranslationKeys.Unvollständige_Eingabe);
                MessageBoxAdapter.Show(message, title, MessageBoxButtons.OK, MessageBoxIcon.Hand, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
            }
            else if (clearPassword.Length > 15 || clearPassword.Length < 4)
            {
                string message = TranslationService.Translate(TranslationKeys.Passwort_zwischen_4_und_15_Zeichen, "Bitte verwenden Sie ein Passwort mit mindestens 4 bis maximal 15 Zeichen.");
                MessageBoxAdapter.Show(message, "", MessageBoxButtons.OK, MessageBoxIcon.Hand, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
            }
            else if (!CheckPassword(clearPassword, passwordConfirmation))
            {
                string message = TranslationService.Translate(TranslationKeys.PasswordsNotEqual);
                string title = TranslationService.Translate(TranslationKeys.Fehlerhafte_Eingabe);
                MessageBoxAdapter.Show(message, title, MessageBoxButtons.OK, MessageBoxIcon.Hand, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
            }
            else
            {
                // The password is set on the user object before Update, so the service receives
                // the new value.
                _user.ClearPassword = clearPassword;
                IUserLoginService userLoginService = IoC_Kernel.Kernel.Instance.Get<IUserLoginService>();
                userLoginService.Update(_user);
                string message = TranslationService.Translate(TranslationKeys.PasswordUpdated);
                string title = TranslationService.Translate(TranslationKeys.Hinweis);
                var result = MessageBoxAdapter.Show(message, title, MessageBoxButtons.OK, MessageBoxIcon.Information, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
                // The form closes only on OK; a control hosted without a parent form simply stays
                // open.
                if (result == DialogResult.OK)
                {
                    ParentForm?.Close();
                }
            }
        }

        private void tbPassword_TextChanged(object sender, EventArgs e)
        {
            CheckPassword(tbPassword.Text, tbPasswordRepeat.Text);
        }

        private void tbPasswordRepeat_TextChanged(object sender, EventArgs e)
        {
            CheckPassword(tbPassword.Text, tbPasswordRepeat.Text);
        }

        private bool CheckPassword(string password, string passwordConfirmation)
        {
            // Requires at least 4 characters and exact, case-sensitive equality; there is no upper
            // bound here, unlike the save validation.
            bool isValid = password.Length >= 4 && string.Equals(password, passwordConfirmation);
            if (isValid)
            {
                SetColorForControls(ColorsForCompletion.Safe);
            }
            else
            {
                SetColorForControls(ColorsForCompletion.Wrong);
            }
            return isValid;
        }

        /// <summary>
        /// Only the repeat box is recolored, even though the parameter is named after tbPassword.
        /// </summary>
        private void SetColorForControls(System.Drawing.Color tbPasswordBackColor)
        {
            tbPasswordRepeat.BackColor = tbPasswordBackColor;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }


        #region Code

        /// <summary>
        /// Disposed in Dispose(bool) only when disposing is true and it is not null.
        /// </summary>
        private IContainer components = null;

        private System.Windows.Forms.TextBox tbPassword;
        private System.Windows.Forms.TextBox tbPasswordRepeat;
        private System.Windows.Forms.Label lblPasswordRepeat;
        private System.Windows.Forms.Label lblPassword;
        private System.Windows.Forms.Label lblHeadlineForUser;
        private DevExpress.XtraEditors.SimpleButton btnSavePassword;
        private System.Windows.Forms.Label lblUsername;

        private void InitializeComponent()
        {
            this.tbPassword = new System.Windows.Forms.TextBox();
            this.tbPasswordRepeat = new System.Windows.Forms.TextBox();
            this.lblPasswordRepeat = new System.Windows.Forms.Label();
            this.lblPassword = new System.Windows.Forms.Label();
            this.lblHeadlineForUser = new System.Windows.Forms.Label();
            this.btnSavePassword = new DevExpress.XtraEditors.SimpleButton();
            this.lblUsername = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // tbPassword
            // 
            this.tbPassword.Anchor = System.Windows.Forms.AnchorStyles.Top;
            this.tbPassword.Location = new System.Drawing.Point(41, 74);
            this.tbPassword.MaxLength = 20;
            this.tbPassword.Name = "tbPassword";
            this.tbPassword.PasswordChar = '*';
            this.tbPassword.Size = new System.Drawing.Size(161, 20);
            this.tbPassword.TabIndex = 0;
            this.tbPassword.TextChanged += new System.EventHandler(this.tbPassword_TextChanged);
            // 
            // tbPasswordRepeat
            // 
            this.tbPasswordRepeat.Anchor = System.Windows.Forms.AnchorStyles.Top;
            this.tbPasswordRepeat.Location = new System.Drawing.Point(41, 122);
            this.tbPasswordRepeat.MaxLength = 20;
            this.tbPasswordRepeat.Name = "tbPasswordRepeat";
            this.tbPasswordRepeat.PasswordChar = '*';
            this.tbPasswordRepeat.Size = new System.Drawing.Size(161, 20);
            this.tbPasswordRepeat.TabIndex = 1;
            this.tbPasswordRepeat.TextChanged += new System.EventHandler(this.tbPasswordRepeat_TextChanged);
            // 
            // lblPasswordRepeat
            // 
            this.lblPasswordRepeat.Anchor = System.Windows.Forms.AnchorStyles.Top;
            this.lblPasswordRepeat.AutoSize = true;
            this.lblPasswordRepeat.Location = new System.Drawing.Point(38, 106);
            this.lblPasswordRepeat.Name = "lblPasswordRepeat";
            this.lblPasswordRepeat.Size = new System.Drawing.Size(144, 13);
            this.lblPasswordRepeat.TabIndex = 2;
            this.lblPasswordRepeat.Text = "Neues Passwort wiederholen";
            // 
            // lblPassword
            // 
            this.lblPassword.Anchor = System.Windows.Forms.AnchorStyles.Top;
            this.lblPassword.AutoSize = true;
            this.lblPassword.Location = new System.Drawing.Point(38, 58);
            this.lblPassword.Name = "lblPassword";
            this.lblPassword.Size = new System.Drawing.Size(84, 13);
            this.lblPassword.TabIndex = 3;
            this.lblPassword.Text = "Neues Passwort";
            // 
            // lblHeadlineForUser
            // 
            this.lblHeadlineForUser.Anchor = System.Windows.Forms.AnchorStyles.Top;
            this.lblHeadlineForUser.AutoSize = true;
            this.lblHeadlineForUser.Location = new System.Drawing.Point(38, 10);
            this.lblHeadlineForUser.Name = "lblHeadlineForUser";
            this.lblHeadlineForUser.Size = new System.Drawing.Size(164, 13);
            this.lblHeadlineForUser.TabIndex = 4;
            this.lblHeadlineForUser.Text = "Passwort aktualisieren für Nutzer:";
            // 
            // btnSavePassword
            // 
            this.btnSavePassword.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
            this.btnSavePassword.Location = new System.Drawing.Point(83, 148);
            this.btnSavePassword.Name = "btnSavePassword";
            this.btnSavePassword.Size = new System.Drawing.Size(75, 23);
            this.btnSavePassword.TabIndex = 5;
            this.btnSavePassword.Text = "Speichern";
            this.btnSavePassword.Click += new System.EventHandler(this.btnSavePassword_Click);
            // 
            // lblUsername
            // 
            this.lblUsername.Anchor = System.Windows.Forms.AnchorStyles.Top;
            this.lblUsername.Location = new System.Drawing.Point(3, 23);
            this.lblUsername.Name = "lblUsername";
            this.lblUsername.Size = new System.Drawing.Size(234, 24);
            this.lblUsername.TabIndex = 6;
            this.lblUsername.Text = "{username}";
            this.lblUsername.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // UserAccountControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.lblUsername);
            this.Controls.Add(this.btnSavePassword);
            this.Controls.Add(this.lblHeadlineForUser);
            this.Controls.Add(this.lblPassword);
            this.Controls.Add(this.lblPasswordRepeat);
            this.Controls.Add(this.tbPasswordRepeat);
            this.Controls.Add(this.tbPassword);
            this.Name = "UserAccountControl";
            this.Size = new System.Drawing.Size(240, 177);
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion
    }
}

/*
 * Main window of the learning tool. The constructor brands and translates the header, and Load
 * registers the form on the shared WorkingObject, initialises recognition, releases this user's
 * fingerprint locks and logs in through mainLearningControl. Shortcut keys are dispatched by
 * WorkingObject.Instance.LearningToolAction. Closing always runs through OnClosing, where
 * _logOutByButtonOrUser separates two paths: a logout set by LogOut clears session data and shows
 * the login splash again, and a plain close also closes the login form. Remote callers reach
 * RemoteLearning, which brings the ManageAssistents permission in line with the arguments and can
 * open a document by archive id.
 */
using valreza.AF.Common;
using valreza.AF.Common.Tools;
using valreza.AF.Presentation.Forms;
using valreza.AF.Presentation.ShortCuts;
using valreza.Completion.DocumentMonitor.Support;
using valreza.CompletionV2.Services;
using valreza.CompletionV2.WinForm;
using valreza.CompletionV2.WinForm.Base;
using valreza.Learning.Core.Services;
using valreza.Learning.Domain.Entities.Login;
using valreza.Learning.RemotingServer;
using valreza.Learning.WinForms;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using valreza.AF.Common.Logging;
using valreza.Translation;
using valreza.Translation.Service;
using valreza.LearningTool.LoginAndProfile;
using valreza.Learning.WinForms.UserAccount;
using valreza.Learning.Core.IServices.Login;
using valreza.CaptureThis.Common.Tools;
using valreza.Learning.Domain;
using valreza.Learning.Core.IServices;
using valreza.LearningTool.UI.Completion;
using valreza.LearningTool.UI;
using valreza.CaptureThis.Common.Extensions;
using valreza.CaptureThis.Common.Profiles;
using valreza.Completion.DocumentMonitor.Controls;
using valreza.Learning;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.AF.Common.IoC_Kernel;
using valreza.CaptureThis.Common;
using valreza.CaptureThis.Common.Workflow;
using valreza.Learning.Core.IServices.Completion;
using valreza.CaptureThis.Common.Presentation;
using valreza.CaptureThis.Common.Presentation.Layout;
using DevExpress.XtraEditors;
using System.Linq;
using Ninject;

namespace valreza.LearningTool
{
    // ReSharper disable once InconsistentNaming
    public sealed partial class frmLearning : FormBaseWithServices
    {
        #region Internals

        // ReSharper disable once InconsistentNaming
        private static readonly ILog _log = LogManager.GetLogger(typeof(frmLearning));

        /// <summary>
        /// Resolved in the constructor only after the design-time guard, so it stays null when that
        /// guard returns early. Translate, OnClosing and the logout prompts all depend on it.
        /// </summary>
        private readonly ITranslationService _translationService;

        /// <summary>
        /// Last WindowState seen by the Resize handler. It starts at Normal, the enum's default
        /// value, so the first minimize or maximize counts as a change.
        /// </summary>
        private FormWindowState _previousState;

        /// <summary>
        /// Has the same signature as RemoteLearning.
        /// </summary>
        internal delegate void RemoteLearningDelegate(RemotingArguments args);
        #endregion

        #region FormLoading

        /// <summary>
        /// Set to true only by LogOut, right before Close. OnClosing reads it to choose full logout
        /// cleanup over closing the login form. Nothing in this class sets it back to false.
        /// </summary>
        private bool _logOutByButtonOrUser = false;

        /// <summary>
        /// Created only on a developer PC and null everywhere else.
        /// </summary>
        private ClipboardMonitor _clipboardMonitor;
        /// <summary>
        /// InitializeComponent must run first, because SetupLayout and Translate write to the
        /// designer-created labels and panel.
        /// </summary>
        public frmLearning()
        {
            InitializeComponent();

            // When hosted by the designer, this return skips the service lookup, the title, the
            // key handler, the layout and the translation.
            if (DesignMode || DebugTools.IsVisualStudio)
                return;
            
            // Must come before Translate, which uses the service.
            _translationService = IoC_Kernel.Kernel.Instance.Get<ITranslationService>();
            
            // For example, product "P" and profile "Q" give the title "P Q". Admin accounts also
            // get the version appended.
            string headlineText = GetHeadlineText();
            // Set Text
            Text = headlineText;
            // These two lines replace the designer values (ShowIcon false and the resource icon)
            // with the ones from the current layout container.
            ShowIcon = LayoutContainer.CurrentLayoutContainer.ShowFormIcons;
            Icon = LayoutContainer.CurrentLayoutContainer.FormIcon;

            // With KeyPreview set, the form's KeyDown runs before the focused child control's, so
            // shortcuts work wherever focus is.
            KeyPreview = true;
            KeyDown += frmLearningToolNew_KeyDown;
            SetupLayout();
            // Replaces the designer placeholder texts, including the fixed assistant type text,
            // with translated or profile-based ones.
            Translate();

            // Developer PCs only; the handler then adds its own debugger or Visual Studio check.
            if (DebugTools.IsDeveloperPC())
            {
                _clipboardMonitor = new ClipboardMonitor();
                _clipboardMonitor.OnClipboardContentChanged += ClipboardMonitor_OnClipboardContentChanged;
            }
        }

        private void ClipboardMonitor_OnClipboardContentChanged(object sender, EventArgs e)
        {
            // Clipboard content is inspected only while a debugger is attached or the app runs
            // inside Visual Studio.
            if (DebugTools.IsDebuggerAttached || DebugTools.IsVisualStudio)
            {
                try
                {
                    IDataObject iData = Clipboard.GetDataObject();
                    // Passing true also lists the formats the data can be converted to.
                    var formats = iData.GetFormats(true);

                    // There is nothing to inspect when no formats are offered.
                    if (formats == null || formats.Length == 0)
                        return;

                    // Copy and Paste KeyControl
                    if (iData.GetDataPresent(DataFormats.Text) &&
                        formats.Contains(typeof(KeyboardFactory.KeyControl).FullName))
                    {
                        // The data must offer plain text and a format named after the KeyControl
                        // type's full name. The object read back is only checked for null and
                        // logged, and nothing else uses it.
                        object customData = iData.GetData(typeof(KeyboardFactory.KeyControl).FullName);
                        if(customData != null)
                        {
                            _log.Debug($"ClipboardMonitor_OnClipboardContentChanged: KeyControl got save into clipboard.");
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Clipboard access can throw when another process holds the clipboard. Errors
                    // are only logged, so monitoring goes on.
                    _log.Error(ex);
                }
            }
            
        }

        /// <summary>
        /// Erstellt den Kopfzeilentext
        /// </summary>
        private string GetHeadlineText()
        {
            // Returned unchanged if the first steps throw. For example, a null ChosenProfile fails
            // on DisplayName and the window title ends up empty.
            String headline = string.Empty;

            try
            {
                Profile profile = WorkingObject.Instance.ChosenProfile;
                headline = $"{LayoutContainer.CurrentLayoutContainer.ProductName} {profile.DisplayName}";

                // The version, and on a developer PC also the build time, is added only for root
                // or admin accounts.
                if (CurrentUserHelper.IsCurrentUserRootOrAdminAccount)
                {
                    // Füge Build-Nr. an
                    var version = VersionHelper.GetAssemblyFileVersion();
                    headline += $" {version.ToStringByDefaultFormat()}";

                    if (DebugTools.IsDeveloperPC())
                    {
                        // Build time taken from the linker timestamp and formatted as yyyy.MM.dd
                        // HH:mm.
                        var dtLinkerTimestamp = BuildDateTool.RetrieveLinkerTimestamp();
                        var timestamp = dtLinkerTimestamp.ToString("yyyy.MM.dd HH:mm");
                        var format = $"D";
                        var compileTime = string.Format($"{format} ({timestamp})");
                        headline += compileTime;
                    }
                }
            }
            catch (Exception ex)
            {
                // The exception goes to the base class handler, and whatever headline was built
                // before the failure is still returned.
                HandleException(ex);
            }

            return headline;
        }

        private void Translate()
        {
            _translationService.Translate(loggedInLabel);
            _translationService.Translate(lblLogout);
            // The assistant type comes from the chosen profile rather than from a translation key.
            lblAssistentType.Text = WorkingObject.Instance.ChosenProfile.GetTranslatedAssistentType(_translationService);
        }

        private void frmLearning_Resize(object sender, EventArgs e)
        {
            try
            {
                DebugCTTools.WriteLine4Debug($"MainForm_Resize {sender}");

                // Resize fires on every size change. Only a real change of WindowState goes past
                // this point, so dragging the border does not touch other forms.
                if (_previousState == WindowState)
                    return;

                _previousState = WindowState;

                // Maximized maps to Normal, so other forms are restored rather than maximized.
                // Minimizing this window minimizes all of them.
                var state = WindowState == FormWindowState.Minimized
                                ? FormWindowState.Minimized
                                : FormWindowState.Normal;

                foreach (Form item in Application.OpenForms)
                {
                    // Application.OpenForms also contains this form, and setting its own
                    // WindowState here would raise this handler again.
                    if (item == this)
                        continue;

                    item.WindowState = state;
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
            }
        }

        private void SetupLayout()
        {
            var layoutContainer = LayoutContainer.CurrentLayoutContainer;
            var learningSettings = IoC_Kernel.Kernel.Instance.Get<LearningSettings>();

            // Visible reports false until the form has been shown. When called from the
            // constructor, this block therefore applies the branding.
            if (!headlinePanel.Visible)
            {
                lblProductName.Text = layoutContainer.ProductName;
                headlinePanel.BackColor = layoutContainer.HeadlineBGColor;
                headlinePanel.ForeColor = layoutContainer.HeadlineFGColor;

                // Only direct children are reached, which are the two table layout panels. The
                // labels inside them keep the ForeColor set in the designer.
                foreach (Control control in headlinePanel.Controls)
                {
                    control.ForeColor = layoutContainer.HeadlineFGColor;
                    control.BackColor = Color.Transparent;
                }

                // TryGet yields null when no ILayoutUpdater is bound, and the extra layout update
                // is then skipped.
                var layoutUpdater = IoC_Kernel.Kernel.Instance.TryGet<ILayoutUpdater>();
                layoutUpdater?.Update(this);
            }

            // The hand cursor marks the header as clickable; clicking it opens the product info
            // dialog.
            headlinePanel.Cursor = Cursors.Hand;
        }

        private void frmLearningToolNew_KeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                // The current action decides which shortcuts apply. Ctrl+R and Ctrl+F12 work
                // outside DocumentMonitor mode, and Ctrl+F works only inside it.
                var action = WorkingObject.Instance.LearningToolAction;

                // Check if both Ctrl and R are pressed
                if (e.Control && e.KeyCode == Keys.R && action != LearningToolAction.DocumentMonitor)
                {
                    mainLearningControl.RefreshCurrentFile();
                }
                else if (e.Control && e.KeyCode == Keys.F && action == LearningToolAction.DocumentMonitor)
                {
                    new DocumentMonitorHelper().ShowDocumentMonitor();
                }
                else if (e.Control && e.KeyCode == Keys.F12 && action != LearningToolAction.DocumentMonitor)
                {
                    try
                    {
                        // With no learning file loaded the id is null, and IsNullOrWhiteSpace then
                        // skips the details dialog.
                        var archiveId = TrainingSession.Instance.LearningFile?.RecognitionDocument.ArchiveId;
                        if (!string.IsNullOrWhiteSpace(archiveId))
                        {
                            frmDocumentDetailsController.ShowDialog(archiveId);
                        }
                    }
                    catch (Exception ex)
                    {
                        // Failures here are only logged, so the switch below still runs for this
                        // key.
                        _log.Error(ex);
                    }
                }

                // The switch runs after the if chain for every key. In DocumentMonitor mode a
                // Ctrl+F that already opened the monitor is also handed to the shortcut list.
                switch (action)
                {
                    case LearningToolAction.Create:
                        if (e.Control && e.KeyCode == Keys.D)
                        {
                            mainLearningControl.CreateDmsFingerprint();
                        }
                        break;
                    case LearningToolAction.DocumentMonitor:
                        // The shortcut list is resolved on each key press and handles the key with
                        // this form as context.
                        var keyController = IoC_Kernel.Kernel.Instance.Get<IShortCutList>();
                        keyController.Handle(e, this);
                        break;
                }
            }
            catch (Exception ex)
            {
                HandleException(ex);
            }
        }

        private void frmLearning_Load(object sender, EventArgs e)
        {
            // Same design-time guard as in the constructor; at design time the services were never
            // resolved.
            if (DesignMode || DebugTools.IsVisualStudio)
                return;
            try
            {
                // CurrentClient Filter im Studio setzen
                CurrentClientIdSelectionHelper.SetClientFilter(WorkingObject.Instance);
                // Client and user filters are set on the working object before login.
                CurrentUserFilterHelper.SetUserFilter(WorkingObject.Instance);

                // The form is registered on the shared working object before the recognition
                // runner is initialised and before login, so both can reach it.
                WorkingObject.Instance.FrmLearning = this;
                WorkingObject.Instance.RecognitionRunner.Initialize(ManagerMode.LearningTool);
                var fingerprintLockService = IoC_Kernel.Kernel.Instance.Get<IFingerprintLockService>();
                // Locks held by the current owner are released before any work starts. OnClosing
                // makes the same call on the way out.
                fingerprintLockService.ReleaseOwnLocks();

                mainLearningControl.Login();

                // Relies on Login having filled WorkingObject.Instance.Login.User; otherwise this
                // throws into the catch below.
                string userName = WorkingObject.Instance.Login.User.Name;
                lblUser.Text = userName;

                string message = $"Login completed as {userName}";
                DebugCTTools.WriteLine4Debug(message);
                _log.Info(message);
            }
            catch (Exception exception)
            {
                // A required update is detected by this marker in the message text and ends the
                // application instead of logging out.
                if (exception.Message.Contains("NeededUpdateApplicationClose"))
                {
                    Application.Exit(new CancelEventArgs(false));
                }
                else
                {
                    HandleException(exception);
                    // LogOut sets the logout flag, so OnClosing clears the session and shows the
                    // login splash again.
                    LogOut();
                }
            }
        }
        #endregion

        #region Methods

        protected override void OnClosing(CancelEventArgs e)
        {
            try
            {
                var learningForm = WorkingObject.Instance.LearningForm;
                if (learningForm != null)
                {
                    // A completion document is open, so the user is asked whether to exit anyway.
                    // Answering No cancels the close and nothing else runs.
                    if (learningForm.CompletionDocumentLoaded)
                    {
                        string quest = _translationService.Translate(TranslationKeys.ExitProgrammWhileDocumentInCompletion);
                        string headline = _translationService.Translate(TranslationKeys.Hinweis, TranslationKeys.Hinweis);

                        DialogResult result = MessageBoxAdapter.Show(quest, headline,
                            MessageBoxButtons.YesNo,
                            MessageBoxIcon.Question,
                            MessageBoxDefaultButton.Button1,
                            MessageBoxOptions.DefaultDesktopOnly);
                        if (result == DialogResult.No)
                        {
                            e.Cancel = true;
                            return;
                        }

                        // If the discard is refused, the close is cancelled. The rest of the
                        // cleanup, including lock release and the logout log, is skipped for this
                        // close.
                        if (!learningForm.DiscardCompletionDocument())
                        {
                            e.Cancel = true;
                            return;
                        }
                    }

                    if (learningForm.Viewer != null)
                    {
                        // The user has already agreed to close, so the viewer's own closing prompt
                        // is switched off first.
                        learningForm.Viewer.AskOnClosing = false;
                        learningForm.Viewer.Close();
                    }
                }

                // The logout is recorded with the user name, the full OS user name and the machine
                // name, and only when a login exists.
                if (WorkingObject.Instance.Login != null)
                {
                    var service = IoC_Kernel.Kernel.Instance.Get<ILoginLogService>();
                    service.LogLogout(WorkingObject.Instance.Login.User!.Name,
                        EnvironmentTools.FullUserName,
                        Environment.MachineName);

                    if (MaintenanceHelper.CheckMaintenanceState(WorkingObject.Instance.Login.User))
                    {
                    }
                }

                // Release Locks
                var fingerprintLockService = IoC_Kernel.Kernel.Instance.Get<IFingerprintLockService>();
                // Runs on every close that gets this far, whether it is a logout or a plain exit.
                fingerprintLockService.ReleaseOwnLocks();

                if (_logOutByButtonOrUser)
                {
                    Profile profile = WorkingObject.Instance.ChosenProfile;
                    // Cache clearing defaults to on and the retention period to 7 days. For
                    // example, 7 passes the date seven days before now to ClearLocalCaches, and a
                    // value of 0 or less skips clearing.
                    if (profile != null && profile.GetCustomSettingValue(ProfileCustomSettingConstants.ClearFileCacheOnLogout, true))
                    {
                        int daysToKeep = profile.GetCustomSettingValue(ProfileCustomSettingConstants.FILECACHE_DAYS_TO_KEEP, 7);

                        if (daysToKeep > 0)
                        {
                            DateTime date = DateTime.Now.AddDays(daysToKeep * -1);
                            var cleanupService = IoC_Kernel.Kernel.Instance.Get<ICleanupService>();
                            cleanupService.ClearLocalCaches(date);
                        }
                    }

                    // Zoom View schließen
                    if (WorkingObject.Instance.ZoomViewCompletion != null)
                    {
                        // The reference is dropped after closing, so a later check does not see a
                        // stale zoom view.
                        ZoomViewController.Instance.CloseZoomView();
                        WorkingObject.Instance.ZoomViewCompletion = null;
                    }

                    // Custom info schließen
                    new CustomInfoController().Close();

                    // ShortCutListe Speichern
                    ShortCutListHelper.SaveShotCutList();

                    // Alle initialisierten Daten löschen
                    WorkingObject.Instance.ClearLoginRelatedData();

                    // Completion daten löschen
                    CompletionSession.Instance.Clear();
                    LookupCompletionService.Clear();

                    DocumentMonitorAdminControl.Reset();
                    // Collects garbage after the session, completion and lookup data have been
                    // released above.
                    GarbageCollectorHelper.Collect(true);

                    // Archive Id für den logger löschen.
                    LogManager.ArchiveId = string.Empty;

                    // The splash is reset with auto-login disabled, so the user has to log in
                    // again instead of being logged straight back in.
                    if (LoginForm.Instance is frmLoginSplash splash)
                    {
                        splash.AutoLogin = false;
                        splash.DisableAutoLogin = true;
                        splash.Initialize();
                        splash.ResetLogin();
                        splash.Show();
                        splash.BringToFront();
                    }

                    if (mainLearningControl != null)
                        mainLearningControl.Logout();

                    // Raises the logged-out event before the registered events are deleted, so
                    // existing handlers still receive it.
                    var eventManager = IoC_Kernel.Kernel.Instance.Get<IEventManager>();
                    eventManager.OnLoggedOut();
                    eventManager.DeleteAllEvents();
                    var trainingService = IoC_Kernel.Kernel.Instance.Get<ITrainingService>();
                    trainingService.ClearAllEvents();
                }

                // Cleared on both paths, after the logout branch has finished using it.
                WorkingObject.Instance.LearningForm = null;

                ZoomViewController.Instance.HideZoomView();

                if (!_logOutByButtonOrUser)
                {
                    // A plain close, such as a remote logout or the window's close button, also
                    // closes the login form. A logout keeps the login form shown.
                    if (LoginForm.Instance != null)
                    {
                        LoginForm.Instance.Close();
                    }
                }

                    base.OnClosing(e);

                    ActiveFormController.Instance.CloseAllRegisteredForms(new[]
                    {
                        typeof(frmLoginSplash)
                    });

                    // Background controls are disposed last, after the other registered forms have
                    // been handled.
                    if (mainLearningControl != null)
                        mainLearningControl.DisposeBackgroundControls();
            }
            catch (Exception ex)
            {
                // Errors are only logged. e.Cancel stays false, so the window still closes.
                _log.Error(ex);
            }
        }


        /// <summary>
        /// Clicking the user name in the header opens the password dialog.
        /// </summary>
        private void lblUser_Click(object sender, EventArgs e)
        {
            try
            {
                ChangeUserPassword();
            }
            catch (Exception ex)
            {
                HandleException(ex);
            }
        }

        /// <summary>
        /// Modal dialog hosting a UserAccountControl for the logged-in user, disposed by the using
        /// declaration once ShowDialog returns.
        /// </summary>
        private void ChangeUserPassword()
        {
            using FormBase frmPassword = new FormBase();
            frmPassword.StoreOrLoadSizeAndLocation = false;
            frmPassword.StartPosition = FormStartPosition.CenterParent;
            frmPassword.FormBorderStyle = FormBorderStyle.Fixed3D;
            frmPassword.Text = _translationService.Translate(TranslationKeys.UpdatePassword);

            var user = WorkingObject.Instance.Login.User;
            UserAccountControl userPw = new UserAccountControl(user);
            userPw.Dock = DockStyle.Fill;
            // The size is fixed to the control plus frame and title bar. For example, a 400x300
            // control gives 402x330, and since minimum equals maximum the dialog cannot be
            // resized.
            var newSize = new Size(userPw.Size.Width + 2, userPw.Size.Height + 30);
            frmPassword.MaximumSize = newSize;
            frmPassword.Size = newSize;
            frmPassword.MinimumSize = newSize;
            frmPassword.AutoSize = true;
            frmPassword.Controls.Add(userPw);
            frmPassword.ShowDialog(this);
        }

        private void lblLogout_Click(object sender, EventArgs e)
        {
            try
            {
                bool isDevelPC = false;

                string quest = _translationService.Translate(TranslationKeys.LogoutQuestion);
                string headline = _translationService.Translate(TranslationKeys.Frage);

                // Only a Yes answer continues to ClearAndLogout.
                if (isDevelPC ||
                    MessageBoxAdapter.Show(quest, headline,
                MessageBoxButtons.YesNo, MessageBoxIcon.Question,
                        MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly) == DialogResult.Yes)
                {
                    ClearAndLogout();
                }
            }
            catch (Exception ex)
            {
                // Failures are only logged, so the user stays logged in.
                _log.Error(ex);
            }
        }

        /// <summary>
        /// Also wired in the designer to the inner table and both header labels, so a click
        /// anywhere on the header opens the product info.
        /// </summary>
        private void headlinePanel_Click(object sender, EventArgs e)
        {
            try
            {
                using frmProductInfo frmProductInfo = new frmProductInfo();
                frmProductInfo.ShowDialog();
            }
            catch (Exception ex)
            {
                HandleException(ex);
            }
        }


        /// <summary>
        /// Vor dem Abmelden wird das geöffnete Dokument geschlossen und der Memory Cache der Typen geleert
        /// </summary>
        public void ClearAndLogout()
        {
            // Unsaved rule changes trigger an extra confirmation, and No stops the logout before
            // anything is closed.
            if (TrainingSession.Instance.TrainingControl != null && TrainingSession.Instance.TrainingControl.SomethingChangedRules)
            {
                //Wenn noch nicht gespeicherte Änderungen vorliegen, dann nachfragen ob wirklich abgemeldet werden soll
                string quest = _translationService.Translate(TranslationKeys.LogoutWithUnsavedRulesQuestion);
                string headline = _translationService.Translate(TranslationKeys.Frage);

                if (MessageBoxAdapter.Show(quest, headline,
            MessageBoxButtons.YesNo, MessageBoxIcon.Question,
                    MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly) == DialogResult.No)
                {
                    return; // Do not continue
                }
            }

            // LogOut runs only when the completion document was discarded or none was open.
            if (CloseCompletionDocumentAndClearCache())
            {
                LogOut();
            }
        }

        /// <summary>
        /// Returns false only when a loaded completion document's discard is refused. It returns
        /// true, without clearing anything, when the working object or its entity cache is null.
        /// </summary>
        private static bool CloseCompletionDocumentAndClearCache()
        {
            WorkingObject trainer = WorkingObject.Instance;

            if (trainer != null
                && trainer.EntityCache != null)
            {
                if (trainer.LearningForm != null)
                {
                    if (trainer.LearningForm.CompletionDocumentLoaded)
                    {
                        // Confirm close document
                        if (!trainer.LearningForm.DiscardCompletionDocument())
                            return false; // Do not continue
                    }
                }

                // The entity cache is cleared only after any open completion document has been
                // dealt with.
                trainer.EntityCache.Clear();
            }

            return true;
        }

        public void LogOut()
        {
            // The flag has to be set before Close, because OnClosing reads it to take the logout
            // path.
            _logOutByButtonOrUser = true;
            base.Close();
        }


        /// <summary>
        /// The arguments of the remote caller (Remoteing/LTRemoteControl) that launched this window.
        /// </summary>
        internal RemotingArguments RemoteArgs { get; set; }

        /// <summary>
        /// A remote call, run on the window's thread: with LogOut the window closes; otherwise the user's
        /// ManageAssistents permission follows the arguments and the document of the arguments is shown.
        /// </summary>
        internal void RemoteLearning(RemotingArguments args)
        {
            if (args == null) throw new ArgumentNullException(nameof(args));

            // Stored before the branches, so it also holds the arguments of a logout request.
            RemoteArgs = args;
            if (args.LogOut)
            {
                // A plain Close without the logout flag, so OnClosing also closes the login form.
                Close();
                return;
            }

            // Runs before the document is loaded. A failure surfaces as OperationCanceledException
            // and no file is opened.
            CheckUserPermissions(args);
            if (!string.IsNullOrWhiteSpace(args.ArchiveId))
            {
                var learningFile = mainLearningControl.LoadFile(args.ArchiveId);
                // The file is shown only when LoadFile returns a result that has a File.
                if (learningFile?.File != null)
                {
                    mainLearningControl.ShowFile(learningFile.File.Id, 1);
                }
            }
        }

        private void CheckUserPermissions(RemotingArguments args)
        {
            if (args == null) throw new ArgumentNullException(nameof(args));

            try
            {
                var userService = IoC_Kernel.Kernel.Instance.Get<IUserLoginService>();
                // The user to adjust is looked up by the name passed in the arguments, not taken
                // from the current login.
                var targetUser = userService.GetUserByName(args.BenutzerName);

                bool hasPermissions = userService.HasPermission(targetUser, Permissions.ManageAssistents);

                // Of the four combinations, only two act: a holder without the admin flag loses
                // ManageAssistents, and a non-holder with the flag gains it. The others stay
                // unchanged.
                if (hasPermissions && !args.IsAdmin)
                {
                    userService.ProhibitUserPermission(Permissions.ManageAssistents, targetUser);
                }
                else if (!hasPermissions && args.IsAdmin)
                {
                    userService.GrantUserPermission(Permissions.ManageAssistents, targetUser);
                }
            }
            catch (Exception ex)
            {
                // Every failure, including the user lookup, is rethrown as
                // OperationCanceledException with the original as inner exception.
                throw new OperationCanceledException("Fehler beim Prüfen des Benutzers", ex);
            }
        }
        #endregion
    }
}

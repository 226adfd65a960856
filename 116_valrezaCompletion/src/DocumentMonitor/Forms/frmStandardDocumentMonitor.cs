/*
 * Hosts a document monitor control in a form, passes the user's document choice on to outside
 * subscribers and reacts to their result. At runtime the constructor resolves the translation
 * service, translates the form and hooks the control's load request to
 * LoadDocumentFromMonitorToFormPass. That handler raises the form's own LoadDocumentFromMonitor
 * event with fresh arguments; an Ok result closes the form, and a failure in Completion mode shows
 * an error box. GetOrCreate returns either a brand-new form or one shared under the key
 * "DocumentMonitor", and CloseIfOpen closes that shared one. Callers pass profile, user and filter
 * data to the control through Initialize.
 */
using valreza.AF.Common;
using valreza.AF.Common.Exceptionhandling.ExceptionHandlers;
using valreza.AF.Common.Logging;
using valreza.AF.Common.Tools;
using valreza.AF.Presentation.Forms;
using valreza.CaptureThis.Common;
using valreza.CaptureThis.Common.DocumentMonitor;
using valreza.CaptureThis.Common.Presentation;
using valreza.CaptureThis.Common.Presentation.Layout;
using valreza.CaptureThis.Common.Profiles;
using valreza.CaptureThis.Common.Tools;
using valreza.Completion.DocumentMonitor.Controls;
using valreza.CompletionV2.Services;
using valreza.CompletionV2.WinForm;
using valreza.Learning.Core.IServices;
using valreza.Learning.Domain.Entities.Login;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Workflow.Core.Domain;
using Ninject;
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using valreza.Translation;
using valreza.Translation.Service;

namespace valreza.Completion.DocumentMonitor.Forms
{
    /// <summary>
    ///     Entspricht dem Standard Dokumentmonitor (Kundenmonitor).
    /// </summary>
    public sealed partial class frmStandardDocumentMonitor : FormBase, IDocumentMonitorForm
    {
        #region Private Readonly Fields

        /// <summary>
        /// Static, so the static CloseIfOpen can use it too; the errors logged here are written to
        /// the log and never shown to the user.
        /// </summary>
        private static readonly ILog _log = LogManager.GetLogger(typeof(frmStandardDocumentMonitor));

        /// <summary>
        /// Set only in the runtime branch of the constructor, so it stays null in the designer;
        /// every message box path reads it.
        /// </summary>
        private readonly ITranslationService _translationService;

        #endregion Private Readonly Fields

        #region Public Constructors

        /// <summary>
        ///     In Kompass Anwendung npicht verwenden, hier muss koordiniert verwendet werden
        /// </summary>
        [Obsolete("Use GetOrCreate()!")]
        public frmStandardDocumentMonitor()
        {
            // Must run first, because the runtime block below uses documentMonitorControl, which
            // is created here.
            this.InitializeComponent();
            
            // Only on runtime
            if (!this.DesignMode && !DebugTools.IsVisualStudio)
            {
                this._translationService = IoC_Kernel.Kernel.Instance.Get<ITranslationService>();
                // Translates the texts of the form's controls; the form caption is set separately
                // on the next line.
                this._translationService.Translate((Control)this);
                this.Text = this._translationService.Translate(TranslationKeys.Dokumentmonitor); // Windows.Forms.Form.Text does not get translated automatically
                // Dispose removes this handler under the same runtime condition, so subscribing
                // and unsubscribing stay paired.
                this.documentMonitorControl.LoadDocumentFromMonitor += this.LoadDocumentFromMonitorToFormPass;
                this.BackColor = LayoutContainer.CurrentLayoutContainer.DefaultPanelBackground;
                // TryGet gives null when no layout updater is registered, and the null-conditional
                // call then skips the update.
                IoC_Kernel.Kernel.Instance.TryGet<ILayoutUpdater>()?.Update(this);
                this.KeyDown += this.FrmStandardDocumentMonitor_KeyDown;
            }
        }

        private void FrmStandardDocumentMonitor_KeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                // Only F5 is handled; any exception from the refresh goes to the central exception
                // handler instead of escaping the key event.
                if (e.KeyCode == Keys.F5)
                {
                    this.documentMonitorControl.RefreshDocumentDisplay();
                }
            }
            catch (Exception exception)
            {
                this.HandleException(exception);
            }
        }

        /// <summary>
        /// Get or create a DocumentMonitor frm
        /// </summary>
        /// <returns></returns>
        public static frmStandardDocumentMonitor GetOrCreate()
        {
            // Default false: with no chosen profile, or with the setting unset, the shared form is
            // used.
            Profile profile = CompletionSession.Instance.ChosenProfile;
            if (profile != null && profile.GetCustomSettingValue(ProfileCustomSettingConstants.DOCUMENTMONITOR_CREATE_ALWAYS_NEW_FORM, false) == true)
            {
                DebugCTTools.WriteLine4Debug("Create new frmStandardDocumentMonitor", true);
                return new frmStandardDocumentMonitor();
            }
            // The key "DocumentMonitor" must match the one in CloseIfOpen; the as-cast yields null
            // if a form of another type sits under that key.
            return ActiveFormController.Instance.GetOrCreateForm("DocumentMonitor", typeof(frmStandardDocumentMonitor)) as frmStandardDocumentMonitor;
        }

        public static void CloseIfOpen()
        {
            try
            {
                // Looks the form up by the shared key and closes it only if one is found; any
                // error is logged, not rethrown.
                Form dokumentMonitor = ActiveFormController.Instance.GetForm("DocumentMonitor");
                if (dokumentMonitor != null)
                    dokumentMonitor.Close();
            }
            catch (Exception ex)
            {
                _log.Error(ex);
            }
        }

        #endregion Public Constructors

        #region Public Properties

        /// <summary>
        /// Pass-through to the control, so callers can preset or read the search text without
        /// reaching into the control.
        /// </summary>
        public string SearchText { 
            get => this.documentMonitorControl.SearchText; 
            set => this.documentMonitorControl.SearchText = value; 
        }
        #endregion Public Properties
        
        #region Private Methods

        private void LoadDocumentFromMonitorToFormPass(object sender, LoadDocumentFromMonitorEventArgs e)
        {
            // Guid.Empty means nothing is selected: the user gets a message and the event is not
            // raised.
            if (e.DocumentToLoad != Guid.Empty)
            {
                this.OnLoadDocumentFromMonitorClicked(e.DocumentIdsToLoad, e.DocumentLoadMode, e.Identity);
            }
            else
            {
                string sErrorTitle = this._translationService.Translate(TranslationKeys.Fehler);

                MessageBoxAdapter.Show(
                    this._translationService.Translate(TranslationKeys.Kein_Dokument_ausgewählt, "Sie haben kein Dokument ausgewählt!"),
                    null, MessageBoxButtons.OK, MessageBoxIcon.None, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);

            }
        }

        #endregion Private Methods

        #region Public Events

        /// <summary>
        /// Subscribers do the actual load and report back by setting Result and Message on the
        /// event arguments.
        /// </summary>
        public event LoadDocumentFromMonitorEventHandler LoadDocumentFromMonitor;

        #endregion Public Events

        #region Private Methods

        private void OnLoadDocumentFromMonitorClicked(List<Guid> selectedGuid, DocumentLoadMode documentLoadMode, WorkstationConfigData identity)
        {
            try
            {
                // With no subscriber nobody can load the document, so the generic open error is
                // shown instead.
                if (this.LoadDocumentFromMonitor != null)
                {
                    // New arguments are built rather than the control's being reused, so Result
                    // and Message come only from this form's subscribers.
                    LoadDocumentFromMonitorEventArgs e = new LoadDocumentFromMonitorEventArgs(selectedGuid, documentLoadMode, identity);
                    this.LoadDocumentFromMonitor(this, e);
                    // Closing on success runs StandardDocumentMonitor_FormClosing, which closes
                    // the control and logs activity.
                    if (e.Result == LoadDocumentResult.Ok)
                    {
                        //Wenn alles ging dann wird das Fenster geschlossen!
                        this.Close();
                    }
                    else
                    {
                        // Only Completion mode reports a failed load; other load modes fail
                        // silently.
                        if (documentLoadMode == DocumentLoadMode.Completion)
                        {

                            string message = this._translationService.Translate(TranslationKeys.Dokument_öffnen_Fehler);
                            // Example: with the translated base text "X" and e.Message "not
                            // found", the box shows "X: not found"; a blank message leaves just
                            // "X".
                            if (!string.IsNullOrWhiteSpace(e.Message))
                            {
                                message += ": " + e.Message;
                            }
                            string sErrorTitle = this._translationService.Translate(TranslationKeys.Fehler);
                            MessageBoxAdapter.Show(message, sErrorTitle, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
                        }
                        else
                        {
                            //kein Fehler anzeigen, wenn im Kompass Mode geladen wird, Ticket 26668
                        }
                    }
                }
                else
                {
                    string message = this._translationService.Translate(TranslationKeys.Dokument_öffnen_Fehler);
                    string sErrorTitle = this._translationService.Translate(TranslationKeys.Fehler);
                    MessageBoxAdapter.Show(message, sErrorTitle, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
                }
            }
            catch (System.Exception exception)
            {
                this.HandleException(exception);
            }
        }

        private void HandleException(Exception ex)
        {
            // The handler is resolved from the kernel on each call rather than kept in a field.
            IoC_Kernel.Kernel.Instance.Get<IExceptionHandler>().HandleException(ex);
        }

        private void StandardDocumentMonitor_FormClosing(object sender, FormClosingEventArgs e)
        {
            try
            {
                // The control is closed before the activity log entry, so a failure in the log
                // call cannot skip closing the control.
                this.documentMonitorControl.Close();
                IoC_Kernel.Kernel.Instance.Get<ILoginLogService>().LogActivity();
            }
            catch (System.Exception exception)
            {
                this.HandleException(exception);
            }
        }

        private void StandardDocumentMonitor_Load(object sender, EventArgs e)
        {
            if (!DebugTools.IsVisualStudio)
            {
                // The manager is kept in a local so the Disposed lambda unsubscribes from the same
                // instance, and a later logout does not call Close on a disposed form.
                IEventManager eventManager = IoC_Kernel.Kernel.Instance.Get<IEventManager>();
                eventManager.LoggedOut += this.StandardDocumentMonitor_LoggedOut;
                this.Disposed += (s, args) => eventManager.LoggedOut -= this.StandardDocumentMonitor_LoggedOut;
            }
        }

        private void StandardDocumentMonitor_LoggedOut(object sender, EventArgs e)
        {
            // A logout closes the monitor through the normal closing path.
            this.Close();
        }

        #endregion Private Methods

        #region Public Methods
        public void Initialize(Profile profile, StationInitializationContainer initializationContainer, User user, List<int> clientIds = null, bool canOpen = false, bool isAdminControl = true, DocumentMonitorFilter documentMonitorFilter = null, List<string> selectedClientNumbers = null)
        {
            // Pure forwarding; the optional parameters keep their defaults, such as an admin
            // control with no filter.
            this.documentMonitorControl.Initialize(profile, initializationContainer, user, clientIds, canOpen, isAdminControl, documentMonitorFilter, selectedClientNumbers);
        }

        public void ClearLoadDocumentFromMonitorDelegates()
        {
            try
            {
                if (this.LoadDocumentFromMonitor != null)
                {
                    // GetInvocationList returns a copy, so removing handlers inside the loop is
                    // allowed. Example: with two subscribers both are removed and the event
                    // becomes null.
                    Delegate[] dels = this.LoadDocumentFromMonitor.GetInvocationList();
                    foreach (Delegate del in dels)
                    {
                        this.LoadDocumentFromMonitor -= (LoadDocumentFromMonitorEventHandler)del;
                    }
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
            }
        }
        #endregion Public Methods

        private void StandardDocumentMonitor_Shown(object sender, EventArgs e)
        {
            // Split panel refresh is enabled only once the form is shown, not while it is loading,
            // before the control is shown.
            this.documentMonitorControl.CanRefreshSplitPanel = true;
            documentMonitorControl.Show();
        }
    }
}

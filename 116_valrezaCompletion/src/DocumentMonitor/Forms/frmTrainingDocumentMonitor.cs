/*
 * Hosts a TrainingDocumentMonitorAdminControl and relays its document selection to this form's own
 * LoadDocumentFromMonitor subscribers. The constructor resolves translation and layout services
 * from the Ninject kernel only outside design mode and Visual Studio. GetOrCreate uses the chosen
 * profile's custom setting to decide between building a fresh form and reusing one held by
 * ActiveFormController. When the control reports a selection, the form re-raises it with new event
 * args. It then shows a translated error or closes itself, depending on the Result the subscribers
 * set. Load subscribes to the logout event and FormClosing removes that subscription, so the two
 * handlers work as a pair.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

using valreza.AF.Common.Exceptionhandling.ExceptionHandlers;
using valreza.AF.Common.Logging;
using valreza.CaptureThis.Common.DocumentMonitor;
using valreza.CaptureThis.Common.Profiles;
using valreza.Completion.DocumentMonitor.Controls;
using valreza.CompletionV2.Services;
using valreza.CompletionV2.WinForm;
using valreza.Learning.Domain.Entities.Login;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Core.IServices;
using valreza.Translation;
using valreza.Translation.Service;
using valreza.Workflow.Core.Domain;

using Ninject;

namespace valreza.Completion.DocumentMonitor.Forms
{
    public sealed partial class frmTrainingDocumentMonitor : AF.Presentation.Forms.FormBase, IDocumentMonitorForm
    {
        /// <summary>
        /// Only the runtime branch of the constructor assigns this, so it stays null when the form
        /// is built in design mode or under Visual Studio.
        /// </summary>
        private readonly ITranslationService _translationService;

        /// <summary>
        /// Monitor to display documents
        /// </summary>
        private TrainingDocumentMonitorAdminControl documentMonitorControl;

        /// <summary>
        /// Default constructor just for the designer
        /// </summary>
        [Obsolete("Use GetOrCreate()!")]
        public frmTrainingDocumentMonitor()
        {
            // Must run first because it creates documentMonitorControl, which the event
            // subscription below depends on.
            InitializeComponent();

            if (!DesignMode && !AF.Common.Tools.DebugTools.IsVisualStudio)
            {
                this._translationService = IoC_Kernel.Kernel.Instance.Get<ITranslationService>();

                //Translate form text
                this._translationService.Translate(this);

                //Bind to parent form for chaining of both document handler
                documentMonitorControl.LoadDocumentFromMonitor += LoadDocumentFromMonitorToFormPass;

                // The background colour comes from the current layout container, not from the
                // designer.
                this.BackColor = CaptureThis.Common.Presentation.LayoutContainer.CurrentLayoutContainer.DefaultPanelBackground;

                // TryGet allows the layout updater to be unbound; in that case the update step is
                // simply skipped.
                var layoutUpdater = IoC_Kernel.Kernel.Instance.TryGet<CaptureThis.Common.Presentation.Layout.ILayoutUpdater>();
                if (layoutUpdater != null)
                    layoutUpdater.Update(this);
            }
        }

        /// <summary>
        /// Returns this document monitor form created new or opened again during the session.
        /// </summary>
        public static frmTrainingDocumentMonitor GetOrCreate()
        {
            // With no chosen profile the check below fails, so the form is reused rather than
            // created anew.
            Profile profile = CompletionSession.Instance.ChosenProfile;

            // The setting defaults to false, so a profile without it also reuses the single
            // "TrainingMonitor" form.
            if(profile != null &&
                profile.GetCustomSettingValue(ProfileCustomSettingConstants.DOCUMENTMONITOR_CREATE_ALWAYS_NEW_FORM, false))
            {
                //always new form
                return new frmTrainingDocumentMonitor();
            }
            else
            {
                //create form once or open it again if already exists
                var documentMonitorForm = ActiveFormController.Instance.GetOrCreateForm("TrainingMonitor", typeof(frmTrainingDocumentMonitor));

                // The as cast gives null if the controller holds a form of another type under this
                // key.
                return documentMonitorForm as frmTrainingDocumentMonitor;
            }
        }

        /// <summary>
        /// Only ClearLoadDocumentFromMonitorDelegates writes to this logger.
        /// </summary>
        private static readonly ILog _log = LogManager.GetLogger(typeof(frmStandardDocumentMonitor));

        /// <summary>
        /// Search text of document monitor control
        /// </summary>
        public string SearchText
        {
            get
            {
                // Both accessors pass straight through to the hosted control, so the form keeps no
                // search state of its own.
                return documentMonitorControl.SearchText;
            }

            set
            {
                documentMonitorControl.SearchText = value;
            }
        }

        /// <summary>
        /// Only the single DocumentToLoad decides whether anything was selected; the
        /// DocumentIdsToLoad list, load mode and identity are what get passed on. Guid.Empty counts
        /// as no selection.
        /// </summary>
        private void LoadDocumentFromMonitorToFormPass(object sender, LoadDocumentFromMonitorEventArgs e)
        {
            if (e.DocumentToLoad != Guid.Empty)
            {
                OnLoadDocumentFromMonitorClicked(e.DocumentIdsToLoad, e.DocumentLoadMode, e.Identity);
            }
            else
            {
                AF.Presentation.Forms.MessageBoxAdapter.Show(this._translationService.Translate(TranslationKeys.Kein_Dokument_ausgewählt,"Sie haben kein Dokument ausgewählt!"));
            }
        }


        /// <summary>
        /// Event is fired when a document was selected
        /// </summary>
        public event LoadDocumentFromMonitorEventHandler LoadDocumentFromMonitor;

        /// <summary>
        /// Builds fresh args from the control's values instead of forwarding the control's args
        /// object.
        /// </summary>
        private void OnLoadDocumentFromMonitorClicked(List<Guid> selectedGuid, DocumentLoadMode documentLoadMode, WorkstationConfigData identity)
        {
            try
            {
                if (this.LoadDocumentFromMonitor != null)
                {
                    var eventArgs = new LoadDocumentFromMonitorEventArgs(selectedGuid, documentLoadMode, identity);
                    // Subscribers run synchronously and report back through Result and Message on
                    // this same args object, which is read right after.
                    this.LoadDocumentFromMonitor(this, eventArgs);

                    // Example: a subscriber sets Message to "locked" and a non-Ok Result, so the
                    // dialog reads the translated error text followed by ": locked". A blank
                    // Message leaves only the translated text.
                    if (eventArgs.Result != LoadDocumentResult.Ok)
                    {
                        var message = this._translationService.Translate(TranslationKeys.Dokument_öffnen_Fehler,"Fehler bei dem Öffnen des Dokuments");

                        if (!string.IsNullOrWhiteSpace(eventArgs.Message))
                        {
                            message += string.Format(": {0}", eventArgs.Message);
                        }

                        AF.Presentation.Forms.MessageBoxAdapter.Show(message, "", MessageBoxButtons.OK, MessageBoxIcon.Stop);
                    }
                    else
                    {
                        //after selecting a document
                        this.Close();
                    }
                }
                else
                {
                    AF.Presentation.Forms.MessageBoxAdapter.Show("Kein Event verknüpft!");
                }
            }
            catch (Exception ex)
            {
                // Any exception thrown by a subscriber lands here and goes to the
                // IExceptionHandler resolved from the kernel at that moment.
                HandleException(ex);
            }
        }

        private void HandleException(Exception ex)
        {
            var exceptionHandler = IoC_Kernel.Kernel.Instance.Get<IExceptionHandler>();
            exceptionHandler.HandleException(ex);
        }

        /// <summary>
        /// Saves control settings before closing
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void StandardDocumentMonitor_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Lets the control save its settings before the form goes away.
            this.documentMonitorControl.Close();

            if (!AF.Common.Tools.DebugTools.IsVisualStudio)
            {
                // release the logout subscription so the event manager does not keep this form
                var eventManager = IoC_Kernel.Kernel.Instance.Get<IEventManager>();
                // Undoes the subscription made in StandardDocumentMonitor_Load, so both calls
                // share the same Visual Studio guard.
                eventManager.LoggedOut -= StandardDocumentMonitor_LoggedOut;
            }
        }

        /// <summary>
        /// Subscribes form to logout event to close form on logout
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void StandardDocumentMonitor_Load(object sender, EventArgs e)
        {
            if (!AF.Common.Tools.DebugTools.IsVisualStudio)
            {
                //event the form to close itself after logout
                var eventManager = IoC_Kernel.Kernel.Instance.Get<IEventManager>();
                // Each Load adds one subscription, and FormClosing removes it again.
                eventManager.LoggedOut += StandardDocumentMonitor_LoggedOut;
            }
        }

        /// <summary>
        /// Close document monitor form if logout 
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void StandardDocumentMonitor_LoggedOut(object sender, EventArgs e)
        {
            // Closing also raises FormClosing, which removes this same LoggedOut subscription.
            this.Close();
        }

        public void Initialize(
            Profile profile,
            StationInitializationContainer initializationContainer, 
            User user, 
            List<int> clientIds = null,
            bool canOpen = false,
            bool isAdminControl = true,
            DocumentMonitorFilter documentMonitorFilter = null)
        {
            // Callers must call this before the control can show anything; the form itself adds no
            // defaults beyond the optional parameters.
            documentMonitorControl.Initialize(
                profile, 
                initializationContainer, 
                user,
                clientIds,
                canOpen,
                isAdminControl,
                documentMonitorFilter);
        }

        public void ClearLoadDocumentFromMonitorDelegates()
        {
            try
            {
                // unsubscribe to LoadDocumentFromMonitor
                if (LoadDocumentFromMonitor != null)
                {
                    // GetInvocationList returns a snapshot array, so removing handlers inside the
                    // loop does not disturb the iteration. After the loop the event has no
                    // subscribers.
                    var invocationlist = LoadDocumentFromMonitor.GetInvocationList();
                    foreach (var parLoadDoc in invocationlist)
                    {
                        LoadDocumentFromMonitor -= (LoadDocumentFromMonitorEventHandler)parLoadDoc;
                    }
                }
            }
            catch (Exception ex)
            {
                // Failures are logged and swallowed, so callers never see an exception from this
                // method.
                _log.Error(ex);
            }
        }
    }
}

/*
 * Edits a profile's workflow station settings: the storage root folder, the workflow id and name,
 * and the custom setting controls placed on the control. Initialize loads values from the profile
 * and falls back to the workflow with id "1" reported by the workflow monitor. ApplyChanges
 * validates the storage path, writes the three values back to the profile and clears the text
 * boxes. The reset button restores the workflow-1 values, then derives a storage folder from the
 * root directory and the profile's display name. The workflow-1 fields are filled during loading
 * and read by reset, so reset has defaults only after a load.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using System.Windows.Forms;
using System.IO;
using valreza.Workflow.Admin.ObservationProxy;
using valreza.AF.Common.Extensions;
using valreza.AF.Common.Tools;

using valreza.AF.Common.Logging;
using valreza.AF.Presentation;
using valreza.AF.Presentation.Forms;
using valreza.CaptureThis.Common;
using valreza.CaptureThis.Common.Presentation;
using valreza.Learning.Domain.Entities.Login;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.WinForms.ProfileCustomSettings;
using valreza.Recognition;
using valreza.Translation;
using valreza.AF.Common;

namespace valreza.LearningTool.UI.Admin.Controls.ProfileControls
{
    public partial class WorkflowStationConfigControl : ControlBaseWithServices
    {
        /// <summary>
        /// Set to Initializing at the start of LoadFormProfile and to Initialized at its end; an
        /// exception during loading leaves it at Initializing.
        /// </summary>
        private InitializationState _initializationState;
        private Profile _profile;
        public InitializationState InitializationState
        {
            get { return _initializationState; }
        }

        public Profile Profile
        {
            get { return _profile; }
            set { _profile = value; }
        }

        /// <summary>
        /// Konstruktor der Klasse
        /// </summary>
        public WorkflowStationConfigControl() : base()
        {
            InitializeComponent();

            // When DesignMode or DebugTools.IsVisualStudio is true, the storage box keeps its
            // designer setting and no translation runs.
            if (!DesignMode && !DebugTools.IsVisualStudio)
            {
                // Only root or admin accounts may type a storage path; other users see it
                // read-only.
                tbxStorage.ReadOnly = !CurrentUserHelper.IsCurrentUserRootOrAdminAccount;
                Translate();
            }
        }

        private void Translate()
        {
            TranslationService.Translate(lblStorage);
            TranslationService.Translate(lblWorkflowId);
            TranslationService.Translate(lblWorkflowName);
            TranslationService.Translate(btnResetToDefault);

        }




        private static readonly ILog _log = LogManager.GetLogger(typeof(WorkflowStationConfigControl));

        public void Initialize(Profile profile)
        {
            // A null profile throws ArgumentNullException before anything is loaded.
            _profile = profile ?? throw new ArgumentNullException("profile");
            LoadFormProfile(profile);
        }

        public void ApplyChanges()
        {
            // A disabled control saves nothing, even if values were edited.
            if (Enabled)
            {
                bool result = ValidateWorkflowConfig(true);
                if (result)
                {
                    // Text boxes are cleared only after a successful save; a failed validation
                    // leaves the user's input in place.
                    SaveToProfile();
                    ClearControls();
                }

            }
        }

        /// <summary>
        /// Defaults taken from the monitor's workflow with id "1"; they stay empty strings when no
        /// such workflow is reported.
        /// </summary>
        private string _wf1_id = "";
        private string _wf1_name = "";
        private string _wf1_storage = "";
        private void ClearControls()
        {
            tbxStorage.Text = string.Empty;
            tbxWorkflowId.Text = string.Empty;
            tbxWorkflowName.Text = string.Empty;
        }

        private void ResetControlsToDefault()
        {
            var messageboxResult = MessageBoxAdapter.Show(TranslationService.Translate(TranslationKeys.SollDerStandardWiedergestelltWerden), "", MessageBoxButtons.YesNo, MessageBoxIcon.None, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
            // Nothing changes unless the user answers Yes.
            if (messageboxResult == DialogResult.Yes)
            {
                // Workflow-1 values are applied first, so the storage box still holds a value if
                // building the path below fails.
                tbxStorage.Text = _wf1_storage;
                tbxWorkflowId.Text = _wf1_id;
                tbxWorkflowName.Text = _wf1_name;
                try
                {
                    // StorageRoot-Verzeichnis setzen
                    string captureThisRootDir = CaptureThisPathHelper.GetRootDir();
                    // Default storage folder is the capture root directory combined with
                    // "Storage_" plus the display name after RemoveSpecialCharsAndWhitespaces; any
                    // failure here is logged and leaves the workflow-1 storage path.
                    tbxStorage.Text = Path.Combine(captureThisRootDir, "Storage_" + Profile.DisplayName.RemoveSpecialCharsAndWhitespaces());
                }
                catch (Exception ex)
                {
                    _log.Error(ex);
                }
            }
        }

        private bool ValidateWorkflowConfig(bool showMessage)
        {
            // Only emptiness is checked; the path is not tested for existence or format.
            if (string.IsNullOrEmpty(tbxStorage.Text))
            {
                if (showMessage)
                {
                    MessageBoxAdapter.Show(TranslationService.Translate(TranslationKeys.Storageordner_nicht_angegeben, "Storageordner nicht angegeben!"), null, MessageBoxButtons.OK, MessageBoxIcon.None, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
                }
                return false;
            }
            return true;
        }

        private void LoadFormProfile(Profile profile)
        {
            _initializationState = InitializationState.Initializing;
            _profile = profile ?? throw new ArgumentNullException("profile");
            {
                // A missing or disconnected monitor only triggers a warning; loading continues,
                // and the workflow-1 defaults are then not refreshed.
                if (WorkflowSession.Instance.WorkflowMonitor == null || !WorkflowSession.Instance.WorkflowMonitor.IsConnected())
                {
                    MessageBoxAdapter.Show(TranslationService.Translate(TranslationKeys.Obervation_Service_muss_laufen, "Observation Service muss laufen!"), TranslationService.Translate(TranslationKeys.Achtung, "Achtung"), MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
                }

                // Two passes: every custom setting control is initialized with the profile before
                // any Load runs.
                foreach (ICustomSettingControl csControl in ControlTools.GetListOfControls<ICustomSettingControl>(this))
                {
                    csControl.Initialize(_profile);
                }

                foreach (ICustomSettingControl csControl in ControlTools.GetListOfControls<ICustomSettingControl>(this))
                {
                    csControl.Load();
                }

                List<WorkflowShortConfigData> wfconfigDataList = WorkflowSession.Instance.WorkflowMonitor != null ? WorkflowSession.Instance.WorkflowMonitor.GetWorkflows() : null;
                if (wfconfigDataList != null && wfconfigDataList.Count > 0)
                {
                    //if there exists a Workflow Configuration with id 1 - it should set its values as default values
                    var tempList = wfconfigDataList.Where(w => w.Id == "1").Select(w => new { w.Name, w.Storage, w.Id }).ToList();
                    var wfconfigData = tempList.FirstOrDefault();
                    if (wfconfigData != null)
                    {
                        _wf1_name = wfconfigData.Name;
                        _wf1_storage = wfconfigData.Storage;
                        _wf1_id = wfconfigData.Id;
                    }
                }

                // The saved path is read only when both the "system" station and its
                // StorageRootLocation key exist; otherwise it is null, which falls back to the
                // workflow-1 storage below.
                string savedStorage = _profile.WorkflowConfig.StationSettings.ContainsKey("system") && _profile.WorkflowConfig.StationSettings["system"].Settings.ContainsKey("StorageRootLocation")
                    ? Convert.ToString(_profile.WorkflowConfig.StationSettings["system"].Settings["StorageRootLocation"])
                    : null;
                // Each box prefers the profile's own value and falls back to workflow 1 when that
                // value is null or empty; e.g. an empty WorkflowID with workflow 1 present shows
                // "1".
                tbxWorkflowId.Text = string.IsNullOrEmpty(_profile.WorkflowID) ? _wf1_id : _profile.WorkflowID;
                tbxWorkflowName.Text = string.IsNullOrEmpty(_profile.WorkflowName) ? _wf1_name : _profile.WorkflowName;
                tbxStorage.Text = string.IsNullOrEmpty(savedStorage) ? _wf1_storage : savedStorage;

                // A profile without any station settings shows empty boxes, whatever fallbacks
                // were just applied.
                if (_profile.WorkflowConfig.StationSettings.Count == 0)
                {
                    ClearControls();
                }
            }
            _initializationState = InitializationState.Initialized;
        }

        private void SaveToProfile()
        {
            // Writes into the existing "system" station entry, so the profile must already contain
            // it.
            _profile.WorkflowConfig.StationSettings["system"].Settings["StorageRootLocation"] = tbxStorage.Text;
            _profile.WorkflowName = tbxWorkflowName.Text;
            _profile.WorkflowID = tbxWorkflowId.Text;

            _log.InfoFormatOrConsole("Saved " + this.GetType().FullName + " to Profile");
        }
        private void WorkflowStationConfigControl_Load(object sender, EventArgs e)
        {

        }

        private void btnResetToDefault_Click(object sender, EventArgs e)
        {
            try
            {
                ResetControlsToDefault();
            }
            catch (Exception ex)
            {
                // Errors from the reset dialog go to the base handler with false as its second
                // argument; path-building errors are already caught inside the reset.
                base.HandleException(ex, false);
            }

        }


    }
}

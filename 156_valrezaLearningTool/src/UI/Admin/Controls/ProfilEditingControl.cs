/*
 * Admin control for editing learning profiles. It lists the active profiles as clones, shows the
 * selected one's display name, task checkboxes and assigned document types, and routes toolbar
 * actions to CreateNew, Copy, Save, Cancel and Delete. Initialize has to run first: it loads
 * document types and profiles, writes the current archive path into each clone, selects the
 * session's chosen profile and sets InitializationState to Initialized, which change tracking and
 * several handlers wait for. Edits change only the in-list clone and the two address-config fields
 * that are loaded on each selection change. DataChanged compares these against fresh database
 * copies. Save writes everything back and may move the local archive folder.
 */
using valreza.AF.Common.Exceptionhandling.Exceptions;
using valreza.AF.Common.IoC_Kernel;
using valreza.AF.Common.Logging;
using valreza.AF.Common.Tools;
using valreza.AF.Presentation;
using valreza.AF.Presentation.Forms;
using valreza.CaptureThis.Common;
using valreza.CaptureThis.Common.Presentation;
using valreza.CaptureThis.Common.Presentation.Layout;
using valreza.CaptureThis.Common.Profiles;
using valreza.CaptureThis.Common.SQL;
using valreza.CaptureThis.Common.Tools;
using valreza.CaptureThis.Common.Workflow;
using valreza.Data;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.Addresses;
using valreza.Learning.Core.IServices.HealthMonitor;
using valreza.Learning.Core.IServices.Log;
using valreza.Learning.Core.IServices.Lookup;
using valreza.Learning.Core.Services;
using valreza.Learning.Domain.Entities.Addresses;
using valreza.Learning.Domain.Entities.Addresses.AddressConnections;
using valreza.Learning.Domain.Entities.Doctypes;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.Entities.QA;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.WinForms.Lookups.V2;
using valreza.LearningTool.Properties;
using valreza.Recognition;
using valreza.Translation;
using DevExpress.Utils.Behaviors;
using DevExpress.XtraEditors;
using Ninject;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data.SqlClient;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;

namespace valreza.LearningTool.UI.Admin.Controls
{
    using Resources = valreza.LearningTool.Properties.Resources;
    public partial class ProfilEditingControl:
        ControlBaseWithServices
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(ProfilEditingControl));
        /// <summary>
        /// Created on the first SetTooltips call through ToolTipFactory and reused afterwards;
        /// SetTooltips clears it with RemoveAll before assigning texts, so repeated calls after
        /// comment edits replace tooltips instead of adding to them.
        /// </summary>
        private ToolTip _tooltip;
        /// <summary>
        /// Full document-type list from IDoctypeService. UpdateProfileGUI splits it between the
        /// assigned and available list boxes for each profile shown, so it has to be loaded before
        /// a profile is displayed. Initialize replaces a null service result with an empty list.
        /// </summary>
        private List<Doctype> _allDoctypes = new List<Doctype>();
        /// <summary>
        /// Key passed to the health monitor's GetStoragePath and SetStoragePath. Initialize uses it
        /// to seed each profile clone's storage root, and Save uses it to read the current archive
        /// path before deciding whether to move it.
        /// </summary>
        private const string WorkflowName = "Workflow1";
        private Dictionary<int, QALevel> deletedQaLevels;
        private bool init;
        /// <summary>
        /// Supplies ChosenProfile, MainManager.ProfileService and LearningForm to the handlers.
        /// Initialize or the WorkingObject property sets it, and it has to be set before any
        /// selection change, because the selection handler and Save dereference ChosenProfile.
        /// </summary>
        private WorkingObject _workingObject;
        /// <summary>
        /// Sender address configuration of the selected profile. The selection handler reloads it
        /// from the database, or creates a new in-memory config when no mapping is stored. Its Data
        /// object is handed to the advanced-options dialog, DataChanged compares it with the stored
        /// copy, and Save inserts or updates it and creates the missing mapping.
        /// </summary>
        private AddressConfig _addressConfigMappingForSender;
        /// <summary>
        /// Receiver counterpart of the sender config above. It is loaded, compared and saved the
        /// same way, with AddressType.Receiver in every lookup.
        /// </summary>
        private AddressConfig _addressConfigMappingForReceiver;
        /// <summary>
        /// Resolved in Initialize. Its demo flag hides or shows the reset button and switches Copy
        /// and Delete. The selection handler reads it again on every change, so Initialize must
        /// have run before a profile is selected.
        /// </summary>
        private LearningSettings learningSettings;
        private InitializationState _initializationState;


        /// <summary>
        /// Moves to Initializing at the start of Initialize, to Initialized when that finishes
        /// without error, and to Failed on an exception. DataChanged, SetCommentIcon and the
        /// display-name handler do nothing unless it is Initialized. This keeps change detection
        /// and database lookups quiet while the lists are being filled.
        /// </summary>
        public InitializationState InitializationState
        {
            get => _initializationState;
            protected set => _initializationState = value;
        }

        /// <summary>
        /// The clone currently selected in the profile list, or null when nothing is selected.
        /// Everything edited through this property changes the in-memory copy only; the database
        /// row changes only in Save.
        /// </summary>
        private Learning.Domain.Entities.Profiles.Profile SelectedProfile
        {
            get => lstSelectedProfiles.SelectedItem as Learning.Domain.Entities.Profiles.Profile;
        }

        /// <summary>
        /// Parameterloser Konstruktor für VisualStudio Designer
        /// </summary>
        public ProfilEditingControl()
        {
            // Builds the designer controls first. In design mode or inside Visual Studio the
            // constructor stops here, so the translation service, the layout container and the
            // session objects used below are never touched in the designer.
            InitializeComponent();
            if (DesignMode || DebugTools.IsVisualStudio)
            {
                return;
            }

            // The toolbar starts with every action except New disabled. The selection handler
            // enables the others once a profile is chosen.
            contentManagementControl1.Initialize(TranslationService.Translate(TranslationKeys.Profil, "Profil"));
            contentManagementControl1.AllButNewEnabled = false;
            contentManagementControl1.MenuButtonClicked += contentManagementControl1_MenuButtonClicked;
            
            // Replaces the Fixed3D border set by the designer.
            this.detailPanel.BorderStyle = BorderStyle.None;
            // When the layout container supplies arrow icons, the move buttons show an image
            // instead of text. Add gets the right-pointing arrow, because it moves items from the
            // left-hand available list to the right-hand assigned list; remove gets the left
            // arrow.
            var layout = LayoutContainer.CurrentLayoutContainer;

            if (layout.ArrowMoveLeftIcon != null)
            {
                this.btnAddDoctype.Image = (Image)layout.ArrowMoveRightIcon;
                this.btnAddDoctype.Text = string.Empty;
            }

            if (layout.ArrowMoveRightIcon != null)
            {
                this.btnRemoveDoctype.Image = (Image)layout.ArrowMoveLeftIcon;
                this.btnRemoveDoctype.Text = string.Empty;
            }

            // Only the root user on a developer machine gets all five toolbar actions here;
            // everyone else gets Save and Cancel.
            if (Learning.Domain.Entities.Login.CurrentUserHelper.IsCurrentUserRoot && DebugTools.IsDeveloperPC())
            {
                contentManagementControl1.ViewButtons(ContentManagementControl.Action.createNew
                                                      | ContentManagementControl.Action.copy
                                                      | ContentManagementControl.Action.save
                                                      | ContentManagementControl.Action.cancel
                                                      | ContentManagementControl.Action.delete);
            }
            else
            {
                contentManagementControl1.ViewButtons(ContentManagementControl.Action.save | ContentManagementControl.Action.cancel);
            }

            // Profiles of a booking product have the document-type move buttons and the
            // available-types list set visible explicitly.
            if (valreza.Learning.Domain.Entities.Profiles.ProfileExtension.IsBookingProduct(WorkingObject.Instance.ChosenProfile))
            {
                this.btnAddDoctype.Visible = true;
                this.btnRemoveDoctype.Visible = true;
                lblDoctypesAvailable.Visible = true;
                this.lstAvailableDoctypes.Visible = true;
            }

            // Replaces the German captions set by the designer with texts from TranslationService.
            Translate();

            // This runs after the role check and calls ViewButtons again, so the ShowProfileList
            // app setting decides the final toolbar. When the setting is true, all actions and the
            // profile list with its hint are shown. Otherwise only Save and Cancel remain and the
            // list is hidden, which leaves the detail panel for the selected profile.
            if (ConfigurationManagerHelper.IsShowProfileListTrue())
            {
                contentManagementControl1.ViewButtons(ContentManagementControl.Action.all);
                infoShowProfileList.Visible = true;
                this.lstSelectedProfiles.Visible = true;
            }
            else
            {
                contentManagementControl1.ViewButtons(ContentManagementControl.Action.save | ContentManagementControl.Action.cancel);
                infoShowProfileList.Visible = false;
                this.lstSelectedProfiles.Visible = false;
            }

            // Swaps the info icons from the designer resource for the layout container's blue
            // information icon. SetTooltips later attaches the help texts to these same labels.
            infoAssistentName.Image = (Image)LayoutContainer.CurrentLayoutContainer.Circle_Information_Blue_16;
            lblOnlyDetermineDocumentFieldsTask.Image = (Image)LayoutContainer.CurrentLayoutContainer.Circle_Information_Blue_16;
            lblTagging.Image = (Image)LayoutContainer.CurrentLayoutContainer.Circle_Information_Blue_16;
            lblFormalCheck.Image = (Image)LayoutContainer.CurrentLayoutContainer.Circle_Information_Blue_16;
            lblFactualCheck.Image = (Image)LayoutContainer.CurrentLayoutContainer.Circle_Information_Blue_16;
            lblMasterDataCreation.Image = (Image)LayoutContainer.CurrentLayoutContainer.Circle_Information_Blue_16;
            lblBookingTask.Image = (Image)LayoutContainer.CurrentLayoutContainer.Circle_Information_Blue_16;
            lblDistributionTask.Image = (Image)LayoutContainer.CurrentLayoutContainer.Circle_Information_Blue_16;
        }

        /// <summary>
        /// Sets captions for tab, buttons, headings, list labels and task checkboxes from
        /// translation keys. The document-types heading is looked up by its literal text instead of
        /// by a constant.
        /// </summary>
        private void Translate()
        {
            xtraTabPageDocumentTypes.Text = TranslationService.Translate(TranslationKeys.DocumentTypes);
            btnResetDemo.Text = TranslationService.Translate(TranslationKeys.Demo_Zuruecksetzen);
            btnAdvancedOptions.Text = TranslationService.Translate(TranslationKeys.Erweiterte_Profileinstellungen);
            lblTasks.Text = TranslationService.Translate(TranslationKeys.Aufgaben_zuordnen);
            lblDocumentTypes.Text = TranslationService.Translate("Dokumenttypen zuordnen");
            lblAssistentName.Text = TranslationService.Translate(TranslationKeys.AssistentName);
            lblDoctypesSelected.Text = TranslationService.Translate(TranslationKeys.AssignedDoctypes);
            lblDoctypesAvailable.Text = TranslationService.Translate(TranslationKeys.AvailableDoctypes);
            chkOnlyDetermineDocumentFieldsTask.Text =
                TranslationService.Translate(TranslationKeys.Nur_Dokumentenfelder_ermitteln);
            chkTaggingTask.Text = TranslationService.Translate(TranslationKeys.Verschlagworten);
            chkFormalCheckTask.Text = TranslationService.Translate(TranslationKeys.Formal_freigeben_oder_ablehnen);
            chkFactualCheckTask.Text = TranslationService.Translate(TranslationKeys.Sachlich_freigeben_oder_ablehnen);
            chkMasterDataCreationTask.Text = TranslationService.Translate(TranslationKeys.StammdatenAnlegen);
            chkAccountingTask.Text = TranslationService.Translate(TranslationKeys.Buchen);
            chkDistributionTask.Text = TranslationService.Translate(TranslationKeys.Verteilen);
            infoDocumentTypes.Text = TranslationService.Translate(TranslationKeys.Info_Sender_Receiver_Data);
        }

        /// <summary>
        /// Loads the data and selects a profile, in a fixed order. Document types come before
        /// profiles, because selecting a profile makes UpdateProfileGUI split _allDoctypes. Comment
        /// icon, tooltips and checkbox states come last, because they read the selected profile. If
        /// an exception occurs, the state becomes Failed, the exception is rethrown and those final
        /// steps are skipped.
        /// </summary>
        public void Initialize(WorkingObject workingObject)
        {
            try
            {
                // Set before the lists are filled, so the selection and text-change events raised
                // during filling skip DataChanged and its database queries.
                InitializationState = InitializationState.Initializing;
                _workingObject = workingObject;
                learningSettings = Kernel.Instance.Get<LearningSettings>();

                // On a demo installation the reset button appears and Copy and Delete are
                // disabled. The selection handler applies the same Copy and Delete rule again.
                this.btnResetDemo.Visible = learningSettings.IsNornetixDemo;
                this.contentManagementControl1.CopyEnabled = !learningSettings.IsNornetixDemo;
                this.contentManagementControl1.DeleteEnabled = !learningSettings.IsNornetixDemo;

                var service = Kernel.Instance.Get<IProfileService>();
                var items = service.GetAllActiveProfiles();

                if (!init)
                {
                    init = true;
                }

                var _doctypeService = Kernel.Instance.Get<IDoctypeService>();
                _allDoctypes = _doctypeService.GetDoctypes();
                if (_allDoctypes == null)
                    _allDoctypes = new List<Doctype>();

                // Both document-type lists are emptied before the available list is refilled with
                // every type. The split into assigned and available happens only once a profile is
                // shown. BeginUpdate and EndUpdate batch the redraw.
                lstSelectedDoctypes.Items.Clear();
                lstAvailableDoctypes.BeginUpdate();
                lstAvailableDoctypes.Items.Clear();

                foreach (Doctype dt in _allDoctypes)
                {
                    lstAvailableDoctypes.Items.Add(dt);
                }

                lstAvailableDoctypes.EndUpdate();

                IHealthMonitorService healthMonitorService = Kernel.Instance.Get<IHealthMonitorService>();
                // Normalises the archive path by trimming spaces, then trailing backslashes, then
                // trailing slashes. For example, " D:\Archive\ " becomes "D:\Archive". Because
                // each character type is trimmed only once in that order, "D:\Archive\/" ends as
                // "D:\Archive\". Save normalises the same way before comparing.
                string storagePath = healthMonitorService.GetStoragePath(WorkflowName)
                    .Trim(' ')
                    .TrimEnd('\\')
                    .TrimEnd('/');
                lstSelectedProfiles.BeginUpdate();
                lstSelectedProfiles.Items.Clear();
                foreach (Learning.Domain.Entities.Profiles.Profile profile in items)
                {
                    // Each list entry is a clone, so UI edits never touch the objects the profile
                    // service returned. UpdateStoragePath copies the health monitor's current path
                    // into the clone, so Save starts from equal paths and moves nothing unless the
                    // user changed the setting.
                    var clone = profile.Clone() as Learning.Domain.Entities.Profiles.Profile;
                    UpdateStoragePath(clone, storagePath);
                    lstSelectedProfiles.Items.Add(clone);
                }

                lstSelectedProfiles.EndUpdate();

                // The GUI is refreshed here only if the refilled list already reports a selection.
                // The usual path is the explicit selection further down, which goes through the
                // selection handler.
                if (lstSelectedProfiles.SelectedItem != null)
                {
                    UpdateProfileGUI((Learning.Domain.Entities.Profiles.Profile) lstSelectedProfiles.SelectedItem);
                }

                // Save stays available throughout, while Cancel starts disabled until DataChanged
                // reports a difference.
                contentManagementControl1.SaveEnabled = true;
                contentManagementControl1.CancelEnabled = false;

                // Selects the session's chosen profile by Id. Assigning SelectedItem raises
                // SelectedIndexChanged, which loads the address configs and fills the detail
                // panel. The state is still Initializing at that point, so DataChanged returns
                // false and Cancel stays off.
                foreach (var item in lstSelectedProfiles.Items)
                {
                    var profile1 = item as Learning.Domain.Entities.Profiles.Profile;
                    if (profile1 != null && profile1.Id == _workingObject.ChosenProfile.Id)
                    {
                        lstSelectedProfiles.SelectedItem = item;
                        break;
                    }
                }

                InitializationState = InitializationState.Initialized;
            }
            catch (Exception)
            {
                // Marks the control as failed for callers that check InitializationState, then
                // rethrows, so the selection fallback, comment icon, tooltips and checkbox rules
                // below are not run.
                InitializationState = InitializationState.Failed;
                throw;
            }

            // Falls back to the first profile when the chosen profile is not among the active
            // ones, so the detail panel and the methods that read SelectedProfile have something
            // to show.
            if (lstSelectedProfiles.SelectedIndex < 0)
            {
                lstSelectedProfiles.SelectedIndex = 0;
            }

            // These three run after a profile is selected, because SetCommentIcon and SetTooltips
            // read SelectedProfile.Comment. The checkbox rule then applies the exclusivity between
            // "only determine fields" and the other tasks to the loaded values.
            SetCommentIcon();

            SetTooltips();

            UpdateEnabledStatusForTaskCheckboxes();
        }

        /// <summary>
        /// Writes the storage path into the StorageRootLocation entry of the profile's "system"
        /// station settings. Any failure, such as a missing workflow config or a missing "system"
        /// entry, is only logged, so one malformed profile does not stop Initialize from filling
        /// the list.
        /// </summary>
        private static void UpdateStoragePath(Learning.Domain.Entities.Profiles.Profile profile, string storagePath)
        {
            try
            {
                var ws = profile.WorkflowConfig;
                var settings = ws.StationSettings["system"];
                settings.Settings["StorageRootLocation"] = storagePath;
            }
            catch (Exception e)
            {
                _log.Error(e);
            }
        }

        /// <summary>
        /// Help texts for the comment icon and the task info icons. The comment tooltip shows the
        /// selected profile's current comment, which is why lblComment_Click calls this again after
        /// an edit.
        /// </summary>
        private void SetTooltips()
        {
            _tooltip = ToolTipFactory.UpdateOrCreateWithDefaultLayout(_tooltip);
            _tooltip.RemoveAll();
            _tooltip.SetToolTip(lblComment, SelectedProfile.Comment);
            _tooltip.SetToolTip(infoAssistentName, TranslationService.Translate(TranslationKeys.InfoAssistentName));
            _tooltip.SetToolTip(lblOnlyDetermineDocumentFieldsTask,
                TranslationService.Translate(TranslationKeys.OnlyDetermineDocumentFieldsTaskTooltip));
            _tooltip.SetToolTip(lblTagging, TranslationService.Translate(TranslationKeys.TaggingTaskTooltip));
            _tooltip.SetToolTip(lblFormalCheck, TranslationService.Translate(TranslationKeys.FormalCheckTaskTooltip));
            _tooltip.SetToolTip(lblFactualCheck, TranslationService.Translate(TranslationKeys.FactualCheckTaskTooltip));
            _tooltip.SetToolTip(lblMasterDataCreation,
                TranslationService.Translate(TranslationKeys.MasterDataTaskTooltip));
            _tooltip.SetToolTip(lblBookingTask, TranslationService.Translate(TranslationKeys.BookingTaskTooltip));
            _tooltip.SetToolTip(lblDistributionTask, TranslationService.Translate(TranslationKeys.DistributionTaskTooltip));
        }

        /// <summary>
        /// Reacts to a new profile selection. It loads the profile's sender and receiver address
        /// configs into the two fields, fills the detail panel, recomputes Cancel, and sets Copy,
        /// Delete and the move buttons. With no selection the panel is hidden and the buttons
        /// disabled. Exceptions go to HandleException instead of escaping the event.
        /// </summary>
        private void lstSelectedProfiles_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                var selectedProfile = lstSelectedProfiles.SelectedItem as Learning.Domain.Entities.Profiles.Profile;

                // Second lookup by index, used when SelectedItem did not yield a Profile but an
                // index is set.
                if (selectedProfile == null && lstSelectedProfiles.SelectedIndex >= 0)
                {
                    selectedProfile = lstSelectedProfiles.Items[lstSelectedProfiles.SelectedIndex] as Learning.Domain.Entities.Profiles.Profile;
                }

                if (selectedProfile != null)
                {
                    detailPanel.Visible = true;
                    // Loads the stored sender config through the profile's mapping. When no
                    // mapping exists, an in-memory config is created with empty connection data
                    // and a name built from the profile Id; for profile 7 the name ends in "Profil
                    // 7". It is not stored until Save, and DataChanged reports a change as long as
                    // no mapping exists.
                    var addressService = Kernel.Instance.Get<IAddressService>();
                    var addressConfigMappingForSender = addressService.GetAddressConfigMapping(
                        0,
                        selectedProfile.Id,
                        AddressType.Sender
                        );
                    if (addressConfigMappingForSender != null)
                    {
                        this._addressConfigMappingForSender = addressService.GetAddressConfig(addressConfigMappingForSender.AddressConfigId);
                    }
                    else
                    {
                        this._addressConfigMappingForSender = new AddressConfig
                        {
                            Data = new AddressConnectionConfiguration(),
                            Name = "Absender Erkennung Profil " + selectedProfile.Id,
                        };
                    }

                    // Same lookup for the receiver side. A missing mapping produces an unsaved
                    // config whose name also ends with the profile Id.
                    var addressConfigMappingReceiver = addressService.GetAddressConfigMapping(
                        0,
                        selectedProfile.Id,
                        AddressType.Receiver
                        );
                    if (addressConfigMappingReceiver != null)
                    {
                        this._addressConfigMappingForReceiver = addressService.GetAddressConfig(addressConfigMappingReceiver.AddressConfigId);
                    }
                    else
                    {
                        this._addressConfigMappingForReceiver = new AddressConfig
                        {
                            Data = new AddressConnectionConfiguration(),
                            Name = "Empfänger Erkennung Profil " + selectedProfile.Id,
                        };
                    }
                    // The detail panel is filled before DataChanged runs, so the comparison sees
                    // the freshly loaded address configs.
                    UpdateProfileGUI(selectedProfile);
                    bool isChanged = DataChanged(selectedProfile);
                    contentManagementControl1.SaveEnabled = true;
                    contentManagementControl1.CancelEnabled = isChanged;

                    // Copy and Delete follow the demo flag, and Delete is switched off again when
                    // the selection is the profile the session is currently using.
                    contentManagementControl1.CopyEnabled = !learningSettings.IsNornetixDemo;
                    contentManagementControl1.DeleteEnabled = !learningSettings.IsNornetixDemo;
                    if (_workingObject.ChosenProfile.Id == selectedProfile.Id)
                        contentManagementControl1.DeleteEnabled = false;

                    // Each move button is enabled only when its source list has items to move.
                    btnRemoveDoctype.Enabled = lstSelectedDoctypes.ItemCount != 0;
                    btnAddDoctype.Enabled = lstAvailableDoctypes.ItemCount != 0;
                }
                else
                {
                    // Nothing usable is selected. The detail panel is hidden and all toolbar
                    // actions except New, plus both move buttons, are turned off.
                    detailPanel.Visible = false;
                    contentManagementControl1.AllButNewEnabled = false;
                    btnAddDoctype.Enabled = false;
                    btnRemoveDoctype.Enabled = false;
                }
            }
            catch (Exception ex)
            {
                HandleException(ex, false);
            }
        }

        /// <summary>
        /// Shows a profile in the detail panel. A null DarkProcessingData is replaced with a new
        /// instance on the profile itself, which is a change to the clone. Task flags come from
        /// custom settings, defaulting to false. Each Checked assignment can raise CheckedChanged
        /// and with it UpdateEnabledStatusForTaskCheckboxes. "Only determine fields" is applied
        /// first, and while it stays checked that rule unchecks and disables the other six, so any
        /// of them loaded as true is reset immediately.
        /// </summary>
        private void UpdateProfileGUI(Learning.Domain.Entities.Profiles.Profile selectedProfile)
        {
            try
            {
                if (selectedProfile.DarkProcessingData == null)
                {
                    selectedProfile.DarkProcessingData = new DarkProcessingData();
                }

                displayNameTextBox.Text = selectedProfile.DisplayName;

                chkOnlyDetermineDocumentFieldsTask.Checked =
                    selectedProfile.GetCustomSettingValue(
                        ProfileCustomSettingConstants.Task_OnlyDetermineDocumentFields, false);
                chkTaggingTask.Checked =
                    selectedProfile.GetCustomSettingValue(ProfileCustomSettingConstants.Task_Tagging, false);
                chkFormalCheckTask.Checked =
                    selectedProfile.GetCustomSettingValue(ProfileCustomSettingConstants.Task_FormalCheck, false);
                chkFactualCheckTask.Checked =
                    selectedProfile.GetCustomSettingValue(ProfileCustomSettingConstants.Task_FactualCheck, false);
                chkMasterDataCreationTask.Checked =
                    selectedProfile.GetCustomSettingValue(ProfileCustomSettingConstants.Task_MasterDataCreation, false);
                chkAccountingTask.Checked =
                    selectedProfile.GetCustomSettingValue(ProfileCustomSettingConstants.Task_Accounting, false);
                chkDistributionTask.Checked =
                    selectedProfile.GetCustomSettingValue(ProfileCustomSettingConstants.Task_Distribution, false);

                // Splits _allDoctypes: types whose Id is in the profile's DoctypeIds go to the
                // assigned list, all others to the available list. With DoctypeIds null, every
                // type counts as available.
                lstSelectedDoctypes.Items.Clear();
                lstAvailableDoctypes.Items.Clear();

                foreach (Doctype dt in _allDoctypes)
                {
                    if (selectedProfile.DoctypeIds != null && selectedProfile.DoctypeIds.Contains(dt.Id))
                    {
                        lstSelectedDoctypes.Items.Add(dt);
                    }
                    else
                    {
                        lstAvailableDoctypes.Items.Add(dt);
                    }
                }

                // Recomputes Cancel for the list's current selection; before Initialize completes
                // this is always false.
                bool isChanged = DataChanged(lstSelectedProfiles.SelectedItem as Learning.Domain.Entities.Profiles.Profile);
                contentManagementControl1.SaveEnabled = true;
                contentManagementControl1.CancelEnabled = isChanged;
            }
            catch (Exception ex)
            {
                HandleException(ex, false);
            }
        }

        /// <summary>
        /// Case-insensitive check of the new name against every listed profile's Name. Copy and
        /// CreateNew loop on it to find a free name.
        /// </summary>
        private bool DoesProfileNameExist(String profilname)
        {
            bool isExist = lstSelectedProfiles.Items.Cast<Learning.Domain.Entities.Profiles.Profile>()
                .Any(item => string.Equals(item.Name, profilname, StringComparison.OrdinalIgnoreCase));
            return isExist;
        }

        /// <summary>
        /// Tells whether the in-list profile differs from the database. It returns false before
        /// initialisation and for null. It compares the profile with a fresh copy from GetById and
        /// logs the difference text. Address configs are checked only when the profile is the
        /// selected one, because the two config fields belong to that selection.
        /// </summary>
        private bool DataChanged(Learning.Domain.Entities.Profiles.Profile profile)
        {
            if (InitializationState != InitializationState.Initialized)
                return false;
            if (profile == null)
                return false;

            var profileService = Kernel.Instance.Get<IProfileService>();
            Learning.Domain.Entities.Profiles.Profile profileFromDb = profileService.GetById(profile.Id);
            ProfileComparisonResult comparisonResult = profileFromDb.CompareToComparisonResult(profile);

            if (!comparisonResult.Equal)
            {
                _log.InfoFormatOrConsole("CompareToComparisonResult:" + comparisonResult.GetDifferenceText());
                return true;
            }

            // The address config fields belong to the selected profile only.
            if (!ReferenceEquals(profile, SelectedProfile))
                return false;

            // For each side, a missing stored mapping counts as a change. A config created in
            // memory by the selection handler therefore keeps Cancel enabled until Save inserts a
            // mapping for it. An existing mapping is compared through CompareTo against the
            // in-memory config.
            int profileId = -1;
            if (_addressConfigMappingForSender != null)
            {
                var addressService = Kernel.Instance.Get<IAddressService>();
                AddressConfigMapping addressConfigMappingFromDbforSender = addressService.GetAddressConfigMapping(
                    profileId, profile.Id, AddressType.Sender
                    );
                if (addressConfigMappingFromDbforSender != null)
                {
                    AddressConfig addressConfigFromDbforSender = addressService.GetAddressConfig(addressConfigMappingFromDbforSender.AddressConfigId);

                    if (!addressConfigFromDbforSender.CompareTo(_addressConfigMappingForSender))
                    {
                        return true;
                    }
                }
                else
                {
                    return true;
                }
            }

            if (_addressConfigMappingForReceiver != null)
            {
                var addressService = Kernel.Instance.Get<IAddressService>();
                AddressConfigMapping addressConfigMappingFromDbforReceiver = addressService.GetAddressConfigMapping(
                    profileId, profile.Id, AddressType.Receiver);
                if (addressConfigMappingFromDbforReceiver != null)
                {
                    AddressConfig addressConfigFromDbforReceiver = addressService.GetAddressConfig(addressConfigMappingFromDbforReceiver.AddressConfigId);
                    if (!addressConfigFromDbforReceiver.CompareTo(_addressConfigMappingForReceiver))
                    {
                        return true;
                    }
                }
                else
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Copies the typed display name into the selected clone and recomputes Cancel. Edits made
        /// while initialising are ignored, because UpdateProfileGUI sets this box's Text during
        /// Initialize. Refresh repaints the profile list so its entry can show the new text.
        /// </summary>
        private void displayNameTextBox_TextChanged(object sender, EventArgs e)
        {
            if (InitializationState != InitializationState.Initialized)
                return;

            try
            {
                if (SelectedProfile != null)
                {
                    SelectedProfile.DisplayName = displayNameTextBox.Text;
                    bool isChanged = DataChanged(SelectedProfile);
                    contentManagementControl1.SaveEnabled = true;
                    contentManagementControl1.CancelEnabled = isChanged;
                    lstSelectedProfiles.Refresh();
                }
            }
            catch (Exception ex)
            {
                HandleException(ex, false);
            }
        }

        /// <summary>
        /// Called back by the advanced-options dialog, which receives this control in
        /// btnAdvancedOptions_Click. WriteDataTo copies the dialog's profile values into the
        /// selected clone, and Cancel is then recomputed against the database.
        /// </summary>
        internal void ChangeProfile(Learning.Domain.Entities.Profiles.Profile profile, AddressConnectionConfiguration addressConfig, AddressConnectionConfiguration addressConfigDebitor)
        {
            var selectedProfile = (lstSelectedProfiles.SelectedItem as Learning.Domain.Entities.Profiles.Profile);
            if (selectedProfile != null)
            {
                profile.WriteDataTo(selectedProfile);
                bool isChanged = DataChanged(selectedProfile);
                contentManagementControl1.SaveEnabled = true;
                contentManagementControl1.CancelEnabled = isChanged;
            }
        }

        /// <summary>
        /// Scans the listed profiles and stops at the first one DataChanged reports. Each check
        /// loads that profile from the database. Address configs are included only for the
        /// currently selected profile, as DataChanged decides.
        /// </summary>
        public bool HasUnsavedChanges
        {
            get
            {
                bool isChanged = false;
                foreach (var item in lstSelectedProfiles.Items)
                {
                    var profile = item as Learning.Domain.Entities.Profiles.Profile;
                    if (item != null)
                    {
                        isChanged = DataChanged(profile);
                        if (isChanged)
                        {
                            break;
                        }
                    }
                }
                return isChanged;
            }
        }

        /// <summary>
        /// Opens the advanced settings for the selected profile, handing over the Data objects of
        /// the sender and receiver configs. A null config field is replaced by a new empty
        /// AddressConnectionConfiguration that is not kept. Without a selection, a hint box is
        /// shown.
        /// </summary>
        private void btnAdvancedOptions_Click(object sender, EventArgs e)
        {
            try
            {
                var selectedProfile = lstSelectedProfiles.SelectedItem as Learning.Domain.Entities.Profiles.Profile;

                if (selectedProfile == null)
                {
                    MessageBoxAdapter.Show(
                        TranslationService.Translate(TranslationKeys.Hinweis),
                        TranslationService.Translate(TranslationKeys.Profil_zuerst_auswählen),
                        MessageBoxButtons.OK,
                        MessageBoxIcon.Asterisk,
                        MessageBoxDefaultButton.Button1,
                        MessageBoxOptions.DefaultDesktopOnly);
                    return;
                }

                var addressConfig = this._addressConfigMappingForSender != null ? this._addressConfigMappingForSender.Data : new AddressConnectionConfiguration();
                var addressConfigDebitor = this._addressConfigMappingForReceiver != null ? this._addressConfigMappingForReceiver.Data : new AddressConnectionConfiguration();

                _workingObject.LearningForm.ShowProfileAdvancedOptions(selectedProfile, addressConfig, addressConfigDebitor, this);
            }
            catch (Exception ex)
            {
                HandleException(ex, false);
            }
        }

        /// <summary>
        /// Moves the selected available types into the assigned list. The profile's AddDoctypeId is
        /// passed as the per-item callback, so the clone's DoctypeIds change together with the list
        /// boxes.
        /// </summary>
        private void btnAddDoctype_Click(object sender, EventArgs e)
        {
            try
            {
                var selectedProfile = lstSelectedProfiles.SelectedItem as Learning.Domain.Entities.Profiles.Profile;
                if (selectedProfile == null)
                    return;

                if (lstAvailableDoctypes.SelectedItems != null)
                {
                    MoveDoctypes(lstAvailableDoctypes, lstSelectedDoctypes, btnAddDoctype, btnRemoveDoctype,
                        selectedProfile.AddDoctypeId);
                }
                else
                {
                    var text = TranslationService.Translate(TranslationKeys.Dokumenttyp_auswählen_zum_hinzufügen);
                    var header = TranslationService.Translate(TranslationKeys.Kein_Dokumenttyp_ausgewählt);

                    MessageBoxAdapter.Show(text, header, MessageBoxButtons.OK,
                        MessageBoxIcon.Asterisk,
                        MessageBoxDefaultButton.Button1,
                        MessageBoxOptions.DefaultDesktopOnly);
                }
            }
            catch (Exception ex)
            {
                HandleException(ex, false);
            }
        }

        /// <summary>
        /// Mirror of the add handler. Items move from the assigned list back to the available list,
        /// and RemoveDoctypeId updates the clone.
        /// </summary>
        private void btnRemoveDoctype_Click(object sender, EventArgs e)
        {
            try
            {
                var selectedProfile = lstSelectedProfiles.SelectedItem as Learning.Domain.Entities.Profiles.Profile;
                if (selectedProfile == null)
                    return;

                if (lstSelectedDoctypes.SelectedItems != null)
                {
                    MoveDoctypes(lstSelectedDoctypes, lstAvailableDoctypes, btnRemoveDoctype, btnAddDoctype,
                        selectedProfile.RemoveDoctypeId);
                }
                else
                {
                    var text = TranslationService.Translate(TranslationKeys.Dokumenttyp_auswählen_zum_entfernen);
                    var header = TranslationService.Translate(TranslationKeys.Kein_Dokumenttyp_ausgewählt);

                    MessageBoxAdapter.Show(text, header, MessageBoxButtons.OK,
                        MessageBoxIcon.Asterisk,
                        MessageBoxDefaultButton.Button1,
                        MessageBoxOptions.DefaultDesktopOnly);
                }
            }
            catch (Exception ex)
            {
                HandleException(ex, false);
            }
        }

        /// <summary>
        /// Shared move logic. The selected items are copied into a list first, because removing
        /// them while enumerating SelectedItems would change the collection being read. After the
        /// move, the source selection stays at the old index if it still exists, or else goes to
        /// the last item. For example, with five items, index 3 selected and two items moved, three
        /// remain and index 2 is selected. The button toward the target is enabled only while the
        /// source still has items, and the opposite button is enabled unconditionally.
        /// </summary>
        private void MoveDoctypes(ListBoxControl lstSourceDoctypes, ListBoxControl lstTargetDoctypes,
            SimpleButton btnMoveToTargetDoctype, SimpleButton btnMoveToSourceDoctype, Action<Int32> handleDoctypeId)
        {
            var lst = lstSourceDoctypes.SelectedItems.Cast<Doctype>().ToList();
            int selectedIndex = lstSourceDoctypes.SelectedIndex;
            foreach (Doctype dt in lst)
            {
                handleDoctypeId.Invoke(dt.Id);
                lstSourceDoctypes.Items.Remove(dt);
                lstTargetDoctypes.Items.Add(dt);
            }

            if (lstSourceDoctypes.Items.Count != 0)
            {
                if (lstSourceDoctypes.Items.Count > selectedIndex)
                {
                    lstSourceDoctypes.SelectedIndex = selectedIndex;
                }
                else
                {
                    lstSourceDoctypes.SelectedIndex = lstSourceDoctypes.Items.Count - 1;
                }

                btnMoveToTargetDoctype.Enabled = true;
            }
            else
                btnMoveToTargetDoctype.Enabled = false;

            btnMoveToSourceDoctype.Enabled = true;

            // The change check runs against the list's selected profile, whose DoctypeIds the
            // callback has just edited.
            bool isChanged =
                DataChanged(lstSelectedProfiles.SelectedItem as Learning.Domain.Entities.Profiles.Profile);
            contentManagementControl1.SaveEnabled = true;
            contentManagementControl1.CancelEnabled = isChanged;
        }

        /// <summary>
        /// Hidden from designer serialization, so the designer never writes this runtime object
        /// into InitializeComponent.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public WorkingObject WorkingObject
        {
            get => _workingObject;
            set => _workingObject = value;
        }

        /// <summary>
        /// Same list instance that Initialize loads and UpdateProfileGUI splits. Assigning a new
        /// list changes what the next UpdateProfileGUI shows.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public List<Doctype> Doctypes
        {
            get => _allDoctypes;
            set => _allDoctypes = value;
        }

        /// <summary>
        /// Dispatches toolbar clicks to the five actions. Any other action value throws
        /// NotImplementedException.
        /// </summary>
        private void contentManagementControl1_MenuButtonClicked(object sender,
            ContentManagementControl.MenuButtonClickedEventArgs e)
        {
            switch (e.clickedButton)
            {
                case ContentManagementControl.Action.createNew:
                    CreateNew();
                    break;
                case ContentManagementControl.Action.copy:
                    Copy();
                    break;
                case ContentManagementControl.Action.save:
                    Save();
                    break;
                case ContentManagementControl.Action.cancel:
                    Cancel();
                    break;
                case ContentManagementControl.Action.delete:
                    Delete();
                    break;
                default:
                    throw new NotImplementedException("Dieser Button wurde noch nicht implementiert");
            }
        }

        /// <summary>
        /// Deletes the selected profile after a Yes/No confirmation whose default button is No. The
        /// control is disabled during the operation, and finally re-enables it on every path. After
        /// the service delete, the same index is reselected, or the last item when the list got
        /// shorter, and the selection handler then reloads the details.
        /// </summary>
        private void Delete()
        {
            try
            {
                Enabled = false;
                if (lstSelectedProfiles.SelectedItem != null)
                {
                    Learning.Domain.Entities.Profiles.Profile profil =
                        (Learning.Domain.Entities.Profiles.Profile) lstSelectedProfiles.SelectedItem;
                    if (MessageBoxAdapter.Show(
                        String.Format(
                            TranslationService.Translate(TranslationKeys.Profil_löschen_msg,
                                "Sind Sie sicher, dass Sie das Profil {0} löschen möchten?"), profil.Name),
                        TranslationService.Translate(TranslationKeys.Profil_löschen_header, "Profil löschen?"),
                        MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2,
                        MessageBoxOptions.DefaultDesktopOnly) == DialogResult.Yes)
                    {
                        _workingObject.MainManager.ProfileService.Delete(profil);

                        int selectedIndex = this.lstSelectedProfiles.SelectedIndex;
                        this.lstSelectedProfiles.Items.Remove(profil);
                        if (lstSelectedProfiles.Items.Count >= 0)
                        {
                            if (lstSelectedProfiles.Items.Count > selectedIndex)
                                this.lstSelectedProfiles.SelectedIndex = selectedIndex;
                            else
                                this.lstSelectedProfiles.SelectedIndex = lstSelectedProfiles.Items.Count - 1;
                        }
                        else
                            contentManagementControl1.AllButNewEnabled = false;
                    }
                }
                else
                {
                    MessageBoxAdapter.Show(
                        TranslationService.Translate(TranslationKeys.Profil_zuerst_auswählen,
                            "Bitte erst ein Profil auswählen"),
                        TranslationService.Translate(TranslationKeys.Kein_Profil_ausgewählt_kurz,
                            "Kein Profil ausgewählt"), MessageBoxButtons.OK, MessageBoxIcon.Asterisk,
                        MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
                }
            }
            catch (SqlException ex)
            {
                // For an SqlException carrying exactly this error code, the user sees the "profile
                // still in use" message. Any other SqlException goes to HandleException.
                if (ex.ErrorCode == -2146232060)
                {
                    MessageBoxAdapter.Show(
                        TranslationService.Translate(TranslationKeys.Löschen_fehlgeschlagen_Profil_wird_verwendet,
                            "Löschen ist fehlgeschlagen. Profil wird noch verwendet!"),
                        TranslationService.Translate(TranslationKeys.Fehler_beim_Löschen, "Fehler beim Löschen"),
                        MessageBoxButtons.OK, MessageBoxIcon.Hand, MessageBoxDefaultButton.Button1,
                        MessageBoxOptions.DefaultDesktopOnly);
                }
                else
                    HandleException(ex, false);
            }
            catch (Exception ex)
            {
                // Any other failure is shown with its exception message appended to the translated
                // text.
                MessageBoxAdapter.Show(
                    TranslationService.Translate(TranslationKeys.Löschen_fehlgeschlagen,
                        "Löschen ist fehlgeschlagen. Folgender Fehler ist aufgetreten:") + "\n" + ex.Message,
                    TranslationService.Translate(TranslationKeys.Fehler_beim_Löschen, "Fehler beim Löschen"),
                    MessageBoxButtons.OK, MessageBoxIcon.Hand, MessageBoxDefaultButton.Button1,
                    MessageBoxOptions.DefaultDesktopOnly);
            }
            finally
            {
                Enabled = true;
            }
        }

        /// <summary>
        /// Drops unsaved edits of the selected profile. A profile whose Id is not above zero is
        /// only removed from the list, and then either the first item is selected or the toolbar is
        /// reduced to Save. For a stored profile, the database copy is written back into the clone
        /// and the panel is redrawn. Errors are shown in a message box, and the control is
        /// re-enabled in both cases.
        /// </summary>
        private void Cancel()
        {
            Enabled = false;
            Learning.Domain.Entities.Profiles.Profile profile =
                (Learning.Domain.Entities.Profiles.Profile) this.lstSelectedProfiles.SelectedItem;

            if (profile != null)
            {
                try
                {
                    if (!(profile.Id > 0)) //Profil muss noch gelöscht werden!
                    {
                        this.lstSelectedProfiles.Items.Remove(profile);
                        if (lstSelectedProfiles.Items.Count > 0)
                            this.lstSelectedProfiles.SelectedIndex = 0;
                        else
                        {
                            contentManagementControl1.CopyEnabled = false;
                            contentManagementControl1.SaveEnabled = true;
                            contentManagementControl1.DeleteEnabled = false;
                            contentManagementControl1.CancelEnabled = false;
                        }
                    }
                    else
                    {
                        Learning.Domain.Entities.Profiles.Profile profileFromDb =
                            _workingObject.MainManager.ProfileService.GetById(profile.Id);
                        profileFromDb.WriteDataTo(profile);
                        UpdateProfileGUI(profile);
                    }
                }
                catch (Exception ex)
                {
                    MessageBoxAdapter.Show(
                        TranslationService.Translate(TranslationKeys.Rückgängigmachen_ist_fehlgeschlagen,
                            "Rückgängigmachen ist fehlgeschlagen. Folgender Fehler ist aufgetreten:") + "\n" +
                        ex.Message,
                        TranslationService.Translate(TranslationKeys.Fehler_beim_Rückgängigmachen,
                            "Fehler beim Rückgängigmachen"), MessageBoxButtons.OK, MessageBoxIcon.Hand,
                        MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
                    Enabled = true;
                }
            }

            Enabled = true;
        }

        /// <summary>
        /// Saves the selected profile. Checks run first, in order: name, "system" workflow
        /// settings, at least one document type, unique name. An unknown Id inserts a clone. A
        /// known Id syncs address fields onto the document types, stores tasks and address configs,
        /// and updates the row. Both paths then compare archive paths and may move the folder.
        /// finally re-enables the control after every early return.
        /// </summary>
        private void Save()
        {
            Enabled = false;
            var profile = SelectedProfile;
            try
            {
                // A missing selection or an empty Name stops the save with the "incorrect input"
                // message.
                if (profile == null || string.IsNullOrEmpty(profile.Name))
                {
                    MessageBoxAdapter.Show(
                        TranslationService.Translate(TranslationKeys.Eingaben_nicht_korrekt_bitte_korrigieren,
                            "Es sind nicht alle Eingaben korrekt gemacht worden. Bitte korrigieren Sie diese."),
                        TranslationService.Translate(TranslationKeys.Fehlerhafte_Eingabe, "Fehlerhafte Eingaben"),
                        MessageBoxButtons.OK, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1,
                        MessageBoxOptions.DefaultDesktopOnly);
                    return;
                }

                // The "system" station is required, because the storage-path step at the end of
                // Save reads StorageRootLocation from it.
                if (!this.SelectedProfile.WorkflowConfig.StationSettings.Any() || !this.SelectedProfile.WorkflowConfig.StationSettings.ContainsKey("system"))
                {
                    MessageBoxAdapter.Show(
                        TranslationService.Translate(TranslationKeys.Speichern_fehlgeschlagen_folgender_Fehler,
                            "Speichern ist fehlgeschlagen. Folgender Fehler ist aufgetreten:") + "\nEs sind keine Workflow Einstellungen vorhanden. Bitte vervollständigen Sie die Workflow Einstellungen oder löschen Sie das Profil '" + profile.Name + "'.",
                        TranslationService.Translate(TranslationKeys.Fehler_beim_Speichern, "Fehler beim Speichern"),
                        MessageBoxButtons.OK, MessageBoxIcon.Hand, MessageBoxDefaultButton.Button1,
                        MessageBoxOptions.DefaultDesktopOnly);
                    return;
                }

                List<string> profileNames = GetProfileNames();

                if (!profile.DoctypeIds.Any())
                {
                    MessageBoxAdapter.Show(
                        TranslationService.Translate(TranslationKeys.Profil_Dokumenttyp_hinzufügen,
                            "Bitte fügen Sie dem Profil mindestens einen Dokumenttyp hinzu."),
                        TranslationService.Translate(TranslationKeys.Kein_Dokumenttyp_ausgewählt,
                            "Kein Dokumenttyp ausgewählt"), MessageBoxButtons.OK, MessageBoxIcon.Asterisk,
                        MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
                    return;
                }

                // Removes this profile's own current name once, so an unchanged name does not
                // collide with itself. The trimmed display-name box is then compared,
                // case-sensitively, with the other profiles' Name values. For example, with
                // profiles "A" and "B", saving A with "B" in the box is refused.
                profileNames.Remove(profile.Name);

                if (profileNames.Contains(this.displayNameTextBox.Text.Trim()))
                {
                    MessageBoxAdapter.Show(
                        TranslationService.Translate(TranslationKeys.Profilname_existiert_bereits_msg,
                            "Der Profilname, den Sie speichern möchten, existiert bereits. \nBitte ändern Sie den Profilnamen, \noder editieren Sie das vorhandene Profil."),
                        TranslationService.Translate(TranslationKeys.Profilname_existiert_bereits_header,
                            "Der Profilname existiert bereits"), MessageBoxButtons.OK, MessageBoxIcon.Asterisk,
                        MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
                    return;
                }

                IProfileService service = Kernel.Instance.Get<IProfileService>();

                // Trims the stored Name, then sets the box back to DisplayName. This raises
                // TextChanged, which writes the same text back into the clone.
                profile.Name = profile.Name.Trim();
                displayNameTextBox.Text = profile.DisplayName;

                // A null database copy means the profile has never been stored. It is inserted as
                // a clone, and all field, task and address handling below is skipped before the
                // storage-path step runs.
                Learning.Domain.Entities.Profiles.Profile profileFromDb = service.GetById(profile.Id);

                if (profileFromDb == null)
                {
                    profileFromDb = (Learning.Domain.Entities.Profiles.Profile) profile.Clone();
                    service.Insert(profileFromDb);
                }
                else
                {
                    // Field sync starts here. CheckIfAddressWasDisabled warns once for each
                    // address group whose master-data address types went from non-empty in the
                    // database to empty now.
                    IFieldService fieldService = Kernel.Instance.Get<IFieldService>();

                    var senderGroupField = fieldService.GetFieldByInternalName("SenderGroup");
                    bool senderGroupFieldVisible =
                        profile.GetCustomSettingValue<bool>(ProfileCustomSettingConstants
                            .Training_CanUseSenderGroups, false);

                    var receiverOfGoodsField = fieldService.GetFieldByInternalName("ReceiverOfGoods");
                    string[] receiverOfGoods = profile.GetCustomSettingValues(ProfileCustomSettingConstants
                        .MasterData_ReceiverOfGoods_OrganizationvalreZaAddressTypes, new string[] { });
                    string[] receiverOfGoodsFromDb = profileFromDb.GetCustomSettingValues(ProfileCustomSettingConstants
                        .MasterData_ReceiverOfGoods_OrganizationvalreZaAddressTypes, new string[] { });
                    CheckIfAddressWasDisabled(receiverOfGoodsFromDb, receiverOfGoods, receiverOfGoodsField);

                    var senderOfGoods = fieldService.GetFieldByInternalName("SenderOfGoods");
                    string[] senderOfGoodsFields = profile.GetCustomSettingValues(ProfileCustomSettingConstants
                                                       .MasterData_SenderOfGoods_OrganizationvalreZaAddressTypes,
                        new string[] { });
                    string[] senderOfGoodsFieldsFromDb = profileFromDb.GetCustomSettingValues(
                        ProfileCustomSettingConstants
                            .MasterData_SenderOfGoods_OrganizationvalreZaAddressTypes,
                        new string[] { });
                    CheckIfAddressWasDisabled(senderOfGoodsFieldsFromDb, senderOfGoodsFields, senderOfGoods);

                    var receiverOfInvoiceField = fieldService.GetFieldByInternalName("ReceiverOfInvoice");
                    string[] receiverOfInvoiceFields =
                        profile.GetCustomSettingValues(
                            ProfileCustomSettingConstants.MasterData_ReceiverOfInvoice_OrganizationvalreZaAddressTypes,
                            new string[] { });
                    string[] receiverOfInvoiceFieldsFromDb = profileFromDb.GetCustomSettingValues(
                        ProfileCustomSettingConstants
                            .MasterData_ReceiverOfInvoice_OrganizationvalreZaAddressTypes,
                        new string[] { });
                    CheckIfAddressWasDisabled(receiverOfInvoiceFieldsFromDb, receiverOfInvoiceFields,
                        receiverOfInvoiceField);

                    // For each assigned document type, the SenderGroup field is added or removed
                    // according to Training_CanUseSenderGroups. The receiver-of-goods and
                    // sender-of-goods field groups, each with its six address parts, are added
                    // whenever their address-type lists are non-empty. The receiver-of-invoice
                    // group is added only to a type named "Bestellung", compared
                    // case-insensitively. Address fields are only added here; an empty list leaves
                    // existing fields in place.
                    var docTypeService = Kernel.Instance.Get<IDoctypeService>();
                    List<int> doctypesToRemove = new List<int>();
                    foreach (int doctypeId in profile.DoctypeIds)
                    {
                        try
                        {
                            Doctype dt = docTypeService.GetDoctype(doctypeId);
                            if (senderGroupFieldVisible)
                            {
                                docTypeService.AddFieldToDoctype(senderGroupField.Id, dt.Id, 0);
                            }
                            else
                            {
                                docTypeService.RemoveFieldFromDoctype(senderGroupField.Id, dt.Id);
                            }

                            if (receiverOfGoods.Length != 0)
                            {
                                docTypeService.AddFieldToDoctype(receiverOfGoodsField.Id, dt.Id, 0);
                                var receiverOfGoodsRegionField =
                                    fieldService.GetFieldByInternalName("ReceiverOfGoodsRegion");
                                var receiverOfGoodsCompanyField =
                                    fieldService.GetFieldByInternalName("ReceiverOfGoodsCompany");
                                var receiverOfGoodsStreetField =
                                    fieldService.GetFieldByInternalName("ReceiverOfGoodsStreet");
                                var receiverOfGoodsZipField = fieldService.GetFieldByInternalName("ReceiverOfGoodsZip");
                                var receiverOfGoodsCityField =
                                    fieldService.GetFieldByInternalName("ReceiverOfGoodsCity");
                                var receiverOfGoodsCountryField =
                                    fieldService.GetFieldByInternalName("ReceiverOfGoodsCountry");
                                docTypeService.AddFieldToDoctype(receiverOfGoodsRegionField.Id, dt.Id, 0);
                                docTypeService.AddFieldToDoctype(receiverOfGoodsCompanyField.Id, dt.Id, 0);
                                docTypeService.AddFieldToDoctype(receiverOfGoodsStreetField.Id, dt.Id, 0);
                                docTypeService.AddFieldToDoctype(receiverOfGoodsZipField.Id, dt.Id, 0);
                                docTypeService.AddFieldToDoctype(receiverOfGoodsCityField.Id, dt.Id, 0);
                                docTypeService.AddFieldToDoctype(receiverOfGoodsCountryField.Id, dt.Id, 0);
                            }

                            if (senderOfGoodsFields.Length != 0)
                            {
                                docTypeService.AddFieldToDoctype(senderOfGoods.Id, dt.Id, 0);
                                var senderOfGoodsRegionField =
                                    fieldService.GetFieldByInternalName("SenderOfGoodsRegion");
                                var senderOfGoodsCompanyField =
                                    fieldService.GetFieldByInternalName("SenderOfGoodsCompany");
                                var senderOfGoodsStreetField = fieldService.GetFieldByInternalName("SenderOfGoodsStreet");
                                var senderOfGoodsZipField = fieldService.GetFieldByInternalName("SenderOfGoodsZip");
                                var senderOfGoodsCityField = fieldService.GetFieldByInternalName("SenderOfGoodsCity");
                                var senderOfGoodsCountryField =
                                    fieldService.GetFieldByInternalName("SenderOfGoodsCountry");
                                docTypeService.AddFieldToDoctype(senderOfGoodsRegionField.Id, dt.Id, 0);
                                docTypeService.AddFieldToDoctype(senderOfGoodsCompanyField.Id, dt.Id, 0);
                                docTypeService.AddFieldToDoctype(senderOfGoodsStreetField.Id, dt.Id, 0);
                                docTypeService.AddFieldToDoctype(senderOfGoodsZipField.Id, dt.Id, 0);
                                docTypeService.AddFieldToDoctype(senderOfGoodsCityField.Id, dt.Id, 0);
                                docTypeService.AddFieldToDoctype(senderOfGoodsCountryField.Id, dt.Id, 0);
                            }

                            if ((dt.Name.Equals("Bestellung", StringComparison.OrdinalIgnoreCase)) &&
                                receiverOfInvoiceFields.Length != 0)
                            {
                                docTypeService.AddFieldToDoctype(receiverOfInvoiceField.Id, dt.Id, 0);
                                var receiverOfInvoiceRegionField =
                                    fieldService.GetFieldByInternalName("ReceiverOfInvoiceRegion");
                                var receiverOfInvoiceCompanyField =
                                    fieldService.GetFieldByInternalName("ReceiverOfInvoiceCompany");
                                var receiverOfInvoiceStreetField =
                                    fieldService.GetFieldByInternalName("ReceiverOfInvoiceStreet");
                                var receiverOfInvoiceZipField =
                                    fieldService.GetFieldByInternalName("ReceiverOfInvoiceZip");
                                var receiverOfInvoiceCityField =
                                    fieldService.GetFieldByInternalName("ReceiverOfInvoiceCity");
                                var receiverOfInvoiceCountryField =
                                    fieldService.GetFieldByInternalName("ReceiverOfInvoiceCountry");
                                docTypeService.AddFieldToDoctype(receiverOfInvoiceRegionField.Id, dt.Id, 0);
                                docTypeService.AddFieldToDoctype(receiverOfInvoiceCompanyField.Id, dt.Id, 0);
                                docTypeService.AddFieldToDoctype(receiverOfInvoiceStreetField.Id, dt.Id, 0);
                                docTypeService.AddFieldToDoctype(receiverOfInvoiceZipField.Id, dt.Id, 0);
                                docTypeService.AddFieldToDoctype(receiverOfInvoiceCityField.Id, dt.Id, 0);
                                docTypeService.AddFieldToDoctype(receiverOfInvoiceCountryField.Id, dt.Id, 0);
                            }
                        }
                        catch (EntityNotFoundException entityNotFoundException)
                        {
                            // A document type that no longer exists is collected rather than
                            // removed right away, because DoctypeIds is being enumerated. The loop
                            // below removes and logs each such Id. Other exceptions escape to
                            // Save's outer catch.
                            doctypesToRemove.Add(doctypeId);
                            _log.Error(entityNotFoundException);
                        }
                    }

                    foreach (int doctypeId in doctypesToRemove)
                    {
                        profile.RemoveDoctypeId(doctypeId);
                        _log.Info("Der Dokumenttyp mit der Id: " + doctypeId + " wurde vom Profil '" + profile.Name + "' entfernt.");
                    }

                    // A rename asks for confirmation, unless the stored name ends with a space
                    // plus the translated copy suffix, so a fresh copy can be renamed without a
                    // prompt. For example, if the suffix translates to "Copy", a stored "Invoices
                    // Copy" renamed to "Invoices 2" skips the prompt. Choosing Cancel returns
                    // before anything below is stored.
                    bool profileNameChanged = profile.Name != profileFromDb.Name;

                    string copyText = " " + TranslationService.Translate(TranslationKeys.Kopie);
                    
                    if (profileNameChanged && !profileFromDb.Name.EndsWith(copyText))
                    {
                        var profilnameGeändert =
                            TranslationService.Translate(TranslationKeys.Profilname_geändert);
                        var achtung = TranslationService.Translate(TranslationKeys.Achtung);

                        if (MessageBoxAdapter.Show(profilnameGeändert, achtung, MessageBoxButtons.OKCancel,
                                MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button2,
                                MessageBoxOptions.DefaultDesktopOnly) ==
                            DialogResult.Cancel)
                        {
                            return;
                        }
                    }

                    // Each address config is updated when its Id is above zero and inserted
                    // otherwise. If no mapping links it to the profile yet, a mapping is created
                    // from the config's Id, the address type and the profile Id.
                    var addressService = Kernel.Instance.Get<IAddressService>();
                    if (this._addressConfigMappingForSender != null)
                    {
                        if (_addressConfigMappingForSender.Id > 0)
                        {
                            addressService.Update(_addressConfigMappingForSender);
                        }
                        else
                        {
                            addressService.Insert(_addressConfigMappingForSender);
                        }

                        AddressConfigMapping addressConfigMappingForSender = addressService.GetAddressConfigMapping(0, profile.Id, AddressType.Sender);
                        if (addressConfigMappingForSender == null)
                        {
                            addressConfigMappingForSender = new AddressConfigMapping();

                            addressConfigMappingForSender.AddressConfigId = this._addressConfigMappingForSender.Id;
                            addressConfigMappingForSender.AddressType = AddressType.Sender;
                            addressConfigMappingForSender.ProfileId = profile.Id;
                            addressService.Insert(addressConfigMappingForSender);
                        }
                    }

                    if (this._addressConfigMappingForReceiver != null)
                    { 
                        if (_addressConfigMappingForReceiver.Id > 0)
                        {
                            addressService.Update(_addressConfigMappingForReceiver);
                        }
                        else
                        {
                            addressService.Insert(_addressConfigMappingForReceiver);
                        }

                        AddressConfigMapping addressConfigMappingForReceiver = addressService.GetAddressConfigMapping(0, profile.Id, AddressType.Receiver);
                        if (addressConfigMappingForReceiver == null)
                        {
                            addressConfigMappingForReceiver = new AddressConfigMapping();

                            addressConfigMappingForReceiver.AddressConfigId = this._addressConfigMappingForReceiver.Id;
                            addressConfigMappingForReceiver.AddressType = AddressType.Receiver;
                            addressConfigMappingForReceiver.ProfileId = profile.Id;
                            addressService.Insert(addressConfigMappingForReceiver);
                        }
                    }

                    // Order matters here. These helpers read the old values from profileFromDb,
                    // and HandleSelectedTasks writes task flags and admin tabs into the selected
                    // clone. Both must happen before WriteDataTo copies the clone over the
                    // database object. forceWrite=true makes every lookup-table and admin-tab
                    // block run, whether or not a flag changed.
                    HandleFullTextChanges(profileFromDb, profile);
                    HandleDocumentMonitorColumnChanges(profileFromDb, profile);
                    HandleSelectedTasks(profileFromDb, true);
                    CompareCustomSettings(profile, profileFromDb);
                    profile.WriteDataTo(profileFromDb);
                    service.Update(profileFromDb);

                    service.InitializeProfile(profileFromDb);

                    // Copies the stored and initialised state back into the clone, so the
                    // following DataChanged compares equal and Cancel turns off.
                    profileFromDb.WriteDataTo(profile);

                    bool isChanged = DataChanged(profile);
                    contentManagementControl1.SaveEnabled = true;
                    contentManagementControl1.CancelEnabled = isChanged;

                    // Keeps the session's chosen profile pointing at the saved object when the
                    // edited profile is the one in use.
                    if (profile.Id == this.WorkingObject.ChosenProfile.Id)
                    {
                        this.WorkingObject.ChosenProfile = profile;
                    }

                    LookupControlCache.Reset();
                }
                
                // Runs on both the insert and the update path. The profile's StorageRootLocation
                // is normalised like the health monitor path, and the two are compared
                // case-insensitively. Only a real difference calls DefineNewStoragePath. When that
                // returns true, the move is logged and the new path is stored in the health
                // monitor; when it returns false, a message is shown and the health monitor path
                // stays.
                string newStoragePath = this.SelectedProfile.WorkflowConfig.StationSettings["system"].Settings["StorageRootLocation"];
                newStoragePath = newStoragePath.Trim(' ').TrimEnd('\\').TrimEnd('/');

                IHealthMonitorService healthMonitorService = Kernel.Instance.Get<IHealthMonitorService>();
                string currentStoragePath = healthMonitorService.GetStoragePath(WorkflowName)
                    .Trim(' ')
                    .TrimEnd('\\')
                    .TrimEnd('/');
                
                if (!string.Equals(currentStoragePath, newStoragePath, StringComparison.OrdinalIgnoreCase))
                {
                    if (DefineNewStoragePath(currentStoragePath, newStoragePath))
                    {
                        var log = Kernel.Instance.Get<ISystemLogService>();
                        log.Insert("Update StoragePath: " + currentStoragePath + " to " + newStoragePath, "Info");
                        healthMonitorService.SetStoragePath(WorkflowName, newStoragePath);
                    }
                    else
                    {
                        var text = TranslationService.Translate(TranslationKeys.Storage_zurückgesetzt,
                            TranslationKeys.Storage_zurückgesetzt);
                        var header = TranslationService.Translate(TranslationKeys.Hinweis, TranslationKeys.Hinweis);
                        MessageBoxAdapter.Show(text, header,
                            MessageBoxButtons.OK, MessageBoxIcon.Asterisk, MessageBoxDefaultButton.Button1,
                            MessageBoxOptions.DefaultDesktopOnly);
                    }
                }

                // Builds the success text from the translated template, with the profile name and
                // the translated save word, shows it in the learning form, then asks the user to
                // log off and on.
                string successText =
                    string.Format(
                        TranslationService.Translate(TranslationKeys.Profil_speichern_erfolgreich,
                            TranslationKeys.Profil_speichern_erfolgreich), profile.Name);

                string message = string.Format(successText,
                    TranslationService.Translate(TranslationKeys.Speichern, TranslationKeys.Speichern));

                LearningTool.WorkingObject.Instance.LearningForm.ShowMessage(message, false, false);

                ShowLogoffLogonMessage();

                _log.InfoFormatOrConsole("Saved Profile");
                Kernel.Instance.Get<ISystemLogService>().Insert("Saved Profile by ProfileEditingControl", "Info");
            }
            catch (Exception ex)
            {
                // Any failure is shown as a save error with the exception message. The in-memory
                // clone keeps whatever the steps before the failure changed.
                var text = TranslationService.Translate(TranslationKeys.Speichern_fehlgeschlagen_folgender_Fehler,
                    TranslationKeys.Speichern_fehlgeschlagen_folgender_Fehler);
                var message = text + "\r\n" + ex.Message;
                var header = TranslationService.Translate(TranslationKeys.Fehler_beim_Speichern,
                    TranslationKeys.Fehler_beim_Speichern);

                MessageBoxAdapter.Show(message, header, MessageBoxButtons.OK, MessageBoxIcon.Hand,
                    MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);

                Enabled = true;
            }
            finally
            {
                Enabled = true;
            }
        }

        /// <summary>
        /// Logs the custom-settings difference between the edited and the stored profile to the
        /// system log when it is not blank. Failures are only logged, so this audit step never
        /// stops a save.
        /// </summary>
        private static void CompareCustomSettings(Learning.Domain.Entities.Profiles.Profile selectedProfile, Learning.Domain.Entities.Profiles.Profile profileFromDb)
        {
            try
            {
                Dictionary<string, string> modifiedCS = selectedProfile.CustomSettings;
                Dictionary<string, string> currentCS = profileFromDb.CustomSettings;

                string csDiff = DictionaryDiff.CompareDictionaries(modifiedCS, currentCS);
                if (!string.IsNullOrWhiteSpace(csDiff))
                    Kernel.Instance.Get<ISystemLogService>().Insert(csDiff, "Info");
            }
            catch (Exception ex)
            {
                _log.Error(ex);
            }
        }

        /// <summary>
        /// Each task checkbox is written into the selected clone's custom settings only when it
        /// differs from the database value. The nullable result is null when nothing changed. With
        /// forceWrite, each following block runs anyway. Tagging only deactivates its three lookup
        /// tables when unchecked and never activates them. Formal check, factual check and
        /// accounting also add or remove their admin tab. Distribution sets only its lookup table.
        /// </summary>
        private void HandleSelectedTasks(Learning.Domain.Entities.Profiles.Profile profileFromDb, bool forceWrite)
        {
            var onlyDetermineDocumentFieldsChangedValue = SetTaskCustomSettingValue(
                ProfileCustomSettingConstants.Task_OnlyDetermineDocumentFields, profileFromDb,
                chkOnlyDetermineDocumentFieldsTask.Checked);
            var taggingChangedValue = SetTaskCustomSettingValue(ProfileCustomSettingConstants.Task_Tagging, profileFromDb, chkTaggingTask.Checked);
            var formalCheckChangedValue = SetTaskCustomSettingValue(ProfileCustomSettingConstants.Task_FormalCheck, profileFromDb,
                chkFormalCheckTask.Checked);
            var factualCheckChangedValue = SetTaskCustomSettingValue(ProfileCustomSettingConstants.Task_FactualCheck, profileFromDb,
                chkFactualCheckTask.Checked);
            var masterDataCreationChangedValue = SetTaskCustomSettingValue(ProfileCustomSettingConstants.Task_MasterDataCreation,
                profileFromDb, chkMasterDataCreationTask.Checked);
            var accountingChangedValue = SetTaskCustomSettingValue(ProfileCustomSettingConstants.Task_Accounting, profileFromDb, chkAccountingTask.Checked);
            var distributionChangedValue = SetTaskCustomSettingValue(ProfileCustomSettingConstants.Task_Distribution, profileFromDb,
                chkDistributionTask.Checked);

            var service = Kernel.Instance.Get<ILookupTableService>();

            if (taggingChangedValue.HasValue || forceWrite)
            {
                if (!chkTaggingTask.Checked)
                {
                    service.SetIsActiveForLookupTable("Sender", chkTaggingTask.Checked);
                    service.SetIsActiveForLookupTable("Receiver", chkTaggingTask.Checked);
                    service.SetIsActiveForLookupTable("TableAndLineCategories", chkTaggingTask.Checked);
                }
            }

            if (formalCheckChangedValue.HasValue || forceWrite)
            {
                service.SetIsActiveForLookupTable("FormalCheck", chkFormalCheckTask.Checked);
                AddOrRemoveAdminTabControl(chkFormalCheckTask.Checked, typeof(Learning.WinForms.FormalCheck.FormalCheckAdminControl));
            }

            if (factualCheckChangedValue.HasValue || forceWrite)
            {
                service.SetIsActiveForLookupTable("FactualCheck", chkFactualCheckTask.Checked);
                AddOrRemoveAdminTabControl(chkFactualCheckTask.Checked, typeof(Learning.WinForms.Email.FactualCheckAdminControl));
            }

            if (accountingChangedValue.HasValue || forceWrite)
            {
                service.SetIsActiveForLookupTable("Accounting", chkAccountingTask.Checked);
                service.SetIsActiveForLookupTable("Export", chkAccountingTask.Checked);
                AddOrRemoveAdminTabControl(chkAccountingTask.Checked, typeof(Buchhaltung.Configuration.ProfileConfigurationControl));
            }

            if (distributionChangedValue.HasValue || forceWrite)
            {
                service.SetIsActiveForLookupTable("ApprovalWorkflow", chkDistributionTask.Checked);
            }
        }

        /// <summary>
        /// true appends the type's assembly-qualified name to the selected profile's
        /// AdminTabControls. false removes every case-insensitive match and logs only when at least
        /// one entry was removed.
        /// </summary>
        private void AddOrRemoveAdminTabControl(bool addOrRemove, Type type)
        {
            if (addOrRemove)
            {
                _log.InfoFormatOrConsole("Add IAdminTab: " + type.AssemblyQualifiedName);
                this.SelectedProfile.AdminTabControls.Add(type.AssemblyQualifiedName);
            }
            else
            {
                int removeCount = this.SelectedProfile.AdminTabControls.RemoveAll(assemblyName  =>  assemblyName.Equals(type.AssemblyQualifiedName, StringComparison.OrdinalIgnoreCase));
                if (removeCount > 0)
                {
                    _log.InfoFormatOrConsole("Removed IAdminTab: " + type.AssemblyQualifiedName);
                }
            }
        }

        /// <summary>
        /// Compares one task flag with the database value, which defaults to false. For example,
        /// database false and box checked sets the clone to true and returns true; database true
        /// and box checked writes nothing and returns null.
        /// </summary>
        private bool? SetTaskCustomSettingValue(string task, Learning.Domain.Entities.Profiles.Profile profileFromDb, bool taskChecked)
        {
            bool? changedValue = null;

            bool dbValue = profileFromDb.GetCustomSettingValue(task, false);

            if (dbValue != taskChecked)
            {
                SelectedProfile.SetCustomSettingValue(task, taskChecked);
                changedValue = taskChecked;
            }

            return changedValue;
        }


        /// <summary>
        /// Warns only on the transition from configured address types in the database to none in
        /// the edited profile. The field's display name is placed into the translated message.
        /// </summary>
        private void CheckIfAddressWasDisabled(string[] addressTypesFromDb, string[] currentAddressTypes, Field field)
        {
            if (addressTypesFromDb.Length != 0 && currentAddressTypes.Length == 0)
            {
                var text =
                    TranslationService.Translate(TranslationKeys.Alle_Adressaten_Stammdatenquellen_entfernt);
                var message = string.Format(text, field.DisplayName);
                var header = TranslationService.Translate(TranslationKeys.Warnung, TranslationKeys.Warnung);
                MessageBoxAdapter.Show(message, header, MessageBoxButtons.OK,
                    MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1,
                    MessageBoxOptions.DefaultDesktopOnly);
            }
        }

        /// <summary>
        /// Checks the ten document-monitor info-field settings and only logs the new value of each
        /// one that differs from the database, with "" as the default on both sides. No setting is
        /// changed here.
        /// </summary>
        private void HandleDocumentMonitorColumnChanges(Learning.Domain.Entities.Profiles.Profile profileFromDb,
            Learning.Domain.Entities.Profiles.Profile selectedProfile)
        {
            var settings = new[]
            {
                ProfileCustomSettingConstants.DOCUMENTMONITOR_CUSTOMINFOFIELD1_INTERNALNAME,
                ProfileCustomSettingConstants.DOCUMENTMONITOR_CUSTOMINFOFIELD2_INTERNALNAME,
                ProfileCustomSettingConstants.DOCUMENTMONITOR_CUSTOMINFOFIELD3_INTERNALNAME,
                ProfileCustomSettingConstants.DOCUMENTMONITOR_CUSTOMINFOFIELD4_INTERNALNAME,
                ProfileCustomSettingConstants.DOCUMENTMONITOR_CUSTOMINFOFIELD5_INTERNALNAME,
                ProfileCustomSettingConstants.DOCUMENTMONITOR_CUSTOMINFOFIELD6_INTERNALNAME,
                ProfileCustomSettingConstants.DOCUMENTMONITOR_CUSTOMINFOFIELD7_INTERNALNAME,
                ProfileCustomSettingConstants.DOCUMENTMONITOR_CUSTOMINFOFIELD8_INTERNALNAME,
                ProfileCustomSettingConstants.DOCUMENTMONITOR_CUSTOMINFOFIELD9_INTERNALNAME,
                ProfileCustomSettingConstants.DOCUMENTMONITOR_CUSTOMINFOFIELD10_INTERNALNAME,
            };

            foreach (var setting in settings)
            {
                var changed = ChangedProfileSetting<string>(profileFromDb, selectedProfile, setting, "");
                if (changed)
                {
                    var changedValue = selectedProfile.GetCustomSettingValue<string>(setting, "");
                    _log.Info("Set " + setting + " to " + changedValue);
                }
            }
        }

        /// <summary>
        /// When full-text search goes from off to on, filling the full text starts on a new thread
        /// that Save does not wait for. That thread is a foreground thread, so the process keeps
        /// running until it ends. Turning the setting off starts nothing.
        /// </summary>
        private static void HandleFullTextChanges(Learning.Domain.Entities.Profiles.Profile profileFromDb, Learning.Domain.Entities.Profiles.Profile selectedProfile)
        {
            var fulltextChanged = ActivatedProfileSetting(profileFromDb, selectedProfile,
                ProfileCustomSettingConstants.DOCUMENTMONITOR_FULLTEXTSEARCH_ENABLED, false);
            if (fulltextChanged)
            {
                new Thread(() =>
                {
                    var updater = new ArchiveSearchFullTextUpdater(WorkflowSession.Instance.WorkflowDocumentManager);
                    updater.SetFullTextForDocuments(50);
                }).Start();
            }
        }

        /// <summary>
        /// True only for the transition from false to true. Both unchanged and true-to-false return
        /// false.
        /// </summary>
        private static bool ActivatedProfileSetting(Learning.Domain.Entities.Profiles.Profile profileFromDb, Learning.Domain.Entities.Profiles.Profile selectedProfile, string key, bool defaultValue)
        {
            bool oldValue = profileFromDb.GetCustomSettingValue<bool>(key, defaultValue);
            bool newValue = selectedProfile.GetCustomSettingValue<bool>(key, defaultValue);
            bool changed = !oldValue && newValue;
            return changed;
        }

        /// <summary>
        /// Compares the old and new setting with object.Equals, after applying the same default to
        /// both sides.
        /// </summary>
        private static bool ChangedProfileSetting<T>(Learning.Domain.Entities.Profiles.Profile profileFromDb,
            Learning.Domain.Entities.Profiles.Profile selectedProfile, string key, T defaultValue)
        {
            T oldValue = profileFromDb.GetCustomSettingValue(key, defaultValue);
            T newValue = selectedProfile.GetCustomSettingValue(key, defaultValue);
            bool changed = !Equals(oldValue, newValue);
            return changed;
        }

        /// <summary>
        /// Shown after every save that reaches the success message, whether or not the saved
        /// profile is the one in use.
        /// </summary>
        private void ShowLogoffLogonMessage()
        {
            var text = TranslationService.Translate(TranslationKeys.Einstellungen_abmelden_anmelden,
                TranslationKeys.Einstellungen_abmelden_anmelden);
            var header = TranslationService.Translate(TranslationKeys.Info, TranslationKeys.Info);
            MessageBoxAdapter.Show(text, header, MessageBoxButtons.OK, MessageBoxIcon.Asterisk,
                MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
        }


        /// <summary>
        /// Decides whether the new archive path may be stored; true lets Save pass it to the health
        /// monitor. Without a StorageRootLocation entry, or for a remote workflow after a hint to
        /// move documents manually, it simply returns true. For a local workflow, it checks whether
        /// the old path holds an archive, which means existing, non-empty and with subfolders. It
        /// may then block on a non-empty target, create the target, and move the archive or clean
        /// up the old folder.
        /// </summary>
        private bool DefineNewStoragePath(string oldStoragePath, string newStoragePath)
        {
            var system = SelectedProfile.WorkflowConfig.StationSettings["system"];
            bool containsStorageRootLocation = system.Settings.ContainsKey("StorageRootLocation");

            if (containsStorageRootLocation)
            {
                if (WorkflowSession.Instance.IsWorkflowLocal)
                {
                    try
                    {
                        // archiveExistsInOldPath requires the old folder to exist, be non-empty
                        // and contain at least one subfolder. A folder holding only files does not
                        // count.
                        bool oldPathExists = Directory.Exists(oldStoragePath);
                        bool archiveExistsInOldPath = oldPathExists &&
                                                      !DirectoryTools.IsDirectoryEmpty(oldStoragePath) &&
                                                      Directory.GetDirectories(oldStoragePath).Length > 0;

                        if (Directory.Exists(newStoragePath))
                        {
                            // While the target has subfolders and the old archive is still there,
                            // the user is asked to move the files by hand. Retry re-evaluates the
                            // old path, and the loop condition rechecks the target. Cancel returns
                            // false, so the old path stays in force.
                            while ((!DirectoryTools.IsDirectoryEmpty(newStoragePath)) && archiveExistsInOldPath &&
                                   Directory.GetDirectories(newStoragePath).Length > 0)
                            {
                                var text = String.Format(
                                    "Abbruch: Zielordner existiert bereits und ist nicht leer! Bitte verschieben Sie manuell die Dateien von {0} nach {1} und wiederholen Sie den Vorgang!",
                                    oldStoragePath, newStoragePath);
                                var dialogResult = MessageBoxAdapter.Show(text, "", MessageBoxButtons.RetryCancel,
                                    MessageBoxIcon.None, MessageBoxDefaultButton.Button1,
                                    MessageBoxOptions.DefaultDesktopOnly);
                                if (dialogResult == DialogResult.Cancel)
                                {
                                    return false;
                                }

                                oldPathExists = Directory.Exists(oldStoragePath);
                                archiveExistsInOldPath = oldPathExists && !DirectoryTools.IsDirectoryEmpty(oldStoragePath) &&
                                                         Directory.GetDirectories(oldStoragePath).Length > 0;
                            }
                        }

                        // CreateDirectory is a no-op for an existing folder. Directory.Move below
                        // fails if the destination exists, so the local move deletes it first.
                        if (!Directory.Exists(newStoragePath)) //doppelte Verzeichnisanlage
                        {
                            Directory.CreateDirectory(newStoragePath);
                        }

                        // An archive on the same drive, judged by an equal first character as in
                        // "D:\A" to "D:\B", is moved. The target folder is deleted first, because
                        // Directory.Move needs a missing destination; a non-recursive
                        // Directory.Delete throws if the target is not empty, and the catch then
                        // returns false. "D:\A" to "E:\B" only shows a hint to move documents
                        // manually.
                        if (archiveExistsInOldPath)
                        {
                            if (oldStoragePath.Substring(0, 1) == newStoragePath.Substring(0, 1)) //lokales verschieben?
                            {
                                Directory.Delete(newStoragePath);
                                Directory.Move(oldStoragePath, newStoragePath);
                            }
                            else //mit copy
                            {
                                var text = String.Format("Archiv wird Laufwerksübergreifend von {0} nach {1} geändert.",
                                    oldStoragePath, newStoragePath);
                                _log.InfoFormat(text);
                                MessageBoxAdapter.Show(
                                    "Bitte verschieben Sie ggf. vorhandene Dokumente in den neuen Archivpfad", text,
                                    MessageBoxButtons.OK, MessageBoxIcon.None, MessageBoxDefaultButton.Button1,
                                    MessageBoxOptions.DefaultDesktopOnly);
                            }
                        }
                        else
                        {
                            // With no archive in the old path, an empty old folder is deleted, and
                            // so is one holding only a Profilemarker.txt file, recursively.
                            // Anything else is left, a warning is shown, and true is still
                            // returned, so the new path is stored.
                            if (oldPathExists)
                            {
                                var files = Directory.GetFiles(oldStoragePath);
                                var folders = Directory.GetDirectories(oldStoragePath);
                                if (folders.Length == 0 && files.Length == 0)
                                {
                                    Directory.Delete(oldStoragePath);
                                }
                                else if (folders.Length == 0 && files.Length == 1 &&
                                         files[0].EndsWith("Profilemarker.txt", StringComparison.OrdinalIgnoreCase))
                                {
                                    Directory.Delete(oldStoragePath, true);
                                }
                                else
                                {
                                    string caption = TranslationService.Translate(TranslationKeys.Warnung,
                                        TranslationKeys.Warnung);
                                    string message = oldStoragePath + " is not empty";
                                    _log.Warn(message);
                                    MessageBoxAdapter.Show(message, caption, MessageBoxButtons.OK, MessageBoxIcon.None,
                                        MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
                                    return true;
                                }
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        // Any IO error is logged and shown, and false keeps the current path in
                        // the health monitor.
                        _log.Error(ex);
                        string caption = TranslationService.Translate(TranslationKeys.Fehler, TranslationKeys.Fehler);

                        MessageBoxAdapter.Show(ex.Message, caption, MessageBoxButtons.OK, MessageBoxIcon.None,
                            MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
                        return false;
                    }
                }
                else
                {
                    var text = String.Format("Archiv wurde von {0} nach {1} geändert.", oldStoragePath, newStoragePath);
                    _log.InfoFormat(text);

                    MessageBoxAdapter.Show(
                        "Bitte verschieben Sie ggf. vorhandene Dokumente in den neuen Archivpfad", text,
                        MessageBoxButtons.OK, MessageBoxIcon.None, MessageBoxDefaultButton.Button1,
                        MessageBoxOptions.DefaultDesktopOnly);
                }
            }

            return true;
        }

        /// <summary>
        /// Names of all listed profiles. Save removes the edited profile's own name from this list
        /// before its duplicate check.
        /// </summary>
        private List<string> GetProfileNames()
        {
            List<string> profileNames = this.lstSelectedProfiles.Items.Cast<Learning.Domain.Entities.Profiles.Profile>().Select(profil => profil.Name)
                .ToList();
            return profileNames;
        }

        /// <summary>
        /// Copies the selected profile as an inactive new profile. An existing copy suffix is cut
        /// off first. For example, with the suffix " Copy", "Inv Copy (2)" becomes "Inv", and the
        /// loop tries "Inv Copy", then "Inv Copy (2)", then "(3)" and so on. The copy is inserted
        /// with Id -1, a clone of it is added and selected, and the selection handler loads it.
        /// </summary>
        private void Copy()
        {
            Enabled = false;
            if (lstSelectedProfiles.SelectedItem == null)
            {
                var text = TranslationService.Translate(TranslationKeys.Profil_zum_kopieren_auswählen,
                    TranslationKeys.Profil_zum_kopieren_auswählen);
                var header = TranslationService.Translate(TranslationKeys.Kein_Profil_ausgewählt_kurz,
                    TranslationKeys.Kein_Profil_ausgewählt_kurz);
                MessageBoxAdapter.Show(text, header, MessageBoxButtons.OK,
                    MessageBoxIcon.Asterisk, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
            }
            else
            {
                try
                {
                    Learning.Domain.Entities.Profiles.Profile copiedProfil = (Learning.Domain.Entities.Profiles.Profile) ((Learning.Domain.Entities.Profiles.Profile) this.lstSelectedProfiles.SelectedItem).Clone();
                    copiedProfil.IsActive = false;

                    String name;

                    string copyText = " " + TranslationService.Translate(TranslationKeys.Kopie);

                    // The name is cut at the first occurrence of the suffix, so any text after it,
                    // such as a "(n)" counter, is dropped as well.
                    if (!copiedProfil.Name.Contains(copyText))
                        name = copiedProfil.Name;
                    else
                        name = copiedProfil.Name.Substring(0, copiedProfil.Name.IndexOf(copyText));

                    var count = 1;
                    var newName = name + copyText;

                    copiedProfil.Id = -1;
                    while (this.DoesProfileNameExist(newName))
                    {
                        count++;
                        newName = name + copyText + " (" + count + ")";
                    }

                    copiedProfil.Name = newName;
                    _workingObject.MainManager.ProfileService.Insert(copiedProfil);
                    Learning.Domain.Entities.Profiles.Profile copiedProfil2 = copiedProfil.Clone() as Learning.Domain.Entities.Profiles.Profile;

                    lstSelectedProfiles.Items.Add(copiedProfil2);
                    lstSelectedProfiles.SelectedIndex = lstSelectedProfiles.Items.IndexOf(copiedProfil2);
                }
                catch (Exception ex)
                {
                    var text = TranslationService.Translate(TranslationKeys.Kopieren_ist_fehlgeschlagen) +
                               Environment.NewLine + ex.Message;
                    var header = TranslationService.Translate(TranslationKeys.Fehler_beim_Kopieren);
                    MessageBoxAdapter.Show(text, header, MessageBoxButtons.OK, MessageBoxIcon.Hand,
                        MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
                    Enabled = true;
                }

                Enabled = true;
            }
        }

        /// <summary>
        /// Creates an inactive empty profile named with the translated "new profile" text. If that
        /// name is taken, "(2)", "(3)" and so on are tried, checked case-insensitively against the
        /// list. It is inserted with Id -1, and a clone is added and selected.
        /// </summary>
        private void CreateNew()
        {
            Enabled = false;

            try
            {
                Learning.Domain.Entities.Profiles.Profile newProfile = new Learning.Domain.Entities.Profiles.Profile();
                newProfile.Id = -1;

                var name = TranslationService.Translate(TranslationKeys.Neues_Profil, "Neues Profil");

                string newName = name;
                var count = 2;
                while (this.DoesProfileNameExist(newName))
                {
                    newName = name + " (" + count + ")";
                    count++;
                }

                newProfile.Name = newName;
                newProfile.IsActive = false;
                _workingObject.MainManager.ProfileService.Insert(newProfile);
                Learning.Domain.Entities.Profiles.Profile copiedProfil2 = newProfile.Clone() as Learning.Domain.Entities.Profiles.Profile;

                lstSelectedProfiles.Items.Add(copiedProfil2);
                lstSelectedProfiles.SelectedIndex = lstSelectedProfiles.Items.IndexOf(copiedProfil2);
            }
            catch (Exception ex)
            {
                var text =
                    TranslationService.Translate(TranslationKeys.Erstellen_ist_fehlgeschlagen) + " " +
                    TranslationService.Translate(TranslationKeys.Folgender_Fehler_ist_aufgetreten) +
                    Environment.NewLine + ex.Message;
                var header = TranslationService.Translate(TranslationKeys.Fehler_beim_Erstellen);
                MessageBoxAdapter.Show(text, header, MessageBoxButtons.OK,
                    MessageBoxIcon.Hand, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
                Enabled = true;
            }

            Enabled = true;
        }

        /// <summary>
        /// Asks through frmResetDemo how to reset. Only OK runs the reset, and the WithoutDMS
        /// choice passes deleteDms=true to RunReset.
        /// </summary>
        private void btnResetDemo_Click(object sender, EventArgs e)
        {
            try
            {
                using (var frm = new frmResetDemo())
                {
                    if (frm.ShowDialog() == DialogResult.OK)
                    {
                        RunReset(frm.DbResetStyle == DBResetStyle.WithoutDMS);
                    }
                }
            }
            catch (Exception ex)
            {
                HandleException(ex, false);
            }
        }

        /// <summary>
        /// Runs one of two embedded SQL script resources on the last setup connection, opening it
        /// first if it has no connection. The deleteDms flag picks the script. Afterwards the
        /// connection is closed and the learning form clears its state and logs out. Failures go to
        /// HandleException.
        /// </summary>
        private void RunReset(bool deleteDms = false)
        {
            try
            {
                IDBConnectionFactory connectionFactory = Kernel.Instance.Get<IDBConnectionFactory>();
                IDBConnection dbconnection = connectionFactory.LastSetupDbConnection;

                if (dbconnection.Connection == null)
                {
                    dbconnection.OpenConnection();
                }

                SqlScriptRunner scriptRunner = new SqlScriptRunner(dbconnection.Connection);

                if (deleteDms)
                {
                    scriptRunner.RunScriptFile(Resources.DeleteTrainedData, false, false);
                }
                else
                {
                    scriptRunner.RunScriptFile(Resources.DeleteTrainedDataKeepDMS, false, false);
                }

                dbconnection.Close();
                LearningTool.WorkingObject.Instance.FrmLearning.ClearAndLogout();
            }
            catch (Exception ex)
            {
                HandleException(ex, false);
            }
        }

        /// <summary>
        /// Edits the selected profile's comment in frmChooseText. On OK the text goes into the
        /// clone, Cancel is recomputed, and the icon and tooltip are refreshed to show the new
        /// comment.
        /// </summary>
        private void lblComment_Click(object sender, EventArgs e)
        {
            try
            {
                using (var frm = new frmChooseText())
                {
                    frm.Value = SelectedProfile.Comment;

                    DialogResult res = frm.ShowDialog(this);

                    if (res == DialogResult.OK)
                    {
                        SelectedProfile.Comment = frm.Value;
                        bool isChanged = DataChanged(SelectedProfile);
                        contentManagementControl1.SaveEnabled = true;
                        contentManagementControl1.CancelEnabled = isChanged;
                        SetCommentIcon();
                        SetTooltips();
                    }
                }
            }
            catch (Exception ex)
            {
                HandleException(ex, false);
            }
        }

        /// <summary>
        /// Blue speech bubble for a blank or whitespace-only comment, orange otherwise. It is
        /// skipped until initialisation has finished.
        /// </summary>
        private void SetCommentIcon()
        {
            if (_initializationState != InitializationState.Initialized)
                return;

            this.lblComment.Image = (Image)(string.IsNullOrWhiteSpace(SelectedProfile.Comment)
                ? LayoutContainer.CurrentLayoutContainer.Speechbubble_Blue_16
                : LayoutContainer.CurrentLayoutContainer.Speechbubble_Orange_16);
        }

        /// <summary>
        /// All seven task checkbox handlers delegate to the same rule, so a change to any one box
        /// re-evaluates the whole group.
        /// </summary>
        private void chkOnlyDetermineDocumentFieldsTask_CheckedChanged(object sender, EventArgs e)
        {
            UpdateEnabledStatusForTaskCheckboxes();
        }

        private void chkTaggingTask_CheckedChanged(object sender, EventArgs e)
        {
            UpdateEnabledStatusForTaskCheckboxes();
        }

        private void chkFormalCheckTask_CheckedChanged(object sender, EventArgs e)
        {
            UpdateEnabledStatusForTaskCheckboxes();
        }

        private void chkFactualCheckTask_CheckedChanged(object sender, EventArgs e)
        {
            UpdateEnabledStatusForTaskCheckboxes();
        }

        private void chkMasterDataCreationTask_CheckedChanged(object sender, EventArgs e)
        {
            UpdateEnabledStatusForTaskCheckboxes();
        }

        private void chkAccountingTask_CheckedChanged(object sender, EventArgs e)
        {
            UpdateEnabledStatusForTaskCheckboxes();
        }

        private void chkDistributionTask_CheckedChanged(object sender, EventArgs e)
        {
            UpdateEnabledStatusForTaskCheckboxes();
        }

        /// <summary>
        /// Keeps "only determine fields" exclusive with the other tasks. When it is checked, the
        /// other six are unchecked and disabled; the unchecks raise their handlers again, which
        /// repeat this branch without further change. Otherwise five boxes are enabled (master data
        /// keeps its own Enabled state), "only determine fields" is unchecked, and it is enabled
        /// only when none of the six is checked. The user therefore has to clear every other task
        /// before choosing it.
        /// </summary>
        private void UpdateEnabledStatusForTaskCheckboxes()
        {
            if (chkOnlyDetermineDocumentFieldsTask.Checked)
            {
                chkTaggingTask.Checked = chkFormalCheckTask.Checked = chkFactualCheckTask.Checked = chkMasterDataCreationTask.Checked = chkAccountingTask.Checked = chkDistributionTask.Checked = false;
                chkDistributionTask.Enabled = chkAccountingTask.Enabled = chkMasterDataCreationTask.Enabled = chkFactualCheckTask.Enabled = chkFormalCheckTask.Enabled = chkTaggingTask.Enabled = false;
            }
            else
            {
                chkDistributionTask.Enabled = chkAccountingTask.Enabled = chkFactualCheckTask.Enabled = chkFormalCheckTask.Enabled = chkTaggingTask.Enabled = true;
                
                if (!chkTaggingTask.Checked && !chkAccountingTask.Checked && !chkDistributionTask.Checked && !chkFormalCheckTask.Checked && !chkFactualCheckTask.Checked && !chkMasterDataCreationTask.Checked)
                {
                    chkOnlyDetermineDocumentFieldsTask.Checked = false;
                    chkOnlyDetermineDocumentFieldsTask.Enabled = true;
                }
                else
                {
                    chkOnlyDetermineDocumentFieldsTask.Checked = false;
                    chkOnlyDetermineDocumentFieldsTask.Enabled = false;
                }
            }
        }
    }
}

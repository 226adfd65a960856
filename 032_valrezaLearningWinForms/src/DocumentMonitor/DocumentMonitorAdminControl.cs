/*
 * Provides a profile admin tab whose designer-built setting controls (one checkbox and six text
 * fields, each tied to a key name) read and write values on a Profile. Initialize must run first:
 * it stores the profile, hands it to every custom-setting control found on the tab and loads their
 * values. After that, the menu bar's Save writes each control back and passes the profile to the
 * profile service's Update, while Cancel and Refresh reload the controls. Translate sets the tab
 * caption, the section label and the three display-name captions.
 */
using System;
using System.Windows.Forms;
using valreza.AF.Presentation;
using valreza.CaptureThis.Common.Assemblies;
using valreza.CaptureThis.Common.Presentation;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.Programmability;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Translation;
using Ninject;
using valreza.AF.Common;
using valreza.CaptureThis.Common;

namespace valreza.Learning.WinForms.DocumentMonitor
{
    [Programmability("Dokumentmonitor Einstellungen")]
    public partial class DocumentMonitorAdminControl : ControlBase, IAdminTab, ICustomTab
    {
        /// <summary>
        /// Is Initializing only while Initialize runs; if a control throws there, the state stays
        /// Initializing.
        /// </summary>
        private InitializationState _initializationState;
        private Profile _profile;
        string _tabPageName = "Dokumentmonitor";

        public InitializationState InitializationState {
            get { return _initializationState; }
        }

        public string TabPageName {
            get { return _tabPageName; }
            set { _tabPageName = value; }
        }

        public CustomTabVisibility CustomTabVisibility => CustomTabVisibility.ProfileAdmin;

        public DocumentMonitorAdminControl()
        {
            InitializeComponent();
            // Outside the designer and Visual Studio, the menu bar shows only cancel, refresh and
            // save, and the captions are translated.
            if (!DesignMode && !global::valreza.AF.Common.Tools.DebugTools.IsVisualStudio)
            {
                contentManagementControl1.ViewButtons(ContentManagementControl.Action.cancel | ContentManagementControl.Action.refresh | ContentManagementControl.Action.save);
                Translate();
            }
        }

        public void Translate() {
            _tabPageName = TranslationService.Translate(TranslationKeys.DocumentMonitor, _tabPageName);
            // The key contains a non-breaking space, unlike the designer's default label text.
            string lblCustomInfoText = TranslationService.Translate("CustomInfoField\u00A0Bezeichner", "CustomInfoField\u00A0Bezeichner");
            lblCustomInfoField.Text = lblCustomInfoText;

            string customInfoField1Text = TranslationService.Translate("CustomInfoField1", "CustomInfoField1");
            this.customInfoField1CustomSettingTextControl.Description= customInfoField1Text;
            string customInfoField2Text = TranslationService.Translate("CustomInfoField2", "CustomInfoField2");
            this.customInfoField2CustomSettingTextControl.Description = customInfoField2Text;
            string customInfoField3Text = TranslationService.Translate("CustomInfoField3", "CustomInfoField3");
            this.customInfoField3CustomSettingTextControl.Description = customInfoField3Text;


        }

        /// <summary>
        /// Any setting control whose Initialize or Load throws leaves the tab in the Initializing
        /// state.
        /// </summary>
        public void Initialize(Profile profile)
        {
            if (profile == null) throw new ArgumentNullException("profile");
            _initializationState = InitializationState.Initializing;
            _profile = profile;

            // Every control found as an ICustomSettingControl gets the same profile before any of
            // them loads.
            foreach (var control in ControlTools.GetListOfControls<ProfileCustomSettings.ICustomSettingControl>(this))
            {
                control.Initialize(_profile);
            }

            // Loading comes after all controls have the profile, so each reads from the profile
            // just given.
            Load();

            _initializationState = InitializationState.Initialized;
        }

        void contentManagementControl1_MenuButtonClicked(object sender, ContentManagementControl.MenuButtonClickedEventArgs e) {
            switch (e.clickedButton) {
                case ContentManagementControl.Action.save:
                    Save();
                    break;
                case ContentManagementControl.Action.cancel:
                // Cancel and Refresh share one path: reloading the controls drops unsaved edits.
                case ContentManagementControl.Action.refresh:
                    Load();
                    break;
            }
        }

        private void Load()
        {
            foreach (var control in ControlTools.GetListOfControls<ProfileCustomSettings.ICustomSettingControl>(this))
            {
                control.Load();
            }
        }

        /// <summary>
        /// Needs Initialize to have run first, since it uses the stored _profile.
        /// </summary>
        private void Save()
        {
            // Every control saves before the service call, so all edits are in place when the
            // profile is passed to Update.
            foreach (var control in ControlTools.GetListOfControls<ProfileCustomSettings.ICustomSettingControl>(this))
            {
                control.Save();
            }
            // The profile service comes from the shared Ninject kernel and is not held in a field.
            var profileService = global::valreza.AF.Common.IoC_Kernel.Kernel.Instance.Get<IProfileService>();
            profileService.Update(_profile);
        }
    }
}

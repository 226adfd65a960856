/*
 * A settings tab for one profile, filled with setting controls that each carry a key name.
 * Initialize stores the profile, hands it to every ICustomSettingControl found on this control and
 * then loads them. The save button calls Save on each control and then updates the stored profile
 * through the profile service. Refresh and cancel run Load again. Initialize must run before Save,
 * because Save needs the stored profile.
 */
using valreza.AF.Common;
using valreza.AF.Common.Tools;
using valreza.AF.Presentation;
using valreza.CaptureThis.Common;
using valreza.CaptureThis.Common.Assemblies;
using valreza.CaptureThis.Common.Presentation;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.Programmability;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.WinForms.ProfileCustomSettings;
using Ninject;
using System;
using System.Windows.Forms;

namespace valreza.Nornetix.Configuration
{
    [Programmability("Nscale-REST-API-Konfiguration", 999999)]
    public partial class WebServiceConfigurationControl : CustomAdminTabBase, IUserControl
    {
        private InitializationState _initializationState;
        private valreza.Learning.Domain.Entities.Profiles.Profile _profile;

        private string _tabPageName = "Nscale-REST-API";

        public WebServiceConfigurationControl()
        {
            InitializeComponent();
            // The toolbar buttons and Translate are set up only at run time. They are skipped in
            // the designer, or when DebugTools reports Visual Studio.
            if (!DesignMode && !DebugTools.IsVisualStudio)
            {
                contentManagementControl1.ViewButtons(ContentManagementControl.Action.save | ContentManagementControl.Action.refresh | ContentManagementControl.Action.cancel);
                Translate();
            }
        }

        public override void Translate()
        {
        }

        public InitializationState InitializationState
        {
            get
            {
                return _initializationState;
            }
        }

        public string TabPageName
        {
            get
            {
                return _tabPageName;
            }
            set
            {
                _tabPageName = value;
            }
        }

        public override void Initialize(valreza.Learning.Domain.Entities.Profiles.Profile profile)
        {
            if (profile == null) throw new ArgumentNullException("profile");

            // The state reads Initializing while controls are bound and loaded. It becomes
            // Initialized only after Load returns, so if a control throws, it stays Initializing.
            _initializationState = InitializationState.Initializing;
            _profile = profile;

            // Setting controls are collected by interface from this control, so a setting added in
            // the designer needs no code here.
            var _customSettingControl = ControlTools.GetListOfControls<ICustomSettingControl>(this);
            foreach (ICustomSettingControl _customSettingControlTmp in _customSettingControl)
            {
                _customSettingControlTmp.Initialize(_profile);
            }

            Load();

            _initializationState = InitializationState.Initialized;
        }

        private void contentManagementControl1_MenuButtonClicked(object sender, ContentManagementControl.MenuButtonClickedEventArgs e)
        {
            switch (e.clickedButton)
            {
                case ContentManagementControl.Action.save:
                    Save();
                    break;

                // Refresh and cancel both call Load, so every setting control reads its value
                // again.
                case ContentManagementControl.Action.refresh:
                case ContentManagementControl.Action.cancel:
                    Load();
                    break;
            }
        }

        private void Load()
        {
            var _customSettingControl = ControlTools.GetListOfControls<ICustomSettingControl>(this);
            foreach (ICustomSettingControl _customSettingControlTmp in _customSettingControl)
            {
                _customSettingControlTmp.Load();
            }
        }

        private void Save()
        {
            // Every control's Save runs before the profile is handed to IProfileService.Update.
            // The service is resolved from the Ninject kernel on each save.
            var _customSettingControl = ControlTools.GetListOfControls<ICustomSettingControl>(this);
            foreach (ICustomSettingControl _customSettingControlTmp in _customSettingControl)
            {
                _customSettingControlTmp.Save();
            }

            var profileService = IoC_Kernel.Kernel.Instance.Get<IProfileService>();
            profileService.Update(_profile);
        }
    }
}

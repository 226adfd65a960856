/*
 * Binds every custom setting control on this admin tab to a profile and loads and saves their
 * values. Initialize stores the profile, passes it to each setting control, then loads them all.
 * The save and refresh actions of the content management bar call Save and Load. Save has each
 * control save, then sends the whole profile once to IProfileService. Initialize must run before
 * Save, because _profile is only set there.
 */
using valreza.AF.Common;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.Programmability;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.WinForms.ProfileCustomSettings;
using valreza.AF.Common.Tools;
using valreza.AF.Presentation;
using valreza.CaptureThis.Common;
using valreza.CaptureThis.Common.Assemblies;
using valreza.CaptureThis.Common.Presentation;
using Ninject;
using System;
using System.Windows.Forms;

namespace valreza.Jalretor.WebServiceClients.Configuration
{
    /// <summary>
    /// Torderel Settings Control
    /// </summary>
    [Programmability("Torderel Konfiguration")]
    public partial class ProfileConfigurationControl : ControlBaseWithServices, IAdminTab, ICustomTab
    {
        #region member

        /// <summary>
        /// <see cref="InitializationState"/>
        /// </summary>
        private InitializationState _initializationState;

        /// <summary>
        /// Current profile
        /// </summary>
        private Profile _profile;

		private string _tabPageName = "Torderel";

        #endregion

        /// <summary>
        /// Initializes a new instance of the <see cref="ProfileConfigurationControl"/> class.
        /// </summary>
        public ProfileConfigurationControl()
        {
            InitializeComponent();
            // The button setup and Translate are skipped while the control is hosted in the
            // designer or when DebugTools reports Visual Studio.
            if (!DesignMode && DebugTools.IsVisualStudio == false)
            {
                // Requests the save and refresh actions, the only two cases the click handler acts
                // on.
                contentManagementControl1.ViewButtons(ContentManagementControl.Action.save | ContentManagementControl.Action.refresh |
                                                      ContentManagementControl.Action.refresh);
                Translate();
            }
        }


        public void Translate()
        {
        }

        #region IAdminTab
        /// <summary>
        /// <see cref="IAdminTab.InitializationState"/>
        /// </summary>
        public InitializationState InitializationState
        {
            get { return _initializationState; }
        }
        #endregion

        public CustomTabVisibility CustomTabVisibility => CustomTabVisibility.ProfileAdmin;

        public string TabPageName
        {
            get { return _tabPageName; }
            set { _tabPageName = value; }
        }

        #region IAdminTab
        /// <summary>
        /// <see cref="IAdminTab.Initialize"/>
        /// </summary>
        public void Initialize(Profile profile)
        {
            if (profile == null) throw new ArgumentNullException("profile");

            // The state reads Initializing while the controls are bound and loaded. If Load
            // throws, it stays that way, because Initialized is set only after Load returns.
            _initializationState = InitializationState.Initializing;

            // Bind Settings
            _profile = profile;

            // The lookup runs on each call, so a setting control added to the layout is picked up
            // without any list to update. Each control gets the profile here, before Load asks it
            // for its value.
            foreach (ICustomSettingControl settingControl in ControlTools.GetListOfControls<ICustomSettingControl>(this))
            {
                settingControl.Initialize(_profile);
            }

            // Load settings
            Load();

            _initializationState = InitializationState.Initialized;
        }
        #endregion

        #region Event Handlers
        private void contentManagementControl1_MenuButtonClicked(object sender, ContentManagementControl.MenuButtonClickedEventArgs e)
        {
            // Any action other than save or refresh is ignored.
            switch (e.clickedButton)
            {
                case ContentManagementControl.Action.save:
                    Save();
                    break;
                case ContentManagementControl.Action.refresh:
                    Load();
                    break;
            }
        }
        #endregion

        #region Private methods


        /// <summary>
        /// Loads the settings.
        /// </summary>
        private void Load()
        {
            foreach (ICustomSettingControl settingControl in
                                ControlTools.GetListOfControls<ICustomSettingControl>(this))
            {
                settingControl.Load();
            }
        }

        /// <summary>
        /// Saves the settings.
        /// </summary>
        private void Save()
        {
            foreach (ICustomSettingControl settingControl in
                                ControlTools.GetListOfControls<ICustomSettingControl>(this))
            {
                settingControl.Save();
            }

            // The profile service is fetched from the kernel on each save. It is updated only
            // after every control has had Save called.
            IoC_Kernel.Kernel.Instance.Get<IProfileService>().Update(_profile);
        }
        #endregion
    }
}

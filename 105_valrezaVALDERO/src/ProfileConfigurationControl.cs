/*
 * Hosts the VALDERO export settings as an admin tab for a profile. Initialize checks the profile,
 * stores it and passes it to every child control that implements ICustomSettingControl, then Load
 * asks each of them to load its value. The state moves from Initializing to Initialized only when
 * both passes finish.
 */
using System;
using System.Windows.Forms;
using valreza.AF.Common.Tools;
using valreza.AF.Presentation;
using valreza.CaptureThis.Common;
using valreza.CaptureThis.Common.Assemblies;
using valreza.CaptureThis.Common.Profiles;
using valreza.Learning.Core.IServices.Programmability;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.WinForms.ProfileCustomSettings;

namespace valreza.VALDERO
{
    [Programmability("VALDERO-Export Konfiguration", 999999)]
    public partial class ProfileConfigurationControl : CustomAdminTabBase, IAdminTab, ICustomTab
    {
        #region Variables

        /// <summary>
        /// Holds the type's default until Initialize runs; if a child control throws, it stays at
        /// Initializing.
        /// </summary>
        private InitializationState _initializationState;
        private Profile _profile;
        private string _tabPageName = "VALDERO-Export";  // TabPage-Bezeichnung

        #endregion

        #region Constructor

        public ProfileConfigurationControl()
        {
            InitializeComponent();

            // Only at run time, outside the designer and Visual Studio, these two controls take
            // their keys from ProfileCustomSettingConstants instead of the designer strings.
            if (!DesignMode && !DebugTools.IsVisualStudio)
            {
                customSettingTextControl4VALDERO_EXPORT_FILENAME_EXTENSION.KeyName = ProfileCustomSettingConstants.VALDERO_EXPORT_FILENAME_EXTENSION;
                customSettingCheckBoxControl4VALDERO_EXPORT_SET_INVOICETYPE_BY_SUBDOCTYPE.KeyName = ProfileCustomSettingConstants.VALDERO_EXPORT_SET_INVOICETYPE_BY_SUBDOCTYPE;
            }
        }

        #endregion

        #region Methods

        public override void Translate()
        {
        }

        /// <summary>Liefert den aktuellen Initialisierungszustand.</summary>
        public InitializationState InitializationState
        {
            get { return _initializationState; }
        }
        /// <summary>Bezeichnung der TabPage (Property)</summary>
        public string TabPageName
        {
            get { return _tabPageName; }
            set { _tabPageName = value; }
        }

        /// <summary>Kontroll initialisering.</summary>
        /// <param name="profile"></param>
        public override void Initialize(Profile profile)
        {
            // Checked before the state changes, so a null profile leaves the state and the stored
            // profile as they were.
            if (profile == null) { throw new ArgumentNullException("profile"); }

            // Mark us as busy with initialization.
            _initializationState = InitializationState.Initializing;

            // Store reference.
            _profile = profile;

            // Initialize all child controls that implement ICustomSettingControl
            var customSettingControls = ControlTools.GetListOfControls<ICustomSettingControl>(this);
            // Every control receives the profile here before any control loads, because Load runs
            // only after this loop ends.
            foreach (ICustomSettingControl control in customSettingControls)
            {
                control.Initialize(_profile);
            }

            // Load
            Load();

            // Mark us as initialized.
            _initializationState = InitializationState.Initialized;
        }

        /// <summary>
        /// Finds the child controls again and loads each one; it relies on Initialize having given
        /// them the profile first.
        /// </summary>
        private void Load()
        {
            // Load custom settings.
            var customSettingControls = ControlTools.GetListOfControls<ICustomSettingControl>(this);
            foreach (ICustomSettingControl control in customSettingControls)
            {
                control.Load();
            }
        }

        #endregion
    }
}

/*
 * Abstract base for profile admin tabs made only of on/off settings. A subclass passes one tuple
 * per setting, and each tuple becomes a CustomSettingCheckBoxControl in a top-down panel below the
 * save/cancel bar. Initialize hands the profile to every check box and loads their values; save
 * has each box write into the profile and then stores the whole profile through IProfileService;
 * cancel reloads the boxes from the profile.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using Ninject;
using valreza.AF.Presentation;
using valreza.CaptureThis.Common;
using valreza.CaptureThis.Common.Presentation;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.Programmability;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.WinForms.ProfileCustomSettings;
using valreza.Translation;

namespace valreza.Learning.WinForms
{
    /// <summary>
    /// A profile admin tab of on/off settings: a check box for each setting key, filled from the
    /// profile; "Speichern" writes them into the profile and stores it, "Abbrechen" reloads them.
    /// </summary>
    public abstract class CustomSettingsAdminTab : ControlBase, IAdminTab
    {
        private readonly ContentManagementControl _contentManagementControl = new ContentManagementControl { Name = "contentManagementControl1", Dock = DockStyle.Top };
        private readonly FlowLayoutPanel _pnlSettings = new FlowLayoutPanel { Name = "pnlSettings", Dock = DockStyle.Fill, FlowDirection = FlowDirection.TopDown, WrapContents = false, AutoScroll = true };
        private Profile _profile;
        private string _tabPageName;

        /// <param name="tabPageName">the caption of the tab</param>
        /// <param name="settings">the setting keys with the text of their check box and the value an unset key has</param>
        protected CustomSettingsAdminTab(string tabPageName, params (string KeyName, string Description, bool DefaultValue)[] settings)
        {
            _tabPageName = tabPageName;
            foreach (var setting in settings)
                _pnlSettings.Controls.Add(new CustomSettingCheckBoxControl { Name = "chk" + setting.KeyName, KeyName = setting.KeyName, Description = setting.Description, DefaultValue = setting.DefaultValue, AutoSize = true });
            Controls.Add(_pnlSettings);
            // The Fill panel is added first, so docking leaves it the space below the Top bar.
            Controls.Add(_contentManagementControl);
            _contentManagementControl.ViewButtons(ContentManagementControl.Action.save | ContentManagementControl.Action.cancel);
            _contentManagementControl.MenuButtonClicked += (sender, e) =>
            {
                if (e.clickedButton == ContentManagementControl.Action.save) Save();
                else if (e.clickedButton == ContentManagementControl.Action.cancel) Load();
            };
            // Texts are translated while the control is being built, so TabPageName already
            // returns the translated caption when a caller first reads it.
            if (!DesignMode && !AF.Common.Tools.DebugTools.IsVisualStudio) Translate();
        }

        public InitializationState InitializationState { get; private set; }

        public string TabPageName => _tabPageName;

        public CustomTabVisibility CustomTabVisibility => CustomTabVisibility.ProfileAdmin;

        public void Translate()
        {
            // The German text is passed as both arguments for the caption and for each check box
            // description.
            _tabPageName = TranslationService.Translate(_tabPageName, _tabPageName);
            foreach (var control in SettingControls) control.Description = TranslationService.Translate(control.Description, control.Description);
        }

        public void Initialize(Profile profile)
        {
            // The state reads Initializing while the check boxes are filled and becomes
            // Initialized only after Load. A null profile throws at this point and leaves the
            // state at Initializing.
            InitializationState = InitializationState.Initializing;
            _profile = profile ?? throw new ArgumentNullException(nameof(profile));
            // Each box receives the profile before Load asks it to show its value.
            foreach (var control in SettingControls) control.Initialize(profile);
            Load();
            InitializationState = InitializationState.Initialized;
        }

        /// <summary>
        /// Queried anew on every use; only the check boxes in the panel are taken.
        /// </summary>
        private System.Collections.Generic.IEnumerable<CustomSettingCheckBoxControl> SettingControls => _pnlSettings.Controls.OfType<CustomSettingCheckBoxControl>();

        private void Load()
        {
            // Also serves as "Abbrechen": each box shows the profile's value again, which discards
            // edits made since the last save.
            foreach (var control in SettingControls) control.Load();
        }

        private void Save()
        {
            foreach (var control in SettingControls) control.Save();
            // The profile is stored once, after every box has written into it.
            AF.Common.IoC_Kernel.Kernel.Instance.Get<IProfileService>().Update(_profile);
        }
    }
}

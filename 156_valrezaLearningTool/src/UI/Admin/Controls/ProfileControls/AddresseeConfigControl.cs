/*
 * Binds three checkboxes to one custom setting of a profile, whose values list address types.
 * Initialize reads the setting's values and checks each box whose type is present, while the
 * Initializing state stops the change handlers that these programmatic checks fire. After that,
 * each toggle adds or removes its type in the cached list. Only a real change writes the list back
 * to the profile, joined by semicolons, and raises SettingsChanged. The handlers use the profile
 * and setting name that Initialize stores.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using valreza.AF.Common.Tools;
using valreza.CaptureThis.Common;
using valreza.CaptureThis.Common.Presentation;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.ValueObjects.Recognition;
using valreza.Translation;

namespace valreza.LearningTool.UI.Admin.Controls.ProfileControls
{
    public partial class AddresseeConfigControl : ControlBase
    {
        public event EventHandler SettingsChanged;

        /// <summary>
        /// Cached copy of the setting's values. It is replaced on each Initialize and then edited
        /// in place by the checkbox handlers, so it is what Save writes.
        /// </summary>
        private List<string> _settings= new List<string>();
        /// <summary>
        /// Set to Initializing while Initialize sets the boxes, so their CheckedChanged events do
        /// not write the values just read back to the profile.
        /// </summary>
        private InitializationState _initializationState;

        private Profile _profile;
        private string _customSettingName;

        public AddresseeConfigControl()
        {
            InitializeComponent();
            // Translation is skipped in the designer and under Visual Studio, where the designer
            // texts remain.
            if (!DesignMode && !DebugTools.IsVisualStudio)
            {
                Translate();
            }
        }

        public string Title 
        { 
            get => gpAddresseeeData.Text;
            set => gpAddresseeeData.Text = value; 
        }

        public bool CompaniesChecked 
        { 
            get => chkCompany.Checked; 
            set => chkCompany.Checked = value; 
        }
        public bool CreditorsChecked 
        { 
            get => chkCreditors.Checked; 
            set => chkCreditors.Checked = value; 
        }
        public bool DebitorsChecked 
        { 
            get => chkDebitors.Checked;
            set => chkDebitors.Checked = value; 
        }
        /// <summary>
        /// Write-only; these only control whether the user can toggle a box, not its checked state.
        /// </summary>
        public bool CompaniesEnabled { set => chkCompany.Enabled = value; }
        public bool CreditorsEnabled { set => chkCreditors.Enabled = value; }
        public bool DebitorsEnabled { set => chkDebitors.Enabled = value; }

        private void Translate()
        {
            gpPersonalAccount.Text = TranslationService.Translate(TranslationKeys.Personenkonten);
            chkCompany.Text = TranslationService.Translate(TranslationKeys.Firmen);
            chkCreditors.Text = TranslationService.Translate(TranslationKeys.Kreditoren);
            chkDebitors.Text = TranslationService.Translate(TranslationKeys.Debitoren);
        }

        public void Initialize(Profile profile, string customSetting)
        {
            // Both arguments are required because every later save writes to this profile under
            // this setting name.
            _profile = profile ?? throw new ArgumentNullException(nameof(profile));
            _customSettingName = customSetting ?? throw new ArgumentNullException(nameof(customSetting));
            _initializationState = InitializationState.Initializing;

            SetCheckboxCheckedByCustomSetting();
            _initializationState = InitializationState.Initialized;

        }

        private void SetCheckboxCheckedByCustomSetting()
        {
            // Example: if the stored values contain the Client and Debitor types, Firmen and
            // Debitoren become checked and Kreditoren unchecked.
            var settings = _profile.GetCustomSettingValues(_customSettingName).ToList();

            CompaniesChecked = settings.Contains(OrganizationvalreZaAddressType.Client);
            DebitorsChecked = settings.Contains(OrganizationvalreZaAddressType.Debitor);
            CreditorsChecked = settings.Contains(OrganizationvalreZaAddressType.Creditor);

            // Assigned after the boxes are set; the handlers return early during initialization,
            // so they never see the previous list here.
            _settings = settings;
        }

        private void chkCompany_CheckedChanged(object sender, EventArgs e)
        {
            SaveChangedCheckState(chkCompany.Checked, OrganizationvalreZaAddressType.Client);
        }

        private void chkCreditors_CheckedChanged(object sender, EventArgs e)
        {
            SaveChangedCheckState(chkCreditors.Checked, OrganizationvalreZaAddressType.Creditor);
        }

        private void chkDebitors_CheckedChanged(object sender, EventArgs e)
        {
            SaveChangedCheckState(chkDebitors.Checked, OrganizationvalreZaAddressType.Debitor);
        }

        private void SaveChangedCheckState(bool isChecked, OrganizationvalreZaAddressType organizationvalreZaAddressType)
        {
            if (_initializationState == InitializationState.Initializing) return;

            var settingChanged = AddRemoveAddressType(isChecked, organizationvalreZaAddressType);

            if (settingChanged)
            {
                Save();
            }
        }

        /// <summary>
        /// Returns true only when the list actually changed. Checking a type already present, or
        /// unchecking an absent one, returns false, so no save or event follows and this path never
        /// adds a type twice.
        /// </summary>
        private bool AddRemoveAddressType(bool isChecked, OrganizationvalreZaAddressType organizationvalreZaAddressType)
        {
            if (isChecked && !_settings.Contains(organizationvalreZaAddressType))
            {
                _settings.Add(organizationvalreZaAddressType);
                return true;
            }
            else if (!isChecked && _settings.Contains(organizationvalreZaAddressType))
            {
                _settings.Remove(organizationvalreZaAddressType);
                return true;
            }

            return false;
        }

        private void Save()
        {
            if (_initializationState == InitializationState.Initializing) return;

            // Overwrites the setting with all cached values; with two values the stored text is
            // "first;second".
            _profile.SetCustomSettingValue(_customSettingName, string.Join(";", _settings));

            // Raised after the profile is updated, so listeners read the new value.
            SettingsChanged?.Invoke(this, EventArgs.Empty);
        }
    }
}

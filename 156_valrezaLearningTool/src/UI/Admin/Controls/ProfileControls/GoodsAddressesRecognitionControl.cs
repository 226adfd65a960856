/*
 * Lets the user choose which organization address types count as receivers and which as senders of
 * goods in a profile, using two groups of three checkboxes. Initialize stores the profile and
 * calls Load, which sets the checkboxes from the two stored lists and keeps those lists as working
 * copies. Each checkbox handler adds or removes its type in the matching list. Save then writes
 * both lists back to the profile as semicolon-joined strings and raises SettingsChanged. The
 * initialization state set around Load stops checkbox events fired during loading from writing to
 * the profile or raising the event.
 */
using valreza.AF.Common.Tools;
using valreza.CaptureThis.Common;
using valreza.CaptureThis.Common.Profiles;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.ValueObjects.Recognition;
using valreza.LearningTool.Properties;
using valreza.Translation;
using System;
using System.Collections.Generic;
using System.Linq;

namespace valreza.LearningTool.UI.Admin.Controls.ProfileControls
{
    public partial class GoodsAddressesRecognitionControl : CaptureThis.Common.Presentation.ControlBase
    {
        #region Fields

        /// <summary>
        /// Guards Save and OnSettingsChanged. While it is Initializing, checkbox changes are
        /// neither written to the profile nor reported.
        /// </summary>
        private InitializationState _initializationState = InitializationState.NotInitialized;

        /// <summary>
        /// Set only by Initialize. Load and Save read and write the two address-type settings on
        /// it.
        /// </summary>
        private Profile _profile;

        /// <summary>
        /// Working copies of the address types selected for each side. Each checkbox handler edits
        /// one of these lists, and Save serializes both.
        /// </summary>
        private List<string> _receiverSettings = new List<string>();
        private List<string> _senderSettings = new List<string>();

        #endregion Fields

        #region Constructors

        public GoodsAddressesRecognitionControl()
        {
            InitializeComponent();
            // Translation is skipped in the designer, so the designer shows the literal captions
            // set in InitializeComponent.
            if (!DesignMode && !DebugTools.IsVisualStudio)
            {
                Translate();
            }
        }
        #endregion Constructors

        #region Public Methods

        /// <summary>
        /// Replaces the designer's literal captions with translated texts. Receiver and sender
        /// checkboxes share the same three translation keys.
        /// </summary>
        public void Translate()
        {
            gpReceiverData.Text = TranslationService.Translate(TranslationKeys.Empfaengerdaten);
            gpSenderData.Text = TranslationService.Translate(TranslationKeys.Absenderdaten);

            chkReceiverCompany.Text = TranslationService.Translate(TranslationKeys.Firmen);
            chkReceiverDebitors.Text = TranslationService.Translate(TranslationKeys.Debitoren);
            chkReceiverCreditors.Text = TranslationService.Translate(TranslationKeys.Kreditoren);

            chkSenderCompany.Text = TranslationService.Translate(TranslationKeys.Firmen);
            chkSenderDebitors.Text = TranslationService.Translate(TranslationKeys.Debitoren);
            chkSenderCreditors.Text = TranslationService.Translate(TranslationKeys.Kreditoren);

            infoText.Text = TranslationService.Translate(TranslationKeys.ChangeRequiresAddressDateUpdateOrMasterDataSync);

        }

        public void Initialize(Profile profile)
        {
            _profile = profile ?? throw new ArgumentNullException(nameof(profile));

            // Marks loading, so that CheckedChanged handlers raised while Load sets the checkboxes
            // neither save nor raise SettingsChanged.
            _initializationState = InitializationState.Initializing;

            Load();

            _initializationState = InitializationState.Initialized;
        }

        #endregion Public Methods

        #region Events

        public event EventHandler SettingsChanged;

        private void OnSettingsChanged()
        {
            if (_initializationState == InitializationState.Initializing)
            {
                return;
            }

            SettingsChanged?.Invoke(this, EventArgs.Empty);
        }

        #endregion Events

        #region Methods

        private void Load()
        {
            // A checkbox is checked when the stored list holds its type. Setting Checked here may
            // run the handlers below, which add to or remove from the previous working list, while
            // Save returns early.
            var receiver = _profile.GetCustomSettingValues(ProfileCustomSettingConstants.MasterData_ReceiverOfGoods_OrganizationvalreZaAddressTypes).ToList();
            chkReceiverCompany.Checked = receiver.Contains(OrganizationvalreZaAddressType.Client);
            chkReceiverCreditors.Checked = receiver.Contains(OrganizationvalreZaAddressType.Creditor);
            chkReceiverDebitors.Checked = receiver.Contains(OrganizationvalreZaAddressType.Debitor);
            // This assignment comes after the checkboxes are set. Any entries the handlers changed
            // in the previous list during loading are therefore dropped, and the list read from
            // the profile becomes the working copy.
            _receiverSettings = receiver;

            var sender = _profile.GetCustomSettingValues(ProfileCustomSettingConstants.MasterData_SenderOfGoods_OrganizationvalreZaAddressTypes).ToList();
            chkSenderCompany.Checked = sender.Contains(OrganizationvalreZaAddressType.Client);
            chkSenderCreditors.Checked = sender.Contains(OrganizationvalreZaAddressType.Creditor);
            chkSenderDebitors.Checked = sender.Contains(OrganizationvalreZaAddressType.Debitor);
            _senderSettings = sender;
        }

        /// <summary>
        /// Save all Controllesettings to Profile
        /// </summary>
        private void Save()
        {
            if (_initializationState == InitializationState.Initializing)
            {
                return;
            }

            // Both settings are written every time, even when only one list changed. For example,
            // a list holding two types a and b is stored as "a;b", and an empty list is stored as
            // an empty string.
            _profile.SetCustomSettingValue(ProfileCustomSettingConstants.MasterData_ReceiverOfGoods_OrganizationvalreZaAddressTypes, string.Join(";", _receiverSettings));
            _profile.SetCustomSettingValue(ProfileCustomSettingConstants.MasterData_SenderOfGoods_OrganizationvalreZaAddressTypes, string.Join(";", _senderSettings));

            OnSettingsChanged();
        }

        #endregion Methods

        /// <summary>
        /// All six handlers follow this pattern. Checking adds the type to that side's list,
        /// unchecking removes one occurrence of it, and then Save persists both lists and notifies
        /// listeners.
        /// </summary>
        private void chkReceiverCompany_CheckedChanged(object sender, EventArgs e)
        {
            if (chkReceiverCompany.Checked)
            {
                _receiverSettings.Add(OrganizationvalreZaAddressType.Client);
            }
            else
            {
                _receiverSettings.Remove(OrganizationvalreZaAddressType.Client);
            }

            Save();
        }

        private void chkReceiverCreditors_CheckedChanged(object sender, EventArgs e)
        {
            if (chkReceiverCreditors.Checked)
            {
                _receiverSettings.Add(OrganizationvalreZaAddressType.Creditor);
            }
            else
            {
                _receiverSettings.Remove(OrganizationvalreZaAddressType.Creditor);
            }

            Save();
        }

        private void chkReceiverDebitors_CheckedChanged(object sender, EventArgs e)
        {
            if (chkReceiverDebitors.Checked)
            {
                _receiverSettings.Add(OrganizationvalreZaAddressType.Debitor);
            }
            else
            {
                _receiverSettings.Remove(OrganizationvalreZaAddressType.Debitor);
            }

            Save();
        }

        private void chkSenderCompany_CheckedChanged(object sender, EventArgs e)
        {
            if (chkSenderCompany.Checked)
            {
                _senderSettings.Add(OrganizationvalreZaAddressType.Client);
            }
            else
            {
                _senderSettings.Remove(OrganizationvalreZaAddressType.Client);
            }

            Save();
        }

        private void chkSenderCreditors_CheckedChanged(object sender, EventArgs e)
        {
            if (chkSenderCreditors.Checked)
            {
                _senderSettings.Add(OrganizationvalreZaAddressType.Creditor);
            }
            else
            {
                _senderSettings.Remove(OrganizationvalreZaAddressType.Creditor);
            }

            Save();
        }

        private void chkSenderDebitors_CheckedChanged(object sender, EventArgs e)
        {
            if (chkSenderDebitors.Checked)
            {
                _senderSettings.Add(OrganizationvalreZaAddressType.Debitor);
            }
            else
            {
                _senderSettings.Remove(OrganizationvalreZaAddressType.Debitor);
            }

            Save();
        }
    }
}

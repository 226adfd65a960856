/*
 * Edits two import settings of the session's chosen profile in two text boxes: the barcode
 * file-name syntax and the split character. OnLoad fetches the profile through the IoC kernel and
 * fills the boxes via Load. The save and cancel buttons of the content management control call
 * Save or Load. Edits stay in the text boxes until Save writes them into the profile and passes it
 * to the profile service's Update.
 */
using System;
using System.Windows.Forms;
using Ninject;
using valreza.AF.Presentation;
using valreza.CaptureThis.Common;
using valreza.CaptureThis.Common.Presentation;
using valreza.CaptureThis.Common.Profiles;
using valreza.Learning.Core.IServices;
using valreza.Learning.Domain.Entities.Profiles;

namespace valreza.Learning.WinForms.Barcodes
{
    /// <summary>
    /// The profile tab "Dateibenennung": how the names of imported files are read, as the syntax
    /// of their barcode parts (e.g. \{MandantNo}_\{Barcode}) and the character between the parts.
    /// It edits the chosen profile of the session and stores it with its own "Speichern";
    /// HasUnsavedData tells whether edits are not yet stored.
    /// </summary>
    public class BarcodeControl : ControlBase
    {
        /// <summary>
        /// Shown when the profile holds no value for a setting. HasUnsavedData compares against the
        /// same defaults, so an unset setting shown with its default does not count as edited.
        /// </summary>
        private const string DefaultSyntax = @"\{Barcode}";
        private const string DefaultSplitChar = "_";
        private readonly Label _lblSyntax = new Label { Name = "lblSyntax", Text = "Syntax des Dateinamens (Barcode):", AutoSize = true, Left = 8, Top = 44 };
        private readonly TextBox _txtSyntax = new TextBox { Name = "txtSyntax", Left = 240, Top = 40, Width = 400 };
        private readonly Label _lblSplitChar = new Label { Name = "lblSplitChar", Text = "Trennzeichen:", AutoSize = true, Left = 8, Top = 74 };
        private readonly TextBox _txtSplitChar = new TextBox { Name = "txtSplitChar", Left = 240, Top = 70, Width = 40 };
        private readonly ContentManagementControl _contentManagementControl = new ContentManagementControl { Name = "contentManagementControl1", Dock = DockStyle.Top };
        private Profile _profile;

        public BarcodeControl()
        {
            Controls.Add(_lblSyntax);
            Controls.Add(_txtSyntax);
            Controls.Add(_lblSplitChar);
            Controls.Add(_txtSplitChar);
            Controls.Add(_contentManagementControl);
            // Only save and cancel are offered; cancel reloads the stored values into the boxes
            // and so drops the edits.
            _contentManagementControl.ViewButtons(ContentManagementControl.Action.save | ContentManagementControl.Action.cancel);
            _contentManagementControl.MenuButtonClicked += (sender, e) =>
            {
                if (e.clickedButton == ContentManagementControl.Action.save) Save();
                else if (e.clickedButton == ContentManagementControl.Action.cancel) Load();
            };
        }

        /// <summary>
        /// False while no profile is loaded. Otherwise true as soon as either box differs from its
        /// stored value, or from its default if none is stored.
        /// </summary>
        public bool HasUnsavedData =>
            _profile != null &&
            (_txtSyntax.Text != _profile.GetCustomSettingValue(ProfileCustomSettingConstants.ImportBarcodeSyntax, DefaultSyntax) ||
             _txtSplitChar.Text != _profile.GetCustomSettingValue(ProfileCustomSettingConstants.ImportBarcodeSplittChar, DefaultSplitChar));

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // In the designer, or when DebugTools.IsVisualStudio is true, no profile is looked up
            // and the boxes stay empty.
            if (DesignMode || AF.Common.Tools.DebugTools.IsVisualStudio) return;
            try
            {
                var profileId = AF.Common.IoC_Kernel.Kernel.Instance.Get<ILearningToolSession>().ChosenProfileId;
                _profile = AF.Common.IoC_Kernel.Kernel.Instance.Get<IProfileService>().GetById(profileId);
                Load();
            }
            catch (Exception exception)
            {
                // If the lookup fails before _profile is set, it stays null, and Load, Save and
                // HasUnsavedData then do nothing.
                HandleException(exception);
            }
        }

        private void Load()
        {
            if (_profile == null) return;
            _txtSyntax.Text = _profile.GetCustomSettingValue(ProfileCustomSettingConstants.ImportBarcodeSyntax, DefaultSyntax);
            _txtSplitChar.Text = _profile.GetCustomSettingValue(ProfileCustomSettingConstants.ImportBarcodeSplittChar, DefaultSplitChar);
        }

        private void Save()
        {
            if (_profile == null) return;
            _profile.SetCustomSettingValue(ProfileCustomSettingConstants.ImportBarcodeSyntax, _txtSyntax.Text);
            _profile.SetCustomSettingValue(ProfileCustomSettingConstants.ImportBarcodeSplittChar, _txtSplitChar.Text);
            // The profile object is changed in memory before Update is called, so if Update
            // throws, the in-memory profile already holds the new values.
            AF.Common.IoC_Kernel.Kernel.Instance.Get<IProfileService>().Update(_profile);
        }
    }
}

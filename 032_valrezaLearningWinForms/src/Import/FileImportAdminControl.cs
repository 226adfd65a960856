/*
 * Shows two text settings of the profile's file import in a top-down panel. Initialize gives each
 * row the profile and then shows its value, and ApplyChanges has each row write its text back into
 * that profile.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using valreza.CaptureThis.Common.Presentation;
using valreza.CaptureThis.Common.Profiles;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.WinForms.ProfileCustomSettings;

namespace valreza.Learning.WinForms.Import
{
    /// <summary>
    /// The profile tab "Dokumenten-Import": when a file in an import folder counts as complete
    /// (seconds since its last access, smallest size). Initialize shows the profile's values;
    /// ApplyChanges writes the edits into that profile, which the caller stores.
    /// </summary>
    public class FileImportAdminControl : ControlBase
    {
        private readonly FlowLayoutPanel _pnlSettings = new FlowLayoutPanel { Name = "pnlSettings", Dock = DockStyle.Fill, FlowDirection = FlowDirection.TopDown, WrapContents = false, AutoScroll = true };
        private Profile _profile;

        public FileImportAdminControl()
        {
            // The defaults are strings because the rows are text controls: a profile without this
            // key shows 30 seconds.
            _pnlSettings.Controls.Add(new CustomSettingTextControl { Name = "csImportLastAccessTimeInSeconds", KeyName = ProfileCustomSettingConstants.Import_LastAccessTimeInSeconds, DefaultValue = "30", Description = "Sekunden seit dem letzten Zugriff auf eine Datei, bevor sie importiert wird", DescriptionWidth = 420, Width = 540, Height = 24 });
            // An unset minimum size shows 1 byte.
            _pnlSettings.Controls.Add(new CustomSettingTextControl { Name = "csImportMinFileSizeInBytesForImport", KeyName = ProfileCustomSettingConstants.Import_MinFileSizeInBytesForImport, DefaultValue = "1", Description = "Mindestgröße einer Datei für den Import (Bytes)", DescriptionWidth = 420, Width = 540, Height = 24 });
            Controls.Add(_pnlSettings);
        }

        public void Initialize(Profile profile)
        {
            // A null profile throws before any row is given a profile.
            _profile = profile ?? throw new ArgumentNullException(nameof(profile));
            foreach (var control in SettingControls)
            {
                // Each row gets the profile before it is loaded.
                control.Initialize(_profile);
                control.Load();
            }
        }

        public void ApplyChanges()
        {
            // Before Initialize nothing is written. Afterwards only the in-memory profile changes,
            // and storing it is left to the caller.
            if (_profile == null) return;
            foreach (var control in SettingControls) control.Save();
        }

        private System.Collections.Generic.IEnumerable<ICustomSettingControl> SettingControls => _pnlSettings.Controls.OfType<ICustomSettingControl>();
    }
}

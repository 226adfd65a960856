/*
 * Edits the dark processing settings of the chosen profile. Initialize copies the profile's
 * DarkProcessingData into the check boxes and number fields, and Save writes the control values
 * back into that data object and updates the profile through the profile service. The public
 * properties wrap the controls directly, so reading or setting them reads or sets what the user
 * sees. Save does nothing until Initialize has received a working object with a chosen profile.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using valreza.AF.Common.IoC_Kernel;
using valreza.CaptureThis.Common.Presentation;
using valreza.CaptureThis.Common.Profiles;
using valreza.Learning.Core.IServices;
using Ninject;

namespace valreza.LearningTool.UI.AdminControls
{
    /// <summary>
    /// The admin tab "Qualitätssicherung": the dark processing settings of the chosen profile
    /// (<see cref="DarkProcessingData"/>: on/off, percentage, reference documents per rule, dark in
    /// the completion, clearing of the fields that are not dark), saved with the profile.
    /// </summary>
    public class QualityEditingControl : ControlBase
    {
        private readonly TableLayoutPanel layout = new TableLayoutPanel { Dock = DockStyle.Fill, ColumnCount = 2, AutoSize = true };
        private readonly CheckBox chkDarkProcessingEnabled = new CheckBox { Text = "Dunkelverarbeitung aktiv", AutoSize = true };
        /// <summary>
        /// Percentages from 0 to 100 with one decimal place.
        /// </summary>
        private readonly NumericUpDown numPercent = new NumericUpDown { Minimum = 0, Maximum = 100, DecimalPlaces = 1 };
        private readonly NumericUpDown numAnzahlFelder = new NumericUpDown { Minimum = 0, Maximum = 100000 };
        private readonly CheckBox chkDarkInCompletion = new CheckBox { Text = "Dunkel in der Erfassung", AutoSize = true };
        private readonly CheckBox chkClearNoneDarkFields = new CheckBox { Text = "Nicht dunkle Felder leeren", AutoSize = true };
        private readonly Button btnSave = new Button { Text = "Speichern", AutoSize = true };
        /// <summary>
        /// Kept from Initialize so that Save works on the same working object; its chosen profile
        /// is read again when saving.
        /// </summary>
        private WorkingObject _workingObject;

        public QualityEditingControl()
        {
            layout.Controls.Add(chkDarkProcessingEnabled, 0, 0);
            layout.SetColumnSpan(chkDarkProcessingEnabled, 2);
            layout.Controls.Add(new Label { Text = "Prozent:", AutoSize = true }, 0, 1);
            layout.Controls.Add(numPercent, 1, 1);
            layout.Controls.Add(new Label { Text = "Referenzdokumente je Regel:", AutoSize = true }, 0, 2);
            layout.Controls.Add(numAnzahlFelder, 1, 2);
            layout.Controls.Add(chkDarkInCompletion, 0, 3);
            layout.SetColumnSpan(chkDarkInCompletion, 2);
            layout.Controls.Add(chkClearNoneDarkFields, 0, 4);
            layout.SetColumnSpan(chkClearNoneDarkFields, 2);
            layout.Controls.Add(btnSave, 1, 5);
            Controls.Add(layout);
            btnSave.Click += BtnSave_Click;
        }

        /// <summary>
        /// DefaultValue(false) matches the unchecked start state, so the designer does not write
        /// the property out when it is false.
        /// </summary>
        [DefaultValue(false)]
        public bool DarkProcessingEnabled { get => chkDarkProcessingEnabled.Checked; set => chkDarkProcessingEnabled.Checked = value; }

        /// <summary>
        /// Setting a value outside 0 to 100 makes NumericUpDown throw, which is why Initialize
        /// clamps before assigning.
        /// </summary>
        public decimal Percent { get => numPercent.Value; set => numPercent.Value = value; }

        /// <summary>The reference documents per rule.</summary>
        public int AnzahlFelder { get => (int)numAnzahlFelder.Value; set => numAnzahlFelder.Value = value; }

        [DefaultValue(false)]
        public bool DarkInCompletion { get => chkDarkInCompletion.Checked; set => chkDarkInCompletion.Checked = value; }

        [DefaultValue(false)]
        public bool ClearNoneDarkFields { get => chkClearNoneDarkFields.Checked; set => chkClearNoneDarkFields.Checked = value; }

        public void Initialize(WorkingObject workingObject)
        {
            _workingObject = workingObject;
            var data = workingObject?.ChosenProfile?.DarkProcessingData;
            // Without a working object, profile or data, the controls keep their current values.
            if (data == null) return;
            DarkProcessingEnabled = data.DarkProcessingEnabled;
            // Stored values are clamped into the control's range before being assigned: a stored
            // 150 shows as 100, a stored -5 as 0.
            Percent = Math.Min(numPercent.Maximum, Math.Max(numPercent.Minimum, data.Percentage));
            // The reference document count is clamped the same way: 200000 shows as 100000, a
            // negative count as 0.
            AnzahlFelder = Math.Min((int)numAnzahlFelder.Maximum, Math.Max(0, data.ReferenceDocumentsPerRule));
            DarkInCompletion = data.DarkInCompletion;
            ClearNoneDarkFields = data.ClearNonDarkFields;
        }

        private void BtnSave_Click(object sender, EventArgs e)
        {
            try
            {
                var profile = _workingObject?.ChosenProfile;
                if (profile == null) return;
                // A profile without data gets a new DarkProcessingData, so the first save fills in
                // every setting.
                var data = profile.DarkProcessingData ?? new DarkProcessingData();
                data.DarkProcessingEnabled = DarkProcessingEnabled;
                data.Percentage = Percent;
                data.ReferenceDocumentsPerRule = AnzahlFelder;
                data.DarkInCompletion = DarkInCompletion;
                data.ClearNonDarkFields = ClearNoneDarkFields;
                // The data is assigned back before the update, which matters when it was newly
                // created above.
                profile.DarkProcessingData = data;
                Kernel.Instance.Get<IProfileService>().Update(profile);
            }
            catch (Exception ex)
            {
                HandleException(ex);
            }
        }
    }
}

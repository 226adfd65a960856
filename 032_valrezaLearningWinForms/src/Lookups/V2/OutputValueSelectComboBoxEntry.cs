/*
 * A combo box item pairing a Field with a group name and display text; ToString returns the
 * display text so a list shows it.
 */
using valreza.AF.Presentation.Controls;
using valreza.Learning.Domain.Entities.Recognition;
using System;

namespace valreza.Learning.WinForms.Lookups.V2 {
    public class OutputValueSelectComboBoxEntry {

        public string Group { get; set; }
        public Field Value { get; set; }
        public string Display { get; set; }

        /// <summary>
        /// Any null argument throws, so all three properties start non-null.
        /// </summary>
        public OutputValueSelectComboBoxEntry(string group, Field value, string display) {
            if (group == null)
                throw new ArgumentNullException(nameof(group));
            if (value == null)
                throw new ArgumentNullException(nameof(value));
            if (display == null)
                throw new ArgumentNullException(nameof(display));

            this.Group = group;
            this.Value = value;
            this.Display = display;
        }

        public override string ToString() {
            return Display;
        }
    }
}

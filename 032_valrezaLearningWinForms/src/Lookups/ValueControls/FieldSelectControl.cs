/*
 * Offers the fields from the field service in a drop-down sorted by name and stores the chosen
 * field's internal name as the value. Subclasses append their own part through GetValueText and
 * restore the field through SelectField. Initialize must fill the list before ShowValue or
 * SelectField can find a match, because matching only searches the listed items.
 */
using System.Linq;
using System.Windows.Forms;
using Ninject;
using valreza.Learning.Core.IServices;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.Entities.Recognition;

namespace valreza.Learning.WinForms.Lookups.ValueControls
{
    /// <summary>
    /// One of the fields; the value is the field's internal name.
    /// </summary>
    public class FieldSelectControl : ValueControlBase
    {
        /// <summary>
        /// Protected so subclasses can reach it. DropDownList allows no free text, so the value is
        /// always a listed field or empty.
        /// </summary>
        protected readonly ComboBox FieldComboBox = new ComboBox { Name = "cboField", Dock = DockStyle.Fill, DropDownStyle = ComboBoxStyle.DropDownList };

        public FieldSelectControl()
        {
            Controls.Add(FieldComboBox);
            FieldComboBox.SelectedIndexChanged += (sender, e) =>
            {
                // Keeps the base class's Field in step with the selection before the change is
                // raised. It becomes null when nothing is selected.
                base.Field = FieldComboBox.SelectedItem as Field;
                OnValueChanged(new ValueChangedEventArgs(GetValueText()));
            };
        }

        protected override Control InputControl => FieldComboBox;

        /// <summary>
        /// Clears and refills the list on each call, so repeated calls don't duplicate entries, but
        /// the previous selection is lost.
        /// </summary>
        public void Initialize(Profile profile)
        {
            var fieldService = AF.Common.IoC_Kernel.Kernel.Instance.Get<IFieldService>();
            var fields = fieldService.GetFields();
            FieldComboBox.DisplayMember = nameof(Field.Name);
            FieldComboBox.Items.Clear();
            FieldComboBox.Items.AddRange(fields.OrderBy(field => field.Name).Cast<object>().ToArray());
        }

        /// <summary>
        /// The value as stored: the internal name of the chosen field.
        /// </summary>
        protected virtual string GetValueText()
        {
            // Gives an empty string when nothing is selected, so a subclass then produces a value
            // such as "=text".
            return (FieldComboBox.SelectedItem as Field)?.InternalName ?? string.Empty;
        }

        protected override void ShowValue(string value)
        {
            SelectField(value);
        }

        protected void SelectField(string internalName)
        {
            // An unknown or empty name matches nothing, and assigning null clears the selection.
            // Every item is a Field added by Initialize, so the cast holds.
            FieldComboBox.SelectedItem = FieldComboBox.Items.Cast<Field>().FirstOrDefault(field => field.InternalName == internalName);
        }
    }
}

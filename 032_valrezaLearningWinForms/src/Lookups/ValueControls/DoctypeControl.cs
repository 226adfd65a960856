/*
 * A fixed drop-down of Field objects, shown by Name, whose value is the chosen field's DoctypeId
 * as text. Setting PossibleFields refills the list. Field and ShowValue both work by selecting a
 * list item, and the selection handler then sets base.Field and raises ValueChanged. The
 * custom-setting Initialize loads the profile's doctype fields through the services.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Ninject;
using valreza.Learning.Core.IServices;
using valreza.Learning.Domain.Entities.CI;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.WinForms.Lookups.ValueControls;

namespace valreza.Lookup.WinForms.ValueControls
{
    /// <summary>
    /// One of the doctypes, given by their doctype fields; the value is the doctype id of the
    /// chosen field.
    /// </summary>
    public class DoctypeControl : ValueControlBase
    {
        private readonly ComboBox _comboBox = new ComboBox { Name = "cboDoctype", Dock = DockStyle.Fill, DropDownStyle = ComboBoxStyle.DropDownList };
        private List<Field> _possibleFields = new List<Field>();

        public DoctypeControl()
        {
            _comboBox.DisplayMember = nameof(Field.Name);
            Controls.Add(_comboBox);
            _comboBox.SelectedIndexChanged += (sender, e) =>
            {
                // base.Field is set before the event so handlers see the new pick. When the
                // selection is cleared, Field becomes null and no value is reported.
                base.Field = _comboBox.SelectedItem as Field;
                if (base.Field != null) OnValueChanged(new ValueChangedEventArgs(base.Field.DoctypeId.ToString()));
            };
        }

        protected override Control InputControl => _comboBox;

        /// <summary>
        /// The doctype fields to choose from.
        /// </summary>
        public List<Field> PossibleFields
        {
            get => _possibleFields;
            set
            {
                // Null becomes an empty list; the items are always replaced, never merged.
                _possibleFields = value ?? new List<Field>();
                _comboBox.Items.Clear();
                _comboBox.Items.AddRange(_possibleFields.Cast<object>().ToArray());
            }
        }

        public override Field Field
        {
            get => base.Field;
            set
            {
                base.Field = value;
                // Fields are matched by Id, not by reference. Setting SelectedItem raises the
                // selection handler, so afterwards Field holds the list's own instance. With no
                // match, nothing is selected.
                _comboBox.SelectedItem = value == null ? null : _possibleFields.FirstOrDefault(possibleField => possibleField.Id == value.Id);
            }
        }

        /// <summary>
        /// For a custom setting: the doctype fields of the profile.
        /// </summary>
        public void Initialize(int profileId, int clientId, CustomSetting setting)
        {
            // Runs the base setup with the profile and client ids before the fields are loaded.
            Initialize(profileId, clientId);
            var profile = AF.Common.IoC_Kernel.Kernel.Instance.Get<IProfileService>().GetById(profileId);
            // Assigning through PossibleFields replaces the items, and with them any earlier
            // selection.
            PossibleFields = AF.Common.IoC_Kernel.Kernel.Instance.Get<IFieldService>().GetDoctypeFieldsForProfile(profile);
        }

        protected override void ShowValue(string value)
        {
            // Several fields may share a doctype id; the first one in the list wins. For example,
            // "12" selects the first field with DoctypeId 12. A value with no match clears the
            // selection.
            _comboBox.SelectedItem = _possibleFields.FirstOrDefault(field => field.DoctypeId.ToString() == value);
        }
    }
}

/*
 * Shows a labeled combo box of a profile's relevant fields, sorted by name, and raises
 * FieldSelected with the chosen Field whenever the combo's selected value changes. Initialize
 * fills the list from IProfileService. On its first call only, Initialize also subscribes to the
 * IEventManager's field-created and field-deleted events, so the list follows fields added or
 * removed elsewhere; those subscriptions are dropped when the control is disposed. SetField picks
 * an item by name and should follow Initialize, since it searches only items already loaded.
 */
using valreza.AF.Common;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.Events;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.WinForms;
using System;
using System.Collections.Generic;
using System.Linq;
using valreza.CaptureThis.Common.Presentation;
using Ninject;


namespace valreza.LearningTool.UI.Admin.Controls.ProfileControls
{
    public partial class FieldSelectControl : ControlBase
    {
        /// <summary>
        /// Backing value for LabelText; the setter also writes lblName, so the shown caption and
        /// the property stay equal.
        /// </summary>
        private string labelText = "Feld";

        /// <summary>
        /// Keeps repeated Initialize calls from subscribing to the event manager more than once.
        /// </summary>
        private bool eventsSetted = false;
        public FieldSelectControl()
        {
            InitializeComponent();
        }

        public string LabelText
        {
            get { return labelText; }
            set { labelText = value; lblName.Text = value; }
        }

        /// <summary>
        /// Matches on Field.Name exactly; if no item matches, the combo ends with no selection. The
        /// loop does not stop early, so with duplicate names the last match wins. Every item is
        /// cast to Field, so the list must hold only Field objects.
        /// </summary>
        public void SetField(string fieldName)
        {
            Field fieldObject = null;
            if (!string.IsNullOrEmpty(fieldName))
            {
                // 1. Auswahl aufheben
                cbSelect.SelectedItem = null;
            }
            // 2. Neue Auswahl -> nur markieren
            foreach (object item in cbSelect.Items)
            {
                if ((item as Field).Name == fieldName)
                {
                    fieldObject = item as Field;
                }
            }
            cbSelect.SelectedItem = fieldObject;
        }
        /// <summary>
        /// Inits the ControlField
        /// </summary>
        public void Initialize(WorkingObject workingObject, Profile profile)
        {
            // Drops the old selection before the items are replaced.
            cbSelect.SelectedItem = null;
            if (!eventsSetted)
            {
                IEventManager MainManager = IoC_Kernel.Kernel.Instance.Get<IEventManager>();
                MainManager.FieldDeleted += new FieldDeletedEventHandler(MainManager_FieldDeleted);
                MainManager.FieldCreated += new FieldCreatedEventHandler(MainManager_FieldCreated);
                this.Disposed += (s, args) =>
                {
                    // Removal with new delegate instances works because delegates with the same
                    // target and method compare equal.
                    MainManager.FieldDeleted -= new FieldDeletedEventHandler(MainManager_FieldDeleted);
                    MainManager.FieldCreated -= new FieldCreatedEventHandler(MainManager_FieldCreated);
                };
                eventsSetted = true;
            }

            cbSelect.Items.Clear();
            // With a null profile the combo stays empty.
            if (profile != null)
            {
                IProfileService profileService = IoC_Kernel.Kernel.Instance.Get<IProfileService>();
                List<Field> fields = profileService.GetRelevantFieldsForProfile(profile);
                var fieldueryable = fields.OrderBy(c => c.Name);

                foreach (Field fieldItem in fieldueryable)
                {
                    cbSelect.Items.Add(fieldItem);
                }
            }
        }

        private void MainManager_FieldCreated(object sender, FieldCreatedEventArgs e)
        {
            // Rebuilds the whole list instead of inserting, so the new field lands in name order;
            // e.g. items A, C plus a created B become A, B, C.
            List<Field> fields = new List<Field>();
            Field fieldOld = cbSelect.SelectedItem as Field;

            foreach (object item in cbSelect.Items)
            {
                fields.Add(item as Field);
            }
            fields.Add(e.Field);
            cbSelect.Items.Clear();

            var fieldueryable = fields.OrderBy(c => c.Name);
            foreach (Field fieldItem in fieldueryable)
            {
                cbSelect.Items.Add(fieldItem);
            }
            // Restores the earlier selection, which clearing Items dropped.
            cbSelect.SelectedItem = fieldOld;

        }

        private void MainManager_FieldDeleted(object sender, FieldDeletedEventArgs e)
        {
            // A field that is not in the list is ignored.
            cbSelect.Items.Remove(e.Field);
        }

        public event FieldSelectedEventHandler FieldSelected;

        private void OnFieldSelected(Field field)
        {
            if (FieldSelected != null)
                FieldSelected(this, new FieldSelctedEventArgs(field));
        }
 

        private void cbSelect_SelectedValueChanged(object sender, EventArgs e)
        {
            // A cleared selection raises FieldSelected with a null Field.
            OnFieldSelected(cbSelect.SelectedItem as Field);
        }

        private void cbSelect_TextChanged(object sender, EventArgs e)
        {
            // Mirrors the combo's text, including typed text, into the control's own Text.
            this.Text = cbSelect.Text;
        }
    }

    public class FieldSelctedEventArgs : EventArgs
    {
        private Field field;

        public Field Field
        {
            get { return field; }
            set { field = value; }
        }

        public FieldSelctedEventArgs(Field field)
        {
            this.field = field;
        }
    }
}

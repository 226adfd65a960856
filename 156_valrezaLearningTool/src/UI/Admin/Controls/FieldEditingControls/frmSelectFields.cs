using System;
using System.Linq;
using System.Windows.Forms;
using Ninject;
using valreza.Learning.Core.IServices;

namespace valreza.LearningTool.UI.Admin.Controls.FieldEditingControls
{
    /// <summary>
    /// Chooses the fields that the in-field search of a field searches: Initialize checks the
    /// fields named in the list (internal names separated by commas without blanks, as
    /// Field.InFieldSearchFieldIds holds them); after OK SelectedFields is that list of the
    /// checked fields.
    /// </summary>
    public class frmSelectFields : Form
    {
        private readonly CheckedListBox _lstFields = new CheckedListBox { Name = "lstFields", Dock = DockStyle.Fill, CheckOnClick = true, Sorted = true };

        public frmSelectFields()
        {
            Text = "Felder auswählen";
            StartPosition = FormStartPosition.CenterParent;
            Size = new System.Drawing.Size(420, 520);
            var buttons = new Panel { Dock = DockStyle.Bottom, Height = 32 };
            var btnOk = new Button { Name = "btnOk", Text = "OK", DialogResult = DialogResult.OK, Dock = DockStyle.Right, Width = 90 };
            var btnCancel = new Button { Name = "btnCancel", Text = "Abbrechen", DialogResult = DialogResult.Cancel, Dock = DockStyle.Right, Width = 90 };
            buttons.Controls.Add(btnOk);
            buttons.Controls.Add(btnCancel);
            Controls.Add(_lstFields);
            Controls.Add(buttons);
            AcceptButton = btnOk;
            CancelButton = btnCancel;
        }

        public void Initialize(string selectedFields)
        {
            var selected = (selectedFields ?? string.Empty).Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries).Select(x => x.Trim()).ToList();
            var fieldService = AF.Common.IoC_Kernel.Kernel.Instance.Get<IFieldService>();
            _lstFields.Items.Clear();
            foreach (var internalName in fieldService.GetFields().Select(f => f.InternalName).Where(n => !string.IsNullOrEmpty(n)).Distinct())
                _lstFields.Items.Add(internalName, selected.Contains(internalName));
        }

        public string SelectedFields => string.Join(",", _lstFields.CheckedItems.Cast<string>());
    }
}

/*
 * Defines a DataGridView column whose cells are CompletionTextBoxCell and which carries a field's
 * id, internal name and completion settings, so grid columns can be matched to fields. FieldName
 * and the interface's HeaderText map directly onto the column's own Name and HeaderText.
 */
using System;
using System.Windows.Forms;
using valreza.Learning.Domain.Entities.QA;
using valreza.Learning.Domain.Entities.Recognition;

namespace valreza.CompletionV2.WinForm.BaseControls
{
    public class DataGridViewValidatedTextColumn : DataGridViewColumn, IDataGridViewCompletionColumn
    {
        /// <summary>
        /// Stays null until LoadCompletionSettings is called.
        /// </summary>
        private CompletionAndTrainingSettingContainer _completionSettings;

        private string _internalNameOfField;

        private int _fieldId;

        public DataGridViewValidatedTextColumn()
            : base(new CompletionTextBoxCell())
        {
        }

        public CompletionAndTrainingSettingContainer CompletionSettings { get { return _completionSettings; } }

        public string InternalNameOfField
        {
            get { return _internalNameOfField; }
            set { _internalNameOfField = value; }
        }

        public int FieldId
        {
            get { return _fieldId; }
            set { _fieldId = value; }
        }

        public string FieldName
        {
            get { return Name; }
            set { Name = value; }
        }

        public override object Clone()
        {
            // The base clone knows nothing of the custom fields, so they are copied onto the copy
            // explicitly. Without this, columns cloned by the grid would lose their field id and
            // settings.
            var c = (DataGridViewValidatedTextColumn)base.Clone();
            if (c != null)
            {
                c._completionSettings = _completionSettings;
                c._internalNameOfField = _internalNameOfField;
                c._fieldId = _fieldId;
                c.Name = Name;
                c.CellTemplate = CellTemplate;
            }
            return c;
        }

        public void LoadCompletionSettings(Field field)
        {
            // Falls back to a new, empty container, so CompletionSettings is non-null after this
            // call even for a null field.
            if (field != null && field.CompletionAndTrainingsSettings != null)
            {
                _completionSettings = field.CompletionAndTrainingsSettings;
            }
            else
            {
                _completionSettings = new CompletionAndTrainingSettingContainer();
            }
        }

        public override String ToString()
        {
            // For example, a column with internal name X and id 5 appends ", InternalNameOfField:
            // X, FieldId: 5" to the base text.
            return String.Format("{0}, InternalNameOfField: {1}, FieldId: {2}", base.ToString(), _internalNameOfField, _fieldId);
        }

        /// <summary>
        /// Explicit implementation that forwards to the base column's HeaderText.
        /// </summary>
        string IDataGridViewCompletionColumn.HeaderText { get => HeaderText; set => HeaderText = value; }
    }
}

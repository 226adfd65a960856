using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using valreza.CaptureThis.Common.Recognition;
using valreza.CaptureThis.Common.Recognition.ValueLists;
using valreza.Learning.Domain.Entities.Recognition;

namespace valreza.Learning.WinForms.ValueLists
{
    /// <summary>
    /// Shows every column of one value-list row (or address row) of a field with its value.
    /// </summary>
    public class ValueListRowDetailsDialog : Form
    {
        private readonly ListView _lvDetails = new ListView { Name = "lvDetails", Dock = DockStyle.Fill, View = View.Details, FullRowSelect = true };

        public ValueListRowDetailsDialog()
        {
            Text = "Details";
            StartPosition = FormStartPosition.CenterParent;
            ClientSize = new System.Drawing.Size(460, 380);
            _lvDetails.Columns.Add("Spalte", 180);
            _lvDetails.Columns.Add("Wert", 260);
            var close = new Button { Name = "btnOk", Text = "OK", Dock = DockStyle.Bottom, DialogResult = DialogResult.OK };
            Controls.Add(_lvDetails);
            Controls.Add(close);
            AcceptButton = close;
        }

        /// <summary>
        /// A row of the field's first value list; the columns are named by its description.
        /// </summary>
        public void Initialize(Field field, ValueListRow row)
        {
            var descriptions = field?.ValueLists.FirstOrDefault()?.ValueListDescription?.ValueListColumnDescriptions;
            Fill(field?.DisplayName, row.Values.Select(value => new KeyValuePair<string, object>(
                descriptions != null && value.Key < descriptions.Count ? descriptions[value.Key].Displayname ?? descriptions[value.Key].ColumnName : value.Key.ToString(),
                value.Value)));
        }

        /// <summary>
        /// A row as the search caches return it, with its data by column name.
        /// </summary>
        public void Initialize(Field field, IValueRow row)
        {
            Fill(field?.DisplayName, row.RowData);
        }

        private void Fill(string title, IEnumerable<KeyValuePair<string, object>> columns)
        {
            Text = string.IsNullOrEmpty(title) ? "Details" : title;
            _lvDetails.Items.Clear();
            _lvDetails.Items.AddRange(columns.Select(column => new ListViewItem(new[] { column.Key, column.Value?.ToString() ?? string.Empty })).ToArray());
        }
    }
}

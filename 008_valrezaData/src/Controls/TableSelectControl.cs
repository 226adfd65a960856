using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Windows.Forms;

namespace valreza.Data.Controls
{
    /// <summary>
    /// A caption and a drop-down of the tables of Connection; choosing one raises TableSelected, and Text is the chosen name.
    /// </summary>
    public class TableSelectControl : UserControl
    {
        private readonly Label _label = new Label { Dock = DockStyle.Top, Height = 18 };
        protected readonly ComboBox Names = new ComboBox { Dock = DockStyle.Top };

        public event EventHandler TableSelected;

        public TableSelectControl()
        {
            Controls.Add(Names);
            Controls.Add(_label);
            Names.DropDown += (s, e) => FillNames();
            Names.SelectionChangeCommitted += (s, e) => { Names.Text = (string)Names.SelectedItem; OnSelected(); };
        }

        public IDbConnection Connection { get; set; }

        public string LabelText { get { return _label.Text; } set { _label.Text = value; } }

        public override string Text { get { return Names.Text; } set { Names.Text = value; } }

        protected virtual void OnSelected()
        {
            TableSelected?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// The names offered in the drop-down, read from the connection's schema.
        /// </summary>
        protected virtual IEnumerable<string> ReadNames(DbConnection connection)
        {
            foreach (DataRow row in connection.GetSchema("Tables").Rows)
                yield return row["TABLE_NAME"].ToString();
        }

        private void FillNames()
        {
            Names.Items.Clear();
            var connection = Connection as DbConnection;
            if (connection == null)
                return;
            if (connection.State != ConnectionState.Open)
                connection.Open();
            foreach (var name in ReadNames(connection))
                Names.Items.Add(name);
        }
    }

    /// <summary>
    /// A caption and a drop-down of the columns of TableName in Connection; choosing one raises ColumnSelected.
    /// </summary>
    public class ColumnSelectControl : TableSelectControl
    {
        public event EventHandler ColumnSelected;

        public string TableName { get; set; }

        protected override void OnSelected()
        {
            ColumnSelected?.Invoke(this, EventArgs.Empty);
        }

        protected override IEnumerable<string> ReadNames(DbConnection connection)
        {
            if (string.IsNullOrEmpty(TableName))
                yield break;
            foreach (DataRow row in connection.GetSchema("Columns", new[] { null, null, TableName }).Rows)
                yield return row["COLUMN_NAME"].ToString();
        }
    }
}

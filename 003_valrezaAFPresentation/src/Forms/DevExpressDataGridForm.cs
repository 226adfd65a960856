/*
 * A fixed-size window filled by one grid control bound to a DataTable; GridControl exposes the
 * grid for further setup.
 */
using System.Data;
using System.Windows.Forms;
using DevExpress.XtraGrid;

namespace valreza.AF.Presentation.Forms
{
    /// <summary>
    /// Shows a table in a grid window.
    /// </summary>
    public class DevExpressDataGridForm : FormBase
    {
        private readonly GridControl _gridControl = new GridControl { Dock = DockStyle.Fill, Name = "gridControl" };

        public DevExpressDataGridForm()
        {
            Name = "DevExpressDataGridForm";
            Size = new System.Drawing.Size(800, 500);
            Controls.Add(_gridControl);
        }

        public GridControl GridControl => _gridControl;

        public DevExpressDataGridForm InitData(DataTable dataTable, string caption = null)
        {
            // The title falls back from caption to table name to empty text: with no caption, a
            // table named Orders gives the title Orders. The form is returned for chaining.
            Text = caption ?? dataTable?.TableName ?? string.Empty;
            _gridControl.DataSource = dataTable;
            return this;
        }
    }
}

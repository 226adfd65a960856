/*
 * A fixed-size window filled by one pivot grid. DataSource reads and writes the pivot grid's data
 * source directly, so data can be bound after construction.
 */
using System.Windows.Forms;
using DevExpress.XtraPivotGrid;

namespace valreza.AF.Presentation.Forms
{
    /// <summary>
    /// Shows a table in a pivot grid window.
    /// </summary>
    public class PivotForm : FormBase
    {
        private readonly PivotGridControl _pivotGridControl = new PivotGridControl { Dock = DockStyle.Fill, Name = "pivotGridControl" };

        public PivotForm()
        {
            Name = "PivotForm";
            Size = new System.Drawing.Size(800, 500);
            Controls.Add(_pivotGridControl);
        }

        public object DataSource
        {
            get { return _pivotGridControl.DataSource; }
            set { _pivotGridControl.DataSource = value; }
        }
    }
}

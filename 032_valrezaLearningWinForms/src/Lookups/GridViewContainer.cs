/*
 * Pairs a DevExpress grid view with the DataTable it shows, so both travel as one object.
 */
using System.Data;
using DevExpress.XtraGrid.Views.Grid;

namespace valreza.Learning.WinForms.Lookups
{
    public class GridViewContainer
    {
        public GridView GridView { get; set; }
        public DataTable DataSource { get; set; }

        public GridViewContainer(GridView gridView, DataTable dataSource)
        {
            this.GridView = gridView;
            this.DataSource = dataSource;
        }
    }
}

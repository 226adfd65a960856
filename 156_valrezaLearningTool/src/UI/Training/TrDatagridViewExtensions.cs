using System.Drawing;
using System.Windows.Forms;
using valreza.AF.Common.Recognition;

namespace valreza.LearningTool.UI.Training
{
    /// <summary>
    /// Helpers of the line-item grid: the grid alignment of a field alignment, and whether a
    /// double-click on a column header hit the border between two headers.
    /// </summary>
    public static class TrDatagridViewExtensions
    {
        /// <summary>Width in pixels on either side of a header border that counts as the border.</summary>
        private const int HeaderBorderWidth = 4;

        /// <summary>The cell alignment of the field alignment; NotSet when it has no horizontal part.</summary>
        public static DataGridViewContentAlignment ConvertAlignment(this Alignment alignment)
        {
            bool top = (alignment & Alignment.Top) == Alignment.Top, bottom = (alignment & Alignment.Bottom) == Alignment.Bottom;
            if ((alignment & Alignment.Left) == Alignment.Left && (alignment & Alignment.Right) != Alignment.Right)
                return top ? DataGridViewContentAlignment.TopLeft : bottom ? DataGridViewContentAlignment.BottomLeft : DataGridViewContentAlignment.MiddleLeft;
            if ((alignment & Alignment.Right) == Alignment.Right && (alignment & Alignment.Left) != Alignment.Left)
                return top ? DataGridViewContentAlignment.TopRight : bottom ? DataGridViewContentAlignment.BottomRight : DataGridViewContentAlignment.MiddleRight;
            if ((alignment & Alignment.Center) == Alignment.Center)
                return top ? DataGridViewContentAlignment.TopCenter : bottom ? DataGridViewContentAlignment.BottomCenter : DataGridViewContentAlignment.MiddleCenter;
            return DataGridViewContentAlignment.NotSet;
        }

        /// <summary>Whether the mouse stands on the border of the column header that was clicked.</summary>
        public static bool IsClickBetweenColumnHeader(this DataGridViewCellEventArgs e, DataGridView grid)
        {
            if (e.RowIndex != -1 || e.ColumnIndex < 0 || grid == null) return false;
            Rectangle header = grid.GetCellDisplayRectangle(e.ColumnIndex, -1, false);
            Point mouse = grid.PointToClient(Control.MousePosition);
            return header.Contains(mouse) && (mouse.X - header.Left <= HeaderBorderWidth || header.Right - mouse.X <= HeaderBorderWidth);
        }
    }
}

/*
 * Shared color settings kept as public static fields, which are not readonly, so any code can
 * reassign one and every later reader sees the new value. Each field is read directly wherever
 * that color is needed; frmMessageBoxBase, for example, takes its background from
 * DefaultBackground.
 */
using System.Drawing;

namespace valreza.AF.Presentation
{
    public static class ColorLibrary
    {
        public static Color LineItem_IncompleteRow = Color.LightGray;
        public static Color lineItem_TrainedRow = Color.CornflowerBlue;
        public static Color lineItem_DmsRecommendedRow = Color.LightGray;

        public static Color lineItem_ValidCell = Color.GreenYellow;
        public static Color lineItem_InvalidCell = Color.PeachPuff;

        public static Color lineItem_rowRegionOnViewer = Color.PeachPuff;
        public static Color lineItem_rowRegionOnViewer2 = Color.LightSalmon;

        public static Color lineItem_cellRegionOnViewer = Color.Yellow;

        /// <summary>
        /// trainedKeyword and trainedValue start with the same RGB value, so trained keywords and
        /// values look alike until one of them is reassigned.
        /// </summary>
        public static Color trainedKeyword = Color.FromArgb(112, 146, 190);
        public static Color trainedValue = Color.FromArgb(112, 146, 190);
        public static Color recognizedValue = Color.LightGreen;

        public static Color selectedValue = Color.Cyan;
        public static Color markedValue = Color.DarkSalmon;

        public static Color highlightedControl = Color.White;

        /// <summary>
        /// OddControls and EvenControls form an alternating pair. OddControls starts with the same
        /// RGB value as HeaderFontColor and InactiveTabPageColor.
        /// </summary>
        public static Color OddControls = Color.FromArgb(155, 166, 177);
        public static Color EvenControls = Color.LightGray;

        public static Color DefaultBackground = Color.White;

        public static Color HeaderColor = Color.FromArgb(238, 244, 250);

        public static Color HeaderFontColor = Color.FromArgb(155, 166, 177);

        public static Color InactiveTabPageColor = Color.FromArgb(155, 166, 177);
        public static Color InactiveTabPageFontColor = Color.FromArgb(51, 59, 69);

        public static Color TabPageBackgroundColor = Color.FromArgb(120, 127, 136);
    }
}

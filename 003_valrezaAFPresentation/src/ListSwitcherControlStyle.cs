using System.Drawing;
using System.Windows.Forms;

namespace valreza.AF.Presentation
{
    /// <summary>
    /// Colours and button look that every new ListSwitcherControl takes from ListSwitcherControl.DefaultStyle.
    /// A value left null keeps the control's own.
    /// </summary>
    public class ListSwitcherControlStyle
    {
        public ListSwitcherControlStyle(bool enabled)
        {
            Enabled = enabled;
        }

        public bool Enabled { get; }
        public Color? DefaultActiveColor { get; set; }
        public Color? DefaultInactiveColor { get; set; }
        public Color? DefaultActiveBorderColor { get; set; }
        public Color? DefaultInactiveBorderColor { get; set; }
        public FlatStyle? DefaultButtonFlatStyle { get; set; }
        public int? DefaultButtonBorderSize { get; set; }
    }
}

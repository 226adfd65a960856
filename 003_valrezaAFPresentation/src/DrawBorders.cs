/*
 * Recursively gives every Panel and UserControl in a control's subtree the same border style and
 * back color, with a single-line border by default; other control types are only passed through so
 * their children are still reached.
 */
using System.Windows.Forms;
using System.Drawing;

namespace valreza.AF.Presentation
{
    public class DrawBorders
    {
        /// <summary>
        /// Static, so it is shared by all instances; it holds the color from the most recent
        /// Execute call.
        /// </summary>
        public static Color LastColor;
        public void Execute(Control control, Color backcolor, BorderStyle style = BorderStyle.FixedSingle)
        {
            LastColor = backcolor;
            Panel panel = control as Panel;
            if (panel != null)
            {
                panel.BorderStyle = style;
                panel.BackColor = backcolor;
            }
            UserControl userControl = control as UserControl;
            if (userControl != null)
            {
                userControl.BorderStyle = style;
                userControl.BackColor = backcolor;
            }

            foreach (Control childControl in control.Controls)
            {
                Execute(childControl, backcolor, style);
            }
        }

    }
}

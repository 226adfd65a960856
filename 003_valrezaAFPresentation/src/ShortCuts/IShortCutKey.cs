/*
 * A shortcut's key combination: a Windows Forms key plus three modifier flags.
 */
using System.Windows.Forms;

namespace valreza.AF.Presentation.ShortCuts
{
    public interface IShortCutKey
    {
        Keys Keys { get; set; }
        bool Control { get; set; }
        bool Shift { get; set; }
        bool Alt { get; set; }
    }
}

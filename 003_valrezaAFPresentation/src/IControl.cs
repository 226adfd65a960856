/*
 * Any WinForms Control subclass that declares this interface satisfies it with inherited members,
 * because each one matches a public Control property of the same name and type. Screens can then
 * work with the interface instead of a concrete control.
 */
using System.Drawing;
using System.Windows.Forms;

namespace valreza.AF.Presentation
{
    /// <summary>
    /// The Control members that the screens reach through their controls' interfaces.
    /// </summary>
    public interface IControl
    {
        bool IsDisposed { get; }
        int TabIndex { get; set; }
        bool TabStop { get; set; }
        Point Location { get; set; }
        Region Region { get; set; }
        int Top { get; set; }
        int Width { get; set; }
        int Height { get; set; }
        int Bottom { get; }
        int Left { get; set; }
        Control TopLevelControl { get; }
        bool UseWaitCursor { get; set; }
        bool Visible { get; set; }
        bool IsHandleCreated { get; }
        string Name { get; set; }
        Control Parent { get; set; }
        Padding Margin { get; set; }
    }
}

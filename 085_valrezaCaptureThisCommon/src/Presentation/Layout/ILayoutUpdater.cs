/*
 * Applies layout to either a Windows Forms Form or a UserControl through two overloads.
 */
using System.Windows.Forms;

namespace valreza.CaptureThis.Common.Presentation.Layout
{
    /// <summary>
    /// Realisiert die Layout-Funktionalität
    /// </summary>
    public interface ILayoutUpdater
    {
        void Update(Form form);
        void Update(UserControl control);
    }
}

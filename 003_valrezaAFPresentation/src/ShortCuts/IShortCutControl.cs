using System.Windows.Forms;

namespace valreza.AF.Presentation.ShortCuts
{
    /// <summary>
    /// A control that decides itself whether a shortcut's key may be handled while it is the
    /// shortcut's context.
    /// </summary>
    public interface IShortCutControl
    {
        bool CanHandleKey(KeyEventArgs keyEventArgs);
    }
}

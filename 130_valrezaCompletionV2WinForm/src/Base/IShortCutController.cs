using System.Windows.Forms;

namespace valreza.CompletionV2.WinForm.Base;

/// <summary>
/// Lets a shortcut be handled in a given context; the bool return tells the caller whether the key
/// was consumed.
/// </summary>
public interface IShortCutController
{
    /// <summary>
    /// handle shortcut
    /// </summary>
    /// <param name="e"></param>
    /// <returns></returns>
    bool Handle(KeyEventArgs e,object context);
}

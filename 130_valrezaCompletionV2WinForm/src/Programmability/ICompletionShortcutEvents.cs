using valreza.AF.Presentation.ShortCuts;
using valreza.Learning.Core.IServices.Completion;
using System.Collections.Generic;

namespace valreza.CompletionV2.WinForm.Programmability;

/// <summary>
/// Shortcut hooks for add-ins; GetShortCuts declares the keys the add-in wants to handle in
/// OnKeyPress.
/// </summary>
public interface ICompletionShortcutEvents : ICompletionProgrammability
{
    /// <summary>
    ///  KeyBoard Press Event - Shortcut
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    void OnKeyPress(object sender, OnKeyPressEventArgs e);

    /// <returns></returns>
    ICollection<ShortCut> GetShortCuts();
}

using System.Windows.Controls;

namespace valreza.CompletionV2.WinForm.Controls;

/// <summary>
/// type for Method which can be called from add ins
/// </summary>
/// <param name="menu"></param>
public delegate void AddMenuItemToContextMenu(ContextMenu menu);

/*
 * Lists three text input variants: list box, text box, and text box with search.
 */
namespace valreza.CompletionV2.WinForm.Controls.FI;

public enum TextBoxControlType
{
    ListBox,

    TextBox,

    TextBoxWithSearch
}

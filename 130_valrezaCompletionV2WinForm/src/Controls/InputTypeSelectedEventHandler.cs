/*
 * Declares the handler signature for input type selection events.
 */
namespace valreza.CompletionV2.WinForm.Controls
{
    public delegate void InputTypeSelectedEventHandler(object sender, InputTypeSelectedEventHandlerArgs args);
}

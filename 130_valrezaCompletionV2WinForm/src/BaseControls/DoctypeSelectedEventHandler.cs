/*
 * Handler signature for IDoctypeControl's DoctypeSelected event, carrying
 * DoctypeSelectedEventHandlerArgs.
 */
namespace valreza.CompletionV2.WinForm.BaseControls;

public delegate void DoctypeSelectedEventHandler(object sender, DoctypeSelectedEventHandlerArgs args);

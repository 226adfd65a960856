using System;

namespace valreza.CompletionV2.WinForm.Controls;

/// <summary>
/// The Delegate for the AutoCompleteBoxExtended -  Event Wordselected
/// </summary>
public delegate void WordSelectedEventHandler(object sender, WordSelectedEventHandlerArgs args);

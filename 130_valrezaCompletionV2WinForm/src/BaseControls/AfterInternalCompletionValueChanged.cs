using System;

namespace valreza.CompletionV2.WinForm.BaseControls;

/// <summary>
/// A delegate that takes the InternalCompletionValue and lets the add-ins set additional fields through the dms-script
/// </summary>
public delegate void AfterInternalCompletionValueChanged(Object sender, AfterInternalCompletionValueChangedEventArgs e);

using valreza.CaptureThis.Common.Recognition;

namespace valreza.CompletionV2.WinForm.BaseControls;

/// <summary>
/// the delegate type for the validity changed event
/// </summary>
public delegate void ValidityChangedEventHandler(object sender, ValidityChangedEventArgs e);

/*
 * Handler signature for sum value changes, carrying SumValueChangedEventArgs.
 */
namespace valreza.CompletionV2.WinForm.Controls;

public delegate void SumValueChangedEventHandler(object sender, SumValueChangedEventArgs e);

using System;

namespace valreza.CompletionV2.WinForm.Controls;

/// <summary>
/// Arguments of <see cref="SumValueChangedEventHandler"/>: the changed sum.
/// </summary>
public class SumValueChangedEventArgs : EventArgs
{
    public SumValueChangedEventArgs(decimal? value)
    {
        Value = value;
    }

    public decimal? Value { get; private set; }
}

/*
 * Carries the new internal completion value to handlers notified when a field completion
 * controller changes that value.
 */
using System;

namespace valreza.CompletionV2.WinForm.BaseControls
{
    public class AfterInternalCompletionValueChangedEventArgs : EventArgs
    {
        public AfterInternalCompletionValueChangedEventArgs(object internalCompletionValue)
        {
            InternalCompletionValue = internalCompletionValue;
        }

        public object InternalCompletionValue { get; }
    }
}

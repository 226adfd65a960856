using System;
using valreza.CompletionV2.WinForm.Base.BaseControls;

namespace valreza.CompletionV2.WinForm.BaseControls
{
    public static class FieldCompletionExtension
    {
        /// <summary>
        /// Empty only when both hold: no internal value and text that is null, empty or whitespace.
        /// </summary>
        public static bool IsEmpty(this IFieldCompletionControl c)
        {
            return (c.CompletionInternalValue == null && String.IsNullOrWhiteSpace(c.CompletionText));
        }
    }
}

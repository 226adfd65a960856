using System;
using System.Collections.Generic;
using valreza.CaptureThis.Common.Recognition;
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

        /// <summary>
        /// cStatus is an older name of validity; informCompletionChanged tells the other parts of the change, which
        /// the control's SetText does unless disableEvents is set.
        /// </summary>
        public static void SetText(this IFieldCompletionControl c, string text, List<string> alternatives, object internalValue,
            ValidityContainer cStatus = null, bool informCompletionChanged = false)
        {
            c.SetText(text, alternatives, internalValue, validity: cStatus, disableEvents: !informCompletionChanged);
        }
    }
}

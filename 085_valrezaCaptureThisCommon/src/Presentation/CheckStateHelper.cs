/*
 * Converts between the WinForms three-state CheckState and a nullable Boolean in both directions,
 * mapping Indeterminate to null and null back to Indeterminate, so a round trip returns the
 * starting value.
 */
using System;
using System.Windows.Forms;

namespace valreza.CaptureThis.Common.Presentation
{
    public static class CheckStateHelper
    {
        /// <summary>
        /// Konvertiert CheckState in Boolean, oder null wenn CheckState.Indeterminate
        /// </summary>
        public static Boolean? ToBoolean(this CheckState checkState)
        {
            if (checkState == CheckState.Checked) return true;
            else
                if (checkState == CheckState.Unchecked) return false;
            else
                if (checkState == CheckState.Indeterminate) return null;
            else return null;
        }

        public static CheckState ToCheckState(this Boolean? useForColumnValueForRecognition)
        {
            // Comparing a nullable Boolean with true or false yields false when it holds null, so
            // null falls through to Indeterminate.
            if ( useForColumnValueForRecognition == true) return CheckState.Checked;
            else
                if (useForColumnValueForRecognition == false) return CheckState.Unchecked;
            else
                if (useForColumnValueForRecognition == null) return CheckState.Indeterminate;
            else return CheckState.Indeterminate;
        }
    }
}

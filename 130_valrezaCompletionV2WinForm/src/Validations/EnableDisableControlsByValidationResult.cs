using System.Linq;
using System.Windows.Forms;
using valreza.CaptureThis.Common.Recognition;
using valreza.CompletionV2.WinForm.BaseControls;
using valreza.Learning.Domain.Entities.Recognition;

namespace valreza.CompletionV2.WinForm.Validations
{
    /// <summary>
    /// Enables or disables completion controls by the validity that the last validation run wrote
    /// to them (called by 116's CompletionLayoutValidator after the UI mapping).
    /// </summary>
    public static class EnableDisableControlsByValidationResult
    {
        /// <summary>
        /// An amount that validation checks and that it calculated as safe is shown read-only; every
        /// other amount control stays open for input.
        /// </summary>
        public static void SetStatusForAmount(CompletionControlContainer completionControlContainer)
        {
            foreach (var control in completionControlContainer.AllFieldControls.Where(c => c.LinkedField.IsAmountFieldAndSupportedByValidation()).OfType<Control>())
            {
                var validity = ((Base.BaseControls.IFieldCompletionControl)control).Validity;
                control.Enabled = !(validity != null && validity.IsSafe() && validity.Source == ValiditySource.ValidationCalculatedValue);
            }
        }
    }
}

/*
 * Each public method walks the control tree with Collect and passes the lazily yielded states to
 * ValidityStateCollector.GetWorstValidityState. The list overload joins the walks of all its
 * roots. Only children are visited, so a root control's own validity is never counted.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using valreza.CaptureThis.Common.Recognition;
using valreza.CaptureThis.Common.Validation;
using valreza.CompletionV2.WinForm.Base.BaseControls;
using valreza.Learning.Core.IServices.Completion;

namespace valreza.CompletionV2.WinForm.Validations
{
    /// <summary>
    /// Reduces the validity of the completion controls below a control to the worst state. A control
    /// that can be validated stands for its children, so the search stops there.
    /// </summary>
    public class ValidityCollector : IValidityCollector
    {
        public ValidityState GetWorstValidityStateOfAllControls(List<Control> controls) =>
            ValidityStateCollector.GetWorstValidityState(controls.SelectMany(c => Collect(c, false)));

        public ValidityState GetWorstValidityStateOfAllControls(Control control) =>
            ValidityStateCollector.GetWorstValidityState(Collect(control, false));

        public ValidityState GetWorstValidityStateOfAllMustBeValidControls(Control control) =>
            ValidityStateCollector.GetWorstValidityState(Collect(control, true));

        private static IEnumerable<ValidityState> Collect(Control parent, bool onlyMustBeSafe)
        {
            foreach (Control child in parent.Controls)
            {
                if (child is ICanBeValidated validated)
                {
                    // A validatable control without a validity adds nothing, and with
                    // onlyMustBeSafe one not marked MustBeSafe is skipped. Its children are still
                    // not searched.
                    if ((!onlyMustBeSafe || validated.MustBeSafe) && validated.Validity != null)
                        yield return validated.Validity.State;
                    continue;
                }

                // A control that cannot be validated, such as a panel, is searched recursively
                // with the same filter.
                foreach (var state in Collect(child, onlyMustBeSafe))
                    yield return state;
            }
        }
    }
}

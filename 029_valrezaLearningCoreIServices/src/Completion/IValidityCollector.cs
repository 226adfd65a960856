/*
 * Reduces the validity of controls to the worst ValidityState, over a list, over one control, or
 * only over the controls that must be valid.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using valreza.CaptureThis.Common.Recognition;

namespace valreza.Learning.Core.IServices.Completion
{
    public interface IValidityCollector
    {
        ValidityState GetWorstValidityStateOfAllControls(List<Control> controls);

        ValidityState GetWorstValidityStateOfAllControls(Control control);

        ValidityState GetWorstValidityStateOfAllMustBeValidControls(Control control);
    }
}

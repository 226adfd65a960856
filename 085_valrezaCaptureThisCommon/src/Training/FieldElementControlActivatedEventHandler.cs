/*
 * Activation event of a field element control, carrying only plain System.EventArgs.
 */
using System;

namespace valreza.CaptureThis.Common.Training
{
    public delegate void FieldElementControlActivatedEventHandler(object sender, System.EventArgs e);
}

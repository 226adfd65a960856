/*
 * Event data for a parameter change, carrying DmsParametersV2 and a save flag.
 */
using System;
using valreza.CaptureThis.Common.Fingerprints;

namespace valreza.LearningTool.UI.Classification
{
    public class DmsParamChangedEventArgs : EventArgs
    {
        public DmsParametersV2 param { get; set; }
        public bool save { get; set; }
    }
}

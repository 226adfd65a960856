/*
 * Event data carrying one save flag, fixed at construction and read-only afterwards.
 */
using System;

namespace valreza.CaptureThis.Common.CaptureIntelligence
{
    public class FormatButtonClickedEventArgs : EventArgs
    {
        private readonly bool _save;

        public bool Save
        {
            get { return _save; }
        }

        public FormatButtonClickedEventArgs(bool save)
        {
            _save = save;
        }
    }
}

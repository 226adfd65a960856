/*
 * Event data for a training step that needs a user's answer. It carries message, details and
 * caption texts and a Cancel flag that starts false.
 */
using System;

namespace valreza.CaptureThis.Common.Training
{
    public class TrainingNeedsUserReactionEventArgs : EventArgs
    {
        public bool Cancel { get; set; }

        public string Message { get; set; }

        public string Details { get; set; }

        public string Caption { get; set; }

        public TrainingNeedsUserReactionEventArgs(string message, string details, string caption)
        {
            Caption = caption;
            Message = message;
            Details = details;
        }
    }
}

/*
 * Event data for a keyword check that needs a user's decision. It carries message, details and
 * caption texts, the proposed KeywordCheckAction, the list of possible actions, and a Cancel flag
 * that starts false.
 */
using System;
using System.Collections.Generic;

namespace valreza.CaptureThis.Common.Training
{
    public class KeywordCheckNeedsUserReactionEventArgs : EventArgs
    {
        public bool Cancel { get; set; }

        public string Message { get; set; }

        public string Details { get; set; }

        public string Caption { get; set; }

        /// <summary>
        /// This is settable, so a handler can replace the proposed action, for example with one
        /// taken from PossibleActions.
        /// </summary>
        public KeywordCheckAction KeywordCheckAction { get; set; }

        public List<KeywordCheckAction> PossibleActions { get; set; }

        public KeywordCheckNeedsUserReactionEventArgs(string message, string details, string caption, KeywordCheckAction checkAction, List<KeywordCheckAction> possibleActions)
        {
            Caption = caption;
            Message = message;
            Details = details;
            KeywordCheckAction = checkAction;
            PossibleActions = possibleActions;
        }
    }
}

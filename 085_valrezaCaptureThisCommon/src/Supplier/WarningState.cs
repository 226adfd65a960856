using System;

namespace valreza.CaptureThis.Common.Supplier
{
    [Serializable]
    public enum WarningState
    {
        /// <summary>
        /// Critical is 0, so an unset warning state reads as Critical.
        /// </summary>
        Critical,
        Warning,
        Information,
        // the sender list whose entries show the warning (156's TrainingListControl)
        Trained,
        Untrained,
        Waiting2Export,
    }
}

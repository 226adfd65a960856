using System;

namespace valreza.LearningTool.UI
{
    /// <summary>
    /// Data of <see cref="DmsSystemCheckedChangedEventHandler"/>: raised when a DMS system is checked or unchecked.
    /// </summary>
    public class DmsSystemChackedChangedEventArgs : EventArgs
    {
    }
}

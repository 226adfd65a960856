using System;

namespace valreza.LearningTool.UI
{
    /// <summary>
    /// Data of <see cref="ProfileChangedEventHandler"/>: raised when the chosen profile changes.
    /// </summary>
    public class ProfileChangedEventArgs : EventArgs
    {
    }
}

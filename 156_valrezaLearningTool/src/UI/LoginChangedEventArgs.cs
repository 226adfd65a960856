using System;

namespace valreza.LearningTool.UI
{
    /// <summary>
    /// Data of <see cref="LoginChangedEventHandler"/>: raised when the login changes.
    /// </summary>
    public class LoginChangedEventArgs : EventArgs
    {
    }
}

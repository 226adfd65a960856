namespace valreza.Core.Events
{
    //https://msdn.microsoft.com/en-us/library/db0fb0h1.aspx
    #region ButtonEventArgs

    public enum ButtonType
    {
        /// <summary>
        /// Stored by position, SaveAndExit is 0 and SaveAndRun is 1.
        /// </summary>
        SaveAndExit,
        SaveAndRun
    }

    public class ButtonClickedEventArgs : System.EventArgs
    {
        public ButtonType clickedButton { get; set; }
    }

    #endregion
    #region docu_sln1902_event_keydown
    /// <summary>
    /// Ein Eventhandler, der benutzt werden kann, wenn ein Button geklickt wurde.
    /// </summary>
    /// <param name="sender">SENDER</param>
    /// <param name="e">e.Button gibt an, welchen Button gedrückt wurde.</param>
    #endregion
    public delegate void ButtonClickedEventHandler(object sender, ButtonClickedEventArgs e);
}

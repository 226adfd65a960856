namespace valreza.CaptureThis.Common
{
    /// <summary>
    /// The session of the learning tool as the screens and services reach it through the kernel.
    /// </summary>
    public interface ILearningToolSession
    {
        /// <summary>
        /// Shows a message in the learning tool's status area.
        /// </summary>
        void ShowMessage(string message, bool showStayOnTop = false, bool useLogger = false);

        /// <summary>
        /// Id of the logged-in user, -1 when no user is logged in.
        /// </summary>
        int UserId { get; }

        System.Collections.Generic.List<int> SelectedClientIds { get; set; }

        System.Collections.Generic.List<string> SelectedClientNumbers { get; set; }

        System.Collections.Generic.List<string> UserFilter { get; set; }

        int ChosenProfileId { get; set; }
    }
}

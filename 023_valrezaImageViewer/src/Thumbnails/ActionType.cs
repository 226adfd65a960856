namespace valreza.ImageViewer.Thumbnails
{
    /// <summary>
    /// This class represents the defined viewer ActionTypes that can be 
    /// subscribed, executed and called by the client.
    /// </summary>
    public enum ActionType
    {
        /// <summary>
        /// A configuration is subscribed for the clicked event of the button.
        /// </summary>
        Button,

        /// <summary>
        /// Values are implicit ordinals starting at 0, so inserting or reordering members changes
        /// every later number.
        /// </summary>
        ContextMenu,

        /// <summary>
        /// A textual information will be shown in form of a label.
        /// </summary>
        Label,

        /// <summary>
        /// The Action is a control that should be added to the Userspace. The instance of the control will be created by the viewer.
        /// </summary>
        Control,

        /// <summary>
        /// Any textual information that should be stored in the thumbnail. Uses the RequestText delegate.
        /// </summary>
        Text,

        /// <summary>
        /// Sets the background color of the thumbnail.
        /// </summary>
        Color,

        /// <summary>
        /// Repaints the Userspace of the panel.
        /// </summary>
        Paint,

        /// <summary>
        /// Selects an image with a specified color as Thumbnail.Image.
        /// </summary>
        ChangeBackgroundImage,
        // used by the completion screen (116)
        Event = 8
    }
}

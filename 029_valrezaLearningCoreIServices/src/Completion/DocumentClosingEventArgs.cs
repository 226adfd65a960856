using System;
using valreza.Workflow.Core;

namespace valreza.Learning.Core.IServices.Completion
{
    /// <summary>
    /// Event args for closing document
    /// </summary>
    public class DocumentClosingEventArgs : EventArgs 
	{
        /// <summary>
        /// Initializes a new instance of the DocumentClosingEventArgs class
        /// </summary>
        public DocumentClosingEventArgs(DocumentContainer document, string userName)
        {
            // Cancel and Message start empty; handlers set them to stop the close and say why.
            Username = userName;
            DocumentContainer = document;
        }

        /// <summary>
        /// Stop closing document
        /// </summary>
        public bool Cancel { get; set; }
        /// <summary>
        /// Message (in case the document closing was not successful)
        /// </summary>
        public string Message { get; set; }
        /// <summary>
        /// Document in the CompletionPresenter
        /// </summary>
        public DocumentContainer DocumentContainer { get; set; }
        /// <summary>
        /// The currently logged in user name.
        /// </summary>
        public string Username { get; set; }
    }
}

using System;
using valreza.Workflow.Core;

namespace valreza.Learning.Core.IServices.Completion
{
    /// <summary>
    /// Event args for loading document
    /// </summary>
    public class DocumentLoadingEventArgs : EventArgs 
	{
        /// <summary>
        /// Initializes a new instance of the DocumentLoadingEventArgs class
        /// </summary>
        public DocumentLoadingEventArgs(DocumentContainer document, string userName)
        {
            // Cancel and Message start empty; handlers set them to stop the load and say why.
            Username = userName;
            DocumentContainer = document;
        }

        /// <summary>
        /// Stop load document
        /// </summary>
        public bool Cancel { get; set; }
        /// <summary>
        /// Message (in case the document could not be loaded)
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

using System;

namespace valreza.Workflow.Core.Exceptions
{
    /// <summary>
    /// A document could not be loaded, saved or processed; the message tells why.
    /// </summary>
    public class DocumentException : Exception
    {
        public DocumentException(string message)
            : base(message)
        {
        }
    }
}

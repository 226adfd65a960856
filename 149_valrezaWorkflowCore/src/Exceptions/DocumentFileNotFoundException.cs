using System;

namespace valreza.Workflow.Core.Exceptions
{
    /// <summary>
    /// No file of the container has the requested name.
    /// </summary>
    public class DocumentFileNotFoundException : Exception
    {
        public DocumentFileNotFoundException(string fileName)
            : base("DocumentFile not found: " + fileName)
        {
            FileName = fileName;
        }

        public string FileName { get; private set; }
    }
}

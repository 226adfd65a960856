using System;
using System.Collections.Generic;

namespace valreza.CaptureThis.Common.Files
{
    /// <summary>
    /// The archive ids an import into the completion failed for, with the messages.
    /// </summary>
    [Serializable]
    public class CompletionImportResult
    {
        public List<string> ArchiveIdsWithError { get; } = new List<string>();
        public List<string> ErrorMessages { get; } = new List<string>();
    }
}

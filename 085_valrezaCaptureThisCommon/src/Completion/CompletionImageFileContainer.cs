using System;

namespace valreza.CaptureThis.Common.Completion
{
    /// <summary>
    /// An image file of a document with its extension.
    /// </summary>
    [Serializable]
    public class CompletionImageFileContainer
    {
        public byte[] ImageFile { get; set; }
        public string Extension { get; set; }
    }
}

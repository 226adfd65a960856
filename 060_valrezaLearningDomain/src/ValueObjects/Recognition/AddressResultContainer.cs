using System;
using System.Collections.Generic;
using valreza.CaptureThis.Common.Recognition;

namespace valreza.Learning.Domain.ValueObjects.Recognition
{
    /// <summary>
    /// The results of an address recognition; NumberResults holds the numbers found.
    /// </summary>
    [Serializable]
    public class AddressResultContainer
    {
        public List<RecognitionResult> NumberResults { get; set; } = new List<RecognitionResult>();
    }
}

using System.Collections.Generic;
using valreza.CaptureThis.Common.QA;
using valreza.CaptureThis.Common.Recognition;
using valreza.Learning.Domain.ValueObjects.Profiles;

namespace valreza.Learning.Domain.ValueObjects.QA
{
    /// <summary>
    /// Reads the header results of one file from a recognition or completion table.
    /// </summary>
    public interface IHeaderQs
    {
        void Initialize(HeaderQsManager manager, string fileName, HeaderConfig headerConfig);

        List<RecognitionResult> GetResults(string tableName, string fileName, HeaderConfig headerConfig, SetType setType);
    }
}

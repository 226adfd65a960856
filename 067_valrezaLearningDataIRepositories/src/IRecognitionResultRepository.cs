using System;
using valreza.AF.Data.Repositories;
using valreza.CaptureThis.Common.Recognition;

namespace valreza.Learning.Data.IRepositories
{
    /// <summary>
    /// Read-only access to one recognition result, addressed by archive id plus field id.
    /// </summary>
    public interface IRecognitionResultRepository : IRepository, IDisposable
    {
        /// <summary>
        /// Reads the RecognitionResult for the given archiveId and fieldId
        /// </summary>
        /// <param name="archiveId"></param>
        /// <param name="fieldId"></param>
        /// <returns></returns>
        RecognitionResult Read(string archiveId, int fieldId);
    }

}

/*
 * Declares a disposable repository contract that reads the RecognitionResult for one archive id
 * and field id.
 */
using System;
using valreza.AF.Data.Repositories;
using valreza.CaptureThis.Common.Recognition;

namespace valreza.Learning.Data.IRepositories
{
    public interface ITrainingResultRepository : IRepository, IDisposable
    {
        RecognitionResult Read(string archiveId, int fieldId);
    }
}

/*
 * Creates, reads, updates and deletes single RecognitionResult records, read either by integer id
 * or by archive id plus field id.
 */
using valreza.AF.Core.Services;
using valreza.CaptureThis.Common.Recognition;

namespace valreza.Learning.Core.IServices
{
    public interface IRecognitionResultService : IService
    {
        void Create(RecognitionResult recognitionResult);
        RecognitionResult Read(int id);
        RecognitionResult Read(string archiveId, int fieldId);
        bool Update(RecognitionResult recognitionResult);
        bool Delete(int id);
    }
}

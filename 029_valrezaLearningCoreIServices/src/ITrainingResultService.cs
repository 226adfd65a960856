/*
 * Create, read, update and delete for RecognitionResult; reads go by id or by archive id and field
 * id, and Update and Delete return a bool.
 */
using valreza.AF.Core.Services;
using valreza.CaptureThis.Common.Recognition;

namespace valreza.Learning.Core.IServices;

public interface ITrainingResultService : IService
{
    void Create(RecognitionResult recognitionResult);
    RecognitionResult Read(int id);
    RecognitionResult Read(string archiveId, int fieldId);
    bool Update(RecognitionResult recognitionResult);
    bool Delete(int id);
}

/*
 * Declares loading, saving and existence checks for OCR multipage readers and raw OCR content per
 * archive id. SaveMultipage takes no OcrType, unlike the load and check members.
 */
using valreza.AF.Common.PageOcr;
using valreza.AF.Core.Services;
using valreza.Learning.Domain.Entities;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.Domain.ValueObjects.Recognition;

namespace valreza.Learning.Core.IServices
{
    public interface IOcrFileService : IService
    {
        MultiPageResultReader GetMultipage(string archiveId, OcrType ocrType);

        void SaveMultipage(string archiveId, MultiPageResultReader reader);


        bool MultipageExists(string archiveId, OcrType ocrType);

        void SaveOCRFile(string archiveId, string ocrContent, OcrType ocrType);

        MultiPageResultReader GetMultipageFromArchive(string p, OcrType ocrType);
    }
}

/*
 * Declares storage of OCR data as byte arrays keyed by archive id and OcrType, with load, insert,
 * update and a multipage existence check.
 */
using System;
using valreza.AF.Data.Repositories;
using valreza.AF.Common.PageOcr;

namespace valreza.Learning.Data.IRepositories
{
    public interface IOcrFileRepository : IRepository, IDisposable
    {
        byte[] Load(string archiveId, OcrType ocrType);

        void Insert(string archiveId, byte[] data, OcrType ocrType);

        bool MultipageExist(string archiveId, OcrType ocrType);

        void Update(string archiveId, byte[] data, OcrType ocrType);
    }
}

/*
 * Declares a cache service that checks an OcrItem against a Format, returning a bool, and can be
 * emptied with Clear.
 */
using valreza.AF.Common.PageOcr;
using valreza.AF.Core.Services;
using valreza.Learning.Domain.Entities.CI;

namespace valreza.Learning.Core.IServices
{
    public interface IFormatCacheService : IService
    {
        bool CheckFormat(OcrItem ocrItem, Format relatedFormat);

        void Clear();
    }
}

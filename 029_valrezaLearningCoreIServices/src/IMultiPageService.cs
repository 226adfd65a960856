/*
 * Declares how a MultiPageResultReader is obtained: for a learning file and profile, for an
 * archive id with a list of OCR file names, or from a cache looked up by archive id and OCR file.
 * It also declares a ClearCache call.
 */
using System.Collections.Generic;
using valreza.AF.Common.PageOcr;
using valreza.AF.Core.Services;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.ValueObjects.Files;

namespace valreza.Learning.Core.IServices
{
    public interface IMultiPageService : IService
    {
        MultiPageResultReader GetMultiPage(LearningFile learningFile, Profile profile);


        MultiPageResultReader GetMultiPageFromCache(string archiveId, string ocrFile);

        MultiPageResultReader GetMultiPage(string archiveId, List<string> ocrFiles, Profile profile);
        void ClearCache();
    }
}

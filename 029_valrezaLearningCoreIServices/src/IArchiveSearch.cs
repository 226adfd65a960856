/*
 * Declares full-text search over archives: a search returns archive ids, with a where-condition
 * string as a second filter. Full text is stored per archive id from a string or from OCR pages,
 * or taken from a document container.
 */
using System.Collections.Generic;
using valreza.AF.Core.Services;
using valreza.AF.Common.PageOcr;
using valreza.Learning.Domain.Entities;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.ValueObjects.Suppliers;
using valreza.Workflow.Core;

namespace valreza.Learning.Core.IServices
{
    public interface IArchiveSearch : IService
    {
        IList<string> GetArchiveIdsByFullText(string searchText, string whereCondition);
        void SetFullText(string archiveId, string fulltext);
        void SetFullText(string archiveId, IEnumerable<IOcrPage> ocrResults);
        void SetFullTextForDocumentContainer(DocumentContainer documentContainer);
    }
}

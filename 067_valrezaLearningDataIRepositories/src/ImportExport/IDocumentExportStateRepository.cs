using valreza.AF.Common.Extensions;
using valreza.AF.Common.Logging;
using valreza.AF.Data.UnitOfWork;
using valreza.Data;
using valreza.Learning.Domain.Entities.ImportExport;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using valreza.AF.Common.Converter;
using valreza.AF.Data.Repositories;

namespace valreza.Learning.Data.IRepositories.ImportExport
{
    /// <summary>
    /// Contract of DocumentExportStateRepository, as the learning services reach it through the kernel.
    /// </summary>
    public interface IDocumentExportStateRepository : IRepository, IDisposable
    {
        List<DocumentExportState> GetStates(string documentId);
        void Delete(int id);
        DocumentExportState GetState(string documentId, string exportProcessingType);
        void ResetExportInfo();
        DocumentExportState GetState(int documentExportStateId);
        void Insert(DocumentExportState documentExportState);
        void Update(DocumentExportState documentExportState);
        void Delete(DocumentExportState documentExportState);
    }
}

/*
 * Defines storage of DocumentExportState records. They are listed per document id, fetched singly
 * by document id plus export processing type or by their own int id, and deleted either by id or
 * by entity; ResetExportInfo takes no arguments.
 */
using valreza.Learning.Domain.Entities.ImportExport;
using System;
using System.Collections.Generic;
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

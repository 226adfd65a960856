/*
 * Defines storage of DocumentImportState records. Lists can be narrowed from all states to one
 * import processing type and then to one ImportState. A single record is found by file name plus
 * type name or by its int id, and records are inserted, updated or deleted by id.
 */
using System;
using System.Collections.Generic;
using valreza.Learning.Domain.Entities.ImportExport;
using valreza.AF.Data.Repositories;

namespace valreza.Learning.Data.IRepositories.ImportExport
{
    /// <summary>
    /// Contract of DocumentImportStateRepository, as the learning services reach it through the kernel.
    /// </summary>
    public interface IDocumentImportStateRepository : IRepository, IDisposable
    {
        List<DocumentImportState> GetStates();
        List<DocumentImportState> GetStates(string importProcessingType);
        List<DocumentImportState> GetStates(string importProcessingType, ImportState importState);
        void Insert(DocumentImportState documentImportState);
        void Update(DocumentImportState documentImportState);
        DocumentImportState Get(string fileName, string typeName);
        DocumentImportState GetState(int documentImportStateId);
        void Delete(int id);
    }
}

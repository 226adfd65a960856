using System;
using valreza.AF.Data.Repositories;

namespace valreza.Learning.Data.IRepositories {
    /// <summary>
    /// Repository for exporting documents from the document table to the document_export table for processing in a service.
    /// </summary>
    public interface IDocumentExportRepository : IRepository, IDisposable {
        /// <summary>
        /// Copies a document's file into the export table, where a separate service picks it up.
        /// </summary>
        void Export(string identifier, string barcode, byte[] file);
    }
}

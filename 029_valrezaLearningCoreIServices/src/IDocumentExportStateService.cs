using System.Collections.Generic;
using valreza.AF.Core.Services;
using valreza.Learning.Domain.Entities.ImportExport;

namespace valreza.Learning.Core.IServices
{
    /// <summary>
    /// A single export state is looked up by document id together with the export processing type,
    /// while GetStates takes the document id alone and returns a list. Insert, Update and
    /// InsertOrUpdate all exist, so a caller that does not know whether a state is already stored
    /// can use InsertOrUpdate. ResetExportInfo takes no argument and acts on all export
    /// information.
    /// </summary>
    public interface IDocumentExportStateService : IService
    {
        /// <summary>
        /// Gets the export states of a specific document by the given document id.
        /// </summary>
        /// <param name="documentId">The id of the document.</param>
        /// <returns>Returns a list of <see cref="DocumentExportState"/>.</returns>
        List<DocumentExportState> GetStates(string documentId);

        /// <summary>
        /// Inserts or updates a given export state of a document.
        /// </summary>
        /// <param name="documentExportState">The ExportState to be saved.<see cref="DocumentExportState"/>.</param>
        void InsertOrUpdate(DocumentExportState documentExportState);

        /// <summary>
        /// Inserts a given export state of a document.
        /// </summary>
        /// <param name="documentExportState">The ExportState to be saved. <see cref="DocumentExportState"/>.</param>
        void Insert(DocumentExportState documentExportState);

        /// <summary>
        /// Updates a given export state of a document.
        /// </summary>
        /// <param name="documentExportState">The ExportState to be saved. <see cref="DocumentExportState"/>.</param>
        void Update(DocumentExportState documentExportState);

        /// <summary>
        /// Gets a specific exports state for a document.
        /// </summary>
        /// <param name="documentId">The id of the document.</param>
        /// <param name="exportProcessingType">The processing type of the import helper.<see cref="Profile.ImportProcessingType"/></param>
        /// <returns>Returns a <see cref="DocumentExportState"/>.</returns>
        DocumentExportState GetState(string documentId, string exportProcessingType);

        /// <summary>
        /// Deletes the given <see cref="DocumentExportState"/>
        /// </summary>
        /// <param name="documentExportState">The <see cref="DocumentExportState"/> to be deleted.</param>
        void Delete(DocumentExportState documentExportState);

        /// <summary>
        /// Resets all information about exporting documents.
        /// </summary>
        void ResetExportInfo();
    }
}

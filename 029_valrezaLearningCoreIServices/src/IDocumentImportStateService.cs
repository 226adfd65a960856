using System.Collections.Generic;
using valreza.AF.Core.Services;
using valreza.Learning.Domain.Entities.ImportExport;

namespace valreza.Learning.Core.IServices
{
    /// <summary>
    /// Provides methods to determine and save the states of import documents to the core-db.
    /// </summary>
    public interface IDocumentImportStateService : IService
    {
        /// <summary>
        /// Gets all states from the CORE-db.
        /// </summary>
        /// <returns>Returns a list of <see cref="DocumentImportState"/>.</returns>
        List<DocumentImportState> GetStates();

        /// <summary>
        /// Gets the states by the given import processing type.
        /// </summary>
        /// <param name="importProcessingType">type of the import processing.<see cref="Profile.ImportProcessingType"/> .</param>
        /// <returns>Returns a list of <see cref="DocumentImportState"/>.</returns>
        List<DocumentImportState> GetStates(string importProcessingType);

        /// <summary>
        /// Gets the states of a certain import processing type and state.
        /// </summary>
        /// <param name="importProcessingType">The import processing type <see cref="Profile.ImportProcessingType"/>.</param>
        /// <param name="importState">The import state.<see cref="DocumentImportState"/>.</param>
        /// <returns>Returns a list of <see cref="DocumentImportState"/>.</returns>
        List<DocumentImportState> GetStates(string importProcessingType, ImportState importState);

        /// <summary>
        /// Gets a given DocumentImportState DocumentImportState.
        /// </summary>
        /// <param name="fileName">File name of the document.</param>
        /// <param name="typeName">Class name of the import helper used.<see cref="Profile.HelperTypeName"/></param>
        /// <returns>Returns a <see cref="DocumentImportState"/>.</returns>
        DocumentImportState GetOrCreate(string fileName, string typeName);

        /// <summary>
        /// Gets a given DocumentImportState DocumentImportState.
        /// </summary>
        /// <param name="fileName">File name of the document.</param>
        /// <param name="typeName">Class name of the import helper used.<see cref="Profile.HelperTypeName"/></param>
        /// <returns>Returns a <see cref="DocumentImportState"/>.</returns>
        DocumentImportState Get(string fileName, string typeName);

        /// <summary>
        /// Deletes the state by file name and type name.
        /// </summary>
        /// <param name="fileName">File name of the document.</param>
        /// <param name="typeName">Class name of the import helper used.<see cref="Profile.HelperTypeName"/></param>
        void Delete(string fileName, string typeName);

        /// <summary>
        /// Deletes the state by id.
        /// </summary>
        /// <param name="id">The id.</param>
        void Delete(int id);

        /// <summary>
        /// Inserts or updates a given DocumentImportState DocumentImportState.
        /// </summary>
        /// <param name="documentImportState">State of the document import.</param>
        void InsertOrUpdate(DocumentImportState documentImportState);

        /// <summary>
        /// Inserts a given DocumentImportState DocumentImportState.
        /// </summary>
        /// <param name="documentImportState">State of the document import.</param>
        void Insert(DocumentImportState documentImportState);

        /// <summary>
        /// Updates a given DocumentImportState DocumentImportState.
        /// </summary>
        /// <param name="documentImportState">State of the document import.</param>
        void Update(DocumentImportState documentImportState);
    }
}

/*
 * Stores and reads the export state of documents. Each public method opens its own unit of work,
 * gets the export state repository from it, makes one repository call and commits before the using
 * block disposes the unit of work. No state is kept between calls, so two calls never share a
 * transaction. InsertOrUpdate only chooses between Insert and Update, and each of those commits on
 * its own.
 */
using System.Collections.Generic;
using valreza.Learning.Core.IServices;
using valreza.Learning.Data.IRepositories.ImportExport;
using valreza.Learning.Domain.Entities.ImportExport;

namespace valreza.Learning.Core.Services.ImportExport
{
    /// <summary>
    /// The export state of each document per export type (DocumentExportStates table). A state
    /// with an Id above 0 is stored already.
    /// </summary>
    public class DocumentExportStateService : ServiceBase.ServiceBase, IDocumentExportStateService
    {
        /// <summary>
        /// Returns every export state the repository holds for the document. The list is handed
        /// back after the commit, so it comes from a finished unit of work.
        /// </summary>
        public List<DocumentExportState> GetStates(string documentId)
        {
            using (var unitOfWork = CreateUnitOfWork())
            {
                var result = RepositoryFactory.Get<IDocumentExportStateRepository>(unitOfWork).GetStates(documentId);
                unitOfWork.Commit();
                return result;
            }
        }

        /// <summary>
        /// An Id of 0 or below counts as not yet stored and goes to Insert, while any positive Id
        /// goes to Update. A new state must therefore keep its Id at 0 until it has been inserted.
        /// </summary>
        public void InsertOrUpdate(DocumentExportState documentExportState)
        {
            if (documentExportState.Id > 0)
                Update(documentExportState);
            else
                Insert(documentExportState);
        }

        public void Insert(DocumentExportState documentExportState)
        {
            using (var unitOfWork = CreateUnitOfWork())
            {
                RepositoryFactory.Get<IDocumentExportStateRepository>(unitOfWork).Insert(documentExportState);
                unitOfWork.Commit();
            }
        }

        public void Update(DocumentExportState documentExportState)
        {
            using (var unitOfWork = CreateUnitOfWork())
            {
                RepositoryFactory.Get<IDocumentExportStateRepository>(unitOfWork).Update(documentExportState);
                unitOfWork.Commit();
            }
        }

        public DocumentExportState GetState(string documentId, string exportProcessingType)
        {
            using (var unitOfWork = CreateUnitOfWork())
            {
                var result = RepositoryFactory.Get<IDocumentExportStateRepository>(unitOfWork).GetState(documentId, exportProcessingType);
                unitOfWork.Commit();
                return result;
            }
        }

        public void Delete(DocumentExportState documentExportState)
        {
            using (var unitOfWork = CreateUnitOfWork())
            {
                RepositoryFactory.Get<IDocumentExportStateRepository>(unitOfWork).Delete(documentExportState);
                unitOfWork.Commit();
            }
        }

        /// <summary>
        /// Takes no document or type, so which rows are reset is left wholly to the repository
        /// call. That call runs in one unit of work that is committed once.
        /// </summary>
        public void ResetExportInfo()
        {
            using (var unitOfWork = CreateUnitOfWork())
            {
                RepositoryFactory.Get<IDocumentExportStateRepository>(unitOfWork).ResetExportInfo();
                unitOfWork.Commit();
            }
        }
    }
}

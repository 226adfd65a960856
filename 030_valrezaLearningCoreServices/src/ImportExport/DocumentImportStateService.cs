/*
 * Keeps one import state per file name and import type. It offers reads by type and by state, a
 * get-or-create for newly found files, and deletes by key or by Id. Each public method runs in its
 * own unit of work from the import state repository and commits it. Only GetOrCreate and Delete by
 * key make more than one repository call. They keep those calls inside one unit of work, so the
 * lookup and the change are committed together.
 */
using System.Collections.Generic;
using valreza.Learning.Core.IServices;
using valreza.Learning.Data.IRepositories.ImportExport;
using valreza.Learning.Domain.Entities.ImportExport;

namespace valreza.Learning.Core.Services.ImportExport
{
    /// <summary>
    /// The import state of each imported file (DocumentImportStates table), keyed by file name and
    /// import type. A state with an Id above 0 is stored already.
    /// </summary>
    public class DocumentImportStateService : ServiceBase.ServiceBase, IDocumentImportStateService
    {
        public List<DocumentImportState> GetStates()
        {
            using (var unitOfWork = CreateUnitOfWork())
            {
                var result = RepositoryFactory.Get<IDocumentImportStateRepository>(unitOfWork).GetStates();
                unitOfWork.Commit();
                return result;
            }
        }

        public List<DocumentImportState> GetStates(string importProcessingType)
        {
            using (var unitOfWork = CreateUnitOfWork())
            {
                var result = RepositoryFactory.Get<IDocumentImportStateRepository>(unitOfWork).GetStates(importProcessingType);
                unitOfWork.Commit();
                return result;
            }
        }

        /// <summary>
        /// Returns the states of one import type that are in the given ImportState, for example
        /// every file of a type still at Unknown.
        /// </summary>
        public List<DocumentImportState> GetStates(string importProcessingType, ImportState importState)
        {
            using (var unitOfWork = CreateUnitOfWork())
            {
                var result = RepositoryFactory.Get<IDocumentImportStateRepository>(unitOfWork).GetStates(importProcessingType, importState);
                unitOfWork.Commit();
                return result;
            }
        }

        /// <summary>
        /// A file without a state gets a new one (state Unknown), stored at once.
        /// </summary>
        public DocumentImportState GetOrCreate(string fileName, string typeName)
        {
            using (var unitOfWork = CreateUnitOfWork())
            {
                var repository = RepositoryFactory.Get<IDocumentImportStateRepository>(unitOfWork);
                var state = repository.Get(fileName, typeName);
                // An existing state is returned as it is, whatever its ImportState.
                if (state == null)
                {
                    // The new state is built with Id 0, so it counts as not yet stored. After
                    // Insert the state is read back by the same file name and type, and the caller
                    // gets the object from that read rather than the one passed to Insert.
                    repository.Insert(new DocumentImportState(0) { FileName = fileName, TypeName = typeName, State = ImportState.Unknown });
                    state = repository.Get(fileName, typeName);
                }
                unitOfWork.Commit();
                return state;
            }
        }

        public DocumentImportState Get(string fileName, string typeName)
        {
            using (var unitOfWork = CreateUnitOfWork())
            {
                var result = RepositoryFactory.Get<IDocumentImportStateRepository>(unitOfWork).Get(fileName, typeName);
                unitOfWork.Commit();
                return result;
            }
        }

        public void Delete(string fileName, string typeName)
        {
            using (var unitOfWork = CreateUnitOfWork())
            {
                var repository = RepositoryFactory.Get<IDocumentImportStateRepository>(unitOfWork);
                // A missing key is not an error: nothing is deleted and the unit of work is still
                // committed. The delete goes by the Id of the state found under the key.
                var state = repository.Get(fileName, typeName);
                if (state != null)
                    repository.Delete(state.Id);
                unitOfWork.Commit();
            }
        }

        public void Delete(int id)
        {
            using (var unitOfWork = CreateUnitOfWork())
            {
                RepositoryFactory.Get<IDocumentImportStateRepository>(unitOfWork).Delete(id);
                unitOfWork.Commit();
            }
        }

        public void InsertOrUpdate(DocumentImportState documentImportState)
        {
            // An Id of 0 or below goes to Insert and a positive Id goes to Update. States that
            // GetOrCreate hands back have already been stored, so they take the Update path.
            if (documentImportState.Id > 0)
                Update(documentImportState);
            else
                Insert(documentImportState);
        }

        public void Insert(DocumentImportState documentImportState)
        {
            using (var unitOfWork = CreateUnitOfWork())
            {
                RepositoryFactory.Get<IDocumentImportStateRepository>(unitOfWork).Insert(documentImportState);
                unitOfWork.Commit();
            }
        }

        public void Update(DocumentImportState documentImportState)
        {
            using (var unitOfWork = CreateUnitOfWork())
            {
                RepositoryFactory.Get<IDocumentImportStateRepository>(unitOfWork).Update(documentImportState);
                unitOfWork.Commit();
            }
        }
    }
}

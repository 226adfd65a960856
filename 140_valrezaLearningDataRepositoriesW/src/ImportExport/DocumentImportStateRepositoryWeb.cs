/*
 * Web-side implementation of IDocumentImportStateRepository. It declares the interface's insert,
 * update, delete and lookup members for DocumentImportState records. A state can be found by id,
 * by file name and type name, or as a list filtered by import processing type and optionally by
 * ImportState. The constructor hands the unit of work to RepositoryBase.
 */
using System.Collections.Generic;
using valreza.Learning.Domain.Entities.ImportExport;
using System;
using valreza.AF.Common.Logging;
using valreza.AF.Data.UnitOfWork;
using valreza.Learning.Data.Repositories;

namespace valreza.Learning.Data.Repositories.Web.ImportExport {
    public partial class DocumentImportStateRepositoryWeb : RepositoryBase, valreza.Learning.Data.IRepositories.ImportExport.IDocumentImportStateRepository {
        private static readonly ILog _log = LogManager.GetLogger(typeof(DocumentImportStateRepositoryWeb));

        public DocumentImportStateRepositoryWeb(IUnitOfWork unitOfWork)
            : base(unitOfWork) {
        }

        public void Delete(int id)
        {
            throw new NotImplementedException();
        }

        public DocumentImportState Get(string fileName, string typeName)
        {
            throw new NotImplementedException();
        }

        public DocumentImportState GetState(int documentImportStateId)
        {
            throw new NotImplementedException();
        }

        public List<DocumentImportState> GetStates()
        {
            throw new NotImplementedException();
        }

        public List<DocumentImportState> GetStates(string importProcessingType)
        {
            throw new NotImplementedException();
        }

        public List<DocumentImportState> GetStates(string importProcessingType, ImportState importState)
        {
            throw new NotImplementedException();
        }

        public void Insert(DocumentImportState documentImportState)
        {
            throw new NotImplementedException();
        }

        public void Update(DocumentImportState documentImportState)
        {
            throw new NotImplementedException();
        }
    }
}

/*
 * Web-side implementation of IDocumentExportStateRepository. It declares the interface's insert,
 * update, delete and lookup members for DocumentExportState records. A state can be found by its
 * own id or by a document id together with an export processing type. The constructor hands the
 * unit of work to RepositoryBase.
 */
using System.Collections.Generic;
using valreza.Learning.Domain.Entities.ImportExport;
using System;
using valreza.AF.Common.Logging;
using valreza.AF.Data.UnitOfWork;
using valreza.Learning.Data.Repositories;

namespace valreza.Learning.Data.Repositories.Web.ImportExport {
    public partial class DocumentExportStateRepositoryWeb : RepositoryBase, valreza.Learning.Data.IRepositories.ImportExport.IDocumentExportStateRepository {
        private static readonly ILog _log = LogManager.GetLogger(typeof(DocumentExportStateRepositoryWeb));

        public DocumentExportStateRepositoryWeb(IUnitOfWork unitOfWork)
            : base(unitOfWork) {
        }

        public void Delete(DocumentExportState documentExportState)
        {
            throw new NotImplementedException();
        }

        public void Delete(int id)
        {
            throw new NotImplementedException();
        }

        public DocumentExportState GetState(int documentExportStateId)
        {
            throw new NotImplementedException();
        }

        public DocumentExportState GetState(string documentId, string exportProcessingType)
        {
            throw new NotImplementedException();
        }

        public List<DocumentExportState> GetStates(string documentId)
        {
            throw new NotImplementedException();
        }

        public void Insert(DocumentExportState documentExportState)
        {
            throw new NotImplementedException();
        }

        public void ResetExportInfo()
        {
            throw new NotImplementedException();
        }

        public void Update(DocumentExportState documentExportState)
        {
            throw new NotImplementedException();
        }
    }
}

/*
 * Gives IRecognitionDocumentRepository a web-side class keyed by archive id and a
 * RecognitionSource. Document lookups by archive id go to Proxy with both keys unchanged. The
 * class derives from RepositoryBase for the unit of work and keeps no state of its own.
 */
using System;
using System.Collections.Generic;
using valreza.AF.Common.Logging;
using static valreza.Learning.Data.IRepositories.WebConnection;
using valreza.Learning.Domain.ValueObjects.Recognition;
using valreza.Learning.Data.IRepositories;
using valreza.AF.Data.UnitOfWork;
using valreza.CaptureThis.Common.Recognition;

namespace valreza.Learning.Data.Repositories.Web
{
    public class RecognitionDocumentRepositoryWeb : RepositoryBase, IRecognitionDocumentRepository
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(RecognitionDocumentRepositoryWeb));

        #region Implemetation of IRecognitionDocumentRepository

        /// <summary>
        /// Passes the unit of work to RepositoryBase and does nothing more.
        /// </summary>
        public RecognitionDocumentRepositoryWeb(IUnitOfWork unitOfWork)
            : base(unitOfWork)
        {
        }

        public void Insert(RecognitionDocument document, RecognitionSource source)
        {
            throw new NotImplementedException();
        }

        public void Update(RecognitionDocument document, RecognitionSource source)
        {
            throw new NotImplementedException();
        }

        public void Delete(RecognitionDocument document, RecognitionSource source)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Both keys go to the proxy, so one archive id can give a different RecognitionDocument
        /// for each source. The result is returned unchanged, and a null from the proxy reaches the
        /// caller as null.
        /// </summary>
        public RecognitionDocument GetByArchiveId(string archiveId, RecognitionSource source)
        {
            return Proxy.GetByArchiveId(archiveId, source);
        }

        public List<RecognitionDocument> GetAll(RecognitionSource source)
        {
            throw new NotImplementedException();
        }

        public void Delete(string archiveId)
        {
            throw new NotImplementedException();
        }
        
        #endregion

        public bool ResultsExistsForArchiveId(string archiveId, RecognitionSource source)
        {
            throw new NotImplementedException();
        }
    }
}

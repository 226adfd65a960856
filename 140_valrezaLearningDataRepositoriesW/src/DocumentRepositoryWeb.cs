using System.Collections.Generic;
using valreza.AF.Common.Extensions;
using valreza.AF.Common.Logging;
using valreza.AF.Data.Repositories;
using valreza.AF.Data.UnitOfWork;
using valreza.Learning.Data.IRepositories;
using valreza.Learning.Domain.ValueObjects.Support;

namespace valreza.Learning.Data.Repositories.Web
{
    /// <summary>
    /// Repository that forwards every document read and write to the remote service proxy; nothing
    /// is stored or cached locally, so each call is a round trip.
    /// </summary>
    public class DocumentRepositoryWeb : RepositoryBase, IDocumentRepository
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(DocumentRepositoryWeb));

        public DocumentRepositoryWeb(IUnitOfWork unitOfWork) : base(unitOfWork)
        {

        }

        public Document GetById(string docId)
        {
            return WebConnection.Proxy.GetDocumentById(docId);
        }

        public void Insert(Document document)
        {
            WebConnection.Proxy.InsertDocument(document);
        }

        public void Update(Document document)
        {
            WebConnection.Proxy.UpdateDocument(document);
        }

        public void UpdateTrained(string archiveId, bool trained)
        {
            WebConnection.Proxy.UpdateTrained(archiveId, trained);
        }

        /// <summary>
        /// Overload that marks training by supplier, client, profile and input type instead of by a
        /// single archive id.
        /// </summary>
        public void UpdateTrained(string supplierNumber, int clientId, Domain.Entities.Profiles.Profile profile, CaptureThis.Common.Doctypes.DocumentInputType documentInputType)
        {
            WebConnection.Proxy.UpdateTrained(supplierNumber, clientId, profile, documentInputType);
        }

        /// <summary>
        /// Returns the subset of archive ids the service says must be recognized, filtered by
        /// client and sender number.
        /// </summary>
        public List<string> MustRecognize(List<string> archiveIds, int clientId, string senderNumber)
        {
            return WebConnection.Proxy.MustRecognizeDocuments(archiveIds, clientId, senderNumber);
        }

        /// <summary>
        /// Same check without client or sender filtering; note the proxy method differs from the
        /// overload above.
        /// </summary>
        public List<string> MustRecognize(List<string> archiveIds)
        {
            return WebConnection.Proxy.MustRecognize(archiveIds);
        }
    }
}

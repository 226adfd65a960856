/*
 * Occupies the IClientCounterRepository slot for the web layer, covering recognized-document
 * counters keyed by a database Guid. It has no base class, no constructor of its own and no
 * WebConnection.Proxy calls.
 */
using System;
using valreza.AF.Common.Logging;
using valreza.Learning.Data.IRepositories;
using valreza.Learning.Domain.Entities.Licensing;

namespace valreza.Learning.Data.Repositories.Web
{
    public partial class ClientCounterRegistryRepositoryWeb : IClientCounterRepository
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(ClientCounterRegistryRepositoryWeb));

        public RecognizedDocumentCounter GetOrCreateRecognizedDocumentCounter(Guid databaseId)
        {
            throw new NotImplementedException();
        }

        public void UpdateRecognizedDocumentCounter(RecognizedDocumentCounter recognizedDocumentCounter, Guid databaseId)
        {
            throw new NotImplementedException();
        }
    }
}

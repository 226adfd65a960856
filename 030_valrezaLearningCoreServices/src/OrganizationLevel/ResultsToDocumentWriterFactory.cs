/*
 * Hands out a new results-to-document writer for each recognition container. Every writer gets the
 * same four services, which were checked for null once when the factory was built.
 */
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.Addresses.Clients;
using valreza.Learning.Core.IServices.Log;
using valreza.Learning.Core.IServices.OrganizationLevel;
using valreza.Learning.Domain.ValueObjects.Recognition;
using System;

namespace valreza.Learning.Core.Services.OrganizationLevel
{
    public class ResultsToDocumentWriterFactory : IResultsToDocumentWriterFactory
    {
        private readonly IFieldService _fieldService;
        private readonly IValueListService _valueListService;
        private readonly IClientService _clientService;
        private readonly ILogService _logService;


        public ResultsToDocumentWriterFactory(IFieldService fieldService, IValueListService valueListService, IClientService clientService, ILogService logService)
        {
            // Each service is validated here so that CreateWriter can pass them on without checks.
            // A null argument throws ArgumentNullException naming the parameter.
            _fieldService = fieldService ?? throw new ArgumentNullException(nameof(fieldService));
            _valueListService = valueListService ?? throw new ArgumentNullException(nameof(valueListService));
            _clientService = clientService ?? throw new ArgumentNullException(nameof(clientService));
            _logService = logService ?? throw new ArgumentNullException(nameof(logService));
        }

        /// <summary>
        /// There is no caching: each call builds a separate writer, and the container is passed on
        /// as given.
        /// </summary>
        public IResultsToDocumentWriter CreateWriter(RecognitionContainer container)
        {
            return new ResultsToDocumentWriter(container, _fieldService, _valueListService, _clientService, _logService);
        }
    }
}

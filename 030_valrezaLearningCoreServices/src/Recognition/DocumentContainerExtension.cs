/*
 * Resolves the client that a recognized document belongs to, along with that client's external
 * number. It first looks up the header's numeric client id through the client service taken from
 * the Kernel container, then falls back to values in the recognition results. GetClient uses
 * GetClientExternalNumber as its fallback and writes a found id back into the header, so later
 * calls on the same container succeed by id. The RecognitionContainer overload forwards to the
 * RecognitionDocument overload, which consults fewer result fields than the DocumentContainer one.
 */
using System;
using valreza.AF.Common.IoC_Kernel;
using valreza.AF.Common.Logging;
using valreza.Learning.Core.IServices.Addresses.Clients;
using valreza.Learning.Domain.ValueObjects.Recognition;
using valreza.Workflow.Core;
using Ninject;

namespace valreza.Learning.Core.Services.Recognition
{
    public static class DocumentContainerExtension
    {
        public static Learning.Domain.Entities.Addresses.Clients.Client GetClient(this DocumentContainer documentContainer)
        {
            if (documentContainer == null)
            {
                throw new ArgumentNullException(nameof(documentContainer));
            }

            // Stays null unless one of the two lookups finds a client, so null is returned when
            // neither the id nor the external number resolves.
            Learning.Domain.Entities.Addresses.Clients.Client clientId = null;
            // Only positive ids are looked up; zero or a negative id means the header carries no
            // client.
            if (documentContainer.Header.ClientId > 0)
            {
                var clientService = Kernel.Instance.Get<IClientService>();
                clientId = clientService.Get(documentContainer.Header.ClientId);
                if (clientId != null) return clientId;
            }

            // Reached when the id is missing or unknown. GetClientExternalNumber repeats the same
            // id lookup before it reads recognition results, so an unknown id costs a second
            // service call.
            var clientExternalId = GetClientExternalNumber(documentContainer);
            
            if (!string.IsNullOrWhiteSpace(clientExternalId))
            {
                var clientService = Kernel.Instance.Get<IClientService>();
                clientId = clientService.GetByExternalNumber(clientExternalId);
                if (clientId != null)
                {
                    // Mutates the container so that the header afterwards carries the resolved id.
                    documentContainer.Header.ClientId = clientId.Id;
                }
            }

            return clientId;
        }

        public static string GetClientExternalNumber(this DocumentContainer documentContainer)
        {
            if (documentContainer == null)
            {
                throw new ArgumentNullException(nameof(documentContainer));
            }

            // Starts empty rather than null, so callers get an empty string when every source is
            // blank.
            var externalNumber = "";
            // A client found by id wins over any recognized value, but only if its ExternalNumber
            // is not blank.
            if (documentContainer.Header.ClientId > 0)
            {
                var clientService = Kernel.Instance.Get<IClientService>();
                var clientEntity = clientService.Get(documentContainer.Header.ClientId);
                if (clientEntity != null) externalNumber = clientEntity.ExternalNumber;
            }

            if (string.IsNullOrWhiteSpace(externalNumber))
            {
                
                // Fallback order matters: CompanyOrganizationvalreZa3, then ExternalClientNumber
                // as internal value, then as text, then MandantNo; the first non-blank one wins.
                externalNumber = documentContainer.GetResultInternalValue("CompanyOrganizationvalreZa3")?.ToString()?? "";
                if (string.IsNullOrWhiteSpace(externalNumber))
                {
                    externalNumber = documentContainer.GetResultInternalValue("ExternalClientNumber")?.ToString()?? "";
                    if (string.IsNullOrWhiteSpace(externalNumber))
                    {
                        // Reads the recognized text of the same field when its internal value is
                        // blank.
                        externalNumber = documentContainer.GetResultText("ExternalClientNumber")?? "";
                        if (string.IsNullOrWhiteSpace(externalNumber))
                        {
                            externalNumber = documentContainer.GetResultInternalValue("MandantNo")?.ToString()?? "";
                            if (string.IsNullOrWhiteSpace(externalNumber))
                            {
                                // The warning is the only trace of the failure; the method still
                                // returns an empty string.
                                _log.Warn("No ClientExternalNumber by CompanyOrganizationvalreZa3, ExternalClientNumber and MandantNo");
                            }
                        }
                    }
                }
            }
            
            return externalNumber;
        }

        public static string GetClientExternalNumber(this Learning.Domain.ValueObjects.Recognition.RecognitionContainer recognitionContainer)
        {
            // A null container fails here on member access; a null RecognitionDocument reaches the
            // overload's ArgumentNullException.
            return recognitionContainer.RecognitionDocument.GetClientExternalNumber();
        }

        public static string GetClientExternalNumber(this Learning.Domain.ValueObjects.Recognition.RecognitionDocument recognitionDocument)
        {
            if (recognitionDocument == null)
            {
                throw new ArgumentNullException(nameof(recognitionDocument));
            }

            var externalNumber = "";
            if (recognitionDocument.ClientId > 0)
            {
                var clientService = Kernel.Instance.Get<IClientService>();
                var clientEntity = clientService.Get(recognitionDocument.ClientId);
                if (clientEntity != null) externalNumber = clientEntity.ExternalNumber;
            }

            if (string.IsNullOrWhiteSpace(externalNumber))
            {
                // Only ExternalClientNumber is consulted here, first as internal value, then as
                // text.
                var recognitionResult = recognitionDocument.GetFinalResultByInternalName("ExternalClientNumber");
                externalNumber = recognitionResult.InternalValue?.ToString() ?? "";
                if (string.IsNullOrWhiteSpace(externalNumber))
                {
                    externalNumber = recognitionResult.Text ?? "";
                }
            }

            return externalNumber;
        }

        /// <summary>
        /// Logger for the warning raised when no external number can be found.
        /// </summary>
        private static readonly ILog _log = LogManager.GetLogger(typeof(DocumentContainerExtension));
    }
}

/*
 * Holds part of an export class, registered under a programmability label, whose fields carry the
 * profile, container and client between its methods. PreCheck validates the incoming object and
 * stores it as the container. GetClientExternalNumber reads that stored container, so it relies on
 * PreCheck having run first. Date strings are rewritten into one fixed sortable format; parse
 * failures are logged and produce an empty string.
 */
using System;
using System.Collections.Generic;
using Ninject;
using valreza.AF.Common;
using valreza.AF.Common.Logging;
using valreza.CaptureThis.Common.Assemblies;
using valreza.ImportExport.DocumentContainerExport.StandardExport;
using valreza.Learning.Core.IServices.Log;
using valreza.Learning.Core.IServices.Addresses.Clients;
using valreza.Learning.Core.IServices.Programmability;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.Entities.Addresses.Clients;
using valreza.Workflow.Core;

namespace valreza.SelviRel
{
    [Programmability("XML ActiveM-Ware für SelviRel")]
    public class ActiveMWareXmlExport : StandardExportBase, IPreExportFileProcessing
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(ActiveMWareXmlExport));
        private readonly ILogService _logService = IoC_Kernel.Kernel.Instance.Get<ILogService>();
        private List<object> _fieldMappings;
        private DocumentContainer _documentContainer;
        private string _lastProcessedFilename;
        private string _barcode;
        private string _archiveId;
        private Profile _profile;
        private Client _client;

        public string LastProcessedFilename
        {
            get { return _lastProcessedFilename; }
        }

        private string GetRightDateFormatString(string inputDate)
        {
            var ret = string.Empty;
            try 
            {
                // DateTime.Parse uses the current culture, so which input orders are accepted
                // depends on it. The output is always year-month-day, a literal T, then 24-hour
                // time with seconds.
                ret = DateTime.Parse(inputDate).ToString("yyyy-MM-ddTHH:mm:ss");
            } 
            catch (Exception e)
            {
                _log.Error(e);
            }
            return ret;
        }

        private void PreCheck(Profile profile, object documentContainer, out bool skipNormalExport)
        {
            if (documentContainer == null)
                throw new ArgumentNullException("documentContainer");

            _profile = profile;
            // The caller only sees this value when none of the following checks throws.
            skipNormalExport = true;

            // Any other type gives null here, which the next check reports as an ArgumentException
            // rather than an invalid cast.
            _documentContainer = documentContainer as DocumentContainer;

            if (_documentContainer == null)
                throw new ArgumentException("Parameter documentContainer is no DocumentContainer");

            if (_documentContainer.FieldCollection == null)
                throw new ArgumentException("document.FieldCollection is null");
        }

        private string GetClientExternalNumber()
        {
            string externalClientNumber = "";
            try
            {
                var clientService = IoC_Kernel.Kernel.Instance.TryGet<IClientService>();
                if(clientService != null)
                {
                    // Also caches the found client in _client for the other members.
                    _client = clientService.GetById(_documentContainer.Header.ClientId);
                    if(_client != null)
                        externalClientNumber = _client.ExternalNumber;
                }
                // Falls back to the container's ExternalClientNumber field when the service is
                // absent, the client is not found or its number is blank.
                if(string.IsNullOrWhiteSpace(externalClientNumber))
                {                    
                    DocumentField docField = _documentContainer.GetResultByInternalName("ExternalClientNumber");
                    externalClientNumber = docField.Text;
                }
            }
            catch (Exception e)
            {
                // Any failure, such as a missing field, is logged, and whatever value was found so
                // far is returned.
                _log.Error(e);
            }
            return externalClientNumber;
        }
    }
}

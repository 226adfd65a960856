/*
 * Runs before export for IxnoLio. It checks that the container is a DocumentContainer and records
 * its document id and Barcode text. It then copies the text of the recognized UserDefined1 and
 * UserDefined2 value rows into UserDefined4 and UserDefined5, creating those fields when needed.
 * On every normal return it sets skipNormalExport to true. The id and barcode are held in instance
 * fields so that WriteLog can tag its entries with them, which ties logging to an earlier Process
 * call on the same instance.
 */
using System;
using valreza.AF.Common.IoC_Kernel;
using valreza.AF.Common.Logging;
using valreza.AF.Common.Tools;
using valreza.CaptureThis.Common.Assemblies;
using valreza.CaptureThis.Common.Recognition;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.Addresses.Clients;
using valreza.Learning.Core.IServices.Log;
using valreza.Learning.Core.IServices.Programmability;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.Domain.ValueObjects.Profiles;
using valreza.Workflow.Core;
using valreza.Workflow.Core.Util;
using Ninject;

namespace IxnoLio
{
    [Programmability(description: "Projekt spezifischer 'IPreExportFileProcessing' für IxnoLio -> Muss als erstes ausgeführt werden!", priority: 999999)]
    public class IxnoLioPreExportFileProcessing : IPreExportFileProcessing
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(IxnoLioPreExportFileProcessing));
        /// <summary>
        /// Resolved from the IoC kernel once, when the instance is constructed, rather than on each
        /// call.
        /// </summary>
        private readonly ILogService _logService = Kernel.Instance.Get<ILogService>();
        private static readonly string _stationName = "Export";
        /// <summary>
        /// Written by Process and read by WriteLog, so each call to Process replaces the previous
        /// document's values.
        /// </summary>
        private string _archiveId;
        private string _barcode;
        public void Process(string directoryName, Profile profile, object documentContainer, out bool skipNormalExport)
        {
            // Each of these checks throws before skipNormalExport is assigned, so a failed call
            // yields no out value.
            if (profile == null)
            {
                throw new ArgumentNullException(nameof(profile));
            }
            if (documentContainer == null)
            {
                throw new ArgumentNullException(nameof(documentContainer));
            }
            // The 'as' cast means a container of any other type reaches the ArgumentException
            // below instead of an InvalidCastException.
            DocumentContainer container = documentContainer as DocumentContainer;
            if (container == null)
            {
                throw new ArgumentException(nameof(documentContainer));
            }
            _archiveId = container.Header.DocumentId.ToString();
            // WriteLog writes entries only when this text is non-empty.
            _barcode = DocumentContainerUtils.GetTextOfFieldByInternalName(container, "Barcode");

            var clientService = Kernel.Instance.Get<IClientService>();
            var client = clientService.Get(container.Header.ClientId);
            string KNR = client.ExternalNumber;

            var fieldService = Kernel.Instance.Get<IFieldService>();
            // Only a result whose InternalValue is a value row is copied. If the field is missing
            // or holds anything else, UserDefined4 is left untouched. Blank text such as "  "
            // becomes "N/A", and "12345" is copied as it is.
            DocumentField CaptureThisKundennr = container.GetResultByInternalName("UserDefined1");
            if (CaptureThisKundennr != null)
            {
                var row = CaptureThisKundennr.InternalValue as IValueRow;
                if (row != null)
                {
                    var knrfield = fieldService.GetFieldByInternalName("UserDefined4");
                    var knrdocumentfield = container.GetOrCreateDocumentField(knrfield);
                    knrdocumentfield.Set(!string.IsNullOrWhiteSpace(row.Text) ? row.Text : "N/A");
                }
            }

            // Follows the same rule as above, copying from UserDefined2 into UserDefined5.
            DocumentField CaptureThisLieferadresse = container.GetResultByInternalName("UserDefined2");
            if (CaptureThisLieferadresse != null)
            {
                var row = CaptureThisLieferadresse.InternalValue as IValueRow;
                if (row != null)
                {
                    var lieferadressefield = fieldService.GetFieldByInternalName("UserDefined5");
                    var lieferadressedocumentfield = container.GetOrCreateDocumentField(lieferadressefield);
                    lieferadressedocumentfield.Set(!string.IsNullOrWhiteSpace(row.Text) ? row.Text : "N/A");
                }
            }
            // Assigned after both copies, whether or not either field was found.
            skipNormalExport = true;
        }
        /// <summary>
        /// Inserts a log entry using the archive id and barcode from the last Process call, the
        /// current user name and the Export station. If no barcode was found, the message is
        /// dropped.
        /// </summary>
        private void WriteLog(string message, string logtype = "Info")
        {
            if (!string.IsNullOrEmpty(_barcode))
            {
                _logService.Insert(_archiveId, message, _barcode, logtype, EnvironmentTools.UserName, _stationName);
            }
        }
    }
}

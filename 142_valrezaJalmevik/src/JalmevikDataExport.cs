/*
 * Sends one document to the kVASy ERP incoming-invoice web service and returns the service's
 * result. It reads an archive id and barcode from the container, takes the service URL from the
 * profile's custom settings, and hands all three to a JalmevikClient that performs the call.
 */
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Workflow.Core;
using valreza.Jalmevik.WebServiceClients;
using valreza.Jalmevik.KVASys.WSS;
using valreza.Workflow.Core.Util;
using valreza.CaptureThis.Common.Profiles;

namespace valreza.Jalmevik
{
    public class JalmevikDataExport
    {
        private string _archiveId;
        private string _barcode;

        /// <summary>
        /// Funktion zur Ausführung des Exports und Rückgabe der Ergebnisdaten
        /// </summary>
        public EingangRechngResult Export(Profile profile, DocumentContainer documentContainer)
        {
            this._archiveId = documentContainer.Header.DocumentId.ToString() ?? "";
            // A barcode entered in the document field with internal name "Barcode" takes
            // precedence; the container's own Barcode is used only when that field lookup yields
            // null.
            this._barcode = DocumentContainerUtils.GetTextOfFieldByInternalName(documentContainer, "Barcode") ?? documentContainer.Barcode;

            // The profile setting overrides the built-in endpoint, which serves only when the
            // profile has no value for this key.
            var jalmevikClientUrl = profile.GetCustomSettingValue<string>(ProfileCustomSettingConstants.JALMEVIK_KVASY_URL, "http://erp-gateway.example:5001/ep/any/utility/webservices/apiimp_rechngeingang_w10/service");

            var client = new JalmevikClient(profile, this._archiveId, this._barcode);
            var result = client.Export(jalmevikClientUrl, documentContainer);

            return result;
        }
    }
}

using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Xml.Linq;
using valreza.AF.Common.Logging;
using valreza.Workflow.Core;

namespace valreza.Saperion.WebServiceClients
{
    /// <summary>
    /// Client of the archive's SOAP 1.1 web services (scr-webservices) with the calls the export
    /// makes: the authentication service hands out a session token and ends it, the archive service
    /// stores the document file under a document definition class (DDC) and answers the HDOC id and
    /// the document id. No service description is at hand, so the operations carry the names of
    /// these calls in the namespace <see cref="ServiceNamespace"/>.
    /// </summary>
    public class SaperionClient
    {
        public const string ServiceNamespace = "urn:scr-webservices";
        private static readonly XNamespace Soap = "http://schemas.xmlsoap.org/soap/envelope/";
        private static readonly XNamespace Ns = ServiceNamespace;
        private static readonly ILog _log = LogManager.GetLogger(typeof(SaperionClient));

        private readonly string _archiveId;
        private readonly string _barcode;

        public SaperionClient(string archiveId, string barcode)
        {
            _archiveId = archiveId;
            _barcode = barcode;
        }

        /// <summary>Returns the session token; the service answers "0" or nothing for a rejected login.</summary>
        public string LoginUser(string userName, string password, int licenseType, string mandant, string url)
        {
            var response = Call(url, "loginUser",
                new XElement(Ns + "userName", userName),
                new XElement(Ns + "password", password),
                new XElement(Ns + "licenseType", licenseType),
                new XElement(Ns + "mandant", mandant));
            return (string)response.Element(Ns + "token");
        }

        /// <summary>
        /// Archives the container's document file under the name given; returns the HDOC id and hands
        /// the document id out through sapDocId.
        /// </summary>
        public string Archive(string token, DocumentContainer documentContainer, string ddc, string fileName, out string sapDocId, string url)
        {
#pragma warning disable 618
            var content = documentContainer.DocumentFile;
#pragma warning restore 618
            if (content == null || content.Length == 0)
                throw new InvalidOperationException($"Dokument {_archiveId} ({_barcode}) hat keine Datei");

            var response = Call(url, "archive",
                new XElement(Ns + "token", token),
                new XElement(Ns + "ddc", ddc),
                new XElement(Ns + "fileName", fileName),
                new XElement(Ns + "content", Convert.ToBase64String(content)));
            sapDocId = (string)response.Element(Ns + "sapDocId");
            return (string)response.Element(Ns + "hDocId");
        }

        public void LogOff(string token, string url)
        {
            Call(url, "logOff", new XElement(Ns + "token", token));
        }

        /// <summary>
        /// Posts one operation and returns the element of its answer; a SOAP fault becomes an
        /// exception with the fault text.
        /// </summary>
        private XElement Call(string url, string operation, params object[] parameters)
        {
            var envelope = new XDocument(new XElement(Soap + "Envelope",
                new XAttribute(XNamespace.Xmlns + "soap", Soap),
                new XElement(Soap + "Body", new XElement(Ns + operation, parameters))));
            var body = Encoding.UTF8.GetBytes(envelope.ToString(SaveOptions.DisableFormatting));

            var request = (HttpWebRequest)WebRequest.Create(url);
            request.Method = "POST";
            request.ContentType = "text/xml; charset=utf-8";
            request.Headers.Add("SOAPAction", $"\"{ServiceNamespace}/{operation}\"");
            request.ContentLength = body.Length;
            using (var stream = request.GetRequestStream())
            {
                stream.Write(body, 0, body.Length);
            }

            XDocument answer;
            try
            {
                using (var response = request.GetResponse())
                {
                    answer = Read(response);
                }
            }
            catch (WebException ex) when (ex.Response != null)
            {
                // A fault comes back with HTTP status 500 and its text in the body.
                using (ex.Response)
                {
                    answer = Read(ex.Response);
                }
            }

            var result = answer.Root?.Element(Soap + "Body")?.Elements().FirstOrDefault();
            if (result == null || result.Name == Soap + "Fault")
            {
                var fault = (string)result?.Element("faultstring") ?? "keine SOAP-Antwort";
                _log.Error($"Saperion {operation} für {_archiveId} ({_barcode}): {fault}");
                throw new InvalidOperationException($"Saperion {operation}: {fault}");
            }
            return result;
        }

        private static XDocument Read(WebResponse response)
        {
            using (var reader = new StreamReader(response.GetResponseStream(), Encoding.UTF8))
            {
                return XDocument.Parse(reader.ReadToEnd());
            }
        }
    }
}

using System;
using System.Data;
using System.IO;
using System.Net;
using System.Text;
using System.Threading.Tasks;
using valreza.AF.Common.Logging;
using valreza.Nornetix.Export.NscaleWebServiceExportV2.NscaleJson;
using valreza.Workflow.Core;
using Newtonsoft.Json;

namespace valreza.Nornetix.Export.NscaleWebServiceExportV2
{
    /// <summary>
    /// Client of the nscale REST service: builds the JSON document from the export table and posts
    /// it with the document, the replacement PDF and the e-invoice XML as base64 media.
    /// </summary>
    public class NscaleWebService
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(NscaleWebService));

        /// <summary>
        /// The fields are the columns of the first row of the export table; the flags tell the
        /// archive's rules which media follow.
        /// </summary>
        public NscaleDocument NscaleObjectToJsonObject(DocumentContainer doc, DataTable dataTable, bool modifiedPdf, bool sendReplacementPdf,
            bool xmlContentAvailableZugferd, string ext, string cimRulePreprozessflagValue, bool sendDisplaynameInFields,
            bool xmlContentAvailableXinvoice, bool xmlContentAvailableOther)
        {
            var nscaleDocument = new NscaleDocument();
            if (dataTable != null && dataTable.Rows.Count > 0)
            {
                var row = dataTable.Rows[0];
                foreach (DataColumn column in dataTable.Columns)
                {
                    var value = row[column];
                    nscaleDocument.Fields[column.ColumnName] = value == DBNull.Value ? null : value;
                }
            }

            if (sendDisplaynameInFields)
                nscaleDocument.Fields["displayname"] = doc.Barcode + "." + ext;
            if (!string.IsNullOrWhiteSpace(cimRulePreprozessflagValue))
                nscaleDocument.Fields["CIM_Rule_Preprozessflag"] = cimRulePreprozessflagValue;
            nscaleDocument.Fields["CIM_IN_CaptureThis_ErsatzPDF"] = sendReplacementPdf && modifiedPdf;
            nscaleDocument.Fields["CIM_IN_CaptureThis_EInvoiceXml"] = xmlContentAvailableZugferd || xmlContentAvailableXinvoice || xmlContentAvailableOther;
            return nscaleDocument;
        }

        public string SerializeToJson(NscaleDocument nscaleDocument)
        {
            return JsonConvert.SerializeObject(nscaleDocument, Formatting.Indented);
        }

        /// <summary>
        /// Adds the files as media and posts the document to the service URL. The replacement PDF
        /// goes instead of the document when it is sent; the XML goes only when it is on disk.
        /// </summary>
        public Task Send(NscaleDocument nscaleDocument, string baseUrl, string user, string pass, string documentFilePath,
            string replacementPdfFilePath, bool modifiedPdf, bool sendReplacementPdf, string customInstanceName, string folder,
            bool xmlContentAvailable, string xmlFilePath, string documentArea, string customDebugPath)
        {
            nscaleDocument.DocumentArea = documentArea;
            nscaleDocument.Folder = folder;
            nscaleDocument.Instance = string.IsNullOrWhiteSpace(customInstanceName) ? null : customInstanceName;
            var mediaFilePath = sendReplacementPdf && modifiedPdf && File.Exists(replacementPdfFilePath) ? replacementPdfFilePath : documentFilePath;
            AddMedia(nscaleDocument, mediaFilePath);
            if (xmlContentAvailable)
                AddMedia(nscaleDocument, xmlFilePath);

            var json = SerializeToJson(nscaleDocument);
            if (!string.IsNullOrWhiteSpace(customDebugPath))
            {
                Directory.CreateDirectory(customDebugPath);
                File.WriteAllText(Path.Combine(customDebugPath, Path.GetFileNameWithoutExtension(documentFilePath) + ".json"), json);
            }

            return Task.Run(() => Post(baseUrl, user, pass, json));
        }

        private static void AddMedia(NscaleDocument nscaleDocument, string filePath)
        {
            nscaleDocument.Media[Path.GetFileName(filePath)] = Convert.ToBase64String(File.ReadAllBytes(filePath));
        }

        private static void Post(string url, string user, string pass, string json)
        {
            var request = (HttpWebRequest)WebRequest.Create(url);
            request.Method = "POST";
            request.ContentType = "application/json";
            request.Headers[HttpRequestHeader.Authorization] = "Basic " + Convert.ToBase64String(Encoding.UTF8.GetBytes(user + ":" + pass));
            var body = Encoding.UTF8.GetBytes(json);
            request.ContentLength = body.Length;
            using (var stream = request.GetRequestStream())
            {
                stream.Write(body, 0, body.Length);
            }
            using (var response = (HttpWebResponse)request.GetResponse())
            {
                _log.InfoFormat("Nscale-WebService: ({0}) {1}", (int)response.StatusCode, response.StatusDescription);
            }
        }
    }
}

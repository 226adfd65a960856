/*
 * Exports one document: the container's file is written through DocumentFileExportHelper, then an
 * XML archive request with invoice data is saved beside it under the same name with an .xml
 * extension. Process is the entry point and fills the instance fields (_document, _barcode,
 * _archiveId, _profile, _client). ReadAndFormatValue, GetClientExternalNumber and WriteLog read
 * those fields, so they only work once Process has set them. Each call to Process overwrites the
 * state left by the previous call.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net.Mail;
using System.Xml.Linq;
using valreza.AF.Common.IoC_Kernel;
using valreza.AF.Common.Logging;
using valreza.AF.Common.Tools;
using valreza.CaptureThis.Common.Assemblies;
using valreza.ImportExport.DocumentContainerExport.StandardExport;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.Addresses.Clients;
using valreza.Learning.Core.IServices.Log;
using valreza.Learning.Core.IServices.Programmability;
using valreza.Learning.Domain.Entities.Log;
using valreza.Learning.Domain.ValueObjects.Mail;
using valreza.Workflow.Core;
using valreza.Workflow.Core.Document;
using valreza.Workflow.Core.Util;
using Ninject;

namespace valreza.Fibunet
{
    [Programmability("Fibunet XML Export für velraRa", 999999)]
    public class XmlExport : IPreExportFileProcessing
    {
        /// <summary>
        /// Per-document log entries go through this service, which is resolved from the kernel when
        /// the instance is constructed; the static _log receives exceptions.
        /// </summary>
        private readonly ILogService _logService = Kernel.Instance.Get<ILogService>();
        private static readonly ILog _log = LogManager.GetLogger(typeof(XmlExport));
        private DocumentContainer _document;

        public string LastProcessedFilename { get; private set; }

        private string _barcode;
        private string _archiveId;
        private valreza.Learning.Domain.Entities.Profiles.Profile _profile;
        private valreza.Learning.Domain.Entities.Addresses.Clients.Client _client;

        /// <summary>
        /// Throws ArgumentNullException or ArgumentException for an unusable container, and
        /// OperationCanceledException when the barcode or client number is blank, before any file
        /// is written.
        /// </summary>
        public void Process(string globalExportDirectory, valreza.Learning.Domain.Entities.Profiles.Profile profile, object documentContainer, out bool skipNormalExport)
        {
            if (documentContainer == null)
                throw new ArgumentNullException(nameof(documentContainer));


            _profile = profile;
            // The document file is written by the helper below, so skipNormalExport is set to
            // true.
            skipNormalExport = true;

            _document = documentContainer as DocumentContainer;

            if (_document == null)
                throw new ArgumentException("Parameter documentContainer is no DocumentContainer");

            if (_document.FieldCollection == null)
                throw new ArgumentException("document.FieldCollection is null");

            // WriteLog only writes entries once this id is non-empty, so log calls made before
            // this line are dropped.
            _archiveId = _document.Header.DocumentId.ToString() ?? "";
            // The "Barcode" field's text wins, and the container's Barcode is used only when that
            // text is null. An empty field text does not fall back and is then rejected by the
            // check below.
            _barcode = _document.GetTextOfFieldByInternalName("Barcode") ?? _document.Barcode;
            // Resolved before the barcode check, so errors from the client lookup are logged even
            // when the barcode is missing.
            var clientExternalNumber = GetClientExternalNumber();

            if (string.IsNullOrWhiteSpace(_barcode))
            {
                throw new OperationCanceledException("Barcode nicht befüllt!");
            }

            if (string.IsNullOrWhiteSpace(clientExternalNumber))
            {
                throw new OperationCanceledException("Mandant nicht befüllt!");
            }

            string intExportDirectory = "";

            // The local directory starts empty, so the global export directory is always used
            // here.
            if (string.IsNullOrWhiteSpace(intExportDirectory))
            {
                intExportDirectory = globalExportDirectory;
            }

            WriteLog(String.Format("Write for '{0}' to '{1}'", clientExternalNumber, intExportDirectory));

            if (!System.IO.Directory.Exists(intExportDirectory))
                System.IO.Directory.CreateDirectory(intExportDirectory);

            DocumentFileExportHelper der = new DocumentFileExportHelper(profile, _document);
            // WriteDocument returns the path of the written file. The XML shares its name, e.g.
            // out\X.dat gives out\X.xml.
            string pdific = der.WriteDocument(intExportDirectory, WriteLog, null, false);
            var xmlFile = Path.ChangeExtension(pdific, ".xml");

            // The root has no namespace, and the xsi prefix is declared only to carry
            // noNamespaceSchemaLocation.
            XNamespace ns = "";
            XNamespace xns = @"http://www.w3.org/2001/XMLSchema-instance";

            var archivrequestXml = new XElement(ns + "archivrequest",
                  new XAttribute(XNamespace.Xmlns + "xsi", xns.NamespaceName),
                  new XAttribute(xns + "noNamespaceSchemaLocation", "ArchivImportInvcRequest.xsd"));

            string invoicetyp = "0";
            var invoiceElement = new XElement("invoice");
            invoiceElement.Add(new XElement("invoicetyp", invoicetyp));

            invoiceElement.Add(new XElement("barcode", _barcode));
            invoiceElement.Add(new XElement("customer", new XElement("number", clientExternalNumber)));
            // These fields are read as optional, so a read failure yields "" and
            // RemoveEmptyElements drops the element.
            invoiceElement.Add(new XElement("supplier", new XElement("number", ReadAndFormatValue<string>("SupplierRefId", false, null, null))));
            invoiceElement.Add(new XElement("number", ReadAndFormatValue<string>("InvoiceNumber", false, null, null)));
            invoiceElement.Add(new XElement("invoicedate", ReadAndFormatValue<DateTime>("InvoiceDate", false, "yyyy-MM-dd", null)));
            // With the invariant culture, 1234.5m is written as "1234.5" whatever the machine's
            // culture is.
            invoiceElement.Add(new XElement("grossamount", ReadAndFormatValue<decimal>("Gross", false, null, CultureInfo.InvariantCulture)));

            // Runs before the invoice is attached to the root. An element whose combined
            // descendant text is empty is removed, e.g. supplier together with an empty number
            // child.
            RemoveEmptyElements(invoiceElement);
            archivrequestXml.Add(invoiceElement);
            archivrequestXml.Save(xmlFile);

            if (Environment.UserInteractive)
            {
                Console.WriteLine("Write XML to {0}", xmlFile);
            }
            WriteLog(String.Format("Write XML to {0}", xmlFile));
            // Set only after the XML has been saved, so it still holds the previous file if an
            // exception occurs.
            LastProcessedFilename = xmlFile;
        }

        private static void RemoveEmptyElements(XElement doc)
        {
            doc.Descendants()
               .Where(e => string.IsNullOrEmpty(e.Value))
               .Remove();
        }

        /// <summary>
        /// T picks the conversion only. A string reads field.Text, while DateTime and decimal need
        /// an InternalValue of exactly that boxed type, otherwise the result stays "". Any other T
        /// throws NotSupportedException, which is caught below.
        /// </summary>
        private string ReadAndFormatValue<T>(string internalNameOfField, bool isMandatory = true, string format = null, IFormatProvider formatProvider = null)
        {
            string @value = "";
            try
            {
                var field = _document.GetResultByInternalName(internalNameOfField);
                // A missing field or a null InternalValue returns "" without raising an error,
                // even when the field is mandatory.
                if (field != null && field.InternalValue != null)
                {
                    Type t = typeof(T);
                    if (t == typeof(string))
                    {
                        @value = field.Text;
                    }
                    else if (t == typeof(DateTime))
                    {
                        DateTime? dt = field.InternalValue as DateTime?;
                        if (dt != null)
                        {
                            @value = dt.Value.ToString(format);
                        }
                    }
                    else if (t == typeof(decimal))
                    {
                        decimal? dc = field.InternalValue as decimal?;
                        if (dc != null)
                        {
                            // The format and the provider are each applied only when given, so a
                            // null format with the invariant culture yields the culture's default
                            // decimal text.
                            if (format != null && formatProvider != null)
                                @value = dc.Value.ToString(format, formatProvider);
                            else if (format != null)
                                @value = dc.Value.ToString(format);
                            else if (formatProvider != null)
                                @value = dc.Value.ToString(formatProvider);
                            else
                                @value = dc.Value.ToString();
                        }
                    }
                    else
                        throw new NotSupportedException(t.ToString());
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                // Optional reads swallow the error after logging it and return whatever was built,
                // normally "".
                if (isMandatory)
                {
                    throw;
                }
            }
            return @value;
        }

        /// <summary>
        /// Prefers the client's ExternalNumber from IClientService when that service is registered.
        /// If that is blank, the text of the "ExternalClientNumber" field is used instead. Any
        /// exception is logged and the value gathered so far is returned, which Process then
        /// rejects when it is blank.
        /// </summary>
        private string GetClientExternalNumber()
        {
            string value = "";
            try
            {
                var clientService = Kernel.Instance.TryGet<IClientService>();
                if (clientService != null)
                {
                    _client = clientService.Get(_document.Header.ClientId);
                    value = _client.ExternalNumber;
                }

                if (string.IsNullOrWhiteSpace(value))
                {
                    var field = _document.GetResultByInternalName("ExternalClientNumber");
                    value = field.Text;
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
            }
            return value;
        }

        protected static void SendMail(string message)
        {
            // The mail service is resolved on every call, using Get rather than TryGet.
            var mailService = Kernel.Instance.Get<IMailService>();
            mailService.SendMail("Fibunet Export", MailCategory.Enduser, message, true, MailPriority.Normal);
        }

        protected void WriteLog(string message, string logtype = "Info")
        {
            // Entries are tagged with the archive id, barcode, log type and current user. They are
            // skipped while _archiveId is empty.
            if (!string.IsNullOrEmpty(_archiveId))
            {
                _logService.Insert(_archiveId, message, _barcode, logtype, EnvironmentTools.UserName, "Fibunet Export");
            }
        }
    }
}

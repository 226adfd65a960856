/*
 * Uploads a captured document to a DocuWare file cabinet as a pre-export step, then stamps it
 * there. Process reads settings from the profile and field texts from the container, and connects.
 * It finds the target cabinet by the id held in an organization field and has FileExplorerHandler
 * write a temporary file. FileUploader uploads that file with index fields, the StampPlacer
 * extension places stamps, and the temporary file is deleted last. ListAllDocuments and its
 * helpers form a separate console listing of a cabinet's documents.
 */
using System;
using System.Collections.Generic;
using valreza.AF.Common;
using valreza.AF.Common.IoC_Kernel;
using valreza.AF.Common.Logging;
using valreza.AF.Common.Tools;
using valreza.CaptureThis.Common;
using valreza.CaptureThis.Common.Assemblies;
using valreza.CaptureThis.Common.Profiles;
using valreza.DocuWare.Tools;
using valreza.ImportExport.DocumentContainerExport.StandardExport;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.Log;
using valreza.Learning.Core.IServices.Programmability;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.ValueObjects.ValueLists;
using valreza.Workflow.Core;
using valreza.Workflow.Core.Util;
using DocuWare.Platform.ServerClient;
using Ninject;
using FileCabinet = DocuWare.Platform.ServerClient.FileCabinet;

namespace valreza.DocuWare.Export
{
    [Programmability("DocuWare 7.5", 999999)]
    public class DocuwareExport : ExportBase, IPreExportFileProcessing
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(DocuwareExport));
        private readonly ILogService _logService = Kernel.Instance.Get<ILogService>();


        /// <summary>
        /// Set by Process from the current container and read by WriteLog, so they always hold the
        /// values of the most recent Process call.
        /// </summary>
        private string _barcode;
        private string _archiveId;


        public void Process(string directoryName, Profile profile, object documentContainer,
            out bool skipNormalExport)
        {
            // Assigned first and never changed, so a normal return always reports that the
            // standard export should be skipped.
            skipNormalExport = true;
            var documentCaptureThis = documentContainer as DocumentContainer;

            _archiveId = documentCaptureThis.Header.DocumentId.ToString() ?? "";
            _barcode = documentCaptureThis.Barcode;

            // Value-list fields are refreshed before any field text is read below; a failure there
            // is only logged and the export goes on.
            RefreshFieldsWithValueListSettingsForExport(documentCaptureThis);

            // This field's text serves below as the id of the target file cabinet, and the next
            // one's as the department for index fields and stamping; a missing field gives an
            // empty string.
            var organizationLvL6 = documentCaptureThis.GetTextOfFieldByInternalName("CompanyOrganizationvalreZa6") ?? "";
            var organizationLvL7 = documentCaptureThis.GetTextOfFieldByInternalName("CompanyOrganizationvalreZa7") ?? "";

            var docuwareUri = profile.GetCustomSettingValue<string>(ProfileCustomSettingConstants.docuware_uri);
            var docuwareUserName =
                profile.GetCustomSettingValue<string>(ProfileCustomSettingConstants.docuware_userName);
            var docuwarePassword =
                profile.GetCustomSettingValue<string>(ProfileCustomSettingConstants.docuware_password);
            var docuwareStampIdBarcode =
                profile.GetCustomSettingValue<string>(ProfileCustomSettingConstants.docuware_stampID_barcode);
            var docuwareStampIdDepartment =
                profile.GetCustomSettingValue<string>(ProfileCustomSettingConstants.docuware_stampID_department);

            var connection =
                ServiceConnectionFactory.Connect(docuwareUri, docuwareUserName, docuwarePassword);

            // The cabinet is searched across every organization of this connection; GetCabinetById
            // throws on a miss, which ends Process before any file is written.
            var fileCabinet = GetFileCabinet(docuwareUri, docuwareUserName, docuwarePassword, organizationLvL6,
                connection);

            var fieldValuePairs = GetFieldValuePairs(documentCaptureThis, organizationLvL7);

            // The handler writes the document into a DocuwareTemp subfolder of directoryName and
            // remembers that file for DeleteFile at the end.
            var fileExplorerHandler = new FileExplorerHandler(profile, documentCaptureThis, directoryName);
            var fileInfo = fileExplorerHandler.GetFileInfoFromTempExport();

            // The returned server-side document carries the id logged below and is the instance
            // stamping works on.
            var documentDocuware = FileUploader.UploadSingleFileToFileCabinet(fileCabinet, fileInfo, fieldValuePairs);

            string test = fileCabinet.IsBasket ? "Briefkorb" : "Liste";
            _log.Info(
                $"Dokument mit Barcode {documentCaptureThis?.Barcode} und {documentDocuware.Id} erfolgreich in {test} mit ID '{fileCabinet.Id}' und Namen '{fileCabinet.Name}' geladen");

            var barcode = documentCaptureThis?.Barcode;
            var docType = documentCaptureThis.GetTextOfFieldByInternalName("Doctype") ?? "";
            // Stamping runs only after a successful upload, and DeleteFile is reached only if both
            // steps finish without throwing.
            PlaceStamps(docType, documentDocuware, docuwareStampIdBarcode, barcode, docuwareStampIdDepartment,
                organizationLvL7);

            fileExplorerHandler.DeleteFile();
        }

        /// <summary>
        /// Fetches the first query page of up to count documents (10 by default) synchronously,
        /// collects further pages through GetAllDocuments, then prints each document and dumps its
        /// fields to a file.
        /// </summary>
        public static List<Document> ListAllDocuments(ServiceConnection conn,
            string fileCabinetId, int? count = 10)
        {
            var result = conn.GetFromDocumentsForDocumentsQueryResultAsync(fileCabinetId, count: count).Result;


            var documents = new List<Document>();
            GetAllDocuments(result, documents);

            foreach (var document in documents)
            {
                Console.WriteLine("Document {0} created at {1}", document.Id, document.CreatedAt);
                WriteFields(document);
            }

            return documents;
        }

        /// <summary>
        /// Appends the page's items and follows the next-page link recursively until more than 20
        /// documents are held or no link remains. With pages of 10 the count goes 10, 20, 30 and
        /// stops at 30, since 20 is not above the limit.
        /// </summary>
        public static void GetAllDocuments(DocumentsQueryResult queryResult, List<Document> documents)
        {
            documents.AddRange(queryResult.Items);

            if (documents.Count > 20)
                return;

            if (queryResult.NextRelationLink != null)
                GetAllDocuments(queryResult.GetDocumentsQueryResultFromNextRelationAsync().Result, documents);
        }


        /// <summary>
        /// Writes one line per index field, name then value, to a file named after the document id;
        /// an existing file is left as it is, so each document is dumped only once.
        /// </summary>
        private static void WriteFields(Document document)
        {
            var filename = $@"c:\temp\docuwareFields_{document.Id}.txt";

            if (System.IO.File.Exists(filename))
                return;

            using (var sw = System.IO.File.CreateText(filename))
            {
                foreach (var field in document.Fields)
                {
                    sw.WriteLine($"{field.FieldName} {field.Item}");
                }
            }
        }

        /// <summary>
        /// The two stamps are independent: an invoice gets the barcode stamp and a non-blank
        /// department gets the department stamp, so a document receives none, one or both, all on
        /// layer 0.
        /// </summary>
        private void PlaceStamps(string docType, Document documentDocuware, string docuwareStampIdBarcode,
            string barcode, string docuwareStampIdDepartment, string department)
        {
            docType = docType.ToLower();
            if (IsInvoice(docType))
            {
                documentDocuware.PlaceStampOnDocument(0, 0, 0, docuwareStampIdBarcode, barcode);
                _log.Info("Stempel " + docuwareStampIdBarcode + " mit dem Inhalt " + barcode +
                          " auf das Dokument aufgebracht");
            }

            if (!string.IsNullOrWhiteSpace(department))
            {
                documentDocuware.PlaceStampOnDocument(0, 0, 0, docuwareStampIdDepartment, department);
                _log.Info("Stempel " + docuwareStampIdDepartment + " mit dem Inhalt " + department +
                          " auf das Dokument aufgebracht");
            }
        }

        /// <summary>
        /// Matches by substring after lowercasing, checks the markers in list order and returns on
        /// the first hit. "Eingangsrechnung" becomes "eingangsrechnung" and matches "rechnung"; any
        /// docType containing the character 6 also counts.
        /// </summary>
        private bool IsInvoice(string docType)
        {
            var markers = new List<string>
            {
                "invoice",
                "rechnung",
                "6"
            };

            foreach (var marker in markers)
            {
                docType = docType.ToLower();
                if (docType.Contains(marker))
                {
                    _log.Debug("Rechnung festgestellt anhand des Markers '" + marker + "' aus dem docType String '" +
                               docType + "'");
                    return true;
                }
            }

            _log.Debug("Keine Rechnung fesgestellt");
            return false;
        }

        /// <summary>
        /// Loads every organization of the connection and returns the first cabinet whose id equals
        /// the target; a miss throws.
        /// </summary>
        private FileCabinet GetFileCabinet(string docuwareUri, string docuwareUserName, string docuwarePassword,
            string fileCabinetIdTarget, ServiceConnection connection)
        {
            var organizationsHandler = new OrganizationsHandler(connection);
            var organizations = organizationsHandler.GetOrganizationsAll();

            var fileCabinetHandler = new FileCabinetHandler(organizations);
            var fileCabinet = fileCabinetHandler.GetCabinetById(fileCabinetIdTarget);

            return fileCabinet;
        }

        /// <summary>
        /// Refreshes only fields whose internal value is a ValueRow; any exception is logged and
        /// swallowed, so this step never stops the export.
        /// </summary>
        private static void RefreshFieldsWithValueListSettingsForExport(DocumentContainer documentCaptureThis)
        {
            try
            {
                var valueListService = Kernel.Instance.Get<IValueListService>();
                foreach (var pair in documentCaptureThis.FieldCollection)
                {
                    if (pair.Value.InternalValue is ValueRow valueRow)
                    {
                        valueListService.Refresh(valueRow);
                    }
                }
            }
            catch (Exception ex)
            {
                _log.Error(
                    "Problem beim Laden der Werlisteneinstellungen für die Felder, um Exporteinstellungen zu bekommen");
                _log.Error(ex);
            }
        }

        /// <summary>
        /// The barcode falls back to the container's own barcode when the field text is null; user
        /// and input date may stay null, and FileUploader skips null values. DOK_TYP gets its fixed
        /// value only when a department is present.
        /// </summary>
        private Dictionary<string, string> GetFieldValuePairs(DocumentContainer document, string department)
        {
            var result = new Dictionary<string, string>();

            var departmentExists = !string.IsNullOrWhiteSpace(department);

            try
            {
                var barcode = document.GetTextOfFieldByInternalName("Barcode") ?? document.Barcode;
                var user = document.GetTextOfFieldByInternalName("WorkflowStep1User");
                var dateOfInput = document.GetTextOfFieldByInternalName("DocumentInputDate");

                result.Add("Barcode", barcode);
                result.Add("WorkflowStep1User", user);
                result.Add("DocumentInputDate", dateOfInput);

                if (departmentExists)
                {
                    result.Add("DOK_TYP", "Rechnung-Eingang");
                }
            }
            catch (Exception e)
            {
                _log.Error(e);
                _log.Error("Problem beim Zuweisen der Felder");
                throw;
            }

            return result;
        }

        /// <summary>
        /// Inserts into the log service only when an archive id is known; otherwise the message is
        /// dropped.
        /// </summary>
        protected void WriteLog(string message, string logtype = "Info")
        {
            if (!string.IsNullOrEmpty(_archiveId))
            {
                _logService.Insert(_archiveId, message, _barcode, logtype, EnvironmentTools.UserName,
                    "Docuware Export");
            }
        }
    }
}

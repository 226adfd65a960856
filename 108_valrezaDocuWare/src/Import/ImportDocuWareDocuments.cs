/*
 * Copies the PDF files of DocuWare documents into an input directory. Import connects with the
 * profile's platform settings and walks every list of the organizations' file cabinets. It turns
 * each returned document into a DocuwareDocument built from its index fields, then finds that
 * document's first PDF in the import batch archive by client and document id. Documents of other
 * clients, and documents whose target file already exists, are skipped, so a repeated run copies
 * only new ones.
 */
namespace            valreza.DocuWare.Import
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using AF.Common.Logging;
    using AF.Core.Services;
    using CaptureThis.Common.Profiles;
    using Domain;
    using Export;
    using global::DocuWare.Platform.ServerClient;
    using Learning.Domain.Entities.Profiles;
    using Services;
    using Tools;

    /// <summary>
    /// Imports the documents of the DocuWare lists into the input directory: the platform names the
    /// documents and their index fields, the archive under the profile's import batch directory holds
    /// their files (<see cref="PathFromDocumentIdBuilder"/>).
    /// </summary>
    public class ImportDocuWareDocuments : ServiceBase, IImportService
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(ImportDocuWareDocuments));

        public void Import(Profile profile, bool test, string directoryName)
        {
            // Address, user name and password all come from the profile's custom settings, and no
            // default is passed for any of them.
            var connection = ServiceConnectionFactory.Connect(
                profile.GetCustomSettingValue<string>(ProfileCustomSettingConstants.docuware_uri),
                profile.GetCustomSettingValue<string>(ProfileCustomSettingConstants.docuware_userName),
                profile.GetCustomSettingValue<string>(ProfileCustomSettingConstants.docuware_password));
            // Client numbers may be separated by commas or semicolons, and empty entries are
            // dropped: "100;200,,300" gives 100, 200 and 300, and a missing setting gives none.
            var clientNumbers = profile.GetCustomSettingValue<string>(ProfileCustomSettingConstants.docuware_client_numbers, "")
                                       .Split(new[] { ',', ';' }, StringSplitOptions.RemoveEmptyEntries);
            var pathBuilder = new PathFromDocumentIdBuilder(
                profile.GetCustomSettingValue<string>(ProfileCustomSettingConstants.ImportBatchDirectory, ""));

            var organizations = new OrganizationsHandler(connection).GetOrganizationsAll();
            foreach (var fileCabinet in new FileCabinetHandler(organizations).GetLists())
            {
                var documents = new List<Document>();
                // Result blocks until the query has finished; GetAllDocuments then fills the list
                // with the documents that the query result yields.
                DocuwareExport.GetAllDocuments(connection.GetFromDocumentsForDocumentsQueryResultAsync(fileCabinet.Id).Result, documents);

                foreach (var docuwareDocument in documents.Select(ToDocuwareDocument))
                {
                    // Without listed client numbers every client's documents are imported.
                    if (clientNumbers.Length > 0 && !clientNumbers.Contains(docuwareDocument.Mandant))
                        continue;

                    var source = pathBuilder.GetFirstPDF(docuwareDocument.Mandant, docuwareDocument.Id);
                    var target = Path.Combine(directoryName, docuwareDocument.FilenameForValrezaInput + ".pdf");
                    // An existing file is never overwritten; its document is skipped without a log
                    // line.
                    if (File.Exists(target))
                        continue;

                    _log.Info($"DocuWare Dokument {docuwareDocument.Id} ({fileCabinet.Name}) wird als {target} importiert");
                    // A test run only names the documents that it would import.
                    if (!test)
                        File.Copy(source, target);
                }
            }
        }

        private static DocuwareDocument ToDocuwareDocument(Document document)
        {
            // A missing field, or one whose Item is null, yields null for that property.
            string Field(string name) => document.Fields.FirstOrDefault(f => f.FieldName == name)?.Item?.ToString();

            return new DocuwareDocument
            {
                Id = document.Id.ToString(),
                Datum = document.CreatedAt,
                Barcode = Field("Barcode"),
                Abteilung = Field("Abteilung"),
                Mandant = Field("Mandant"),
                Status = Field("Status")
            };
        }
    }
}

/*
 * Writes one document container to disk: the document bytes, an XML index entry built from the
 * requested profile fields, and, when present, a separate line-item XML file. Without an index
 * file name, each document gets its own subfolder named by its DocumentId, holding the file and an
 * XML named after the document. With an index file name, files go straight into the location and
 * every call appends a Document element to one shared index file. The export method builds paths,
 * writes files, then calls the node builder for the index entry.
 */
using System;
using System.IO;
using System.Xml.Linq;
using valreza.AF.Common;
using valreza.AF.Common.Logging;
using valreza.Learning.Core.IServices.Addresses.Clients;
using valreza.Learning.Domain.Entities.Profiles;

using valreza.ImportExport.Export;
using valreza.Workflow.Core;
using System.Collections.Generic;
using Ninject;

namespace valreza.ImportExport.DocumentContainerExport
{
    /// <summary>
    /// Marked obsolete with error set to true, so any code that references this class fails to
    /// compile.
    /// </summary>
    [Obsolete("use XmlExportToSingleFile",true)]
    public class XmlExport : ExportBase
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(XmlExport));

        public override void Export(DocumentContainer container, Profile profile, List<string> fieldNamesToExport,
                                    string location, string indexfile = "", bool fullimagepath = false, bool exportPages = false)
        {
            if (exportPages)
                throw new NotImplementedException("Seitenexport ist für den Xml Export nicht implementiert");


            // Example: location C:\out, DocumentId 42, DocumentFileName scan\a.pdf, no index file
            // gives C:\out\42\a.pdf; with an index file it gives C:\out\a.pdf.
            string folderName = string.IsNullOrEmpty(indexfile) ? container.Header.DocumentId.ToString() + "\\" : "";
            string filePath = Path.Combine(location,
                                           folderName + string.Format("{0}",
                                                                        Path.GetFileName(container.Header.
                                                                                             DocumentFileName)));
            // Continuing the example with DocumentName Inv: C:\out\42\Inv.xml without an index
            // file, or C:\out\index.xml for index file index.xml.
            string xmlPath = string.IsNullOrEmpty(indexfile)
                                 ? Path.Combine(Path.Combine(location, container.Header.DocumentId.ToString()),
                                                container.Header.DocumentName + ".xml")
                                 : Path.Combine(new string[] {Path.Combine(location, indexfile)});

            //Filepath need to be changed, because the file should{be} placed in the subfolder that is denoted by the DocumentId

            string directoryPath = Path.GetDirectoryName(filePath);
            // Needed because the per-document subfolder may not exist yet; WriteAllBytes would
            // fail without it.
            if (!Directory.Exists(directoryPath))
                Directory.CreateDirectory(directoryPath);
            // Overwrites any existing file of the same name.
            File.WriteAllBytes(filePath, container.DocumentFile);
            string p = "";
            // The image path is written only in index-file mode: a.pdf by default, or C:\out\a.pdf
            // when fullimagepath is set. Otherwise it stays empty and the node builder omits the
            // PathToImage attribute.
            if (!string.IsNullOrEmpty(indexfile))
            {
                p = filePath;
                if (!fullimagepath)
                    p = Path.GetFileName(filePath);
            }

            XElement xmlDocument;
            // An existing XML file is reloaded and the new Document is appended after its last
            // child node, so repeated exports into one index file accumulate entries in call
            // order.
            if (File.Exists(xmlPath))
            {
                xmlDocument = XElement.Load(xmlPath);
                xmlDocument.LastNode.AddAfterSelf(ActiveFieldsOnlyToXMLNode(container, profile, p, fieldNamesToExport));
                xmlDocument.Save(xmlPath);
            }
            else
            {
                xmlDocument = new XElement("Documents",
                                           ActiveFieldsOnlyToXMLNode(container, profile, p, fieldNamesToExport));
                xmlDocument.Save(xmlPath);
            }
            string content;
            //  LineItemTable
            if (container.LineItemData.Values.Count > 0)
            {
                var exporter = new LineItemDataTableXmlExport();
                content = exporter.Transform(container.LineItemData.Values);
                // The line-item file is written directly in the location, not in the per-document
                // subfolder, and is named after the DocumentId, for example
                // C:\out\42.lineitems.xml.
                string lineItemsPath = Path.Combine(location, string.Format("{0}.lineitems.xml", container.Header.DocumentId));
                File.WriteAllText(lineItemsPath, content);


            }
        }

        /// <summary>
        /// Builds one Document element: the client number field first, then every requested field
        /// in list order. Requested names that are absent or null still produce a Field with an
        /// empty value. On any exception it logs and rethrows, so no index entry goes missing unseen.
        /// </summary>
        private XElement ActiveFieldsOnlyToXMLNode(DocumentContainer doc, Profile p, string filePath, List<string> fieldNamesToExport)
        {
            try
            {
                XElement xmlDocumentNode;
                xmlDocumentNode = new XElement("Document", new XAttribute("Name", doc.Header.DocumentName));
                if (filePath.Length > 0)
                    xmlDocumentNode.Add(new XAttribute("PathToImage", filePath));


                var clientService = IoC_Kernel.Kernel.Instance.Get<IClientService>();

                var clientRecognitionActive = clientService.IsClientFieldActive(p.Id);
                var clientNumberFieldName = clientService.GetClientNumberFieldName(p.Id);

                // This field is written only when its name is configured and the key exists,
                // unlike requested fields. If the same name is also in the requested list, it
                // appears twice.
                var debtorFieldName = clientService.GetClientNumberFieldName(p.Id);
                if (!string.IsNullOrEmpty(debtorFieldName))
                {
                    if (doc.FieldCollection.ContainsKey(debtorFieldName))
                    {
                        var field = doc.FieldCollection[debtorFieldName];
                        string fieldValue = field != null ? field.Text : "";
                        var xmlFieldNode = new XElement("Field",
                                                        new XAttribute("Name", debtorFieldName), fieldValue);
                        xmlDocumentNode.Add(xmlFieldNode);
                    }
                }
                // Missing keys and null fields both yield a Field with an empty value, so the
                // element count always matches the list.
                foreach (var fieldName in fieldNamesToExport)
                {
                    string name = fieldName;
                    string fieldValue = "";
                    if (doc.FieldCollection.ContainsKey(fieldName))
                    {
                        var field = doc.FieldCollection[fieldName];
                        if (field != null)
                            fieldValue = field.Text;
                    }
                    var xmlFieldNode = new XElement("Field",
                                                    new XAttribute("Name", name), fieldValue);
                    xmlDocumentNode.Add(xmlFieldNode);
                }
                return xmlDocumentNode;
            }
            catch (Exception exc)
            {
                if (_log.IsErrorEnabled)
                    _log.Error("Fehler beim Erstellen des XML Knoten Index-Datensatzes (" + doc.Header.DocumentId + ", " + doc.Header.DocumentName + "): " + exc);
                // A bare throw keeps the original stack trace after logging.
                throw;
            }
        }
    }
}

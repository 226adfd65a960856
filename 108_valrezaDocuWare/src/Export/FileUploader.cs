/*
 * Uploads one local file into a DocuWare file cabinet, optionally with index fields, and returns
 * the document as the server stores it. Every overload logs an upload failure and rethrows the
 * original exception.
 */
using System;
using System.Collections.Generic;
using System.IO;
using valreza.AF.Common.Logging;
using DocuWare.Platform.ServerClient;

namespace valreza.DocuWare.Export
{
    public static class FileUploader
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(FileUploader));

        /// <summary>
        /// Lädt eine einzelne Datei in Docuware-Karteikarte
        /// Docuware-Extention: FileCabinetExtensions.UploadDocument Methode
        /// </summary>
        /// <param name="fileCabinet">Die DocuWare FileCabinet-Instanz (Karteikarte), in die hochgeladen werden soll.</param>
        /// <param name="fileInfo">Die Datei, die hochgeladen werden soll (als FileInfo).</param>
        /// <returns>Das hochgeladene Dokument (DocuWare Document).</returns>
        /// <exception cref="ArgumentNullException">Wird geworfen, wenn fileCabinet oder fileInfo null sind.</exception>
        /// <exception cref="Exception">Wird bei Upload-Fehlern geworfen (z. B. API-Fehler, Netzwerkprobleme).</exception>
        public static Document UploadSingleFileToFileCabinet(FileCabinet fileCabinet, FileInfo fileInfo, Dictionary<string, string> fieldValuePairs)
        {
            // A missing cabinet or file, or an empty field map, is rejected with
            // ArgumentNullException before anything is sent. A map holding only null values still
            // passes and yields an upload without index fields.
            if (fileCabinet == null) throw new ArgumentNullException(nameof(fileCabinet));
            if (fileInfo == null) throw new ArgumentNullException(nameof(fileInfo));
            if (fieldValuePairs == null || fieldValuePairs.Count == 0) throw new ArgumentNullException(nameof(fieldValuePairs));

            var document = new Document();
            document.Fields = new List<DocumentIndexField>();

            try
            {
                // Each pair with a non-null value becomes one index field named by its key; a
                // failure while building fields is logged and rethrown before any upload is tried.
                foreach (var fieldPair in fieldValuePairs)
                {
                    if (fieldPair.Value == null)
                        continue;

                    var field = DocumentIndexField.Create(fieldPair.Key, fieldPair.Value);

                    document.Fields.Add(field);
                }
            }
            catch (Exception e)
            {
                _log.Error("Probleme beim Fileupload. Die Felder können nicht dem Dokument zugewiesen werden", e);
                throw;
            }

            try
            {
                // The local document only carries the index fields and is replaced by the document
                // the server returns.
                document = fileCabinet.UploadDocument(document, new FileInfo[] { fileInfo });
            }
            catch (Exception e)
            {
                _log.Error("Probleme beim Fileupload. Das Dokumente konnte nicht hochgeladen werden", e);
                throw;
            }

            return document;
        }

        /// <summary>
        /// Uploads without index fields and prints the new document's annotation link to the
        /// console.
        /// </summary>
        public static Document UploadSingleFileToFileCabinet(FileCabinet fileCabinet, FileInfo fileInfo)
        {
            var document = (Document)null;
            try
            {
                document = fileCabinet.UploadDocument(new FileInfo[] { fileInfo });
                System.Console.WriteLine("document.AnnotationRelationLink " + document.AnnotationRelationLink);
            }
            catch (Exception e)
            {
                _log.Error("Probleme beim Fileupload. Das Dokumente konnte nicht hochgeladen werden", e);
                throw;
            }

            return document;
        }

        public static Document UploadSingleFileToFileCabinet(FileCabinet fileCabinet, FileInfo fileInfo, Document document)
        {
            try
            {
                document = fileCabinet.UploadDocument(new FileInfo[] { fileInfo });
                System.Console.WriteLine("document.AnnotationRelationLink " + document.AnnotationRelationLink);
            }
            catch (Exception e)
            {
                _log.Error("Probleme beim Fileupload. Das Dokumente konnte nicht hochgeladen werden", e);
                throw;
            }

            return document;
        }
    }
}

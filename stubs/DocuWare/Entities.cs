// Stand-in for the DocuWare .NET client library: the platform's objects that part 108 reads and writes.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;

namespace DocuWare.Platform.ServerClient
{
    /// <summary>
    /// Request paths in this stub are built from ids, whereas the DocuWare client follows the
    /// relation links the server sends with each object.
    /// </summary>
    public class Organization : ConnectedObject
    {
        public string Id { get; set; }
        public string Name { get; set; }

        public FileCabinets GetFileCabinetsFromFilecabinetsRelation() => Connection.Get<FileCabinets>("FileCabinets?orgid=" + Uri.EscapeDataString(Id ?? ""));
    }

    public class FileCabinets : ConnectedObject
    {
        public List<FileCabinet> FileCabinet { get; set; } = new List<FileCabinet>();
        internal override IEnumerable<object> Children() => FileCabinet;
    }

    public class FileCabinet : ConnectedObject
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public bool IsBasket { get; set; }

        public DocumentStamps GetStampsFromStampsRelation() => Connection.Get<DocumentStamps>($"FileCabinets/{Id}/Stamps");

        public Document UploadDocument(FileInfo[] files) => UploadDocument(new Document(), files);

        public Document UploadDocument(Document document, FileInfo[] files)
        {
            var content = new MultipartFormDataContent { { ServiceConnection.Json(document), "document" } };
            foreach (var file in files)
                content.Add(new ByteArrayContent(File.ReadAllBytes(file.FullName)), "file", file.Name);
            var uploaded = Connection.Post<Document>($"FileCabinets/{Id}/Documents", content);
            uploaded.FileCabinetId = Id;
            return uploaded;
        }
    }

    public class DocumentStamps : ConnectedObject
    {
        public List<Stamp> Stamp { get; set; } = new List<Stamp>();
    }

    public class Stamp
    {
        public string Id { get; set; }
        public string Name { get; set; }
    }

    public class Document : ConnectedObject
    {
        public int Id { get; set; }
        public string FileCabinetId { get; set; }
        public DateTime CreatedAt { get; set; }
        public List<DocumentIndexField> Fields { get; set; } = new List<DocumentIndexField>();

        public Document GetDocumentFromSelfRelation()
        {
            var document = Connection.Get<Document>($"FileCabinets/{FileCabinetId}/Documents/{Id}");
            document.FileCabinetId = FileCabinetId;
            return document;
        }

        public string AnnotationRelationLink => $"FileCabinets/{FileCabinetId}/Documents/{Id}/Annotation";

        public DocumentAnnotations PostToAnnotationRelationForDocumentAnnotations(DocumentAnnotationsPlacement placement)
            => Connection.Post<DocumentAnnotations>(AnnotationRelationLink, ServiceConnection.Json(placement));
    }

    public class DocumentIndexField
    {
        public string FieldName { get; set; }
        public object Item { get; set; }

        public static DocumentIndexField Create(string fieldName, string value) => new DocumentIndexField { FieldName = fieldName, Item = value };
    }

    public class DocumentsQueryResult : ConnectedObject
    {
        public List<Document> Items { get; set; } = new List<Document>();
        public string NextRelationLink { get; set; }

        /// <summary>
        /// The next page is returned directly and fetched on a pool thread. The DocuWare client's
        /// async relation methods instead return a response wrapper whose Content holds the result.
        /// </summary>
        public Task<DocumentsQueryResult> GetDocumentsQueryResultFromNextRelationAsync()
            => Task.Run(() => Connection.Get<DocumentsQueryResult>(NextRelationLink));

        internal override IEnumerable<object> Children() => Items;
    }

    public class DocumentAnnotationsPlacement
    {
        public List<SectionAnnotationsPlacement> Annotations { get; set; }
    }

    public class SectionAnnotationsPlacement
    {
        public AnnotationsPlacement AnnotationsPlacement { get; set; }
    }

    public class AnnotationsPlacement
    {
        public List<object> Items { get; set; }
    }

    public class StampPlacement
    {
        public string StampId { get; set; }
        public int Layer { get; set; }
        public List<FormFieldValue> Field { get; set; }
    }

    public class FormFieldValue
    {
        public string Name { get; set; }
        public DocumentIndexFieldValue TypedValue { get; set; }
    }

    public class DocumentIndexFieldValue
    {
        public ItemChoiceType ItemElementName { get; set; }
        public object Item { get; set; }
    }

    public enum ItemChoiceType
    {
        String
    }

    public class DocumentAnnotations
    {
        public List<object> Annotations { get; set; }
    }
}

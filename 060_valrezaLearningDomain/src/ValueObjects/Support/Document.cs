/*
 * Serializable value object for one workflow document row: identity, status, lock and routing
 * values, timestamps, training flags, organisation and account codes with their texts, and free
 * info fields. It owns a list of DocumentFile entries. AddDocumentFiles stamps each file with the
 * document's current Id before storing it, and GetDocumentFiles returns that same list. ToString
 * prefers the Barcode, so a document is shown by its barcode wherever one is set.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using valreza.AF.Presentation.Extensions;
using valreza.Workflow.Core;
using DocumentStatus = valreza.Workflow.Core.DocumentStatus;

namespace valreza.Learning.Domain.ValueObjects.Support
{
    [Serializable]
    public class Document
    {
        /// <summary>
        /// Only reachable through GetDocumentFiles, which returns this same instance. Items added
        /// directly to that list keep whatever DocumentId they already had, because only
        /// AddDocumentFiles sets it.
        /// </summary>
        private readonly IList<DocumentFile> _documentFiles = new List<DocumentFile>();

        /// <summary>
        /// Returns Barcode when it is neither null nor empty; otherwise it returns the default
        /// object text, which is the full type name.
        /// </summary>
        public override string ToString()
        {
            if (!string.IsNullOrEmpty(Barcode))
            {
                return Barcode;
            }
		    return base.ToString();
        }

        public string Id { get; set; }
        public int Status { get; set; }
        /// <summary>
        /// Typed view of Status. Reading casts the stored int without a range check, so a number
        /// with no defined DocumentStatus member comes back as an undefined enum value. Writing
        /// stores the enum's int, so setting either property changes the other.
        /// </summary>
        public DocumentStatus DocumentStatus
        {
            get => (DocumentStatus)Status;
            set => Status = (int)value;
        }

        public int Lock { get; set; }
        public int NextStep { get; set; }
        public string StorageLocation { get; set; }
        public string AssignedProfileName { get; set; }
        public int Prio1 { get; set; }
        public int Prio2 { get; set; }
        public int PageNumber { get; set; }
        public string ImportBatchNumber { get; set; }
        public string Description { get; set; }
        public string Workflow { get; set; }
        public int Doctype { get; set; }
        public string DocCustomType { get; set; }
        public string DocumentInputType { get; set; }
        /// <summary>
        /// These DateTime properties are not nullable, so they hold DateTime.MinValue until they
        /// are set.
        /// </summary>
        public DateTime ExportCheckTimestamp { get; set; }
        public DateTime CreationTime { get; set; }
        public DateTime LastChangeOn { get; set; }
        public int ClientId { get; set; }
        public string ActiveStationId { get; set; }
        public DateTime LastResetOn { get; set; }
        public int ResetCounter { get; set; }
        public DateTime LastLoadOn { get; set; }
        public DateTime ReportedErrorOn { get; set; }
        public string Barcode { get; set; }
        public string ExternalArchiveKey { get; set; }
        public string SenderNumber { get; set; }
        public bool ProcessedDark { get; set; }
        public bool CanProcessDark { get; set; }
        public bool IsCompleted { get; set; }
        // Dokument liegt in Archiv vor und kann für ACT-Training verwendet werden
        public bool AvailableForTraining { get; set; }
        // Dokument wurde bereits für das Training verwendet
        public bool Trained { get; set; }
        public DateTime LastTrainedOn { get; set; }
        public DateTime LastRecognizedForTrainingOn { get; set; }
        public bool IsReferenceDocument { get; set; }
        public string DocumentExportSource { get; set; }
        public string CompletionUser { get; set; }
        /// <summary>
        /// Both durations are plain int seconds; nothing here checks that they are non-negative.
        /// </summary>
        public int CheckTimeInSeconds { get; set; }
        public int CompletionTimeInSeconds { get; set; }
        public int SupplierId { get; set; }
        public string LicCounted { get; set; }

        /// <summary>
        /// Each organisation code has a matching Text property. The six numbered pairs are
        /// independent, and no check ties a code to its text.
        /// </summary>
        public string CompanyOrganizationvalreZa2 { get; set; }
        public string CompanyOrganizationvalreZa2Text { get; set; }
        public string CompanyOrganizationvalreZa3 { get; set; }
        public string CompanyOrganizationvalreZa3Text { get; set; }
        public string CompanyOrganizationvalreZa4 { get; set; }
        public string CompanyOrganizationvalreZa4Text { get; set; }
        public string CompanyOrganizationvalreZa5 { get; set; }
        public string CompanyOrganizationvalreZa5Text { get; set; }
        public string CompanyOrganizationvalreZa6 { get; set; }
        public string CompanyOrganizationvalreZa6Text { get; set; }
        public string CompanyOrganizationvalreZa7 { get; set; }
        public string CompanyOrganizationvalreZa7Text { get; set; }
        [Obsolete]
        public string ReceiverOrganizationvalreZa2 { get; set; }
        [Obsolete]
        public string ReceiverOrganizationvalreZa2Text { get; set; }
        [Obsolete]
        public string ReceiverOrganizationvalreZa3 { get; set; }
        [Obsolete]
        public string ReceiverOrganizationvalreZa3Text { get; set; }
        [Obsolete]
        public string ReceiverOrganizationvalreZa4 { get; set; }
        [Obsolete]
        public string ReceiverOrganizationvalreZa4Text { get; set; }
        [Obsolete]
        public string ReceiverOrganizationvalreZa5 { get; set; }
        [Obsolete]
        public string ReceiverOrganizationvalreZa5Text { get; set; }
        [Obsolete]
        public string ReceiverOrganizationvalreZa6 { get; set; }
        [Obsolete]
        public string ReceiverOrganizationvalreZa6Text { get; set; }
        [Obsolete]
        public string ReceiverOrganizationvalreZa7 { get; set; }
        [Obsolete]
        public string ReceiverOrganizationvalreZa7Text { get; set; }
        
        public string PersonalAccount { get; set; }
        public string PersonalAccountText { get; set; }
        public string RejectingComment { get; set; }
        public string DocumentIssue { get; set; }
        public string CustomInfoField1 { get; set; }
        public string CustomInfoField2 { get; set; }
        public string CustomInfoField3 { get; set; }
        public string CustomInfoField4 { get; set; }
        public string CustomInfoField5 { get; set; }
        public string CustomInfoField6 { get; set; }
        public string CustomInfoField7 { get; set; }
        public string CustomInfoField8 { get; set; }
        public string CustomInfoField9 { get; set; }
        public string CustomInfoField10 { get; set; }
        public string DocumentFormat { get; set; }

        public IList<DocumentFile> GetDocumentFiles()
        {
            return _documentFiles;
        }

        /// <summary>
        /// Sets the file's DocumentId to the current Id, then appends the file. A later change of
        /// Id does not update files already added, and duplicates are not rejected. A null
        /// documentFile throws NullReferenceException before anything is added.
        /// </summary>
        public void AddDocumentFiles(DocumentFile documentFile)
        {
            documentFile.DocumentId = Id;
            _documentFiles.Add(documentFile);
        }

        [Obsolete]
        public DocumentFile GetFirstDocumentFile()
        {
            // Returns the first file in insertion order, or null when no file has been added.
            return GetDocumentFiles().FirstOrDefault();
        }
    }
}

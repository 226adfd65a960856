/*
 * One document row for an admin list, built by ObservationSqlQueries from the current reader row.
 * Every field except ProcessingStep is text, including the input date.
 */
using System.Runtime.Serialization;

namespace valreza.Workflow.Admin.Actions.Data
{
    [DataContract]
    public class DocumentViewDataRowSource
    {
        [DataMember]
        public string DocumentId { get; set; }

        [DataMember]
        public string DocumentName { get; set; }

        [DataMember]
        public int ProcessingStep { get; set; }

        [DataMember]
        public string Status { get; set; }

        /// <summary>
        /// Holds Prio1 and Prio2 joined with a slash, already combined by the SELECT statements.
        /// </summary>
        [DataMember]
        public string Priority { get; set; }

        [DataMember]
        public string InputDate { get; set; }

        /// <summary>
        /// Holds DocType and DocCustomType joined with a slash by CreateDocumentViewDataRowSource.
        /// </summary>
        [DataMember]
        public string DokumentType { get; set; }

        [DataMember]
        public string Profile { get; set; }

        /// <summary>
        /// Both SELECT statements return this column and Supplier as empty-string literals, so
        /// these two fields arrive empty.
        /// </summary>
        [DataMember]
        public string DocumentNumber { get; set; }

        [DataMember]
        public string SupplierCreditor { get; set; }



    }
}

/*
 * Groups the processing values of a document into three string-only classes. Processing holds the
 * main values, the nested AdditionalInformation holds the extra and user-defined ones, and the
 * nested SubInformation holds the sub document type and the transaction type. The nested classes
 * are separate types, not properties of Processing, so a Processing instance carries none of their
 * values. None of the three has logic: each property is a string that stays null until it is set.
 */
namespace valreza.Learning.Data.Entities.Processing
{
    /// <summary>
    /// The processing data of a document in post distribution; the post-distribution layouts take
    /// the internal name of each field from it with nameof.
    /// </summary>
    public class Processing
    {
        public string Barcode { get; set; }
        /// <summary>
        /// DocumentDate, InvoiceDate and Gross are typed as string, so no parsing or format check
        /// happens here.
        /// </summary>
        public string DocumentDate { get; set; }
        public string DocumentInputDate { get; set; }
        public string DocumentNumber { get; set; }
        public string FileName { get; set; }
        public string Gross { get; set; }
        public string InternalDocumentNumber { get; set; }
        public string InternalInvoiceNumber { get; set; }
        public string InvoiceDate { get; set; }
        public string InvoiceNumber { get; set; }
        public string OriginalFileName { get; set; }

        /// <summary>
        /// Referenced as Processing.AdditionalInformation and created on its own, independent of
        /// any Processing instance.
        /// </summary>
        public class AdditionalInformation
        {
            public string Comment { get; set; }
            public string DelivererNumber { get; set; }
            public string ImportBatchNumber { get; set; }
            public string JobNumber { get; set; }
            public string MainJobNumber1 { get; set; }
            public string MainJobNumber2 { get; set; }
            public string MainJobNumber3 { get; set; }
            public string OrderNo { get; set; }
            public string PageNumber { get; set; }
            /// <summary>
            /// UserDefined1 to UserDefined25 are numbered one by one, and each number is its own
            /// field name, so another such field needs a new property.
            /// </summary>
            public string UserDefined1 { get; set; }
            public string UserDefined2 { get; set; }
            public string UserDefined3 { get; set; }
            public string UserDefined4 { get; set; }
            public string UserDefined5 { get; set; }
            public string UserDefined6 { get; set; }
            public string UserDefined7 { get; set; }
            public string UserDefined8 { get; set; }
            public string UserDefined9 { get; set; }
            public string UserDefined10 { get; set; }
            public string UserDefined11 { get; set; }
            public string UserDefined12 { get; set; }
            public string UserDefined13 { get; set; }
            public string UserDefined14 { get; set; }
            public string UserDefined15 { get; set; }
            public string UserDefined16 { get; set; }
            public string UserDefined17 { get; set; }
            public string UserDefined18 { get; set; }
            public string UserDefined19 { get; set; }
            public string UserDefined20 { get; set; }
            public string UserDefined21 { get; set; }
            public string UserDefined22 { get; set; }
            public string UserDefined23 { get; set; }
            public string UserDefined24 { get; set; }
            public string UserDefined25 { get; set; }
        }

        /// <summary>
        /// Referenced as Processing.SubInformation and holds only the two values that describe the
        /// sub document.
        /// </summary>
        public class SubInformation
        {
            public string SubDoctype { get; set; }
            public string TransactionType { get; set; }
        }
    }
}

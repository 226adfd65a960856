/*
 * Defines a named, untyped document property that can be copied, along with string keys for
 * well-known properties and integer codes for document status.
 */
using System;

namespace valreza.Workflow.Core
{
    [Serializable]
    public class DocumentProperty : ICloneable
    {
        public DocumentProperty()
        {
        }

        public DocumentProperty(string nameIn, object valueIn, bool isStringTypeIn = false)
        {
            Name = nameIn;
            Value = valueIn;
        }

        public string Name { get; set; }

        public object Value { get; set; }

        public object Clone()
        {
            return Copy();
        }

        /// <summary>
        /// Builds a new instance with the same Name and Value. A reference-type Value is shared,
        /// not duplicated.
        /// </summary>
        public DocumentProperty Copy()
        {
            DocumentProperty copyProperty = new DocumentProperty(Name, Value, false);

            return copyProperty;
        }
    }


    /// <summary>
    /// Property names used as keys for DocumentProperty.Name.
    /// </summary>
    public class DocumentPropertyConstants
    {
        public static string DocumentStatus = "DocumentStatus";
        public static string BatchDocuments = "BatchDocuments";
        public static string AfterExportAction = "AfterExportAction";
        public static string ExportType = "ExportType";
    }

    /// <summary>
    /// Numeric status codes. The general states use small numbers, and the recognition-engine
    /// states use a separate range from 1300 to 1305.
    /// </summary>
    public class DocumentStatusConstants
    {
        public const int Undefined = 0;
        public const int Ready = 1;
        public const int Created = 2;
        public const int CreatedWithOcr = 3;
        public const int InProcessing = 4;
        public const int Exported = 5;
        public const int Error = 6;
        public const int Suspended = 7;
        public const int CompleteAndValid = 8;
        public const int Deleted = 10;
        public const int Rejected = 12; // in case a user rejects a document due to authorization
        public const int Wait = 13; // in case a document was set aside for later processing
        // used by the recognition engine (106)
        public const int Completed = 1300;
        public const int ToClassified = 1301;
        public const int ToIndexed = 1302;
        public const int ToArchive = 1303;
        public const int OCROA = 1304;
        public const int OCROK = 1305;
    }
}

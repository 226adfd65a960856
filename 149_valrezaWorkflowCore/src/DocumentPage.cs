using System;
using System.Collections.Generic;
using valreza.AF.Common.PageOcr;
using valreza.Workflow.Core.Document;

namespace valreza.Workflow.Core
{
    /// <summary>
    /// Holds information for a single page during processing steps.
    /// Access to Ocr-Data by OcrPage or OcrType.
    /// </summary>    
    [Serializable]
    public sealed class DocumentPage
    {
        private List<string> _classifierResults;

        /// <summary>
        /// Page -1 marks a page whose number was not set yet.
        /// </summary>
        public DocumentPage()
            : this(-1)
        {
            DocType = DocumentType.Unknown;
            CustomDocType = string.Empty;
            FieldCollection = new Dictionary<string, List<DocumentField>>();
            OcrPage = null;
        }

        /// <summary>
        /// OCR data is not serialized, so OcrPage is null after deserialization and must be
        /// reloaded.
        /// </summary>
        [NonSerialized]
        private SinglePageResultReader _ocrPage;

        /// <summary>
        /// Starts with 1 for 1st page.
        /// </summary>
        public int Page { get; set; }

        /// <summary>
        /// Not used for enhanced raw elements or dependencies or language-search.
        /// </summary>
        public List<string> ClassifierResults
        {
            // Created lazily, so it is never null even after deserialization of an older instance.
            get { return _classifierResults ?? (_classifierResults = new List<string>()); }
        }

        /// <summary>
        /// Used by edocument server
        /// </summary>
        public DocumentType DocType { get; set; }
        public string CustomDocType { get; set; }

        /// <summary>
        /// Field collection per page. Dictionary is keyed by InternalName of the field.
        /// Hint: Access via public method, protected variable to set via DocumentPageHelper.
        /// </summary>
        public Dictionary<string, List<DocumentField>> FieldCollection
        {
            get
            {
                return _fieldCollection;
            }
            set
            {
                _fieldCollection = value;
            }
        }

        /// <summary>
        /// OCR-Information of the document page
        /// Hint: You can also access byte[] by the OcrType enum that contains e.g. what OCR engine was used.
        /// </summary>
        public SinglePageResultReader OcrPage
        {
            get { return _ocrPage; }
            set { _ocrPage = value; }
        }

        private Dictionary<string, List<DocumentField>> _fieldCollection = new Dictionary<string, List<DocumentField>>();

        /// <summary>
        /// This constructor only sets Page; the parameterless one sets doctype and fields
        /// afterwards.
        /// </summary>
        public DocumentPage(int documentFieldPage)
        {
            Page = documentFieldPage;
        }

        public int OriginalPage { get; set; }
    }
}

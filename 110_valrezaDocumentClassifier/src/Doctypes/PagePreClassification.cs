/*
 * Holds the doctype found for one page and whether it was verified. MainDoctype is not stored but
 * computed from Doctype on every read through DoctypeStatics.CreateMainDoctype.
 */
using System;

namespace valreza.DocumentClassifier.Doctypes
{
    [Serializable]
    public class PagePreClassification
    {
        int page;
        string doctype;
        /// <summary>
        /// A new page result counts as unverified until Verified is set to true.
        /// </summary>
        bool verified = false;

        string mainDoctype;

        public int Page
        {
            get
            {
                return page;
            }
            set
            {
                page = value;
            }
        }

        public string Doctype
        {
            get
            {
                return doctype;
            }
            set
            {
                doctype = value;
            }
        }

        /// <summary>
        /// Read-only: it follows Doctype, so setting Doctype changes what this returns.
        /// </summary>
        public string MainDoctype
        {
            get
            {
                // Split Doctype into DoctypeMAin and Subtype (only Main Type is needed here)
                return DoctypeStatics.CreateMainDoctype(doctype);
            }
        }
        public bool Verified
        {
            get
            {
                return verified;
            }
            set
            {
                verified = value;
            }
        }
    }
}

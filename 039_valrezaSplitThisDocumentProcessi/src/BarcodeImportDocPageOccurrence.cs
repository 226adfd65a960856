/*
 * Holds one barcode, the output file name tied to it, and the absolute page numbers where that
 * barcode was found in an imported document. The FileName setter expands placeholders using the
 * current barcode and the clock, so the Barcode value in effect when FileName is assigned decides
 * the stored name.
 */
using System;
using System.Collections.Generic;

namespace valreza.SplitThis.DocumentProcessing
{
    public class BarcodeImportDocPageOccurrence
    {
        private string _barcode;
        private string _fileName;
        private List<int> _absolutePageOccurrences;

        /// <summary>
        /// Stores the file name exactly as given, so placeholders in a name passed here are not
        /// expanded; only the FileName setter expands them.
        /// </summary>
        public BarcodeImportDocPageOccurrence(string fileName, List<int> absolutePageOccurrences, string barcode)
        {
            _barcode = barcode;
            _absolutePageOccurrences = absolutePageOccurrences;
            _fileName = fileName;
        }

        public string Barcode
        {
            get
            {
                return _barcode;
            }
            set
            {
                _barcode = value;
            }
        }

        public string FileName
        {
            get
            {
                return _fileName;
            }
            set
            {
                if (!string.IsNullOrEmpty(value))
                {
                    // Example: with Barcode "A17", "%s_%d.pdf" becomes "A17_" plus a 14-digit
                    // local timestamp plus ".pdf"; changing Barcode afterwards does not change the
                    // stored name.
                    _fileName = value.Replace("%s", _barcode).Replace("%d", DateTime.Now.ToString("yyyyMMddHHmmss"));
                }
                else
                {
                    _fileName = value;
                }
            }
        }

        public override string ToString()
        {
            return string.Format("Barcode: {0}", Barcode);
        }

        public List<int> AbsolutePageOccurrences
        {
            get
            {
                return _absolutePageOccurrences;
            }
            set
            {
                _absolutePageOccurrences = value;
            }
        }

    }
}

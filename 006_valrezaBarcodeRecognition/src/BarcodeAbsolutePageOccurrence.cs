using System;
using System.Collections.Generic;

namespace valreza.BarcodeRecognition
{
    /// <summary>
    /// Container for management of barcode definitions and absolut page occurrences
    /// </summary>
    public class BarcodeAbsolutePageOccurrence
    {
        private string _barcode;
        private string _fileName;
        private List<int> _absolutePageOccurrences;

        /// <summary>
        /// Assigns the field directly, so the placeholder replacement in the FileName setter does
        /// not run for this value. The list is kept by reference, so the caller's later changes
        /// show here.
        /// </summary>
        public BarcodeAbsolutePageOccurrence(string fileName, List<int> absolutePageOccurrences, string barcode)
        {
            _barcode = barcode;
            _absolutePageOccurrences = absolutePageOccurrences;
            _fileName = fileName;
        }

        /// <summary>
        /// Holds the barcode object 
        /// </summary>
        public string Barcode
        {
            get { return _barcode; }
            set { _barcode = value; }
        }

        /// <summary>
        /// Holds the barcode filenames - if a barcode corresponds to multiple barcodefilenames then a list should be used as value
        /// </summary>
        public string FileName
        {
            get { return _fileName; }
            set
            {
                if (!string.IsNullOrEmpty(value))
                {
                    // "%s" takes the barcode as it is at this moment, so set Barcode first. A null
                    // barcode removes the placeholder. "%d" becomes local time to the second, e.g.
                    // "%s_%d.pdf" gives "<barcode>_yyyyMMddHHmmss.pdf".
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
            return String.Format("Barcode: {0}", Barcode);
        }

        /// <summary>
        /// A barcode can occure multiple times therefore we need a list of occurrences
        /// </summary>
        public List<int> AbsolutePageOccurrences
        {
            get { return _absolutePageOccurrences; }
            set { _absolutePageOccurrences = value; }
        }
    }
}

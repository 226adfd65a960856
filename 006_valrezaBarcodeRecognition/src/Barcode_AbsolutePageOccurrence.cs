/*
 * Holds one recognized barcode, the absolute page numbers where it occurred, and the target file
 * name for the document built from those pages. Assigning FileName expands placeholders from the
 * current barcode, so Barcode must be set first. SaveDocument then moves a file named after a page
 * index to that name.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace valreza.BarcodeRecognition
{
    public class Barcode_AbsolutePageOccurrence
    {
        string _barcode;
        string _fileName;
        List<int> _AbsolutePageOccurrences;

        public Barcode_AbsolutePageOccurrence(string fileName, List<int> absolutePageOccurrences, string barcode)
        {
            _barcode = barcode;
            _AbsolutePageOccurrences = absolutePageOccurrences;
            _fileName = fileName;
        }

        public string Barcode
        {
            get { return _barcode; }
            set { _barcode = value; }
        }
        public string FileName
        {
            get { return _fileName; }
            set
            {
                if (!String.IsNullOrEmpty(value))
                {
                    // %s becomes the barcode with invalid file name characters turned into
                    // underscores, and %d becomes the local time as yyyyMMddHHmmss; e.g. "%s.pdf"
                    // with barcode "A/B" gives "A_B.pdf".
                    _fileName = value.Replace("%s", ToFileNamePart(_barcode)).Replace("%d", DateTime.Now.ToString("yyyyMMddHHmmss"));
                }
                else
                {
                    _fileName = value;
                }
            }
        }

        private static string ToFileNamePart(string text)
        {
            if (text == null) return text;
            foreach (char c in Path.GetInvalidFileNameChars())
            {
                text = text.Replace(c, '_');
            }
            return text;
        }

        public override string ToString()
        {
            return String.Format("Barcode: {0}", Barcode);
        }

        public List<int> AbsolutePageOccurrences
        {
            get { return _AbsolutePageOccurrences; }
            set { _AbsolutePageOccurrences = value; }
        }

        public void SaveDocument(int index, bool overwrite)
        {
            // File.Move does not overwrite, so an existing target is deleted first; without
            // overwrite the call throws instead.
            if (File.Exists(_fileName))
            {
                if (!overwrite)
                {
                    throw new Exception("Datei " + _fileName + " existiert bereits");
                }
                File.Delete(_fileName);
            }
            // The source file is named only by the index, in the target's folder: target
            // D:\out\X.pdf with index 3 moves D:\out\3.
            string file = Path.GetDirectoryName(_fileName) + @"\" + index;
            File.Move(file, _fileName);
        }
    }
}

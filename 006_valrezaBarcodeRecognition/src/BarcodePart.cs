/*
 * Holds a barcode, its page numbers and a target file name, and moves an already written file to
 * that name. Setting FileName expands "%s" to the barcode with invalid file-name characters
 * replaced, and "%d" to the current local time as yyyyMMddHHmmss. The expansion reads the barcode
 * at the moment of assignment, so Barcode must be set first. The constructor stores the name
 * unexpanded. SaveDocument expects a file named after the index in the target's directory.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace valreza.BarcodeRecognition
{
    public class BarcodePart
    {
        private string _barcode;
        private string _fileName;
        private List<int> _pages;

        public BarcodePart(string fileName, List<int> pages, string barcode)
        {
            _barcode = barcode;
            _pages = pages;
            _fileName = fileName;
        }

        public string Barcode
        {
            get { return _barcode; }
            set
            {
                _barcode = value;
            }
        }

        public string FileName
        {
            get { return _fileName; }
            set
            {
                if (!string.IsNullOrEmpty(value))
                {
                    // For example, barcode "A/B" with pattern "out_%s.pdf" gives "out_A_B.pdf".
                    _fileName = value.Replace("%s", ToFileNamePart(_barcode)).Replace("%d", System.DateTime.Now.ToString("yyyyMMddHHmmss"));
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

        private static string ToFileNamePart(string value)
        {
            if (string.IsNullOrEmpty(value))
            {
                return value;
            }
            char[] invalid = Path.GetInvalidFileNameChars();
            char[] chars = value.ToCharArray();
            for (int i = 0; i < chars.Length; i++)
            {
                if (Array.IndexOf(invalid, chars[i]) >= 0)
                {
                    chars[i] = '_';
                }
            }
            string result = new string(chars);
            // A name made only of dots, such as "..", becomes "__", because "." and ".." refer to
            // directories.
            if (result.Trim('.').Length == 0)
            {
                result = result.Replace('.', '_');
            }
            return result;
        }

        public List<int> Pages
        {
            get { return _pages; }
            set { _pages = value; }
        }

        public void SaveDocument(int index, bool overwrite)
        {
            // File.Move fails when the destination exists, so an existing target is deleted when
            // overwrite is true and raises an exception otherwise.
            if (File.Exists(_fileName))
            {
                if (!overwrite)
                {
                    throw new System.Exception("Datei " + _fileName + " existiert bereits");
                }
                File.Delete(_fileName);
            }

            // With index 3 and target C:\out\x.pdf, the source is C:\out\3.
            string sourceFileName = Path.GetDirectoryName(_fileName) + "\\" + index;
            File.Move(sourceFileName, _fileName);
        }
    }
}

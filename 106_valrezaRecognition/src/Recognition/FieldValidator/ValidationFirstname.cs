/*
 * Accepts OCR text as a first name only when its whole uppercased text is found in a name list
 * read from the script folder. The list is loaded on the first Validate call, uppercased and
 * sorted. It is then kept for the life of the instance and searched by binary search.
 */
using System;
using valreza.AF.Common.Attributes;
using valreza.Recognition.ConfigurationForms;
using valreza.Recognition.FieldValidator;
using System.IO;
using System.Collections.Generic;
using valreza.AF.Common.Recognition;
using valreza.CaptureThis.Common.Recognition;
using valreza.CaptureThis.Common.Extensions;
using valreza.AF.Common.PageOcr;

namespace valreza.Recognition.Recognition.FieldValidator
{
    [Serializable]
    public class ValidationFirstname : FieldValidationBase
    {
        private bool initialized;
        private List<string> firstNames = null; 

        public override string ToString()
        {
            return "Firstname";
        }

        private void InitializeNames()
        {
            if (!initialized)
            {
                firstNames = new List<string>();
                // FileMode.Open throws if the file is absent; initialized then stays false, so the
                // next Validate call tries to load again.
                using (FileStream sr = new FileStream(Scriptpath + @"\database\Namensverzeichnis.txt", System.IO.FileMode.Open, System.IO.FileAccess.Read, System.IO.FileShare.Read))
                {
                    using (StreamReader reader = new StreamReader(sr))
                    {
                        string line;
                        while ((line = reader.ReadLine()) != null)
                        {
                            firstNames.Add(line.ToUpper());
                        }
                    }
                }
                // Sorting with the default comparer is required for BinarySearch, which uses the
                // same comparer; an unsorted list could report present names as missing.
                firstNames.Sort();
                initialized = true;
            }
        }

        public override RecognitionResult Validate(OcrItem Item, string Fieldname, bool RemoveStartingChar)
        {
            string fieldvalue = Item.Text.ToUpper();
            InitializeNames();
            if (isFirstName(fieldvalue))
                return Item.ToRecognitionResult(Fieldname, 100, RecognitionType.Pattern);
            else
                return null;
        }

        private bool isFirstName(string input)
        {
            if (!String.IsNullOrEmpty(input))
            {
                // Only an exact whole-text match counts, so "ANNA MARIA" is accepted only if that
                // full line is in the file.
                if (firstNames.BinarySearch(input) >= 0)
                    return true;
            }

            return false;
        }
    }
}

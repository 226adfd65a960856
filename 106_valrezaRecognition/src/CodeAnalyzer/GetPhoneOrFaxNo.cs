/*
 * Derives a second number field, by default a fax number, for an OCR item by comparing the item's
 * text with a field already recognized on the same page, by default the phone number. GetResults
 * reads that existing result from the shared result set and strips both texts down to digits. It
 * accepts the item only if it starts with the first four characters of the phone number and has a
 * similar length. An optional pre-correction provider supplies alternative strings for the prefix
 * test. On success the normalized item text is added under the new field name.
 */
using System;
using System.ComponentModel;
using valreza.Recognition.Recognition.FieldValidator;
using System.Text.RegularExpressions;
using valreza.AF.Common;
using valreza.AF.Common.Extensions;
using valreza.AF.Common.PageOcr;
using valreza.AF.Common.Attributes;
using valreza.CaptureThis.Common.Recognition;
using valreza.Recognition.ConfigurationForms;
using valreza.Recognition.Attributes;
using valreza.CaptureThis.Common.Validation;

namespace valreza.Recognition.CodeAnalyzer
{
    [Serializable]
    public class GetPhoneOrFaxNo : CodeAnalyzerBase
    {
        /// <summary>
        /// Default field names: the existing field is read from the result set and the new field is
        /// written into it.
        /// </summary>
        string existingFieldname = "BillPhoneNo";
        string newFieldname = "BillFaxNo";

        [ShowConfiguration(typeof(FieldnameConfiguration), "", "", "Please specify the field name of the existing field:", 0)]
        [Configurable(ConfigurationType.Fieldname)]
        [Browsable(true)]
        [SerializeToScript(null, false)]
        public string ExistingFieldname
        {
            get
            {
                return existingFieldname;
            }
            set
            {
                existingFieldname = value;
            }
        }

        [ShowConfiguration(typeof(FieldnameConfiguration), "", "", "Please specify the field name of the field to create:", 0)]
        [Configurable(ConfigurationType.Fieldname)]
        [Browsable(true)]
        [SerializeToScript(null, false)]
        public string NewFieldname
        {
            get
            {
                return newFieldname;
            }
            set
            {
                newFieldname = value;
            }
        }

        private ValidationPhoneFax validation = new ValidationPhoneFax();

        /// <summary>
        /// Optional; when null the corrected strings fall back to the uncorrected text.
        /// </summary>
        internal IPreCorrectionProvider preCorrection;
        [ShowConfiguration(typeof(ObjectConfiguration), "", "Precorrections", "", 0, typeof(IPreCorrectionProvider))]
        [SerializeToScript(null, true)]
        public object PreCorrection
        {
            get
            {
                return preCorrection;
            }
            set
            {
                // The 'as' cast turns any object that does not implement IPreCorrectionProvider
                // into null, which switches off the corrections in GetResults.
                preCorrection = value as IPreCorrectionProvider;
            }
        }


        public override string ToString()
        {
            return "Try to get a Phone or Fax number by the field contents of the relatet field";
        }


        /// <summary>
        /// Erstellt das neue Feld (Telefon o. Fax), das anhand des Textes des vorhandenen Feldes zu ermitteln ist
        /// </summary>
        /// <param name="item"></param>
        public override bool GetResults(OcrItem item)
        { 
            // _results and Page are inherited. Without a result set or an item nothing can be
            // compared, so no result is reported.
            if (_results != null && item != null)
            {
                if (string.IsNullOrEmpty(newFieldname) || string.IsNullOrEmpty(existingFieldname))
                    return false;

                // Stops when the new field is already present on this page but the field it would
                // be derived from is not.
                if (_results.ContainsField(newFieldname, Page) && !_results.ContainsField(existingFieldname, Page))
                    return false;

                // PhoneNo vom Grundfeld
                RecognitionResult existingResult = _results.GetResult(existingFieldname, Page);
                if (existingResult == null) return false;
                string phoneNo;
                phoneNo = existingResult.Text.Replace(" ", "");
                // Spaces are removed first, so '0211 123' counts as 7 characters. A reference
                // shorter than 5 ends the search.
                if (phoneNo.Length < 5) return false;

                // FaxNo vom zu recognizenden OcrItem
                string faxNo;
                faxNo = item.Text.Replace(" ", "");
                // Rejects items clearly shorter than the phone number. With a 12-character phone
                // number, a 7-character item fails because 7 + 4 < 12, while an 8-character item
                // passes.
                if (faxNo.Length +4 < phoneNo.Length) return false;


                string faxNoCorrected;
                faxNoCorrected = faxNo;
                string phoneNoCorrected;
                phoneNoCorrected = phoneNo;

                // Default-Korrekturen anwenden:
                if (preCorrection != null)
                {
                    // Corrections run on the space-stripped texts before the regex below, so the
                    // corrected strings keep any prefix and punctuation that the regex would
                    // remove.
                    faxNoCorrected = preCorrection.Correct(faxNo);
                    phoneNoCorrected = preCorrection.Correct(phoneNo);
                }

                // -----------------------------
                // String aufbereiten
                faxNo = System.Text.RegularExpressions.Regex.Replace(faxNo, @"\.|-|&|,| |\:|\>|\*|'|\<|!|\(|\)|^(00|\+)[1-9][0-9]|\/|\D", "");
                // Keeps only digits, and a leading '+' or '00' followed by two digits is removed
                // as a whole. So '+49211123456' becomes '211123456', and '0049211123456' gives the
                // same result.
                phoneNo = System.Text.RegularExpressions.Regex.Replace(phoneNo, @"\.|-|&|,| |\:|\>|\*|'|\<|!|\(|\)|^(00|\+)[1-9][0-9]|\/|\D", "");
                // -----------------------------

                if (faxNo.Length < 4 || phoneNo.Length < 4 || phoneNoCorrected.Length <4 || faxNoCorrected.Length < 4) return false;

                String cut;
                string corcut;
                // cut is the four-digit prefix of the cleaned phone number; corcut is the first
                // four characters of the corrected but uncleaned one.
                cut = phoneNo.Substring(0, 4);
                corcut = phoneNoCorrected.Substring(0, 4) ;

                // The item matches if its cleaned or corrected form starts with either prefix. Its
                // cleaned length must then lie within two of the cleaned phone length: for 10
                // phone digits, 8 to 12 are accepted.
                if ((faxNo.StartsWith(cut) || faxNoCorrected.StartsWith(cut)) || (faxNo.StartsWith(corcut) || faxNoCorrected.StartsWith(corcut)))
                    if (faxNo.Length >= phoneNo.Length - 2 && faxNo.Length < phoneNo.Length + 3)
                    { 
                       if(validation.Validate(faxNo))
                       {
                            if (item.Text.IndexOf(cut) > -1)
                            {
                                {
                                    // The stored text is the item's full original text passed
                                    // through NormalizePhoneFax, not the cleaned digits.
                                    _results.AddResult(CreateRecognitionResult(item.Text.NormalizePhoneFax(), newFieldname, RecognitionType.MainData, item), false);
                                }
                            }
                            else
                            {
                                _results.AddResult(CreateRecognitionResult(item.Text.NormalizePhoneFax(), newFieldname, RecognitionType.MainData, item), false);
                            }
                            // True is returned once the new field has been added; every failed
                            // check above leads to false.
                            return true;
                        }
                    }
            }
            return false;
        }
    }
}

/*
 * Post-validation rule that re-reads one field's region with Nuance and accepts the field only if
 * the letters obtained pass a confidence check. Validate finds the result named FieldName and
 * requires the page image to exist. It then fills the result's Letters through
 * Statics.NuanceRecognition.SaveLettersToRecognitionResult, using the page DPI, German and FILTER.
 * CheckLetters makes the decision: with CheckIndex -1 every letter must be valid and may be
 * compared with the linked OCR item or the field text; otherwise only one position is checked.
 * Configured properties are serialized to script and copied by Clone.
 */
using valreza.AF.Common;
using valreza.AF.Common.Attributes;
using valreza.AF.Common.Extensions;
using valreza.AF.Common.PageOcr;
using valreza.CaptureThis.Common.Recognition;
using valreza.Recognition;
using valreza.Recognition.Attributes;
using valreza.Recognition.PostValidation;
using Nuance.OmniPage.CSDK.ArgTypes;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using ConfigurationForms = valreza.Recognition.ConfigurationForms;

namespace valreza.OcrRecognition.PostValidation
{
    public class ResultConfidenceValidationRule : PostValidationRuleBase
    {
        public override string ToString()
        {
            return "Get the field confidence";
        }

        private string fieldName;
        [SerializeToScript]
        [ShowConfiguration(typeof(ConfigurationForms.FieldnameConfiguration), "", "", "The Fieldname:", 0)]
        [Configurable(ConfigurationType.Fieldname)]
        public string FieldName { get { return fieldName; } set { fieldName = value; } }

        /// <summary>
        /// -1 means every letter is checked. Any other value is a zero-based index into both
        /// Letters and Text.
        /// </summary>
        private int checkIndex = -1;

        [ShowConfiguration(typeof(ConfigurationForms.IntegerConfiguration), "", "", "Check the index(-1 for all)", 1)]
        [SerializeToScript]
        public int CheckIndex { get { return checkIndex; } set { checkIndex = value; } }


        /// <summary>
        /// When true, the Unicode replacement character is tolerated and the letters are compared
        /// against the linked OCR item or the field text.
        /// </summary>
        private bool compareValues = true;

        [ShowConfiguration(typeof(ConfigurationForms.BooleanConfiguration), "", "", "Compare Values:", 2)]
        [SerializeToScript]
        public bool CompareValues { get { return compareValues; } set { compareValues = value; } }

        /// <summary>
        /// Has no serialization or configuration attributes and is not copied by Clone, so a clone
        /// uses this default combination.
        /// </summary>
        public CHR_FILTER FILTER { get; set; } = CHR_FILTER.CHR_FILTER_NO_FORMAT_ATTRIBUTE
                                                                            | CHR_FILTER.CHR_FILTER_NO_SUSPECTS
                                            | CHR_FILTER.CHR_FILTER_NO_DAWG;

        private bool enlargeRegion = false;

        [ShowConfiguration(typeof(ConfigurationForms.BooleanConfiguration), "", "", "Enlarge region:", 4)]
        [SerializeToScript]
        public bool EnlargeRegion { get { return enlargeRegion; } set { enlargeRegion = value; } }

        /// <summary>
        /// Returns false for a null or empty list, a field name with no match, or an image file
        /// that does not exist.
        /// </summary>
        public override bool Validate(List<RecognitionResult> result)
        {
            if (result != null && result.Count > 0)
            {
                RecognitionResult resultAn = result.FirstOrDefault(c => c.ItemName == fieldName);
                RecognitionObjectProcessingDetail detail = null;

                if (resultAn != null)
                {
                    string filename = Results.ImageFileName;

                    if (!File.Exists(filename))
                    {
                        return false;
                    }

                    if (Testmode)
                    {
                        AddDetail("Checking result:" + resultAn.ItemName, null);
                    }

                    if (!enlargeRegion)
                    {

                        // The DPI values are taken from the page of the first result in the list,
                        // and the letters are read with German as the active language.
                        Statics.NuanceRecognition.SaveLettersToRecognitionResult(resultAn, filename, ((SinglePageResultReaderBase)ocrResults.GetPage(result.ElementAt(0).Page)).DpiX, ((SinglePageResultReaderBase)ocrResults.GetPage(result.ElementAt(0).Page)).DpiY, ActiveLanguages.German, GetFilter());
                        if (Testmode)
                        {
                            AddDetail("Created Letterfs for region", resultAn.Region, detail);
                        }
                    }
                    else
                    {
                        // The enlarged variant passes ScaleAll and returns the region actually
                        // read. That region is used only for the test-mode detail.
                        Rectangle enlargedRegion = Statics.NuanceRecognition.SaveLettersToRecognitionResult(resultAn, filename, ((SinglePageResultReaderBase)ocrResults.GetPage(result.ElementAt(0).Page)).DpiX, ((SinglePageResultReaderBase)ocrResults.GetPage(result.ElementAt(0).Page)).DpiY, ActiveLanguages.German, ScaleOptions.ScaleAll, null, GetFilter());
                        if (Testmode)
                        {
                            AddDetail("Created Letterfs for region", enlargedRegion, detail);
                        }
                    }

                    return CheckLetters(resultAn, detail);
                }
            }

            return false;
        }

        private CHR_FILTER GetFilter()
        {
            return FILTER;
        }

        /// <summary>
        /// Returns false when no letters were produced. Any exception inside the checks, such as an
        /// index outside Text, also yields false through the catch.
        /// </summary>
        private bool CheckLetters(RecognitionResult result, RecognitionObjectProcessingDetail detail)
        {
            bool isThere = false;
            if (result.Letters == null)
            {
                if (Testmode)
                {
                    AddDetail("Found no letters for region", null);
                }
                return false;
            }
            else
            {
                try
                {
                    if (checkIndex == -1)
                    {
                        // Colons are always ignored, and character 65533 (the Unicode replacement
                        // character) is ignored only when values are compared. A single invalid
                        // letter fails the field.
                        foreach (OcrLetter letter in result.Letters)
                        {
                            if (letter.Letter == ':')
                            {
                                continue;
                            }
                            if (letter.Letter == (char)65533 && compareValues)
                            {
                                continue;
                            }

                            if (!letter.Valid)
                            {
                                isThere = false;
                                return false;
                            }
                        }

                        // Comparisons are tried in order against the linked item: all letters,
                        // then letters without spaces, then letters without spaces and dots
                        // against the linked text with special characters removed. If all three
                        // fail, the fallback below requires exact equality with result.Text.
                        if (compareValues)
                        {
                            var checkedOutput = true;
                            var linkedOcrItems = result.LinkedOcrItem;
                            var letters = result.Letters;
                            checkedOutput = false;
                            checkedOutput = CheckLettersForOcrItem(linkedOcrItems, letters);


                            if (!checkedOutput)
                            {
                                checkedOutput = CheckLettersForOcrItem(linkedOcrItems, letters.Where(c => c.Letter != ' ').ToArray());
                            }

                            if (!checkedOutput && linkedOcrItems != null)
                            {
                                // This call reads LinkedOcrItem.Text directly, so it is skipped
                                // when there is no linked item.
                                checkedOutput = CheckLettersForOcrItem(letters.Where(c => c.Letter != ' ' && c.Letter != '.').ToArray(), linkedOcrItems.Text.RemoveSpecialChars(true));
                            }

                            if (!checkedOutput)
                            {
                                // Both lengths must match before comparing. For example, Letters
                                // "12a" against Text "12b" have equal length but differ at index
                                // 2, so the field fails.
                                if (result.Letters.Length != result.Text.Length)
                                {
                                    isThere = false;
                                    return false;
                                }

                                int i = 0;
                                foreach (OcrLetter letter in result.Letters)
                                {
                                    if (letter.Letter != result.Text[i])
                                    {
                                        isThere = false;
                                        return false;
                                    }
                                    i++;
                                }
                            }
                        }
                    }
                    else
                    {
                        // An index beyond either Letters or Text fails. Otherwise that one letter
                        // must be valid and equal the text character at the same position.
                        if (result.Letters.Length - 1 < checkIndex)
                        {
                            isThere = false;
                            return false;
                        }

                        if (result.Text.Length - 1 < checkIndex)
                        {
                            isThere = false;
                            return false;
                        }

                        if (!result.Letters[checkIndex].Valid)
                        {
                            isThere = false;
                            return false;
                        }

                        if (result.Letters[checkIndex].Letter != result.Text[checkIndex])
                        {
                            isThere = false;
                            return false;
                        }
                    }

                    isThere = true;
                }
                catch
                {
                    isThere = false;
                }
            }

            return isThere;
        }

        /// <summary>
        /// Returns false for a null item, so Validate moves on to its next comparison.
        /// </summary>
        private static bool CheckLettersForOcrItem(OcrItem linkedOcrItems, OcrLetter[] letters)
        {
            if (linkedOcrItems == null) return false;

            var replacedText = linkedOcrItems.Text;
            return CheckLettersForOcrItem(letters, replacedText);
        }

        /// <summary>
        /// Walks the letters and the text in step. A space letter is accepted where the text has
        /// '.' or ','. A mismatch on a final '/' ends with success, so "ABC" against "AB/" passes.
        /// A null or empty text returns true, and text beyond the last letter is not checked.
        /// Letters past the end of the text compare with '\0' and fail.
        /// </summary>
        public static bool CheckLettersForOcrItem(OcrLetter[] letters, string text)
        {
            bool isOk = true;
            if (!string.IsNullOrEmpty(text))
            {
                int textPos = 0;

                foreach (OcrLetter letter in letters)
                {
                    char textLetter = text.ElementAtOrDefault(textPos);

                    if (letter.Letter != textLetter)
                    {
                        if ((textLetter == '.' || textLetter == ',') && letter.Letter == ' ')
                        {
                            textPos++;
                            continue;
                        }

                        if (textLetter == '/' && textPos + 1 == text.Length)
                        {
                            break;
                        }

                        isOk = false;
                        break;
                    }

                    textPos++;
                }
            }

            return isOk;
        }

        /// <summary>
        /// The new instance receives FieldName, CheckIndex, EnlargeRegion and CompareValues from
        /// this one.
        /// </summary>
        public override object Clone()
        {
            var copy = new ResultConfidenceValidationRule();
            copy.FieldName = this.FieldName;
            copy.CheckIndex = this.CheckIndex;
            copy.EnlargeRegion = this.EnlargeRegion;
            copy.CompareValues = this.CompareValues;
            return copy;
        }
    }
}

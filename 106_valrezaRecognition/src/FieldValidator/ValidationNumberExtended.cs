/*
 * Accepts an OCR item as a number, either a plain digit run or a grouped number such as 1,234,567.
 * Validate first tries the raw text and then, if a preCorrection is set, the corrected text. A raw
 * match yields a Data result at confidence 100, while a corrected match passes the corrected text
 * with RecognitionSource.Correction. RemoveStartingChar switches to a digit pattern with no start
 * anchor, so the text only has to end in digits. Anything that fits no check returns null.
 */
using System;
using System.Linq;
using System.Xml.Serialization;

using valreza.CaptureThis.Common.Extensions;

using valreza.Recognition.FieldValidator;

using valreza.AF.Common;
using valreza.AF.Common.Attributes;
using valreza.AF.Common.PageOcr;
using System.Text.RegularExpressions;

using valreza.CaptureThis.Common.Recognition;
using System.Globalization;

namespace valreza.Recognition.FieldValidator
{
    /// <summary>
    /// Like the ValidationNumber, but filters the starting character
    /// via regexes
    /// </summary>
    [Serializable]
    public class ValidationNumberExtended : FieldValidationBase
    {

        public override string ToString()
        {
            return "NumberExtended";
        }
        /// <summary>
        /// A grouped number must first parse as Int32 under one of three cultures, so grouped
        /// values beyond int.MaxValue are rejected, while plain digit runs of up to 50 digits pass
        /// the regex without any parsing.
        /// </summary>
        public override RecognitionResult Validate(OcrItem Item, string Fieldname, bool RemoveStartingChar)
        {
            string itemText = Item.Text;
            int x;
            // Without RemoveStartingChar the whole text must be digits, e.g. "00012345" passes but
            // "Nr.123" does not.
            if (RemoveStartingChar == false)
            {
                if (Regex.IsMatch(itemText, "^[0-9]{1,50}$"))
                {
                    return Item.ToRecognitionResult(Fieldname, 100, RecognitionType.Data);
                }
                else if (int.TryParse(itemText, NumberStyles.Number, CultureInfo.InstalledUICulture, out x) || int.TryParse(itemText, NumberStyles.Number, CultureInfo.CurrentCulture, out x) || int.TryParse(itemText, NumberStyles.Number, CultureInfo.InvariantCulture, out x))
                {
                    // Parsing alone does not check grouping: "1,2345" parses invariantly as 12345,
                    // but it splits into "1" and "2345" and fails the last-group length rule.
                    string[] numbers = itemText.Split(new char[] { ',', ' ', '.' });
                    bool cNumber = true;
                    // Grouping rules are a first group of 1-3 characters not starting with '0', a
                    // last group of 1-3 characters, and every middle group exactly 3; e.g.
                    // "12,345,678" splits into "12", "345", "678" and passes.
                    if (string.IsNullOrEmpty(numbers[0]))
                        cNumber = false;
                    else
                    {
                        if (numbers[0].Length < 1 || numbers[0].Length > 3)
                            cNumber = false;
                        if (numbers.Last().Length < 1 || numbers.Last().Length > 3)
                            cNumber = false;
                        // Indexing is possible here because the empty first group was excluded
                        // above; a leading zero, as in "0,123", marks the text as no number.
                        if (numbers[0][0] == '0')
                            cNumber = false;
                        if (numbers.Length > 2) 
                        {
                            for(int i = 1; i < numbers.Length - 1; i ++)
                            {
                                if (numbers[i].Length != 3)
                                    cNumber = false;
                            }
                        }
                    }
                    if (cNumber) 
                        return Item.ToRecognitionResult(Fieldname, 100, RecognitionType.Data);
                }
                // Reached when the raw text matched nothing; the same two checks are repeated on
                // the corrected text.
                if (preCorrection != null)
                {
                    itemText = preCorrection.Correct(itemText);
                    if (itemText == "") //regexp matched, but after baseline correction the text got deleted. 
                        return null;
                    if (Regex.IsMatch(itemText, "^[0-9]{1,50}$"))
                    {
                        // Corrected matches pass itemText as the value and give no confidence
                        // argument, unlike the raw-text returns.
                        return Item.ToRecognitionResult(Fieldname, itemText, RecognitionType.Data, RecognitionSource.Correction);
                    }
                    else if (int.TryParse(itemText, NumberStyles.Number, CultureInfo.InstalledUICulture, out x) || int.TryParse(itemText, NumberStyles.Number, CultureInfo.CurrentCulture, out x) || int.TryParse(itemText, NumberStyles.Number, CultureInfo.InvariantCulture, out x))
                    {
                        string[] numbers = itemText.Split(new char[] { ',', ' ', '.' });
                        bool cNumber = true;
                        if (string.IsNullOrEmpty(numbers[0]))
                            cNumber = false;
                        if (numbers[0].Length < 1 || numbers[0].Length > 3)
                            cNumber = false;
                        if (numbers.Last().Length < 1 || numbers.Last().Length > 3)
                            cNumber = false;
                        // The extra emptiness check guards the indexing, because the empty test
                        // above only sets cNumber and does not skip the later tests.
                        if (!string.IsNullOrEmpty(numbers[0]) && numbers[0][0] == '0')
                            cNumber = false;
                        if (numbers.Length > 2) 
                        {
                            for(int i = 1; i < numbers.Length - 1; i ++)
                            {
                                if (numbers[i].Length != 3)
                                    cNumber = false;
                            }
                        }
                        if (cNumber)
                            return Item.ToRecognitionResult(Fieldname, itemText, RecognitionType.Data, RecognitionSource.Correction);
                    }
                }
            }
            else
            {   //needs different regexp to remove starter character
                // With no start anchor, any text ending in a digit passes, e.g. "Nr.12345" or
                // "A1"; no stripped value is passed to the result.
                if (Regex.IsMatch(itemText, "[0-9]{1,50}$"))
                {
                    return Item.ToRecognitionResult(Fieldname, 100, RecognitionType.Data);
                }
                else if (int.TryParse(itemText, NumberStyles.Number, CultureInfo.InstalledUICulture, out x) || int.TryParse(itemText, NumberStyles.Number, CultureInfo.CurrentCulture, out x) || int.TryParse(itemText, NumberStyles.Number, CultureInfo.InvariantCulture, out x))
                {
                    // Reached only for text that does not end in a digit but still parses, such as
                    // text with trailing whitespace; "1,234 " splits into a final empty group and
                    // fails.
                    string[] numbers = itemText.Split(new char[] { ',', ' ', '.' });
                    bool cNumber = true;
                    // This block has no separate empty check on the first group; an empty
                    // numbers[0] still fails this length test and is guarded at the '0' test.
                    if (numbers[0].Length < 1 || numbers[0].Length > 3)
                        cNumber = false;
                    if (numbers.Last().Length < 1 || numbers.Last().Length > 3)
                        cNumber = false;
                    if (!string.IsNullOrEmpty(numbers[0]) && numbers[0][0] == '0')
                        cNumber = false;
                    if (numbers.Length > 2) 
                    {
                        for(int i = 1; i < numbers.Length - 1; i ++)
                        {
                            if (numbers[i].Length != 3)
                                cNumber = false;
                        }
                    }
                    if (cNumber)
                        return Item.ToRecognitionResult(Fieldname, 100, RecognitionType.Data);
                }
                if (preCorrection != null)
                {
                    // A corrected text that becomes empty fails both checks and ends at the final
                    // null.
                    itemText = preCorrection.Correct(itemText);
                    // In this branch a match after correction also returns the corrected value
                    // and the Correction source.
                    if (Regex.IsMatch(itemText, "[0-9]{1,50}$"))
                    {
                        return Item.ToRecognitionResult(Fieldname, itemText, RecognitionType.Data, RecognitionSource.Correction);
                    }
                    else if (int.TryParse(itemText, NumberStyles.Number, CultureInfo.InstalledUICulture,out x) || int.TryParse(itemText, NumberStyles.Number, CultureInfo.CurrentCulture, out x) || int.TryParse(itemText, NumberStyles.Number, CultureInfo.InvariantCulture, out x))
                    {
                        string[] numbers = itemText.Split(new char[] { ',', ' ', '.'  });
                        bool cNumber = true;
                        if (string.IsNullOrEmpty(numbers[0]))
                            cNumber = false;
                        if (numbers[0].Length < 1 || numbers[0].Length > 3)
                            cNumber = false;
                        if (numbers.Last().Length < 1 || numbers.Last().Length > 3)
                            cNumber = false;
                        if (!string.IsNullOrEmpty(numbers[0]) && numbers[0][0] == '0')
                            cNumber = false;
                        if (numbers.Length > 2) 
                        {
                            for(int i = 1; i < numbers.Length - 1; i ++)
                            {
                                if (numbers[i].Length != 3)
                                    cNumber = false;
                            }
                        }
                        if (cNumber)
                            return Item.ToRecognitionResult(Fieldname, itemText, RecognitionType.Data, RecognitionSource.Correction);
                    }
                }
            }
            // Null signals that neither the raw nor the corrected text is a number.
            return null;
        }
    }
}

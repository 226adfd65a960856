/*
 * Filters and repairs the OCR words on every page of a multi-page result. Each page's words are
 * walked once: a word is dropped when its region is too tall, when its text is an unwanted token,
 * or when it is a long run of one filler character. Otherwise control characters and U+FFFD are
 * stripped in place, and words left blank are dropped. Any change triggers
 * InitializeOcrWordsAndLines on that page so its derived word and line data match the new words.
 */
using System.Drawing;
using System.Linq;
using valreza.AF.Common.Extensions;
using valreza.AF.Common.Logging;
using valreza.AF.Common.PageOcr;

namespace valreza.OcrRecognition
{
    public class OcrWordControlCharactersCleaner
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(OcrWordControlCharactersCleaner));

        public void Cleanup(MultiPageResultReader multiPageResultReader)
        {
            foreach (SinglePageResultReader singlePageResultReader in multiPageResultReader)
            {
                Cleanup(singlePageResultReader);
            }
        }

        private static void Cleanup(SinglePageResultReader singlePageResultReader)
        {        
            // Set by any drop or text edit, and only then is the page reinitialized at the end.
            bool möpsteBereinigen = false;
            var cleanedOcrWords = new System.Collections.Generic.List<OcrItem>();
            var unwantedWords = new[] { "°" };
            var unwantedChars = new[] { '*', '-', '_', '#'};

            foreach (var current in singlePageResultReader.Words)
            {
                if (current.Region.Height > 1133)
                {
                    _log.Warn($"Remove {current} from Page {singlePageResultReader.Page} by Height {current.Region.Height} Twips");
                    möpsteBereinigen = true;
                    continue;
                }
                else
                {
                    // Tall but short words go without a log entry: height 900 with text "I" is
                    // dropped, while height 900 with "Inv" stays.
                    if (current.Region.Height > 800 && current.Text.Length <= 2)
                    {
                        möpsteBereinigen = true;
                        continue;
                    }
                }

                var currentText = current.Text;
                if (unwantedWords.Contains(currentText))
                {
                    _log.Warn($"Remove {current} from Page {singlePageResultReader.Page}");
                    möpsteBereinigen = true;
                    continue;
                }

                // Fifteen or more copies of a single listed character, such as a row of dashes,
                // count as filler; mixed text like "-*-*" is kept.
                if (IsRepeatingCharacter(current.Text, 15, unwantedChars))
                {
                    string shortText = current.Text.SubstringWithLengthCheck(15) + "...";
                    _log.Warn($"Repeating character identified. Remove {shortText} from Page {singlePageResultReader.Page}");
                    möpsteBereinigen = true;
                    continue;
                }

                // For example "Ab\tc" becomes "Abc"; the word object itself is edited, not copied.
                var betterText = new string(currentText.Where(c => !char.IsControl(c) && c != '\uFFFD').ToArray());
                if (currentText != betterText)
                {
                    _log.Warn($"Remove {current} from Page {singlePageResultReader.Page}");
                    möpsteBereinigen = true;
                    current.Text = betterText;
                }

                if (!string.IsNullOrWhiteSpace(current.Text))
                {
                    cleanedOcrWords.Add(current);
                }
                else
                {
                    current.Region = Rectangle.Empty;
                }
            }

            // The array is replaced only when words were dropped; pages with edits alone keep
            // their array but are still reinitialized below.
            if (cleanedOcrWords.Count < singlePageResultReader.Words.Length)
            {
                möpsteBereinigen = true;
                singlePageResultReader.Words = cleanedOcrWords.ToArray();
            }

            if (möpsteBereinigen)
            {
                singlePageResultReader.InitializeOcrWordsAndLines();
            }
        }

        /// <summary>
        /// True only when the string has at least miniumCharacterCount characters and all of them
        /// equal one entry of charsToCheck.
        /// </summary>
        private static bool IsRepeatingCharacter(string stringToCheck, int miniumCharacterCount, char[] charsToCheck)
        {
            if (stringToCheck.Length < miniumCharacterCount)
            {
                return false;
            }

            for (int i = 0; i < charsToCheck.Length; i++)
            {
                if (stringToCheck.All(c => c == charsToCheck[i]))
                {
                    return true;
                }
            }
            return false;
        }
    }
}

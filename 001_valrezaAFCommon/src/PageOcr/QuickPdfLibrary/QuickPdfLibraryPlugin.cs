/*
 * Parses a line-based text export into SinglePageResultReader pages. A line matching "> VALREZA
 * Quick PDF Page:" opens a new page and supplies its number and its size in inches. Every other
 * line is a comma-separated record holding a font, a size, four corner coordinates and a quoted
 * text. Records become OcrItems, collected until the next header or the end of input. ClosePage
 * then cleans, deduplicates, merges and joins them and lets the reader build lines and word
 * groups. The file, stream and string entry points all feed ReadStream and log any exception
 * before rethrowing it.
 */
using valreza.AF.Common.Extensions;
using valreza.AF.Common.Logging;
using valreza.AF.Common.PageOcr.Nuance;
using valreza.AF.Common.PageOcr.QuickPdfLibrary;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;

namespace valreza.AF.Common.PageOcr.QuickPdfLibrary
{
  [Serializable]
    public class QuickPdfLibraryPlugin : IOcrPlugin, IMultiPageResultReader, ISinglePageResultReader
    {

        private static readonly ILog _log = LogManager.GetLogger(typeof(QuickPdfLibraryPlugin));
        private OcrItem[] words;

        /// <summary>
        /// throw; after logging passes the original exception on with its stack trace.
        /// </summary>
        public List<SinglePageResultReader> CreateOcr(string ocrFile, int page, int maxWords)
        {
            if (string.IsNullOrEmpty(ocrFile))
            {
                throw new ArgumentNullException("XmlFile");
            }
            if (!File.Exists(ocrFile))
            {
                throw new FileNotFoundException(ocrFile);
            }
            try
            {
                using (StreamReader reader = new StreamReader(ocrFile))
                {
                    return this.ReadStream(reader, page, maxWords);
                }
            }
            catch (Exception exception)
            {
                _log.Error(exception);
                throw;
            }
        }

        /// <summary>
        /// Splits a record into fields: everything before the first quote-comma pair, then the next
        /// comma-delimited field, then up to nine more, and finally the rest with its first and
        /// last character removed. A complete record gives 12 entries with the text at index 11. A
        /// rest of "Hi" in quotes gives Hi, and a rest of two characters or fewer gives an empty
        /// text. On an exception the rest is logged and the fields found so far are returned.
        /// </summary>
        internal List<string> SplitLine(string line)
        {
            string rest = line;
            List<string> list = new List<string>();
            try
            {
                Match match = Regex.Match(rest, "\",");
                list.Add(rest.Substring(0, match.Index));
                rest = rest.Substring(match.Index + 2);
                match = Regex.Match(rest, ",");
                list.Add(rest.Substring(0, match.Index));
                rest = rest.Substring(match.Index + 1);
                for (int i = 0; i < 9; i++)
                {
                    match = Regex.Match(rest, ",");
                    list.Add(rest.Substring(0, match.Index));
                    int nextIndex = match.Index + 1;
                    if (nextIndex > rest.Length)
                    {
                        break;
                    }
                    rest = rest.Substring(nextIndex);
                }
                int length = rest.Length - 2;
                if (length < 0)
                {
                    length = 0;
                }
                if (length > 0)
                {
                    string item = rest.Substring(1, length);
                    list.Add(item);
                }
                else
                {
                    list.Add("");
                }
            }
            catch (Exception exception)
            {
                _log.Error(rest, exception);
            }
            return list;
        }

        /// <summary>
        /// Comma as decimal separator; GetDoubleFromPosition turns dots into commas first, so both
        /// spellings are read with this format.
        /// </summary>
        private static NumberFormatInfo GetNumberFormatInfo()
        {
            return new NumberFormatInfo
            {
                CurrencyDecimalSeparator = ",",
                NumberDecimalSeparator = ","
            };
        }

        /// <summary>
        /// Nur für die Schnittstellen-kompatibilität vorhanden
        /// </summary>
        public bool LoadPictureZones
        {
            get { return false; }
            set {}
        }

        /// <summary>
        /// Disposing the StreamReader at the end also closes the caller's stream.
        /// </summary>
        public List<SinglePageResultReader> CreateOcr(Stream stream, int page, int maxWords)
        {
            if (stream == null)
            {
                throw new ArgumentNullException("stream");
            }
            try
            {
                using (StreamReader reader = new StreamReader(stream))
                {
                    return this.ReadStream(reader, page, maxWords);
                }
            }
            catch (Exception exception)
            {
                _log.Error(exception);
                throw;
            }
        }

        public List<SinglePageResultReader> CreateOcrFromText(string text, int page, int maxWords)
        {
            try
            {
                using (StringReader reader = new StringReader(text))
                {
                    return this.ReadStream(reader, page, maxWords);
                }
            }
            catch (Exception exception)
            {
                _log.Error(exception);
                throw;
            }
        }

        /// <summary>
        /// Reads line by line, keeping the page being filled and its words. The page argument is
        /// replaced by each header's number, and items take their page from currentPage. Records
        /// before the first header therefore have no page; CreateOcrItem fails on them, and they
        /// are dropped with a warning.
        /// </summary>
        private List<SinglePageResultReader> ReadStream(TextReader reader, int page, int maxWords = 0)
        {
            List<SinglePageResultReader> list = new List<SinglePageResultReader>();
            SinglePageResultReader currentPage = null;
            List<OcrItem> wordsList = new List<OcrItem>();
            int wordsCount = 0;
            for (string line = reader.ReadLine(); line != null; line = reader.ReadLine())
            {
                // Counts every line since the last header, including short lines and records that
                // fail to split or parse; only NAN records are taken back off.
                wordsCount++;
                // Lines of five or fewer characters carry no record but still count toward
                // maxWords.
                if (!(string.IsNullOrEmpty(line) || (line.Length <= 5)))
                {
                    if (Regex.IsMatch(line, "\\> VALREZA Quick PDF Page\\:"))
                    {
                        if (currentPage != null)
                        {
                            ClosePage(wordsList, currentPage);
                        }
                        wordsList = new List<OcrItem>();
                        currentPage = CreatePage(out page, line);
                        list.Add(currentPage);
                        // continue skips the maxWords check, so a header line never triggers it.
                        wordsCount = 0;
                        continue;
                    }
                    else
                    {
                        List<string> splittedLine = SplitLine(line);
                        // Fewer than 12 fields means SplitLine did not get through the line, which
                        // is then logged and skipped.
                        if (splittedLine.Count >= 12)
                        {
                            string ocrText = splittedLine[11];
                            ocrText = FormatOcrText(ocrText);
                            if (!string.IsNullOrEmpty(ocrText))
                            {
                                // Text that normalizes to whitespace only is skipped before the
                                // maxWords check for this line.
                                if (string.IsNullOrWhiteSpace(ocrText))
                                {
                                    continue;
                                }
                                // A NAN coordinate drops the record and gives back its count, so
                                // the record does not use up maxWords.
                                if (!ContainsNAN(splittedLine))
                                {
                                    // A malformed number in one record drops only that record.
                                    try
                                    {
                                        OcrItem item = CreateOcrItem(page, splittedLine, currentPage, ocrText);
                                        if (item != null)
                                        {
                                            wordsList.Add(item);
                                        }
                                    }
                                    catch (Exception exception)
                                    {
                                        _log.WarnFormat("Current line has an internal error! {0} -> {1}", ocrText + Environment.NewLine, exception);
                                    }
                                }
                                else
                                {
                                    wordsCount--;
                                }
                            }
                        }
                        else
                        {                            
                            _log.ErrorFormat("Current line couldn't be splitted correctly: {0}", line);
                        }
                    }
                }
                // maxWords 0 or less disables the limit. With maxWords 100, the 101st counted line
                // after a header marks the page MaxWordBreakUp and stops reading the whole input,
                // so later pages are never created. The page keeps the words collected so far and
                // is closed below.
                if ((maxWords > 0) && (wordsCount > maxWords) && (currentPage != null))
                {
                    currentPage.InitializationType = OcrInitializeationType.MaxWordBreakUp;
                    _log.Warn(string.Format("Break by WaxWords: {0} on Page {1}", maxWords, page));
                    break;
                }
            }
            // Closes the last page, or the page cut off by maxWords, since no later header closed
            // it.
            if ((currentPage != null) && !currentPage.Initialized)
            {
                ClosePage(wordsList, currentPage);
            }
            return list;
        }

        /// <summary>
        /// Checks only fields 3 to 10, the corner coordinates, for the exact text NAN; a shorter
        /// list stops at its end with false.
        /// </summary>
        private static bool ContainsNAN(List<string> splitted)
        {
            for (int i = 3; i <= 10; i++)
            {
                if (i >= splitted.Count)
                {
                    return false;
                }

                if (splitted[i] == "NAN")
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// The page number is the first run of digits in the header. Width and height in inches go
        /// through InchToTwips, the same conversion CreateOcrItem applies to coordinates. DPI is
        /// fixed at 300.
        /// </summary>
        private static SinglePageResultReader CreatePage(out int page, string text)
        {
            SinglePageResultReader reader = new SinglePageResultReader();
            reader.Page = int.Parse(Regex.Match(text, @"\d{1,10000}").Value);
            page = reader.Page;
            double dWidth = 0;
            double dHeight = 0;
            GetImageSizeInInch(text, out dWidth, out dHeight);
            reader.ImageHeight = dHeight.InchToTwips();
            reader.ImageWidth = dWidth.InchToTwips();
            reader.DpiX = 300;
            reader.DpiY = 300;
            return reader;
        }

        /// <summary>
        /// Reads WIDTH: and HEIGHT: values of one to three integer digits with an optional
        /// fraction, accepts a comma as decimal separator and rounds to four places: "WIDTH:8,5
        /// HEIGHT:11" gives 8.5 and 11. A value that is not found falls back to 8.2667 for width or
        /// 11.6903 for height.
        /// </summary>
        public static void GetImageSizeInInch(string text, out double dWidth, out double dHeight)
        {
            var mWidthHeight = Regex.Match(text, @"WIDTH\:(?<WIDTH>\d{1,3}(,?.?\d*)?) HEIGHT\:(?<HEIGHT>\d{1,3}(,?.?\d*)?)");
            var w = mWidthHeight.Groups["WIDTH"].Value.Replace(",", ".");
            if (!string.IsNullOrWhiteSpace(w))
            {
                dWidth = double.Parse(w, NumberStyles.Any, CultureInfo.InvariantCulture);
                dWidth = Math.Round(dWidth, 4);
            }
            else
            {
                dWidth = 8.2667;
            }

            var h = mWidthHeight.Groups["HEIGHT"].Value.Replace(",", ".");
            if (!string.IsNullOrWhiteSpace(h))
            {
                dHeight = double.Parse(h, NumberStyles.Any, CultureInfo.InvariantCulture);
                dHeight = Math.Round(dHeight, 4);
            }
            else
            {
                dHeight = 11.6903;
            }
        }

        /// <summary>
        /// Each stage works on the list returned by the one before it: lone minus removal,
        /// duplicate removal, word merging and joining. Only the final list becomes the reader's
        /// Words, from which line detection, word groups and lines are built in that order. A page
        /// marked MaxWordBreakUp keeps that type.
        /// </summary>
        private static void ClosePage(List<OcrItem> wordsList, SinglePageResultReader currentPage)
        {
            wordsList = CleanupWords(wordsList);

            OcrItemDuplicateWordDetector wordDetector = new OcrItemDuplicateWordDetector();
            wordsList = wordDetector.RemoveDuplicates(wordsList);

            OcrItemWordMerger wordMerger = new OcrItemWordMerger();
            wordsList = wordMerger.MergeWords(wordsList);

           
            OcrItemListJoin mergeService = new OcrItemListJoin();
            wordsList = mergeService.JoinOCRWords(wordsList);

            currentPage.Words = wordsList.ToArray();
            currentPage.FindOutLines();

            currentPage.InitializeWordGroups();

            currentPage.InitializeLines();

            currentPage.Initialized = true;
            if (currentPage.InitializationType != OcrInitializeationType.MaxWordBreakUp)
            {
                currentPage.InitializationType = OcrInitializeationType.Initialized;
            }
        }

        /// <summary>
        /// Removes single "-" items that share their exact Region.Y with an item made only of two
        /// or more hyphens. With "---" at Y 500, a "-" at Y 500 is removed and one at Y 520 is
        /// kept. The passed list is changed in place.
        /// </summary>
        private static List<OcrItem> CleanupWords(List<OcrItem> wordsList)
        {
            List<OcrItem> wordsLikeMinuxMinus = wordsList.Where(c => c.Text.Length > 1 && c.Text.Contains('-') && c.Text.Replace("-", "").Length == 0).ToList();
            List<OcrItem> wordsToDelete = new List<OcrItem>();
            var wordsWithMinus = wordsList.Where(c => c.Text == "-").ToList();
            if (wordsLikeMinuxMinus.Any() && wordsWithMinus.Any())
            {
                foreach (var itemWithMinus in wordsWithMinus)
                {
                    var itemOnSameLine = wordsLikeMinuxMinus.Any(c => c.Region.Y == itemWithMinus.Region.Y);
                    if (itemOnSameLine)
                    {
                        wordsToDelete.Add(itemWithMinus);
                    }
                }
            }

            foreach (var wordToDelete in wordsToDelete)
            {
                _log.WarnFormat("Removed {0}", wordToDelete);
                wordsList.Remove(wordToDelete);
            }

            return wordsList;
        }

        private static OcrItem CreateOcrItem(int page, List<string> splitted, SinglePageResultReader currentPage, string ocrText)
        {
            string font = splitted[0];
            double fontSize = GetDoubleFromPosition(splitted, 2);
            double y11 = GetDoubleFromPosition(splitted, 3);
            double x11 = GetDoubleFromPosition(splitted, 4);
            double y10 = GetDoubleFromPosition(splitted, 5);
            double x10 = GetDoubleFromPosition(splitted, 6);
            double y01 = GetDoubleFromPosition(splitted, 7);
            double x01 = GetDoubleFromPosition(splitted, 8);
            double y00 = GetDoubleFromPosition(splitted, 9);
            double x00 = GetDoubleFromPosition(splitted, 10);

            // Fields 3, 5, 7 and 9 give the horizontal extent and fields 4, 6, 8 and 10 the
            // vertical extent, each as the maximum and minimum over the four corners.
            double X1 = Math.Max(Math.Max(y11, y10), Math.Max(y01, y00));
            double X2 = Math.Min(Math.Min(y11, y10), Math.Min(y01, y00));
            double Y1 = Math.Max(Math.Max(x11, x10), Math.Max(x01, x00));
            double Y2 = Math.Min(Math.Min(x11, x10), Math.Min(x01, x00));
            double startLeft = X2.InchToTwips();
            // Top is measured from the upper edge by subtracting the highest vertical corner from
            // the page height, both in twips.
            int top = currentPage.ImageHeight - ((int) (Y1.InchToTwips()));
            int left = (int) startLeft;
            int height = (int) (Y1.InchToTwips() - Y2.InchToTwips());
            if (height <= 0)
            {
                _log.Warn("Height is wrong for " + ocrText);
            }
            int width = (int) (X1.InchToTwips() - X2.InchToTwips());
            // A non-positive width is estimated from the text as font size times 20, at least 200,
            // times the character count times 0.8. For "Hello" at size 10 that is 5 × 200 × 0.8 =
            // 800; at size 12 it is 5 × 240 × 0.8 = 960. A non-positive height, by contrast, is
            // only logged.
            if (width <= 0)
            {
                _log.Warn("Width is wrong for " + ocrText);
                if (fontSize <= 0.0)
                {
                    fontSize = 10;
                }
                double inchTwips = fontSize*20.0;
                if (inchTwips <= 0.0)
                {
                    if (height > 0)
                    {
                        inchTwips = height;
                    }
                    else
                    {
                        inchTwips = 14.0*20.0;
                    }
                }
                if (inchTwips < 200)
                {
                    inchTwips = 200;
                }
                width = (int)(((ocrText.Length*inchTwips)) * 0.8);
            }
            if (left == 0)
            {
                left = 1;
            }
            // Bold is set when the font field contains bold in any letter case.
            OcrItem item = new OcrItem()
            {
                Text = ocrText,
                Font = font,
                Bold = ((font.ToLower().Contains("bold")))
            };
            
            item.Region.X = left;
            item.Region.Y = top;
            item.Region.Width = width;
            item.Region.Height = height;
            item.Page = page;
            // The page number from currentPage overrides the one passed in.
            item.Page = currentPage.Page;
            return item;
        }

        /// <summary>
        /// Throws for text that is not a number; ReadStream catches that and drops the record with
        /// a warning.
        /// </summary>
        private static double GetDoubleFromPosition(List<string> splitted, int position)
        {
            string value = splitted[position].Replace('.', ',');
            NumberFormatInfo info = GetNumberFormatInfo();
            return Convert.ToDouble(value, info);
        }

        /// <summary>
        /// MainOcrTextNormalizer does the normalization; a changed text is logged in its old and
        /// new form.
        /// </summary>
        private static string FormatOcrText(string ocrText)
        {
             var result = MainOcrTextNormalizer.Normalize(ocrText);
            if (ocrText != result)
            {
                _log.InfoFormat("Normalized '{0}' to '{1}'", ocrText, result);
            }

            return result;
        }

        public void FindOutLines(SinglePageResultReader reader)
        {
            reader.FindOutLines();
        }

        public OcrType OcrType
        {
            get
            {
                return OcrType.QuickPdf;
            }
        }
    }
}

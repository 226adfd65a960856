/*
 * Merges OCR word boxes that share a baseline and touch or nearly touch into one item. It scans
 * the list in its given order and compares each item only with the last item kept. A merged item
 * is changed in place: the next item's text is appended, its width is stretched to the next item's
 * right edge, and its height becomes the larger of the two. Items merged away are dropped from the
 * returned list, which otherwise holds the same instances as the input.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using valreza.AF.Common.Extensions;
using valreza.AF.Common.Logging;

namespace valreza.AF.Common.PageOcr
{
    public class OcrItemWordMerger : OcrItemListJoin
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(OcrItemWordMerger));

        public List<OcrItem> MergeWords(List<OcrItem> wordsList)
        {
            try
            {
                List<OcrItem> mergedWordsList = new List<OcrItem>();
                OcrItem prevOcrWord = null;
                foreach (var ocrItem in wordsList)
                {
                    if (prevOcrWord != null)
                    {
                        // The tolerance passed to IsSimilar is a third of the kept item's height,
                        // so a word 30 units high gives 10.
                        if (prevOcrWord.Region.Bottom.IsSimilar(ocrItem.Region.Bottom, prevOcrWord.Region.Height / 3))
                        {
                            if (prevOcrWord.Region.Right < ocrItem.Region.Right)
                            {
                                // A positive gap means the boxes overlap and a negative gap means
                                // a space; Math.Abs lets both count. With an average char width of
                                // 80, letterSpace is 10, so anything under 10 units either way
                                // merges. Below a width of 8, letterSpace is 0 and nothing merges.
                                int gap = prevOcrWord.Region.Right - ocrItem.Region.Left;
                                int letterSpace = (int)prevOcrWord.AverageCharWidth / 8;
                                if (Math.Abs(gap) < letterSpace)
                                {
                                    char lastLetter = prevOcrWord.Text.Last();
                                    char nextLetter = ocrItem.Text.First();
                                    // A lowercase letter followed by a capital or a digit is kept
                                    // as a word boundary, as with "total" then "Amount". Empty
                                    // text makes Last or First throw.
                                    if (!(char.IsLower(lastLetter) && (char.IsUpper(nextLetter) || char.IsDigit(nextLetter))))
                                    {
                                        if (!IsSeperator(prevOcrWord.Text))
                                        {
                                            string newText = prevOcrWord.Text + ocrItem.Text;
                                            prevOcrWord.Text = newText;
                                            prevOcrWord.Region.Width = ocrItem.Region.Right - prevOcrWord.Region.Left;
                                            prevOcrWord.Region.Height = Math.Max(ocrItem.Region.Height, prevOcrWord.Region.Height);
                                            // Skipping the add keeps the grown item as the anchor,
                                            // so a run of touching pieces chains into one item.
                                            continue;
                                        }
                                    }
                                }
                            }
                        }
                    }
                    
                    prevOcrWord = ocrItem;
                    mergedWordsList.Add(ocrItem);
                }
                
                return mergedWordsList;
            }
            catch (Exception ex)
            {
                // Items merged before the failure keep their changed text and region in the
                // returned input list.
                _log.Error(ex);
                return wordsList;
            }
        }
    }
}

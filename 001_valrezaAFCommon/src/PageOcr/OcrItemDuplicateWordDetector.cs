/*
 * Removes OCR words that overlap another word whose text contains theirs or is contained in it.
 * Words are visited largest region first, by height and then width. When a visited word overlaps
 * such words, those with shorter text are dropped; the visited word itself is dropped only if none
 * of them was shorter. Any exception is logged, and the untouched input list is returned.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using valreza.AF.Common.Logging;

namespace valreza.AF.Common.PageOcr
{
    public class OcrItemDuplicateWordDetector
    {
        /// <summary>
        /// When this is false, the input list itself is returned, not a copy.
        /// </summary>
        private static bool RemoveDuplicatesByRegion = true;
        private static readonly ILog _log = LogManager.GetLogger(typeof(OcrItemDuplicateWordDetector));

        #region Methods

        public List<OcrItem> RemoveDuplicates(List<OcrItem> wordsList)
        {
            if (RemoveDuplicatesByRegion == false)
            {
                return wordsList;
            }

            try
            {
                var result = wordsList.ToList();

                var wordsListOrdered = wordsList.OrderByDescending(x => x.Region.Height).ThenByDescending(x => x.Region.Width).ToList();

                foreach (OcrItem wordA in wordsListOrdered)
                {
                    // Candidates come from the working copy, so a word already removed is no
                    // longer compared against.
                    var wordsListWithoutWordA = result.Where(x => x != wordA).ToList();
                    var intersectedWords = wordsListWithoutWordA.Where(x => x.Region.IntersectsWith(wordA.Region) && ContainsText(x, wordA)).ToList();

                    if (intersectedWords.Any())
                    {
                        bool removeWordA = true;

                        foreach (OcrItem wordB in intersectedWords)
                        {
                            // Example: "Rechnung" overlapping "Rech" removes "Rech" and keeps
                            // "Rechnung". For two overlapping words with equal text, the one
                            // visited first is removed, and the other then finds no partner.
                            if (wordB.Text.Length < wordA.Text.Length)
                            {
                                result.Remove(wordB);
                                removeWordA = false;
                            }
                        }

                        if (removeWordA)
                        {
                            result.Remove(wordA);
                            _log.WarnFormat("Removed {0} on Page {1} an Region {2}", wordA, wordA.Page, wordA.Region);
                        }
                    }
                }

                return result;
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                return wordsList;
            }
        }

        private static bool ContainsText(OcrItem a, OcrItem b)
        {
            return a.Text.Contains(b.Text) || b.Text.Contains(a.Text);
        }

        #endregion
    }
}

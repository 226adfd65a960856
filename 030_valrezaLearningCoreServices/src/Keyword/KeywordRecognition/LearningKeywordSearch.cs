/*
 * Finds the OCR item on a page that best matches a learned field's keyword. A search rectangle is
 * grown around the stored keyword region, and the OCR items inside it are scored. Scoring is fuzzy
 * while the keyword status is Normal and exact otherwise, fragments are joined within their line,
 * and only results scoring above 90 are ranked and returned. GetKeyword wraps this search with a
 * status check that can switch the field to exact matching, rerun the search and persist the new
 * status. For amount fields, GetAllMatchingKeywords also retries with tax rates swapped inside the
 * keyword.
 */
using valreza.AF.Common.Extensions;
using valreza.AF.Common.Fuzzy;
using valreza.AF.Common.Logging;
using valreza.AF.Common.PageOcr;
using valreza.CaptureThis.Common.Extensions;
using valreza.CaptureThis.Common.Recognition;
using valreza.Imaging;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.Services.Keyword.KeywordCheck;
using valreza.Learning.Domain.Entities.Recognition;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;


namespace valreza.Learning.Core.Services.Keyword.KeywordRecognition
{
    public class LearningKeywordSearch : ILearningKeywordSearch
    {
        /// <summary>
        /// Shared logger for the multiple-keyword notice and for errors swallowed during the
        /// tax-rate retry.
        /// </summary>
        private static readonly ILog _log = LogManager.GetLogger(typeof(LearningKeywordSearch));
        #region public

        /// <summary>
        /// Returns the best-ranked match or null, and may change and save
        /// learningField.KeywordStatus as a side effect.
        /// </summary>
        public OcrItem GetKeyword(SinglePageResultReader reader, LearningField learningField, Field relatedField, ILearningFieldService learningFieldService, LearningParameterConfiguration recogParameters)
        {
            List<OcrItem> matchingKeywords = GetAllMatchingKeywords(reader, learningField, relatedField, recogParameters);

            // The status check runs only for a negative DoctypeFingerprintId; otherwise the stored
            // status is used unchanged and nothing is saved.
            if (learningField.DoctypeFingerprintId < 0)
            {
                IKeywordStatusChecker keywordStatusChecker = new KeywordStatusChecker(recogParameters);
                KeywordStatus status = keywordStatusChecker.CheckKeywordStatus(learningField, matchingKeywords);
                if (status != learningField.KeywordStatus)
                {

                    // GetMatchingItems branches on learningField.KeywordStatus, so the status must
                    // be set before the rerun. The rerun then uses exact matching, its result
                    // replaces the first one, and the final status comes from a second check on
                    // that result.
                    if (learningField.KeywordStatus == KeywordStatus.Normal && status == KeywordStatus.PossiblyUpdated)
                    {
                        learningField.KeywordStatus = status;
                        matchingKeywords = GetAllMatchingKeywords(reader, learningField, relatedField, recogParameters);
                        learningField.KeywordStatus = keywordStatusChecker.CheckKeywordStatus(learningField, matchingKeywords);
                    }
                    else
                    {
                        learningField.KeywordStatus = status;
                    }
                    // The field is saved only when the checked status differed from the stored
                    // one.
                    learningFieldService.UpdateLearningField(learningField);
                }
            }

            OcrItem keywordItem = null;
            if (matchingKeywords != null && matchingKeywords.Any())
            {
                // GetMatchingItems has already sorted the matches, so the first one is the
                // highest-scored.
                keywordItem = matchingKeywords.FirstOrDefault();
                if (matchingKeywords.Count > 1)
                {
                    // The German log line (several keywords found for the field) is written only
                    // when more than one distinct text matched; repeated items with the same text
                    // are not reported.
                    var keywordTexts = matchingKeywords.Select(x => x.Text).Distinct().ToList();
                    if (keywordTexts.Count() > 1)
                    {
                        string xx = string.Join(";", keywordTexts);
                        _log.InfoFormat("Mehrere Schlüsselwörter für {0} gefunden: {1}", relatedField.Name, xx);
                    }
                }
            }
            return keywordItem;
        }

        /// <summary>
        /// Throws on a null reader, learning field or related field. Returns null rather than an
        /// empty list when the keyword is blank, no candidates are found or nothing scores high
        /// enough.
        /// </summary>
        public List<OcrItem> GetAllMatchingKeywords(SinglePageResultReader reader, LearningField learningField, Field relatedField, LearningParameterConfiguration recogParameters)
        {
            if (reader == null)
            {
                throw new ArgumentNullException(nameof(reader));
            }
            if (learningField == null)
            {
                throw new ArgumentNullException(nameof(learningField));
            }
            if (relatedField == null)
            {
                throw new ArgumentNullException(nameof(relatedField));
            }

            // This keyword is compared with candidate text that has been lowercased, stripped of
            // special characters and had its spaces removed.
            string keyword = learningField.KeywordWithOutSpecialChars;
            if (!string.IsNullOrWhiteSpace(keyword))
            {
                Rectangle searchArea = GetKeywordSearchArea(reader, learningField.KeywordRegion, recogParameters);
                OcrItem[] possibleCandidates = reader.GetItemsAtRectangleEqualAllowed(searchArea);
                if (possibleCandidates != null)
                {
                    IEnumerable<OcrItem> matchingItems = GetMatchingItems(possibleCandidates, recogParameters, keyword, learningField.KeywordStatus, learningField.KeywordRegion, reader);
                    if (matchingItems != null && matchingItems.Any())
                    {
                        return matchingItems.ToList();
                    }
                    else
                    {
                 
                        // The tax-rate retry applies only to amount fields and reuses the same
                        // candidates, so the search area is not computed again.
                        if (relatedField.IsAmountType())
                        {
                            try
                            {
                                bool updated = false;
                                // "0.##" drops trailing zeros, so 19.00 gives "19" and 7.50 gives
                                // "7.5"; the decimal separator follows the current culture.
                                string format = "0.##";
                                foreach (var taxRates in recogParameters.TaxRatePairs)
                                {
                                    if (taxRates.Key.HasValue && taxRates.Value.HasValue)
                                    {
                                        string val1 = taxRates.Key.Value.ToString(format);
                                        string val2 = taxRates.Value.Value.ToString(format);
                                        // Pairs that format to the same text are skipped, because
                                        // swapping them would change nothing.
                                        if (val1 != val2 && !string.IsNullOrWhiteSpace(val1) && !string.IsNullOrWhiteSpace(val2))
                                        {
                                            // Only the first pair with either value in the keyword
                                            // is used, and Replace changes every occurrence. With
                                            // the pair (19, 7), "mwst19" becomes "mwst7" and the
                                            // search runs once more.
                                            if (keyword.Contains(val1))
                                            {
                                                keyword = keyword.Replace(val1, val2);
                                                updated = true;
                                                break;
                                            }
                                            else if (keyword.Contains(val2))
                                            {
                                                keyword = keyword.Replace(val2, val1);
                                                updated = true;
                                                break;
                                            }
                                        }
                                    }
                                }
                                if(updated)
                                {
                                    matchingItems = GetMatchingItems(possibleCandidates, recogParameters, keyword, learningField.KeywordStatus, learningField.KeywordRegion, reader);
                                    if (matchingItems != null && matchingItems.Any())
                                    {
                                        return matchingItems.ToList();
                                    }
                                }

                            }
                            catch (Exception ex)
                            {
                                // Any error in the retry is logged and swallowed, so the method
                                // falls through to return null.
                                _log.Error(ex);
                            }

                        }
                    }
                }
            }

            return null;
        }





        #endregion




        #region  private


        /// <summary>
        /// With EnlargeCompleteImage set, the image height is passed as the height factor or
        /// tolerance. With EnlargeByFixedValue, any region of nonzero height then exceeds the
        /// image, so the area spans the full page height.
        /// </summary>
        private Rectangle GetKeywordSearchArea(SinglePageResultReader reader, Rectangle keywordRegion, LearningParameterConfiguration recogParameters)
        {
            Rectangle searchArea = Rectangle.Empty;
            if (recogParameters.EnlargeCompleteImage)
            {
                if (recogParameters.EnlargeKeywordRegionByFactor)
                {
                    searchArea = keywordRegion.Enlarge(reader.ImageHeight, recogParameters.KeywordCandidateSearchWidthFactor, reader.ImageHeight, reader.ImageWidth);
                }
                else
                {
                    searchArea = EnlargeByFixedValue(keywordRegion, reader.ImageHeight, recogParameters.KeywordCandidateSearchWidthTolerance, reader.ImageHeight, reader.ImageWidth);
                }
            }

            // The normal height and width settings are the fallback when complete-image mode is
            // off or produced Rectangle.Empty.
            if (searchArea == Rectangle.Empty)
            {
                if (recogParameters.EnlargeKeywordRegionByFactor)
                {
                    searchArea = keywordRegion.Enlarge(recogParameters.KeywordCandidateSearchHeightFactor, recogParameters.KeywordCandidateSearchWidthFactor, reader.ImageHeight, reader.ImageWidth);
                }
                else
                {
                    searchArea = EnlargeByFixedValue(keywordRegion, recogParameters.KeywordCandidateSearchHeightTolerance, recogParameters.KeywordCandidateSearchWidthTolerance, reader.ImageHeight, reader.ImageWidth);
                }
            }
            return searchArea;
        }


        /// <summary>
        /// Each tolerance is added to the old size, so the new height is Height + tolerance. With
        /// rect (100,200,50x20) and tolerances 10 high and 40 wide, this gives (80,195,90x30)
        /// centred on the old rect.
        /// </summary>
        public static Rectangle EnlargeByFixedValue(Rectangle oldRect, int fixedheightValue, int fixedwidthValue, int imageHeight, int imageWidth)
        {
            // An empty input region yields Empty, which GetKeywordSearchArea also treats as the
            // signal to fall back.
            if (oldRect.Equals(Rectangle.Empty))
                return Rectangle.Empty;

            Rectangle newRect = Rectangle.Empty;

            // Calculate new WxH
            int resultHeight = fixedheightValue;
            int resultWidth = fixedwidthValue;

            // Check that new Width or Height don't become negative and check for max
            if (resultHeight >= 0 && resultWidth >= 0 && imageWidth > 0 && imageHeight > 0)
            {
                // When the grown height would exceed the image, the area spans the full height and
                // is widened around the old centre. In a 1000x800 image, rect (100,200,50x20) with
                // tolerances 800 high and 40 wide becomes (80,0,90x800).
                if (oldRect.Height + resultHeight > imageHeight)
                {
                    if (oldRect.Width + resultWidth > imageWidth)
                        newRect = new Rectangle(0, 0, imageWidth, imageHeight);
                    else
                        newRect = new Rectangle(oldRect.X - resultWidth / 2, 0, oldRect.Width + resultWidth, imageHeight);
                }
                else if (oldRect.Width + resultWidth > imageWidth)
                {
                    // When only the grown width would exceed the image, the area spans the full
                    // width and grows the height around the old centre.
                    if (oldRect.Height + resultHeight > imageHeight)
                        newRect = new Rectangle(0, 0, imageWidth, imageHeight);
                    else
                        newRect = new Rectangle(0, oldRect.Y - resultHeight / 2, imageWidth, oldRect.Height + resultHeight);
                }
                else
                {
                    int x = oldRect.X - resultWidth / 2;
                    x = x < 0 ? 0 : x;

                    int y = oldRect.Y - resultHeight / 2;
                    y = y < 0 ? 0 : y;

                    // Integer division puts any odd pixel on the right or bottom: a width
                    // tolerance of 11 shifts X left by 5 and widens the area by 11.
                    newRect = new Rectangle((oldRect.X - resultWidth / 2), (oldRect.Y - resultHeight / 2), oldRect.Width + resultWidth, oldRect.Height + resultHeight);
                }
            }

            // Make sure that width and height are >= 0
            if (newRect.X < 0)
            {
                int delta = newRect.X;
                newRect.X = 0;
                newRect.Width = newRect.Width + delta;
            }

            if (newRect.Y < 0)
            {
                int delta = newRect.Y;
                newRect.Y = 0;
                newRect.Height = newRect.Height + delta;
            }


            return newRect;
        }

        /// <summary>
        /// Builds and scores every candidate into a list, then returns a lazy ordered query over
        /// it, so the sorting runs again each time the result is enumerated, as it is by both Any
        /// and ToList in the callers.
        /// </summary>
        private IEnumerable<OcrItem> GetMatchingItems(OcrItem[] possibleCandidates, LearningParameterConfiguration recogParameters, string keywordWithOutSpecialChars, KeywordStatus status, Rectangle keywordRegion, SinglePageResultReader reader)
        {
            FuzzySearch fuzzySearch = new FuzzySearch();
            List<MatchItem> matchItems = new List<MatchItem>(possibleCandidates.Length);
            foreach (OcrItem currentCandidate in possibleCandidates)
            {
                MatchItem currentMatchItem = new MatchItem { Item =  currentCandidate};
                string referenceWordFromTraining = keywordWithOutSpecialChars;
                // Candidate text is normalized this way to compare with the stored keyword, which
                // is already free of special characters.
                string wordFromRecognition = currentCandidate.Text.ToLower().RemoveSpecialChars().Replace(" ", "");
                int percentFirst, percentFull, distanceChars, distanceWord;
                switch (status)
                {
                    case KeywordStatus.Normal:
                        // For Normal status, the first output is checked against
                        // KeywordMatchMaxCharDistanceThreshold and the second becomes the score,
                        // but only when both words carry the same digits.
                        fuzzySearch.GetPercentMatchingAndDistance(referenceWordFromTraining, wordFromRecognition, true, out percentFirst, out distanceChars);
                        if (AreDecimalsOK(referenceWordFromTraining, wordFromRecognition))
                        {
                            currentMatchItem.PercentWithoutSpecialChars = (percentFirst <= recogParameters.KeywordMatchMaxCharDistanceThreshold) ? distanceChars : 0;
                        }
                        break;
                    case KeywordStatus.PossiblyUpdated:
                        // PossiblyUpdated and Deleted accept only an exact match of the normalized
                        // text, scored 100.
                        if (wordFromRecognition.Equals(referenceWordFromTraining))
                        {
                            currentMatchItem.PercentWithoutSpecialChars = 100;
                        }
                        break;
                    case KeywordStatus.Deleted:
                        if(wordFromRecognition.Equals(referenceWordFromTraining))
                        {
                            currentMatchItem.PercentWithoutSpecialChars = 100;
                        }
                        break;
                    default:
                        // Any other status value throws.
                        throw new InvalidOperationException();
                }

                // A candidate scoring below the threshold is never added itself; it can only help
                // through the fragment path below. An empty normalized text passes both StartsWith
                // and EndsWith, so it always takes that path.
                if (currentMatchItem.PercentWithoutSpecialChars < recogParameters.KeywordMatchPercentageThreshold)
                {
                    if (referenceWordFromTraining.StartsWith(wordFromRecognition) || referenceWordFromTraining.EndsWith(wordFromRecognition))
                    {
                        var line = reader.GetLine(currentMatchItem.Item.Line);
                        if (line != null)
                        {
                            // Joined items from the line are kept when their space-free text is a
                            // prefix or suffix of the keyword. Their text is not lowercased or
                            // stripped of special characters the way the candidate's text is.
                            var joinedItems = line.InnerItems.ConnectItems2().Where(c => referenceWordFromTraining.StartsWith(c.Text.Replace(" ", "")) || referenceWordFromTraining.EndsWith(c.Text.Replace(" ", "")));
                            foreach (var joinedItem in joinedItems)
                            {
                                fuzzySearch.GetPercentMatchingAndDistance(referenceWordFromTraining, joinedItem.Text.Replace(" ", ""), false, out percentFull, out percentFirst);
                                percentFirst = (percentFull <= recogParameters.KeywordMatchMaxCharDistanceThreshold) ? percentFirst : 0;
                                if (percentFirst >= recogParameters.KeywordMatchPercentageThreshold)
                                {
                                    // Each fragment on the same line rebuilds and rescores the
                                    // line's joined items, so one joined item can be added several
                                    // times.
                                    MatchItem connectedMatchItem = new MatchItem{ Item = joinedItem, Percent = percentFirst};
                                    matchItems.Add(connectedMatchItem);
                                }
                                else
                                {

                                }
                            }
                        }
                    }
                    else
                    {
                    
                    }
                }
                else
                {
                    // A candidate that passed is rescored on its full text, and the distance check
                    // decides whether its score is kept or set to 0.
                    fuzzySearch.GetPercentMatchingAndDistance(referenceWordFromTraining, wordFromRecognition, false, out distanceChars, out distanceWord);
                    currentMatchItem.Percent = (distanceChars <= recogParameters.KeywordMatchMaxCharDistanceThreshold) ? distanceWord : 0;
                    matchItems.Add(currentMatchItem);
                }

            }

            // The fixed cut at 90 applies whatever KeywordMatchPercentageThreshold is. Ties are
            // broken by PercentWithoutSpecialChars and then by centre distance to the learned
            // keyword region, with nearer items first.
            var matchItemsOrdered = matchItems.Where(c => c.Percent > 90).OrderByDescending(c => c.Percent).ThenByDescending(c => c.PercentWithoutSpecialChars).ThenBy(x => x.Region.GetDifferenceVectorLenghtForCenter(keywordRegion));
            IEnumerable<OcrItem> items = matchItemsOrdered.Select(x => x.Item);
            return items;
        }


        /// <summary>
        /// Compares only what RemoveNonNumberChars leaves of each word, so "mwst19" against "mwst7"
        /// compares "19" with "7" and fails.
        /// </summary>
        private bool AreDecimalsOK(string referenceWord, string wordFromRecognition)
        {
            string reference = referenceWord.RemoveNonNumberChars();
            string recog = wordFromRecognition.RemoveNonNumberChars();
            if (reference == recog) { return true; } else return false;
        }

        /// <summary>
        /// Applies KeywordIsSimilar with the configured KeywordMatchPercentageThreshold as the
        /// minimum.
        /// </summary>
        public bool IsKeywordCandidate(string originalKeyword, string keywordToCheck, LearningParameterConfiguration recogParameters)
        {

            return KeywordIsSimilar(originalKeyword, keywordToCheck, recogParameters.KeywordMatchPercentageThreshold);
        }

        /// <summary>
        /// Null or empty input is never similar. Only spaces are removed and case is kept, and a
        /// score exactly equal to minPercent counts as similar.
        /// </summary>
        public bool KeywordIsSimilar(string originalKeyword, string keywordToCheck, int minPercent)
        {
            if (string.IsNullOrEmpty(originalKeyword))
                return false;
            if (string.IsNullOrEmpty(keywordToCheck))
                return false;

            var fuzzySearch = new FuzzySearch();
            var percent = fuzzySearch.GetPercentMatching(keywordToCheck.Replace(" ", ""), originalKeyword.Replace(" ", ""));
            
            if (percent < minPercent)
                return false;

            return true;
        }


        /// <summary>
        /// Returns true when the checked region is not wholly inside the search area built around
        /// the original region by the same rules the keyword search uses.
        /// </summary>
        public bool KeywordOutsideSearchArea(Rectangle originalKeywordRegion, Rectangle keywordRegionToCheck, Field relatedField, SinglePageResultReader reader, LearningParameterConfiguration recogParameters)
        {
            if (reader == null)
                throw new ArgumentNullException(nameof(reader));

            Rectangle originalkeywordRegion = this.GetKeywordSearchArea(reader, originalKeywordRegion, recogParameters);
            Rectangle keywordRegion = originalkeywordRegion;

            return (!keywordRegion.Contains(keywordRegionToCheck));
        }

        #endregion
    }
}

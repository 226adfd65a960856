/*
 * Groups the OCR words of one page into multi-word items by how close they sit on the page. Words
 * are visited in the order set by OcrItemLocationComparer. A word joins an existing group when
 * both the group's grown bounding box and at least one of its members lie within an offset derived
 * from the line height. When a word would join only through a word on another line, the gaps to
 * the nearest words above and below decide. Each group becomes a container OcrItem whose text
 * comes from GetTextFromInnerItems, and only containers with more than two characters are
 * returned.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using valreza.AF.Common.Extensions;
using valreza.AF.Common.Logging;
using valreza.AF.Common.PageOcr;
using valreza.CaptureThis.Common.Classification;
using valreza.CaptureThis.Common.Recognition;
using valreza.Learning.Core.IServices.OrganizationLevel;
using valreza.Learning.Core.ServiceBase;
using valreza.Learning.Data.IRepositories;
using valreza.Learning.Domain.ValueObjects.Recognition;

namespace valreza.Learning.Core.Services.OrganizationLevel
{
    public partial class OrganizationvalreZaRecognitionService : valreza.Learning.Core.IServices.OrganizationLevel
                                                                        .IOrganizationvalreZaRecognitionService
    {
        private static readonly ILog Log = LogManager.GetLogger(typeof(OrganizationvalreZaRecognitionService));


        /// <summary>
        /// Returns true when IsEmptyUnitKey accepts the key or when the key is exactly equal to the
        /// expected one under ordinary string equality.
        /// </summary>
        internal static bool IsUnitKeyEmptyOrEqual(string unitKey, string expectedUnitKey)
        {
            return OrganizationvalreZaMatchResult.IsEmptyUnitKey(unitKey) || unitKey == expectedUnitKey;
        }


        /// <summary>
        /// Treats two classification items as equal when their rated types match and the text of
        /// their OCR items matches, with a missing item or text counting as null.
        /// </summary>
        private class ClassificationItemEqualityComparerByTypeAndOcrText
            : IEqualityComparer<ClassificationItem>
        {
            public bool Equals(ClassificationItem x, ClassificationItem y)
            {
                // Two nulls are equal, while a null and a non-null item are not.
                if (x == null)
                {
                    return y == null;
                }

                if (y == null)
                {
                    return x == null;
                }

                bool typesEqual = x.TypeRating.Type == y.TypeRating.Type;
                bool ocrItemTextsEqual = (x.RecognitionNormalizationItem?.OcrItem?.Text ==
                                          y.RecognitionNormalizationItem?.OcrItem?.Text);

                var result = typesEqual && ocrItemTextsEqual;
                return result;
            }

            public int GetHashCode(ClassificationItem obj)
            {
                // Null text adds nothing to the hash, so two items of the same type that both lack
                // text hash alike, which agrees with Equals.
                int hashCode = obj.TypeRating.Type.GetHashCode();

                string ocrItemText = obj.RecognitionNormalizationItem?.OcrItem?.Text;
                if (ocrItemText != null)
                {
                    hashCode ^= ocrItemText.GetHashCode();
                }

                return hashCode;
            }
        }


        /// <summary>
        /// Holds a word or group rectangle together with a copy grown by the given offsets on every
        /// side. Intersection tests are made on these grown copies.
        /// </summary>
        private class OverlapRectangle : IEquatable<OverlapRectangle>
        {
            public Rectangle Overlap { get; }

            public Rectangle Original { get; }

            public int OffsetHorizontal { get; }

            public int OffsetVertical { get; }

            public OverlapRectangle(Rectangle original, int offsetHorizontal, int offsetVertical)
            {
                Original = original;
                OffsetHorizontal = offsetHorizontal;
                OffsetVertical = offsetVertical;
                Overlap = CreateOverlapRectangle(original, offsetHorizontal, offsetVertical);
            }

            /// <summary>
            /// The other rectangle is grown by the passed offsets before testing, so both sides are
            /// widened. With a horizontal offset of 20, two rectangles on the same row intersect
            /// when their horizontal gap is under 40.
            /// </summary>
            public bool IntersectsWith(Rectangle otherOriginal, int offsetHorizontal, int offsetVertical)
            {
                var otherOverlap = CreateOverlapRectangle(otherOriginal, offsetHorizontal, offsetVertical);
                return Overlap.IntersectsWith(otherOverlap);
            }

            private Rectangle CreateOverlapRectangle(Rectangle rect, int offsetHorizontal, int offsetVertical)
            {
                var inflated = Rectangle.Inflate(rect, offsetHorizontal, offsetVertical);
                return inflated;
            }

            /// <summary>
            /// Equality and hashing use only the grown rectangle, so a key's hash changes whenever
            /// a group's union changes.
            /// </summary>
            public override int GetHashCode()
            {
                return Overlap.GetHashCode();
            }

            public override bool Equals(object obj)
            {
                return Equals(obj as OverlapRectangle);
            }

            public bool Equals(OverlapRectangle other)
            {
                if (other == null)
                {
                    return false;
                }

                return Overlap.Equals(other.Overlap);
            }
        }


        public static List<OcrItem> GetWordGroups(SinglePageResultReader pageReader)
        {
            // Both offsets scale with line height and are truncated to int: a line height of 20
            // gives 15 vertically and 20 horizontally.
            int overlapOffsetVertical = (int)(pageReader.LineHeight * 0.75);
            int overlapOffsetHorizontal = pageReader.LineHeight;

            var ocrItemLocationComparer = new CaptureThis.Common.Recognition.OcrItemLocationComparer();

            // Each key covers a group's union rectangle and maps to the words in that group. A key
            // must be removed and re-added whenever its group grows.
            var overlapRectToOcrItemsMap = new Dictionary<OverlapRectangle, List<OcrItem>>();

            // Words are sorted by the location comparer, so groups are seeded by the words that
            // come earlier in that order.
            foreach (var currentWord in pageReader.Words.OrderBy(x => x, ocrItemLocationComparer))
            {
                var currentWordOverlap =
                    new OverlapRectangle(currentWord.Region, overlapOffsetHorizontal, overlapOffsetVertical);
                bool groupFound = false;

                var foundPairByOverlap = new KeyValuePair<OverlapRectangle, List<OcrItem>>();
                // A group is a candidate only if its grown union reaches the word and at least one
                // member's own grown region also reaches it. The second test stops a word from
                // joining through an empty part of a large union box.
                List<KeyValuePair<OverlapRectangle, List<OcrItem>>> pairsByOverlapList = overlapRectToOcrItemsMap
                                                                                         .Where(r =>
                                                                                             r.Key.IntersectsWith(
                                                                                                 currentWord.Region,
                                                                                                 overlapOffsetHorizontal,
                                                                                                 overlapOffsetVertical
                                                                                             )
                                                                                             && r.Value.Any(groupWord =>
                                                                                                 currentWordOverlap
                                                                                                    .IntersectsWith(
                                                                                                         groupWord.Region,
                                                                                                         overlapOffsetHorizontal,
                                                                                                         overlapOffsetVertical
                                                                                                     )))
                                                                                         .ToList();

                if (pairsByOverlapList.Count == 1)
                {
                    // A single candidate is accepted at once, even if none of its members is on
                    // the word's line; that case is checked further below.
                    foundPairByOverlap = pairsByOverlapList[0];
                    groupFound = true;
                }
                else if (pairsByOverlapList.Count > 1)
                {
                    // With several candidates, the first group holding a word on the same line
                    // wins. If none does, FirstOrDefault yields a default pair with a null Value,
                    // the null-conditional check gives false, and the word starts its own group.
                    foundPairByOverlap =
                        pairsByOverlapList.FirstOrDefault(r => r.Value.Any(x => x.Line == currentWord.Line));
                    groupFound = foundPairByOverlap.Value?.Any(x => x.Line == currentWord.Line) == true;
                }

                //check words from upper line and lower line; combine upper and current word to a label
                if (groupFound && !foundPairByOverlap.Value.Any(x => x.Line == currentWord.Line))
                {
                    // This column runs from the page top down to the word's top edge and has the
                    // word's width. Group members inside it are words stacked above the current
                    // word.
                    var aboveRect = new Rectangle(currentWord.Region.Left, 0, currentWord.Region.Width,
                                                  currentWord.Region.Top);

                    // The member with the largest Y is the closest one above.
                    var aboveWord = foundPairByOverlap.Value
                                                      .Where(x => x.Region.IntersectsWith(aboveRect))
                                                      .OrderByDescending(x => x.Region.Y)
                                                      .FirstOrDefault();

                    // A vertical join needs the nearest member above to lie within the overlap
                    // distance. Otherwise groupFound becomes false and the word starts a new
                    // group.
                    if (aboveWord != null
                        && currentWordOverlap.IntersectsWith(aboveWord.Region, overlapOffsetHorizontal,
                                                             overlapOffsetVertical))
                    {
                        // This column runs from the word's bottom edge to the bottom of the image
                        // and has the word's width.
                        var belowRect = new Rectangle(
                            currentWord.Region.Left,
                            currentWord.Region.Bottom,
                            currentWord.Region.Width,
                            pageReader.ImageHeight - currentWord.Region.Bottom
                        );

                        // The first OCR item by Y inside the column is the nearest word below.
                        var belowWord = pageReader.GetItemsIntersect(belowRect, WordType.Ocr)
                                                  ?.OrderBy(x => x.Region.Y)
                                                  .FirstOrDefault();

                        if (belowWord != null)
                        {
                            //if first below word has no overlap, check the neighbouring words to the right
                            if ( ! currentWordOverlap.IntersectsWith(belowWord.Region,
                                                                     overlapOffsetHorizontal,
                                                                     overlapOffsetVertical))
                            {
                                // The below word is cleared, so it only counts again if the walk
                                // to the right finds a word whose nearest below word lies within
                                // overlap.
                                belowWord = null;
                                var previousWord = currentWord;

                                // The candidates are words from GetWordsAtLine that start right of
                                // the current word, taken from left to right.
                                var wordsOnBelowLine = pageReader.GetWordsAtLine(currentWord.Line, true);
                                if (wordsOnBelowLine != null)
                                {
                                    var possibleOverlappingWords = wordsOnBelowLine
                                                                  .Where(x => x.Region.Left > currentWord.Region.Right).OrderBy(x => x.Region.Left);

                                    foreach (var word in possibleOverlappingWords)
                                    {
                                        var currentWordOverlapRect = new OverlapRectangle(
                                            word.Region, 
                                            overlapOffsetHorizontal, 
                                            overlapOffsetVertical
                                        );
                                        
                                        // The walk stops at the first word whose grown region
                                        // fails to reach the previous word, so it follows only one
                                        // unbroken run of words.
                                        if ( ! currentWordOverlapRect.IntersectsWith(previousWord.Region, overlapOffsetHorizontal, overlapOffsetVertical))
                                        {
                                            break;
                                        }
                                        
                                        var belowRectStep = new Rectangle(
                                            word.Region.Left,
                                            word.Region.Bottom,
                                            word.Region.Width,
                                            pageReader.ImageHeight - word.Region.Bottom
                                        );

                                        var belowWordStep = pageReader.GetItemsIntersect(belowRectStep, WordType.Ocr)
                                                                      ?.OrderBy(x => x.Region.Y)
                                                                      .FirstOrDefault();

                                        // The first word in the run whose nearest below word lies
                                        // within overlap supplies the below word for the gap
                                        // comparison.
                                        if (belowWordStep != null
                                            && currentWordOverlapRect.IntersectsWith(belowWordStep.Region, overlapOffsetHorizontal, overlapOffsetVertical))
                                        {
                                            belowWord = belowWordStep;
                                            break;
                                        }

                                        previousWord = word;
                                    }
                                }
                            }
                        }
                        
                        // With no word below, the join to the group above stands. With one, the
                        // two vertical gaps are compared.
                        if (belowWord != null)
                        {
                            int distanceToTop = currentWord.Region.Top - aboveWord.Region.Bottom;
                            int distanceToBottom = belowWord.Region.Top - currentWord.Region.Bottom;

                            // The tolerance is 0.3 line heights, 6 for a line height of 20. If the
                            // gaps are not similar, the word stays with the group above only when
                            // the upper gap is no larger. For example, 4 above and 18 below keeps
                            // it there. If the gaps are similar, the join stands.
                            var similarDistances = distanceToTop.IsSimilar(distanceToBottom,
                                                                           (int)(pageReader.LineHeight * 0.3));
                            if (!similarDistances)
                            {
                                groupFound = distanceToTop <= distanceToBottom;
                            }
                        }
                    }
                    else
                    {
                        groupFound = false;
                    }
                }

                if (groupFound)
                {
                    // The old key is removed first because its hash and equality come from the
                    // grown rectangle, which changes below.
                    overlapRectToOcrItemsMap.Remove(foundPairByOverlap.Key);

                    // The union is built from the ungrown rectangles, so grown keys do not pile up
                    // growth as groups expand.
                    var unionRect = Rectangle.Union(
                        foundPairByOverlap.Key.Original,
                        currentWord.Region
                    );

                    // The same list instance is reused and moved under the new key.
                    var group = foundPairByOverlap.Value;
                    group.Add(currentWord);

                    overlapRectToOcrItemsMap.Add(new OverlapRectangle(unionRect,
                                                                      overlapOffsetHorizontal,
                                                                      overlapOffsetVertical),
                                                 group);
                }
                else
                {
                    // A word that joined no group becomes the seed of a new one-word group.
                    var rect = new Rectangle(currentWord.Region.Location, currentWord.Region.Size);
                    var ocrItemList = new List<OcrItem> { currentWord };
                    overlapRectToOcrItemsMap.Add(
                        new OverlapRectangle(rect, overlapOffsetHorizontal, overlapOffsetVertical),
                        ocrItemList);
                }
            }

            var wordGroups = new List<OcrItem>();

            foreach (var rectToItemsPair in overlapRectToOcrItemsMap)
            {
                // Members are re-sorted by location because words joined in visit order, and the
                // container's text is built from its members.
                var items = rectToItemsPair.Value
                                           .OrderBy(x => x, ocrItemLocationComparer)
                                           .ToArray();

                var container = new OcrItem();
                container.InnerItems.AddRange(items);
                container.Text = GetTextFromInnerItems(container);
                container.Page = pageReader.Page;
                // The container's region is the union of its members' original regions, not the
                // grown overlap rectangle.
                container.Region = rectToItemsPair.Key.Original;

                // Groups with text of two characters or fewer are dropped, so a lone "No" is
                // discarded while "No." is kept.
                if (container.Text.Length > 2)
                {
                    wordGroups.Add(container);
                }
            }
            
            return wordGroups;
        }
    }
}

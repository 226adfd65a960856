/*
 * Removes overlapping duplicate words from OCR page results. For each page, the words are sorted
 * largest first by their longer side. Each word is kept unless its region conflicts with a word
 * already kept, and every dropped word is recorded as a Duplicates pair together with the kept
 * word that displaced it. The page's Words array is then replaced by the kept words, and its word
 * groups and lines are rebuilt from that array.
 */
namespace valreza.OcrRecognition
{
    using valreza.AF.Common.Extensions;
    using valreza.AF.Common.Logging;
    using valreza.AF.Common.PageOcr;
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Linq;

    public class DuplicateWordRemove
    {
        /// <summary>
        /// Pairs a dropped word with the kept word it conflicted with; ToString expects both items
        /// to be non-null.
        /// </summary>
        public class Duplicates
        {
            public Duplicates(OcrItem removed, OcrItem removedBy)
            {
                this.Removed = removed;
                this.RemovedBy = removedBy;
            }

            public OcrItem Removed { get; set; }

            public OcrItem RemovedBy { get; set; }

            public override string ToString()
            {
                return $"{nameof(Removed)}: {Removed.Text} {Removed.Region}, {nameof(RemovedBy)}: {RemovedBy.Text} {RemovedBy.Region}";
            }
        }

        /// <summary>
        /// Decides whether two regions overlap enough to be treated as the same word.
        /// </summary>
        public class IntersectKonflictCheck
        {
            public bool HasIntersectKonflict(OcrItem ocrItemA, OcrItem ocrItemB)
            {
                if (ocrItemA == null) throw new ArgumentNullException(nameof(ocrItemA));
                if (ocrItemB == null) throw new ArgumentNullException(nameof(ocrItemB));

                var intersectKonflict = HasIntersectKonflict(ocrItemB.Region, ocrItemA.Region);

                return intersectKonflict;
            }

            /// <summary>
            /// The check runs with each rectangle in each role, so argument order never changes the
            /// answer; for that reason the OcrItem overload can pass B's region first.
            /// </summary>
            public bool HasIntersectKonflict(Rectangle rectangleA, Rectangle rectangleB)
            {
                if (HasIntersectKonflict(rectangleA, rectangleB, true))
                    return true;

                if (HasIntersectKonflict(rectangleB, rectangleA, true))
                    return true;

                return false;
            }

            /// <summary>
            /// A conflict is found when the rectangles are equal, when either contains the other,
            /// or when rectangleB.GetIntersectionPercentageReal(rectangleForPoints) returns more
            /// than 50; a value of exactly 50 does not count.
            /// </summary>
            private bool HasIntersectKonflict(Rectangle rectangleForPoints, Rectangle rectangleB, bool withTolerance)
            {
                if (rectangleForPoints == rectangleB)
                    return true;

                if (rectangleForPoints.Contains(rectangleB))
                    return true;

                if (rectangleB.Contains(rectangleForPoints))
                    return true;

                var intersectPercentageRealB = rectangleB.GetIntersectionPercentageReal(rectangleForPoints);

                if (intersectPercentageRealB > 50)
                    return true;

                return false;
            }
        }

        private List<Duplicates> _removedOcrItems;

        public List<Duplicates> RemovedOcrItems { get => _removedOcrItems; }

        private readonly IntersectKonflictCheck _intersectKonflictCheck = new IntersectKonflictCheck();
        private static readonly ILog _log = LogManager.GetLogger(typeof(DuplicateWordRemove));

        public void RemoveDuplicates(MultiPageResultReader reader)
        {
            if (reader is null) throw new ArgumentNullException(nameof(reader));

            foreach (var singlePageResultReader in reader.OcrPages)
            {
                RemoveDuplicates(singlePageResultReader);
            }
        }

        private void RemoveDuplicates(SinglePageResultReader singlePageResultReader)
        {
            if (singlePageResultReader is null) throw new ArgumentNullException(nameof(singlePageResultReader));

            List<OcrItem> cleanWord = new List<OcrItem>();
            this._removedOcrItems = new List<Duplicates>();

            if (singlePageResultReader.Words != null)
            {
                // Sorting by the larger of width and height, descending, keeps bigger boxes first,
                // so the smaller of two overlapping words is the one dropped. For example, a
                // 120x30 word (key 120) is kept over a 40x30 word (key 40) lying inside it.
                // OrderByDescending is stable, so words with equal keys keep their input order.
                OcrItem[] words = singlePageResultReader.Words.OrderByDescending(x => Math.Max(x.Region.Width, x.Region.Height)).ToArray();
                foreach (var ocrItemToCheck in words)
                {
                    // New words are compared only against words already kept, and the first
                    // conflicting kept word is named as the reason for the drop.
                    OcrItem duplicateBy = cleanWord.FirstOrDefault(existingOcrItem => _intersectKonflictCheck.HasIntersectKonflict(existingOcrItem, ocrItemToCheck));
                    if (duplicateBy is null)
                    {
                        cleanWord.Add(ocrItemToCheck);
                    }
                    else
                    {
                        var duplicate = new Duplicates(ocrItemToCheck, duplicateBy);
                        _removedOcrItems.Add(duplicate);
                        _log.DebugFormat(ocrItemToCheck.Text + " has Duplicate: " + duplicateBy.Text);
                    }
                }
            }

            // A page whose Words was null ends up with an empty array.
            singlePageResultReader.Words = cleanWord.ToArray();
            singlePageResultReader.InitializeWordGroups();
            singlePageResultReader.InitializeLines();
        }
    }
}

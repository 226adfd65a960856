/*
 * Collects the candidate document types for one page of a file and picks the winner by score.
 * DocType always reflects the highest Percent, Sort reorders the list by descending Percent, and
 * Insert forces a given type to the top.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using valreza.CaptureThis.Common.Classification;
using System.Xml.Serialization;

namespace valreza.DocumentClassifier
{
    [Serializable()]
    public class ClassificationPageResult : IClassificationPageResult
    {
        private List<IClassificationDocType> possibleDoctypes = new List<IClassificationDocType>();

        List<IBayesFeature> foundFeatures = null;

        public List<IBayesFeature> FoundFeatures
        {
            get
            {
                return foundFeatures;
            }
            set
            {
                foundFeatures = value;
            }
        }
        /// <summary>
        /// Pages are numbered from 1 by default.
        /// </summary>
        private int page = 1;

        public override string ToString()
        {
            return "FileName: " + fileName + ", Page: " + page + ", PossibleDoctypes: " + possibleDoctypes.Count;
        }
        public ClassificationPageResult()
        {
            
        }
        public IClassificationDocType DocType
        {
            get
            {
                if (possibleDoctypes != null && possibleDoctypes.Count > 0)
                {
                    // The maximum Percent is looked up for each element, and on a tie the earliest
                    // candidate in list order wins. For scores 0.4, 0.9, 0.9, the second entry is
                    // returned.
                    return possibleDoctypes.FirstOrDefault(c => c.Percent == possibleDoctypes.Max(x => x.Percent));
                }
                return null;
            }
        }

        bool matchedSetting = false;
        public bool MatchedSetting
        {
            get
            {
                return matchedSetting;
            }
            set
            {
                matchedSetting = value;
            }
        }

        public bool Valid
        {
            get
            {
                // A page with no candidates, or a null list, is invalid.
                if (DocType == null)
                    return false;
                return DocType.Valid;
            }
        }

        public List<IClassificationDocType> PossibleDoctypes
        {
            get
            {
                return possibleDoctypes;
            }
            set
            {
                possibleDoctypes = value;
            }
        }
        private string fileName = null;
        public string Filename
        {
            get
            {
                return fileName;
            }
            set
            {
                fileName = value;
            }
        }

        public int Page
        {
            get
            {
                return page;
            }
            set
            {
                page = value;
            }
        }

        /// <summary>
        /// Replaces the list with a new sorted copy, so references to the old list held elsewhere
        /// keep the old order.
        /// </summary>
        public void Sort()
        {
            if (possibleDoctypes != null)
            {
                IOrderedEnumerable<IClassificationDocType> l = possibleDoctypes.OrderByDescending(v => v.Percent);
                possibleDoctypes = l.ToList();
            }
        }

        public void Insert(string classificationPage)
        {
            ClassificationDocType docType = new ClassificationDocType();
            docType.DocType = classificationPage;
            // Double.MaxValue, together with insertion at index 0, makes this type win DocType and
            // stay first after Sort, even over other candidates with very high scores.
            docType.Percent = Double.MaxValue;
            possibleDoctypes.Insert(0,docType);
        }

        /// <summary>
        /// Returns the names in the current list order, which follows the score only after Sort.
        /// </summary>
        public List<string> ClassifierResults
        {
            get
            {
                return possibleDoctypes.Select(c => c.DocType).ToList();
            }
        }
    }
}

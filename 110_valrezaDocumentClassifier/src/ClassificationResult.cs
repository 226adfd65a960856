/*
 * Gathers the per-page results for one file and can smooth out isolated page classifications.
 * DocType falls back to the first page's winner when none was set explicitly.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using valreza.CaptureThis.Common.Classification;
using System.Xml.Serialization;

namespace valreza.DocumentClassifier
{
    [Serializable()]
    public class ClassificationResult : IClassificationResult
    {
        private IClassificationDocType docType = null;
        public IClassificationDocType DocType
        {
            get
            {
                if (docType == null)
                {
                    if (pageResults != null && pageResults.Count > 0)
                    {
                        return pageResults.ElementAt(0).DocType;
                    }
                }
                return docType;
            }
            set
            {
                docType = value;
            }
        }
        private bool valid = false;
        public bool Valid
        {
            get
            {
                return valid;
            }
        }

        private List<IClassificationPageResult> pageResults = new List<IClassificationPageResult>();

        public List<IClassificationPageResult> PageResults
        {
            get
            {
                return pageResults;
            }
            set
            {
                pageResults = value;
            }
        }

        /// <summary>
        /// For each inner page whose two neighbours share a type that differs from its own, the
        /// page's first two candidates are checked for the neighbours' type. Example: pages are
        /// classified A, B, A, and the middle page's candidates are B then A. If A has a nonzero
        /// FeatureCount and the page did not match a setting, A's Percent becomes the first
        /// candidate's Percent plus one and the page is re-sorted, so it now reads A. Pages are
        /// updated in order, so a changed page already counts as the previous page for the next
        /// one. Fewer than three pages are left unchanged.
        /// </summary>
        public void PostSortResults()
        {
            if (pageResults != null && pageResults.Count > 2)
            {
                for (int i = 1; i < pageResults.Count - 1; i++)
                {
                    IClassificationPageResult prevPage = pageResults[i - 1];
                    IClassificationPageResult thisPage = pageResults[i];
                    IClassificationPageResult nextPage = pageResults[i + 1];

                    if (prevPage.DocType.DocType == nextPage.DocType.DocType
                        && thisPage.DocType.DocType != prevPage.DocType.DocType)
                    {
                        for (int ii = 0; ii < 2; ii++)
                        {
                            if (thisPage.PossibleDoctypes.Count > ii && !(thisPage as ClassificationPageResult).MatchedSetting)
                            {
                                if (thisPage.PossibleDoctypes[ii].DocType == prevPage.DocType.DocType 
                                    && thisPage.PossibleDoctypes[ii].FeatureCount != 0)
                                {
                                    thisPage.PossibleDoctypes[ii].Percent = thisPage.PossibleDoctypes[0].Percent + 1;
                                    (thisPage as ClassificationPageResult).Sort();
                                    break;
                                }
                            }
                        }
                    }
                }
            }
        }
    }
}

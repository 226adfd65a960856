/*
 * Pairs a street result with a company result and holds the zip/city results related to them. Each
 * setter rejects a value that shares an OCR item with the other result, so street and company
 * cannot point at the same recognised text.
 */
using System;
using System.Linq;
using valreza.CaptureThis.Common.Recognition;

namespace valreza.Recognition.ResultSorter
{
    internal class StreetCompanyResult
    {
        #region Privates

        private bool resultImproved = false;
        private RecognitionResult streetResult;
        private RecognitionResult companyResult;
        private RecognitionResult[] relatedZipCity = null;

        #endregion

        #region Properties

        public bool ResultImproved
        {
            get
            {
                return resultImproved;
            }
            set
            {
                resultImproved = value;
            }
        }

        public RecognitionResult[] RelatedZipCity
        {
            get
            {
                return relatedZipCity;
            }
            set
            {
                relatedZipCity = value;
            }
        }

        /// <summary>
        /// With exactly two related results, returns the horizontal gap between them. The result
        /// with the smaller Region.Right counts as left. Example: Right 100, and Left 120 on the
        /// other, gives 20. Overlapping regions give a negative value. Any other count, or null,
        /// gives 0.
        /// </summary>
        public int Distance
        {
            get
            {
                if (relatedZipCity != null && relatedZipCity.Count() == 2)
                {
                    RecognitionResult resultLeft = relatedZipCity.OrderBy(c => c.Region.Right).First();
                    RecognitionResult resultRight = relatedZipCity.OrderBy(c => c.Region.Right).Last();

                    return resultRight.Region.Left - resultLeft.Region.Right;
                }
                else
                {
                    return 0;
                }
            }
        }

        public RecognitionResult StreetResult
        {
            get
            {
                return streetResult;
            }
            set
            {
                // The overlap check runs only when both the new value and the current company have
                // linked OCR items. Otherwise the value is assigned directly, which includes null.
                if (value != null && value.LinkedOcrItem != null && companyResult != null && companyResult.LinkedOcrItem != null)
                {
                    bool same = false;

                    if (value.LinkedOcrItem == companyResult.LinkedOcrItem)
                        same = true;

                    // Any inner OCR item shared between the two linked items counts as the same
                    // text.
                    if (companyResult.LinkedOcrItem.InnerItems != null && value.LinkedOcrItem.InnerItems != null)
                    {
                        foreach (AF.Common.PageOcr.OcrItem companyOcrItem in companyResult.LinkedOcrItem.InnerItems)
                        {
                            foreach (AF.Common.PageOcr.OcrItem streetOcrItem in value.LinkedOcrItem.InnerItems)
                            {
                                if (companyOcrItem == streetOcrItem)
                                    same = true;
                            }
                        }
                    }

                    // A rejected value is dropped silently, and the previous street result stays.
                    if (!same)
                    {
                        streetResult = value;
                    }
                }
                else
                {
                    streetResult = value;
                }
            }
        }

        public RecognitionResult CompanyResult
        {
            get
            {
                return companyResult;
            }
            set
            {
                // Mirror of the StreetResult setter: a company value overlapping the current
                // street's OCR item, or any of its inner items, is ignored.
                if (value != null && value.LinkedOcrItem != null && streetResult != null && streetResult.LinkedOcrItem != null)
                {
                    bool same = false;

                    if (value.LinkedOcrItem == streetResult.LinkedOcrItem)
                        same = true;

                    if (streetResult.LinkedOcrItem.InnerItems != null && value.LinkedOcrItem.InnerItems != null)
                    {
                        foreach (AF.Common.PageOcr.OcrItem companyOcrItem in streetResult.LinkedOcrItem.InnerItems)
                        {
                            foreach (AF.Common.PageOcr.OcrItem streetOcrItem in value.LinkedOcrItem.InnerItems)
                            {
                                if (companyOcrItem == streetOcrItem)
                                    same = true;
                            }
                        }
                    }

                    if (!same)
                    {
                        companyResult = value;
                    }
                }
                else
                {
                    companyResult = value;
                }
            }
        }


        #endregion
    }
}

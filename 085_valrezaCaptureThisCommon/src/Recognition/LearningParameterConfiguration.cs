/*
 * Carries the tunable settings of the learning process as a mutable bag of properties with no
 * validation or logic of its own. Keyword search, value search and the fitting check each have
 * their own group of factors, tolerances and thresholds, plus a sort order for value candidates
 * and a table of tax rate pairs. A fresh instance has every number at zero, every flag false and
 * the sort order at none, so meaningful values come from
 * LearningParameterConfigurationFactory.GetDefaultParameters or from the caller.
 */
namespace valreza.CaptureThis.Common.Recognition
{
    using System.Collections.Generic;

    public class LearningParameterConfiguration
    {
        private double keywordCandidateSearchHeightFactor;
        private double keywordCandidateSearchWidthFactor;
        private int keywordMatchPercentageThreshold;

        private double valueCandidateSearchHeightFactor;
        private double valueCandidateSearchWidthFactor;

        /// <summary>
        /// Defaults to none, the enum member with value 0, until it is set.
        /// </summary>
        private LearningValueSearchSortOrder valueCandidateSortOrder;

        private bool doFittingCheck;
        private int fittingMinimumIntersectionPercentage;
        private int fittingIntersectionAcceptanceThreshold;
        private double fittingToleranceHeightFactor;
        private double fittingToleranceWidthFactor;
        private int fittingInvalidIntersectionThreshold;

        /// <summary>
        /// Factors are doubles while tolerances and thresholds are ints; the class does not convert
        /// between them or relate them to each other.
        /// </summary>
        public double KeywordCandidateSearchHeightFactor
        {
            get { return this.keywordCandidateSearchHeightFactor; }
            set { this.keywordCandidateSearchHeightFactor = value; }
        }

        public double KeywordCandidateSearchWidthFactor
        {
            get { return this.keywordCandidateSearchWidthFactor; }
            set { this.keywordCandidateSearchWidthFactor = value; }
        }

        /// <summary>
        /// Keyword settings are stored partly in camel-case fields and partly in underscore fields.
        /// Both kinds are plain backing stores with no checks, so negative or out-of-range values
        /// pass through unchanged.
        /// </summary>
        private int _keywordMatchMaxCharDistanceThreshold;

        private int _keywordCandidateSearchHeightTolerance;
        public int KeywordCandidateSearchHeightTolerance
        { 
            get
            {
                return _keywordCandidateSearchHeightTolerance;
            }
            set
            {
                _keywordCandidateSearchHeightTolerance = value;
            }
        
        }

        private int _keywordCandidateSearchWidthTolerance;
        public int KeywordCandidateSearchWidthTolerance
        {
            get
            {
                return _keywordCandidateSearchWidthTolerance;
            }
            set
            {
                _keywordCandidateSearchWidthTolerance = value;
            }
        
        }

        public int KeywordMatchPercentageThreshold
        {
            get { return this.keywordMatchPercentageThreshold; }
            set { this.keywordMatchPercentageThreshold = value; }
        }

        public bool EnlargeCompleteImage { get; set; }

        public bool EnlargeKeywordRegionByFactor { get; set; }

        public double ValueCandidateSearchHeightFactor
        {
            get { return this.valueCandidateSearchHeightFactor; }
            set { this.valueCandidateSearchHeightFactor = value; }
        }

        public double ValueCandidateSearchWidthFactor
        {
            get { return this.valueCandidateSearchWidthFactor; }
            set { this.valueCandidateSearchWidthFactor = value; }
        }

        public LearningValueSearchSortOrder ValueCandidateSortOrder
        {
            get { return this.valueCandidateSortOrder; }
            set { this.valueCandidateSortOrder = value; }
        }

        public bool DoFittingCheck
        {
            get { return this.doFittingCheck; }
            set { this.doFittingCheck = value; }
        }

        public int FittingMinimumIntersectionPercentage
        {
            get { return this.fittingMinimumIntersectionPercentage; }
            set { this.fittingMinimumIntersectionPercentage = value; }
        }

        public int FittingIntersectionAcceptanceThreshold
        {
            get { return this.fittingIntersectionAcceptanceThreshold; }
            set { this.fittingIntersectionAcceptanceThreshold = value; }
        }

        public double FittingToleranceHeightFactor
        {
            get { return this.fittingToleranceHeightFactor; }
            set { this.fittingToleranceHeightFactor = value; }
        }

        public double FittingToleranceWidthFactor
        {
            get { return this.fittingToleranceWidthFactor; }
            set { this.fittingToleranceWidthFactor = value; }
        }

        public int FittingInvalidIntersectionThreshold
        {
            get { return this.fittingInvalidIntersectionThreshold; }
            set { this.fittingInvalidIntersectionThreshold = value; }
        }

        public int KeywordMatchMaxCharDistanceThreshold
        {
            get { return this._keywordMatchMaxCharDistanceThreshold; }
            set { this._keywordMatchMaxCharDistanceThreshold = value; }
        }

        /// <summary>
        /// Created on the first read of TaxRatePairs, so the getter never returns null; assigning
        /// null just leads to a new empty dictionary on the next read.
        /// </summary>
        private Dictionary<decimal?, decimal?> _taxRatePairs;
        /// <summary>
        /// Keys are nullable decimals, but Dictionary rejects a null key with
        /// ArgumentNullException, so only rates that have a value can be stored as keys.
        /// </summary>
        public Dictionary<decimal?, decimal?> TaxRatePairs
        {
            get
            {
                if (_taxRatePairs == null)
                    _taxRatePairs = new Dictionary<decimal?, decimal?>();
                return _taxRatePairs;
            }
            set
            {
                _taxRatePairs = value;
            }
        }

        #region enum LearningValueSearchSortOrder
        /// <summary>
        /// Each member has an explicit number, so the numbers stay fixed if members are reordered
        /// or added. The member none is 0, which is what an unset property holds.
        /// </summary>
        public enum LearningValueSearchSortOrder
        {
            none = 0,
            LengthAscending = 1,
            LengthDescending = 2,
            DeviationFromCalculatedRegion = 3,
            AreaDescending = 4,
            AreaAscending = 5,
            // used by the learning services (030)
            BestFirstThenWidthAscending = 6,
            BestFirstThenWidthDescending = 7,
            BestMatchCandidateAsFirst = 8,
            SortByArea = 9,
            /// <summary>
            /// SortByAreaAscending (10) and AreaAscending (5) are distinct members, so a check for
            /// one does not catch the other.
            /// </summary>
            SortByAreaAscending = 10
        }
        #endregion

    }
}

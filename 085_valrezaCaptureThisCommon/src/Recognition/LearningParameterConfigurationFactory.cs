/*
 * Builds the default learning settings. GetDefaultParameters creates a new
 * LearningParameterConfiguration on every call and fills keyword search, value search and the
 * fitting check with fixed values. Because each call returns its own object, a caller can change
 * the result without affecting other callers.
 */
namespace valreza.CaptureThis.Common.Recognition
{
    /// <summary>
    /// Static factory to create LearningParameterConfiguration objects which are used to configure
    /// the learning process.
    /// </summary>
    public static class LearningParameterConfigurationFactory
	{
		#region Public Methods

		/// <summary>
		/// Returns the default LearningParameterConfiguration.
		/// </summary>
		/// <returns>Default LearningParameterConfiguration.</returns>
		public static LearningParameterConfiguration GetDefaultParameters(bool enlargeCompleteImage = false)
		{
			var learningParameterConfiguration = new LearningParameterConfiguration();

            // The only value the caller controls; all other values below are fixed.
            learningParameterConfiguration.EnlargeCompleteImage = enlargeCompleteImage;

            learningParameterConfiguration.KeywordCandidateSearchHeightFactor = 9;
            learningParameterConfiguration.KeywordCandidateSearchWidthFactor = 1.7;
            learningParameterConfiguration.KeywordCandidateSearchHeightTolerance = 1200;
            learningParameterConfiguration.KeywordCandidateSearchWidthTolerance = 1200;
            // Set explicitly to false, which matches the property's default.
            learningParameterConfiguration.EnlargeKeywordRegionByFactor = false;
            learningParameterConfiguration.KeywordMatchMaxCharDistanceThreshold = 5; //default is 1, bigger numbers recommended for hand drawed texts
            learningParameterConfiguration.KeywordMatchPercentageThreshold = 86;

            learningParameterConfiguration.ValueCandidateSearchHeightFactor = 1.8;
            learningParameterConfiguration.ValueCandidateSearchWidthFactor = 1.9;
			// Value candidates are ordered by DeviationFromCalculatedRegion (3) instead of the
			// default none.
			learningParameterConfiguration.ValueCandidateSortOrder = LearningParameterConfiguration.LearningValueSearchSortOrder.DeviationFromCalculatedRegion;

			// Turns the fitting check on; the five fitting values that follow are set either way.
			learningParameterConfiguration.DoFittingCheck = true;
			learningParameterConfiguration.FittingMinimumIntersectionPercentage = 3;
			learningParameterConfiguration.FittingIntersectionAcceptanceThreshold = 60;
			learningParameterConfiguration.FittingToleranceHeightFactor = 1;
			learningParameterConfiguration.FittingToleranceWidthFactor = 1;
			learningParameterConfiguration.FittingInvalidIntersectionThreshold = 30;
			// TaxRatePairs is left untouched, so its first read gives an empty dictionary.
			return learningParameterConfiguration;
		}

		#endregion
	}
}

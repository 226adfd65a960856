/*
 * Classifies how a keyword found in training relates to what is already learned. None to
 * MatchingLearningField take 0–10 in order, the block of names below them are aliases of those,
 * and explicit values go on from 11 to 22.
 */
namespace valreza.CaptureThis.Common.Training
{
    public enum KeywordMatchingCase
    {
        None,
        KeywordAndValueShifted,
        KeywordCanNotBeSelected,
        KeywordSimilar,
        DifferentKeyword,
        ValueShifted,
        DifferentKeywordSameDoctypeOtherRegion,
        DifferentKeywordSameDoctypeSameRegion,
        SameKeywordOnOtherDoctype,
        SimlilarKeywordOnOtherDoctype,
        MatchingLearningField,

        NotSpecified = None,
        KeywordExistsWithDifferentValue = DifferentKeyword,
        KeywordExistsWithDifferentCoordinates = ValueShifted,
        /// <summary>
        /// NotMatchingLearningField equals KeywordCanNotBeSelected (2), not MatchingLearningField
        /// (10).
        /// </summary>
        NotMatchingLearningField = KeywordCanNotBeSelected,
        SimilarKeywordFound = KeywordSimilar,
        KeywordLearnedForOtherField = DifferentKeywordSameDoctypeOtherRegion,
        KeywordExistsOtherDoctype = SameKeywordOnOtherDoctype,
        KeywordExistsOtherDoctypeOrSimilarKeyword = SimlilarKeywordOnOtherDoctype,
        // used by the learning services (030)
        KeywordAmbiguous = 11,
        KeywordNotFound = 12,
        KeywordOnOtherDoctypeFingerprint = 13,
        KeywordPositionChanged = 14,
        NoConflict = 15,
        NoKeyword = 16,
        SameKeywordAndValueShifted = 17,
        SameKeywordOtherPosition = 18,
        SameRuleExists = 19,
        /// <summary>
        /// SimilarKeyword (20) is a different value from SimilarKeywordFound (3).
        /// </summary>
        SimilarKeyword = 20,
        ValueMismatch = 21,
        ValueNotFound = 22
    }
}

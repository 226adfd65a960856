namespace valreza.CaptureThis.Common.Training
{
    /// <summary>
    /// Implicit values; the spelling Simlilar is part of the member name and must stay as it is.
    /// </summary>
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
        NotMatchingLearningField = KeywordCanNotBeSelected,
        SimilarKeywordFound = KeywordSimilar,
        KeywordLearnedForOtherField = DifferentKeywordSameDoctypeOtherRegion,
        KeywordExistsOtherDoctype = SameKeywordOnOtherDoctype,
        KeywordExistsOtherDoctypeOrSimilarKeyword = SimlilarKeywordOnOtherDoctype,
    }
}

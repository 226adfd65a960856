/*
 * Lookup result holding a boolean value, an integer rating, unlike the decimal in
 * ClassificationItemTypeRating, and four recognition and validity markers, defaulting to false,
 * zero and Unknown.
 */
using valreza.CaptureThis.Common.Recognition;

namespace valreza.Learning.Domain.ValueObjects.Recognition
{
    public class KnowledgeLookupResult
    {
        public bool Value { get; set; } = false;
        public int Rating { get; set; } = 0;

        public RecognitionSource RecognitionSource { get; set; } = RecognitionSource.Unknown;

        public ValiditySource ValiditySource { get; set; } = ValiditySource.Unknown;

        public MatchingValidity MatchingValidity { get; set; } = MatchingValidity.Unknown;

        public ValidityState ValidityState { get; set; } = ValidityState.Unknown;
    }
}

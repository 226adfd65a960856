/*
 * Rating record for a classified item: a type, a decimal rating, a field type id and four
 * recognition and validity markers, starting at None, zero or Unknown.
 */
using System;
using valreza.CaptureThis.Common.Recognition;

namespace valreza.Learning.Domain.ValueObjects.Recognition
{
    public class ClassificationItemTypeRating
    {
        public ClassificationItemType Type { get; set; } = ClassificationItemType.None;
        public decimal Rating { get; set; } = 0;
        public int FieldTypeId { get; set; } = 0;

        public RecognitionSource RecognitionSource { get; set; } = RecognitionSource.Unknown;

        public ValiditySource ValiditySource { get; set; } = ValiditySource.Unknown;

        public MatchingValidity MatchingValidity { get; set; } = MatchingValidity.Unknown;

        public ValidityState ValidityState { get; set; } = ValidityState.Unknown;


        public override bool Equals(object obj)
        {
            // The exact runtime type check rejects subclasses, and only Type and Rating decide
            // equality, so instances that differ in source, field type id or states compare equal.
            if (obj == null || obj.GetType() != typeof(ClassificationItemTypeRating))
            {
                return false;
            }
            else
            {
                var o = obj as ClassificationItemTypeRating;
                if (o.Type != this.Type)
                {
                    return false;
                }

                if (o.Rating != this.Rating)
                {
                    return false;
                }

                return true;
            }
        }
    }
}

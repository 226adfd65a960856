/*
 * Pairs a type rating with a recognition normalization item and a fresh Guid, and defines equality
 * by rating type plus the underlying OCR item, ignoring Id and the rating value. ToString flattens
 * the OCR text for one-line display.
 */
using System;

namespace valreza.Learning.Domain.ValueObjects.Recognition
{
    public class ClassificationItem : IEquatable<ClassificationItem>
    {
        public ClassificationItemTypeRating TypeRating { get; set; } = new ClassificationItemTypeRating();
        public ClassificationItem()
        {
            Id = Guid.NewGuid();
        }

        public Guid Id { get; set; }

        public RecognitionNormalizationItem RecognitionNormalizationItem { get; set; }

        public override bool Equals(object other)
        {
            return Equals(other as ClassificationItem);
        }

        public override int GetHashCode()
        {
            // Hashes only what Equals compares, the type and the OCR item, or 7 when there is
            // none, so equal items share a hash; TypeRating must not be null here.
            int hash = TypeRating.Type.GetHashCode();
            hash = hash ^ (this.RecognitionNormalizationItem?.OcrItem?.GetHashCode() ?? 7);
            return hash;
        }

        public bool Equals(ClassificationItem other)
        {
            // A null other returns false; after that, an item with an OCR item never equals one
            // without, and when both lack one only the types are compared.
            if (other == null)
            {
                return false;
            }
            else if (RecognitionNormalizationItem?.OcrItem == null && other.RecognitionNormalizationItem?.OcrItem != null)
            {
                return false;
            }
            else if (RecognitionNormalizationItem?.OcrItem != null && other.RecognitionNormalizationItem?.OcrItem == null)
            {
                return false;
            }
            else
            {
                bool sameType = (TypeRating.Type == other.TypeRating.Type);
                bool sameOcrItem = RecognitionNormalizationItem?.OcrItem != null ?
                                   RecognitionNormalizationItem.OcrItem.Equals(other.RecognitionNormalizationItem.OcrItem) : true;
                return sameType && sameOcrItem;
            }
        }

        public override string ToString()
        {
            string text = RecognitionNormalizationItem?.OcrItem?.Text;

            if (!String.IsNullOrWhiteSpace(text))
            {
                // Line breaks and tabs become spaces; \r\n is replaced before \n and \r, so it
                // yields one space rather than two.
                text = text.Replace("\r\n", " ").Replace("\n", " ").Replace("\r", " ").Replace("\t", " ");
            }
            else
            {
                text = "NULL";
            }

            var typeRating = TypeRating;
            if (typeRating != null)
            {
                // The N format uses the current culture's separators, so a rating of 85 shows as
                // 85.00% under en-US.
                var rating = $"Text: '{text}', Type: {typeRating.Type}, Rating: {typeRating.Rating:N}%";
                return rating;
            }
            else
            {
                return "Text: " + text + ", Type: NULL, Rating: NULL";
            }

        }
    }
}

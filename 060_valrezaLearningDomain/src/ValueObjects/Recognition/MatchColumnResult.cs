/*
 * Result of matching a value list column: an id defaulting to -1, an optional classification item
 * and an optional normalized value. Match is true whenever a classification item is set, and
 * ValueId falls back to -1 when no normalized value exists. MatchColumnResultList adds nothing to
 * List.
 */
using valreza.Learning.Domain.Entities.ValueListNormalizedValues;

namespace valreza.Learning.Domain.ValueObjects.Recognition
{
    public class MatchColumnResult
    {
        /// <summary>
        /// Gets or sets the ValueListId.
        /// </summary>
        public int ValueListId { get; set; } = -1;

        /// <summary>
        /// Gets or sets the ClassificationItem.
        /// </summary>
        public ClassificationItem ClassificationItem { get; set; } = null;

        public int ValueId()
        {
            return ValueListNormalizedValue?.ValueId ?? -1;
        }

        public bool Match()
        {
            return ClassificationItem != null;
        }

        public ValueListNormalizedValue ValueListNormalizedValue { get; set; }

        public override string ToString()
        {
            return ClassificationItem != null ? ClassificationItem.ToString() : "<no value>";
        }
    }

    public class MatchColumnResultList : System.Collections.Generic.List<MatchColumnResult>
    {

    }
}

/*
 * Pairs a FuzzyImprovementField with the minimum match percentage it must reach within a threshold
 * set. IsValid compares that field's best score with Treshold.
 */
using System;

namespace valreza.Recognition.ImproveAndNormalize
{
    /// <summary>
    /// Mindest-Übereinstimmung (in Prozent) eines Feldes innerhalb eines Tresholdsets.
    /// </summary>
    [Serializable]
    public class FuzzyTresholdField : ICloneable, IEquatable<FuzzyTresholdField>
    {
        public FuzzyImprovementField LinkedField { get; set; }
        public string RelatedColumn { get; set; }
        public int Treshold { get; set; }
        public bool CheckEndsWith { get; set; }

        /// <summary>
        /// Erfüllt, wenn das verknüpfte Feld mindestens Treshold Prozent erreicht.
        /// </summary>
        public bool IsValid
        {
            // A missing linked field is never valid. A score of 80 against a Treshold of 75 is
            // valid, while 70 is not.
            get { return LinkedField != null && LinkedField.Treshold >= Treshold; }
        }

        public bool Equals(FuzzyTresholdField other)
        {
            // CheckEndsWith is left out of the comparison. LinkedField is compared through
            // FuzzyImprovementField's settings-only equality.
            return other != null && Treshold == other.Treshold && RelatedColumn == other.RelatedColumn
                   && Equals(LinkedField, other.LinkedField);
        }

        public object Clone()
        {
            // The copy shares the same LinkedField instance rather than cloning it.
            return new FuzzyTresholdField { LinkedField = LinkedField, RelatedColumn = RelatedColumn, Treshold = Treshold, CheckEndsWith = CheckEndsWith };
        }
    }
}

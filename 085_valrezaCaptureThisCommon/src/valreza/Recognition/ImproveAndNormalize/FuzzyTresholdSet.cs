using System;
using System.Collections.Generic;
using System.Linq;
using valreza.CaptureThis.Common;

namespace valreza.Recognition.ImproveAndNormalize
{
    /// <summary>
    /// Eine Sicherheitsstufe des Fuzzy-Abgleichs: trifft zu, wenn jedes ihrer Felder seine Mindest-Übereinstimmung erreicht.
    /// </summary>
    [Serializable]
    public class FuzzyTresholdSet : ICloneable, IEquatable<FuzzyTresholdSet>
    {
        private List<FuzzyTresholdField> fields = new List<FuzzyTresholdField>();

        public List<FuzzyTresholdField> Fields
        {
            get { return fields; }
            set { fields = value; }
        }

        public SecurityStageType SecurityStage { get; set; }
        /// <summary>
        /// Ein Treffer dieser Stufe gilt als gültig; sonst nur als Vorschlag.
        /// </summary>
        public bool SetToValid { get; set; }
        public bool Deactivated { get; set; }
        public ValidationType ValidationType { get; set; }

        /// <summary>
        /// Setzt ValidationType nach dem Stand der Felder; count ist die Anzahl der Zeilen der Abfrage.
        /// </summary>
        public void Validate(int count)
        {
            if (Deactivated || count <= 0 || fields == null || fields.Count == 0 || fields.Any(f => !f.IsValid))
                ValidationType = ValidationType.Invalid;
            else
                ValidationType = SetToValid ? ValidationType.Valid : ValidationType.NotSettoValid;
        }

        public bool Equals(FuzzyTresholdSet other)
        {
            return other != null && SecurityStage == other.SecurityStage && SetToValid == other.SetToValid
                   && Deactivated == other.Deactivated && (fields ?? new List<FuzzyTresholdField>()).SequenceEqual(other.fields ?? new List<FuzzyTresholdField>());
        }

        public object Clone()
        {
            var clone = (FuzzyTresholdSet)MemberwiseClone();
            clone.fields = fields?.Select(f => (FuzzyTresholdField)f.Clone()).ToList();
            return clone;
        }

        public override string ToString()
        {
            return SecurityStage + ": " + string.Join(", ", (fields ?? new List<FuzzyTresholdField>()).Select(f => (f.LinkedField != null ? f.LinkedField.Name : f.RelatedColumn) + " >= " + f.Treshold));
        }
    }
}

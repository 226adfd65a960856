using System;
using valreza.Learning.Domain.Entities.Recognition;

namespace valreza.Learning.Domain.ValueObjects.Training
{
    /// <summary>
    /// The data a field element control trains: the field, its fingerprint and the found items.
    /// </summary>
    [Serializable]
    public class FieldElementData
    {
        public int FieldId { get; set; }
        public string Fieldname { get; set; }
        public string DisplayName { get; set; }
        public int DoctypeId { get; set; }
        public LearningField LearningField { get; set; }
        public int FingerprintIdToTrainOn { get; set; }
        public bool DoTraining { get; set; }
        public bool NotTrainable { get; set; }
    }
}

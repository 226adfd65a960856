/*
 * Holds the settings of one barcode numbering scheme as a serializable entity: the text placed
 * before and after the number, a pattern, a year suffix, the counter's range and current value,
 * and flags for activity, year handling and scope.
 */
using System;

namespace valreza.Learning.Domain.Entities.Barcode
{
    /// <summary>
    /// Barcode numbering: prefix, postfix, pattern and the counter range with its current value.
    /// </summary>
    [Serializable]
    public class BarcodeConfig : EntityBase
    {
        public virtual string Name { get; set; }
        public virtual string BarcodePrefix { get; set; }
        public virtual string BarcodePostfix { get; set; }
        public virtual string BarcodePattern { get; set; }
        public virtual string BarcodeYearPostfix { get; set; }
        /// <summary>
        /// The range bounds and the current value are strings, not numbers, so any code that reads
        /// or advances the counter has to parse them.
        /// </summary>
        public virtual string ValueFrom { get; set; }
        public virtual string ValueTo { get; set; }
        public virtual string CurrentValue { get; set; }
        public virtual DateTime DateOfCurrentValue { get; set; }
        public virtual bool WriteYearAfterPrefix { get; set; }
        public virtual bool ResetCounterOnYearChange { get; set; }
        public virtual bool IsActive { get; set; }
        public virtual bool IsCounterActive { get; set; }
        public virtual string ExternalClientNumber { get; set; }
        /// <summary>One of the BarcodeScope names.</summary>
        public virtual string Scope { get; set; }
    }
}

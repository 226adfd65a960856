using System;

namespace valreza.Learning.Domain.Entities.ValueMapping
{
    /// <summary>
    /// Maps an input value to an output value within a context.
    /// </summary>
    [Serializable]
    public class ValueMappingEntry : EntityBase
    {
        public ValueMappingEntry()
        {
        }

        /// <summary>
        /// An entry read from its row with this id.
        /// </summary>
        public ValueMappingEntry(int id)
        {
            Id = id;
        }

        public virtual string Context { get; set; }
        public virtual string InputValue { get; set; }
        public virtual string OutputValue { get; set; }
        /// <summary>
        /// A global entry is used only when the context has no entry of its own for the input value.
        /// </summary>
        public virtual bool IsGlobal { get; set; }
    }
}

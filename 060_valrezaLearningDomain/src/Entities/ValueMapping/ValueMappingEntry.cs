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

        public ValueMappingEntry(string context)
        {
            Context = context;
        }

        public virtual string Context { get; set; }
        public virtual string InputValue { get; set; }
        public virtual string OutputValue { get; set; }
    }
}

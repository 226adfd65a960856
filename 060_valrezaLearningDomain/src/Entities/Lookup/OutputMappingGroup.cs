using System;
using System.Collections.Generic;
using System.Linq;
using Iesi.Collections.Generic;

namespace valreza.Learning.Domain.Entities.Lookup
{
    /// <summary>
    /// A group of outputs of a lookup rule that are written together.
    /// </summary>
    [Serializable]
    public class OutputMappingGroup : EntityBase, ICloneable
    {
        private ISet<OutputMapping> _outputMappings;

        public virtual ISet<OutputMapping> OutputMappings
        {
            get { return _outputMappings ?? (_outputMappings = new HashedSet<OutputMapping>()); }
            set { _outputMappings = value; }
        }

        /// <summary>
        /// The share of a split booking that the group's outputs take (1 = all).
        /// </summary>
        public virtual decimal SplitDistribution { get; set; }

        /// <summary>
        /// The copy holds clones of the mappings.
        /// </summary>
        public virtual object Clone()
        {
            var clone = (OutputMappingGroup)MemberwiseClone();
            clone._outputMappings = new HashedSet<OutputMapping>(OutputMappings.Select(m => (OutputMapping)m.Clone()));
            return clone;
        }

        /// <summary>
        /// Equal when every mapping has an equal one in the other group and both hold as many.
        /// </summary>
        public virtual bool CompareTo(OutputMappingGroup other, bool withId = true)
        {
            if (other == null) return false;
            if (withId && Id != other.Id) return false;
            return OutputMappings.Count == other.OutputMappings.Count
                   && OutputMappings.All(m => other.OutputMappings.Any(o => m.CompareTo(o, withId)));
        }
    }
}

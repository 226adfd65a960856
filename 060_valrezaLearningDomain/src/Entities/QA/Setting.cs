using System;

namespace valreza.Learning.Domain.Entities.QA
{
    /// <summary>
    /// Completion and training setting of one recognition source.
    /// </summary>
    [Serializable]
    public class Setting : ICloneable
    {
        public object Clone()
        {
            return MemberwiseClone();
        }

        internal bool CompareTo2(Setting other)
        {
            return other != null;
        }
    }
}

using System;

namespace valreza.Learning.Domain.Entities.Recognition
{
    /// <summary>
    /// A script of a profile, stored under its name.
    /// </summary>
    [Serializable]
    public class Script : EntityBase
    {
        public virtual string Name { get; set; }
    }
}

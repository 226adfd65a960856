using System;

namespace valreza.Learning.Domain.Entities.QA
{
    /// <summary>
    /// used as bitmask
    /// </summary>
    [Flags, Serializable]
    public enum ValueListBehavior
    {
       /// <summary>
       /// This is a bitmask, so more behaviors must use powers of two.
       /// </summary>
       None = 0,
       CanAddValue = 1,  // value can be added to the data 'Vs'
       // used by the learning services (030)
       Tablestructure = 2,
       // used by the completion services (124)
       All = CanAddValue | Tablestructure
    }
}

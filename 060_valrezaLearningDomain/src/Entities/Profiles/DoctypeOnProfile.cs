using System;

namespace valreza.Learning.Domain.Entities.Profiles
{
    /// <summary>
    /// Link of a doctype to a profile (table ProfileDoctypes).
    /// </summary>
    [Serializable]
    public class DoctypeOnProfile : EntityBase
    {
        public virtual int ProfileId { get; set; }

        public virtual int DoctypeId { get; set; }
    }
}

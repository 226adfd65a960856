using System;

namespace valreza.Learning.Domain.Entities.Email
{
    /// <summary>
    /// A mail address split into local part, domain and top level domain, white- or blacklisted.
    /// </summary>
    [Serializable]
    public class EmailAddress : EntityBase
    {
        public virtual string Local { get; set; }
        public virtual string Domain { get; set; }
        public virtual string Tld { get; set; }
        public virtual bool IsWhitelisted { get; set; }
        public virtual bool IsBlacklisted { get; set; }

        public virtual string Address => Local + "@" + Domain + "." + Tld;
    }
}

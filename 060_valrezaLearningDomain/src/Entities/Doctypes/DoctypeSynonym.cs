using System;

namespace valreza.Learning.Domain.Entities.Doctypes
{
    /// <summary>
    /// The synonyms of a doctype, kept as one text.
    /// </summary>
    [Serializable]
    public class DoctypeSynonym : EntityBase
    {
        public DoctypeSynonym(int id, int doctypeId, string synonyms = null)
        {
            Id = id;
            DoctypeId = doctypeId;
            Synonyms = synonyms;
        }

        public virtual int DoctypeId { get; set; }
        public virtual string Synonyms { get; set; }
    }
}

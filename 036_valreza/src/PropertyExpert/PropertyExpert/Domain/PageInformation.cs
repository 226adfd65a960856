using System;

namespace valreza.PropertyExpert.PropertyExpert.Domain
{
    /// <summary>
    /// One page of an archive document: its position in the copied file (Page), its page in the
    /// archive (OriginalPage) and, once split, its document type and identifier.
    /// </summary>
    [Serializable]
    public class PageInformation
    {
        public int Id { get; set; }
        public int Page { get; set; }
        public int OriginalPage { get; set; }
        public string Doctype { get; set; }
        public int DocumentIdentifier { get; set; }
        public int BelegId { get; set; }
        public int DocumentId { get; set; }
    }
}

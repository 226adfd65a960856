using System;
using System.Collections.Generic;

namespace valreza.PropertyExpert.PropertyExpert.Domain
{
    /// <summary>
    /// An archive document: its receipt and document id, claim number, insurer, file and the pages
    /// that were copied to the splitting step. Stored beside the copied file as a binary side file.
    /// </summary>
    [Serializable]
    public class DocumentInformation
    {
        public int BelegId { get; set; }
        public int DocumentId { get; set; }
        public string DamageNumber { get; set; }
        public string Insurer { get; set; }
        public string FullImagePath { get; set; }
        public List<PageInformation> Pages { get; set; }
    }
}

/*
 * Wraps a doctype as a combo box entry that shows its display name and keeps an edit buffer,
 * TempSynonyms, which the DoctypeSynonym setter resets to the stored synonyms text.
 */
using System;
using valreza.Learning.Domain.Entities.Doctypes;

namespace valreza.Learning.WinForms.Import
{
    public class DocTypeCboItem
    {
        private DoctypeSynonym _doctypeSynonym;

        /// <summary>
        /// The comparison ignores case, so a buffer of 'Invoice' against a stored 'invoice' reports
        /// no change.
        /// </summary>
        public bool HasChanges => !TempSynonyms.Equals(_doctypeSynonym.Synonyms, StringComparison.InvariantCultureIgnoreCase);

        public DocTypeCboItem(Doctype doctype)
        {
            Doctype = doctype;
        }

        public Doctype Doctype { get; }

        public DoctypeSynonym DoctypeSynonym
        {
            get => _doctypeSynonym;
            set
            {
                _doctypeSynonym = value;
                TempSynonyms = value.Synonyms;
            }
        }

        public string TempSynonyms { get; set; }

        public override string ToString()
        {
            return Doctype.DisplayName;
        }
    }
}

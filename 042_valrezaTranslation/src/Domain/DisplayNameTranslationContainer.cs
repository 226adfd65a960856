/*
 * Holds one translated text per LCID as a list of entries and resolves the text for the culture
 * held by TranslationSession. Lookups by LCID go through GetEntry, which appends a missing entry
 * and seeds it from the entry with the lowest LCID. As a result, GetText, SetText, SetTexts and
 * TextForCurrentCulture can all grow the list as a side effect. Init and InitLanguages create
 * entries for a set of LCIDs with a default text, and Clone and Equals work entry by entry.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using valreza.Translation.Service;


namespace valreza.Translation.Domain
{
    [Serializable]
    public class DisplayNameTranslationContainer : List<DisplayNameTranslationContainerEntry>, ICloneable
    {
        public DisplayNameTranslationContainer()
        {
        }

        public DisplayNameTranslationContainer(String text)
        {
            Init(text);
        }

        public Boolean IsEmpty()
        {
            // Counts as empty when there are no entries, or when there is a single entry whose
            // text reads "N/A", which is the placeholder that entries return for blank text.
            return Count == 0 || Count == 1 && this.FirstOrDefault().Text.Equals("N/A");
        }

        public override string ToString()
        {
            return TextForCurrentCulture;
        }

        /// <summary>
        /// This is a deep copy: each entry is cloned, so editing the copy's texts leaves this
        /// container untouched.
        /// </summary>
        public Object Clone()
        {
            DisplayNameTranslationContainer container = new DisplayNameTranslationContainer();
            foreach (DisplayNameTranslationContainerEntry entry in this)
            {
                DisplayNameTranslationContainerEntry entryClone = entry.Clone() as DisplayNameTranslationContainerEntry;
                container.Add(entryClone);
            }

            return container;
        }

        /// <summary>
        ///     Text des aktuellen Sprach-Textes
        /// </summary>
        public String TextForCurrentCulture
        {
            // Reading can add an entry for the current LCID, because GetText goes through
            // GetEntry.
            get
            {
                String ret = GetText(TranslationSession.Instance.Current_LCID);

                return ret;
            }
            set
            {
                DisplayNameTranslationContainerEntry entry = GetEntry(TranslationSession.Instance.Current_LCID);
                if (entry != null)
                    entry.Text = value;
            }
        }

        public DisplayNameTranslationContainerEntry GetEntry(Int32 lcid)
        {
            if (lcid <= 0)
                throw new ArgumentOutOfRangeException("lcid", lcid, "Keine gültige LCID!");
            
            // Returns the first match, so if AddNewEntry has added a second entry for the same
            // LCID, that second entry is never found here.
            DisplayNameTranslationContainerEntry ret = this.Where(x => x.LCID == lcid).FirstOrDefault();
            if (ret == null)
            {
                // Der Eintrag für diese Sprach existiert nicht, also wird hier hier leer hinzugefügt.
                ret = AddNewEntry(lcid, null);
                // Versuch einen default-Text zu finden
                DisplayNameTranslationContainerEntry firstEntry = this.Where(x => x != ret).OrderBy(x => x.LCID).FirstOrDefault();
                if (firstEntry != null)
                {
                    // The new entry copies the text of the other entry with the lowest LCID. For
                    // example, with 1031 "Haus" and 2057 "House" present, GetEntry(1036) appends
                    // 1036 with "Haus". With no other entry, it keeps "N/A".
                    ret.Text = firstEntry.Text;
                }
            }

            return ret;
        }

        /// <summary>
        /// Gibt den Text für die angegebene Sprache aus. Ggfls wird für die Requested CultureCode ein neuer Eintrag erstellt
        /// </summary>
        public String GetText(Int32 lcid)
        {
            if (lcid <= 0)
                throw new ArgumentOutOfRangeException("lcid", lcid, "Keine gültige LCID!");

            // GetEntry never returns null, so an unknown LCID yields the seeded text of a newly
            // added entry instead of failing.
            DisplayNameTranslationContainerEntry entry = GetEntry(lcid);
            return entry.Text;
        }

        /// <summary>
        /// Initialisiert den DisplayNameTranslationContainer für die gegebenen Sprachen.
        /// </summary>
        public DisplayNameTranslationContainer InitLanguages(IEnumerable<Int32> isoCodes, out Boolean changed, String defaultText=null, Boolean overrideText = false)
        {
            changed = false;

            foreach (Int32 lcid in isoCodes)
            {
                DisplayNameTranslationContainerEntry textForLanguage = this.Where(x => x.LCID == lcid).FirstOrDefault();
                if (textForLanguage == null)
                {
                    // Neue Sprache anlegen
                    AddNewEntry(lcid, defaultText);
                    changed = true;
                }
                else
                {
                    String text = textForLanguage.Text;
                    // The non-short-circuit | means overrideText forces every existing text to be
                    // replaced. Otherwise only blank or "N/A" texts are replaced, so "Haus" stays
                    // unless overrideText is true. A null defaultText then reads back as "N/A".
                    if (((String.IsNullOrWhiteSpace(text) || text == "N/A") | overrideText == true))
                    {
                        textForLanguage.Text = defaultText;
                        changed = true;
                    }
                }
            }
            return this;
        }

        public DisplayNameTranslationContainerEntry AddNewEntry(Int32 lcid, String displayText=null)
        {
            // The new entry starts with "N/A", and a blank displayText leaves that placeholder. No
            // check is made for an existing entry with the same LCID.
            DisplayNameTranslationContainerEntry ret = new DisplayNameTranslationContainerEntry(lcid);
            if (!String.IsNullOrWhiteSpace(displayText))
                ret.Text = displayText;

            this.Add(ret);
            return ret;
        }

        /// <summary>
        ///     Setzt den Wert für die Spracheinstellungen der entsprechenden LCID
        /// </summary>
        public DisplayNameTranslationContainer SetText(Int32 lcid, String text)
        {
            if (lcid <= 0)
                throw new ArgumentOutOfRangeException("lcid", lcid, "Keine gültige LCID!");

            DisplayNameTranslationContainerEntry entry = GetEntry(lcid);
            // GetEntry first adds the entry if it is missing, so setting a text for a new LCID
            // both adds the entry and fills it.
            entry.Text = text;

            return this;
        }

        public DisplayNameTranslationContainer SetTexts(String textDe = null, String textEn = null, String textFr = null, String textPl = null, String textSk = null)
        {
            // Each non-null argument is written to its fixed LCID through GetEntry, which adds the
            // entry when needed. A null argument leaves that language unchanged, while an empty
            // string is stored and reads back as "N/A".
            DisplayNameTranslationContainerEntry entry = null;
            if (textDe != null)
            {
                entry = GetEntry(1031);
                entry.Text = textDe;
            }

            if (textEn != null)
            {
                entry = GetEntry(2057);
                entry.Text = textEn;
            }

            if (textFr != null)
            {
                entry = GetEntry(1036);
                entry.Text = textFr;
            }

            if (textPl != null)
            {
                entry = GetEntry(1045);
                entry.Text = textPl;
            }

            if (textSk != null)
            {
                entry = GetEntry(1051);
                entry.Text = textSk;
            }

            return this;
        }

        public DisplayNameTranslationContainer Init(String text, Boolean overrideText = false)
        {
            Boolean hasChanged;
            // Uses every LCID the session lists as available and discards the changed flag.
            InitLanguages(TranslationSession.Instance.Available_LCIDs, out hasChanged, text, overrideText);

            return this;
        }

        public String CurrentLcid
        {
            get
            {
                return TranslationSession.Instance.Current_LCID.ToString();
            }
        }

        /// <summary>
        /// Compares entries by position, so two containers with the same entries in a different
        /// order are unequal. Entries are compared by LCID and stored text.
        /// </summary>
        public bool Equals(DisplayNameTranslationContainer other)
        {
            if (ReferenceEquals(null, other))
                return false;
            if (ReferenceEquals(this, other))
                return true;
            if (!Equals(other.Count, Count))
                return false;
            for (int i = 0; i < other.Count; i++)
            {
                DisplayNameTranslationContainerEntry otherEntry = other[i];
                DisplayNameTranslationContainerEntry thisEntry = this[i];
                if (!Equals(otherEntry, thisEntry))
                {
                    return false;
                }
            }

            return true;
        }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj))
                return false;
            if (ReferenceEquals(this, obj))
                return true;
            // An exact type check, so an instance of a derived type never equals this one.
            if (obj.GetType() != typeof(DisplayNameTranslationContainer))
                return false;
            return Equals((DisplayNameTranslationContainer)obj);
        }
    }
}

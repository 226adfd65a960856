using System;
using valreza.Learning.Domain.ValueObjects.ValueLists;

namespace valreza.Learning.Domain.ValueObjects.Addresses
{
    /// <summary>
    /// Serializable, so renaming or retyping fields affects stored or transferred instances.
    /// </summary>
    [Serializable]
    public class IndexInformation
    {
        /// <summary>
        /// Alle vorhandenen Wörter, ggf. nach bestimmten Kriterien auf ReplacementClass-Level gefiltert
        /// </summary>
        public string[] AllWords { get; set; }

        /// <summary>
        /// Ausschnitt der Wörter, die per Indexnummer angesprochen werden sollen, wird auch bei Suche verwendet
        /// </summary>
        public int[] WordIndices { get; set; }

        /// <summary>
        /// Ob nach Groß- / Kleinschreibung gesucht werden soll
        /// </summary>
        public bool IgnoreCase { get; set; }

        /// <summary>
        /// Not documented here; settings with the same name on the column configuration default to
        /// true.
        /// </summary>
        public bool RemoveSpecialChars { get; set; }

        public ValueListColumnType ColumnType { get; set; }

        /// <summary>
        /// Kept separately from AllWords, which may be filtered; no link between the two arrays is
        /// enforced here.
        /// </summary>
        public string[] FullWords { get; set; }
    }
}

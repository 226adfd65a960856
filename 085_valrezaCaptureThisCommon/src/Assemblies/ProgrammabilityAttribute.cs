using System;

namespace valreza.CaptureThis.Common.Assemblies
{
    /// <summary>
    /// Attribut, mit der die einzelnen Programmierungstypen (CiMethoden und CiTypes) gekennzeichnet werden.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false)]
    public class ProgrammabilityAttribute : Attribute
    {
        private readonly string _description;
        /// <summary>
        /// Kategorie kann der Programmability zugewiesen werden.
        /// </summary>
        public string Category { get; set; }
        /// <summary>
        /// Readonlyer Wert, kann nur bei der erzeugung der Instanz gesetzt werden.
        /// </summary>
        public string Description { get { return _description; } }

        /// <summary>
        /// Sortierindex zum Sortieren ausserhalb der DB (bei der Methodenliste &amp; co)
        /// </summary>
        private int _sortIndex = 999999;

        /// <summary>
        /// Erzeugt ein neues Attribut zur Klassifizierung einer Standardmethode.
        /// </summary>
        /// <param name="description">Beschreibung der Standardmethode</param>
        /// <param name="priority">Inidiziert den Sortierungsindex dieser Methode, wenn eine sortierte Liste angezeigt wird.</param>
        public ProgrammabilityAttribute(string description, int priority = 999999)
        {
            _description = description;
            _sortIndex = priority;
        }

        /// <summary>
        /// Erzeugt ein neues Attribut zur Klassifizierung einer Standardmethode.
        /// </summary>
        /// <param name="category">Kategorie der Standardmethode</param>
        /// <param name="description">Beschreibung der Standardmethode</param>
        /// <param name="sortIndex">Inidiziert den Sortierungsindex dieser Methode, wenn eine sortierte Liste angezeigt wird.</param>
        public ProgrammabilityAttribute(string category, string description, int sortIndex = 999999)
            : this(description, sortIndex)
        {
            this.Category = category;
        }

        /// <summary>
        /// Erzeugt ein neues Attribut mit der Lebensdauer der Programmierbarkeit (Garnerix, 125).
        /// </summary>
        public ProgrammabilityAttribute(string description, CaptureThisProgrammabilityLife programmabilityLife, int sortIndex = 999999)
            : this(description, sortIndex)
        {
            ProgrammabilityLife = programmabilityLife;
        }

        /// <summary>
        /// Wie lange die Programmierbarkeit gilt.
        /// </summary>
        public CaptureThisProgrammabilityLife ProgrammabilityLife { get; }

        /// <summary>
        /// Dieser Sortierungsindex kann etwas von der Sortierung in der Datenbank abweichen um abhängige CiMethoden zu gruppieren.
        /// </summary>
        public int SortIndex { get { return _sortIndex; } }           
    }
}

using System;

namespace valreza.CaptureThis.Common
{
    /// <summary>
    /// Beschreibt Spalten in Fuzzy-Konfigurationen.
    /// </summary>
    [Serializable()]
    public class FuzzyConfigurationColumn
    {
        /// <summary>
        /// Name has no setter and is set only by the internal constructor, so other assemblies
        /// cannot create or rename instances.
        /// </summary>
        protected string name;
        private string relatedColumn;
        private string alternativeColumn;

        /// <summary>
        /// Name der Spalte.
        /// </summary>
        public string Name
        {
            get
            {
                return this.name;
            }
        }
        /// <summary>
        /// Zugehörige Spalte, deren Wert basierend auf den Ergebnissen der Akte ist.
        /// </summary>
        public string RelatedColumn
        {
            get
            {
                return this.relatedColumn;
            }
            set
            {
                this.relatedColumn = value;
            }
        }
        /// <summary>
        /// Alternative Spalte, deren Wert basierend auf den Ergebnissen der Akte ist.
        /// </summary>
        public string AlternativeColumn
        {
            get
            {
                return this.alternativeColumn;
            }
            set
            {
                this.alternativeColumn = value;
            }
        }

        /// <summary>
        /// Konstruktor der FuzzyConfigurationColumn-Klasse.
        /// </summary>
        internal FuzzyConfigurationColumn(string name)
        {
            this.name = name;
            // Both linked columns start out null until they are assigned.
            this.relatedColumn = null;
            this.alternativeColumn = null;
        }
    }
}

using valreza.Translation.Domain;
using System;

namespace valreza.Learning.Domain.Entities.Recognition
{
    /// <summary>
    /// Entität für Auswertungen
    /// </summary>
    public class Report : EntityBase
    {
        /// <summary>
        /// A new report starts with Id 0.
        /// </summary>
        public Report()
            : this(0)
        {
        }

        public Report(int id)
        {
            Id = id;
        }

        private DisplayNameTranslationContainer _displayNameTranslationContainer;

        /// <summary>
        /// Ist die Auswertung aktiv
        /// </summary>
        public bool IsActive { get; set; }

        /// <summary>
        /// Beschreibung
        /// </summary>
        public string Description { get; set; }

        /// <summary>
        /// Erhält oder setzt den Query als SQL
        /// </summary>
        public string Query { get; set; }

        /// <summary>
        /// Erhält oder setzt die FileTemplateXLS.xlsx als zip Datei in Bytes
        /// </summary>
        public byte[] TemplateFile { get; set; }

        /// <summary>
        /// Der DisplayName Content
        /// Der Wert ist grundsätzlich Readonly für den Repository und sollte von dort ausschliesslich zum speichern verwendet werden
        /// </summary>
        /// <remarks>Wurde DisplayName vorher von der Report Implementierung alleine verwaltet ist nach der Migration der Translation DisplayNames möglich das es leer ist (NULL)</remarks>
        public string DisplayNameTranslationCSV
        {
            get
            {
                // The converter is given the container property, whose getter never returns null,
                // so it always gets a container.
                return new DisplayNameTranslationContainerCSVConverter().ToCSV(DisplayNameTranslationContainer);
            }
            set
            {
                // If the converter returns null, the next read of the container rebuilds the
                // default.
                DisplayNameTranslationContainer = new DisplayNameTranslationContainerCSVConverter().FromCSV(value);
            }
        }

        /// <summary>
        /// Der DisplayName als Container
        /// </summary>
        public DisplayNameTranslationContainer DisplayNameTranslationContainer
        {
            get
            {
                // The default container is built once, on first access, with the text "Report
                // {Id}". It keeps the Id it had at that moment, so setting Id later does not
                // update the text. For example, a report first read with Id 0 keeps "Report 0".
                if (_displayNameTranslationContainer == null)
                {
                    _displayNameTranslationContainer = new DisplayNameTranslationContainer().Init(string.Format("Report {0}", this.Id), false);
                }

                return _displayNameTranslationContainer;
            }
            set
            {
                _displayNameTranslationContainer = value;
            }
        }

        /// <summary>
        /// Der DisplayName als Text für die aktuell Culture
        /// </summary>
        public string DisplayName
        {
            get
            {
                var name = DisplayNameTranslationContainer.TextForCurrentCulture;

                // An empty or whitespace translation for the current culture falls back to "Report
                // {Id}", using the current Id. For example, Id 12 gives "Report 12".
                if (String.IsNullOrWhiteSpace(name))
                    name = string.Format("Report {0}", this.Id);

                return name;
            }
        }

        /// <summary>
        /// Lists and logs show the culture-specific display name.
        /// </summary>
        public override string ToString()
        {
            return this.DisplayName;
        }
    }
}

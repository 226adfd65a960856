using System;
using valreza.CaptureThis.Common.Presentation;
using valreza.Learning.Domain.ValueObjects.Recognition.ValueLists;
using valreza.Learning.Domain.ValueObjects.ValueLists;

namespace valreza.Learning.Domain.ValueObjects.Addresses
{
    [Serializable]
    public class ColumnDisplaySettings
    {
        #region Fields

        /// <summary>
        /// Optional; may stay null when the column needs no text normalization.
        /// </summary>
        private ITextNormalizationContainer _normalization;

        private readonly string _columnName;
        private string _displayName;
        /// <summary>
        /// These defaults only matter for the field initializers; the constructor always overwrites
        /// search and text visibility, while WriteToExport stays false until set.
        /// </summary>
        private bool _visibleInSearch = true;
        private bool _visibleInText = false;
        private int _sortOrder;
        private ValueListColumnType _columnType;
        private bool _writeToExport = false;

        #endregion Fields

        #region Constructor

        public ColumnDisplaySettings(string columnName, 
            string displayName, 
            bool visibleInSearch, 
            bool visibleInText, 
            int sortOrder, 
            ValueListColumnType columnType,
            ITextNormalizationContainer normalizationContainer = null)
        {
            // The display name must hold visible text, since MinColumnWidth derives from its
            // length; the column name is not checked and may be null.
            if (string.IsNullOrWhiteSpace(displayName))
                throw new ArgumentNullException("displayName");

            _columnName = columnName;
            _displayName = displayName;
            _visibleInSearch = visibleInSearch;
            _visibleInText = visibleInText;
            _sortOrder = sortOrder;
            _columnType = columnType;
            _normalization = normalizationContainer;
        }
        #endregion

        #region Properties

        public ITextNormalizationContainer Normalization
        {
            get => _normalization;
            set => _normalization = value;
        }

        /// <summary>
        /// The column name and display name are fixed after construction, so the hash code stays
        /// stable while the object sits in a hashed collection.
        /// </summary>
        public string ColumnName { get { return _columnName; } }
        public bool VisibleInSearch { get { return _visibleInSearch; } set { _visibleInSearch = value; } }

        public bool VisibleInText { get { return _visibleInText; } set { _visibleInText = value; } }

        public bool WriteToExport { get { return _writeToExport; } set { _writeToExport = value; } }
        public string DisplayName { get { return _displayName; } }

        /// <summary>
        /// Die maximale angedachte Breite
        /// </summary>
        public int MaxColumnWidth { get; set; }

        public int MinColumnWidth
        {
            get
            {
                // Derived on every read from the current layout, so the value changes when the
                // layout changes; with 6 pixels per char a display name of "Customer" gives 8 * 6
                // = 48. It is not compared against MaxColumnWidth.
                int result = DisplayName.Length * LayoutContainer.CurrentLayoutContainer.DefaultPixelPerChar;

                return result;
            }
        }

        /// <summary>
        /// Das Anzeige- Sortierrang
        /// </summary>
        public int SortOrder
        {
            get { return _sortOrder; }
            set { _sortOrder = value; }
        }

        /// <summary>
        /// Auch Nullwerte in die suche aufnehmen
        /// </summary>
        public bool IncludeNullValueInSearch { get; set; }

        public ValueListColumnType ColumnType
        {
            get { return _columnType; }
            set { _columnType = value; }
        }

        #region Reference
        /// <summary>
        /// Wenn es sich um ein Referenzfeld handelt, dann fragt man im Normalfall,
        /// nach anderen (Filter-) Spalten ab und liest nicht selbst aus diesem Feld
        /// Der Parse- Wert (für die Auswertung der Reference- Spalte) kann eine andere Spalte
        /// sein, als der Wert für den Dokumentenindex
        /// </summary>
        public string ReferenceSourceFieldName { get; set; }
        /// <summary>
        /// Spaltenname / FieldName auf den via ReferenceSourceFieldName das Auslesen 
        /// bezogen wird.
        /// </summary>
        public string ReferenceTargetFieldName { get; set; }

        /// <summary>
        /// Wert der aus einer externen Quelle ermittelt wird. 
        /// stammt der Wert nicht aus der für die Auswertung hinterlegten Tabelle
        /// enthält diese Variable den Wert, den man in dieser Variable findet
        /// </summary>
        public string LinkedInternalNameOfField { get; set; }

        #endregion 
        /// <summary>
        /// Weil derzeit noch in vielen Projekten die TabellenSpaltenNamen mit den
        /// internen Namen übereinstimmen wird, erst wenn es notwendig wird kann man
        /// hier (in Teilbereichen der) Definition einen anderen Namen setzen.
        /// (im Normalfall bezieht man sich auf die hier definierten Spaltennamen)
        /// </summary>
        public string ColumnNameInValueListTable { get; set; }

        public bool UseForGroup { get; set; }
        #endregion

        public override string ToString()
        {
            return string.Format("ColumnName: {0} DisplayName: {1}, Visible: {2}", _columnName, _displayName, _visibleInSearch);
        }

        public bool Equals(ColumnDisplaySettings other)
        {
            if (other == null) return false;
            if (ReferenceEquals(this, other)) return true;
            // Equality rests on the column name alone and is case-sensitive; two settings with
            // different display names, sort orders or flags are equal when their column names
            // match, so a set or dictionary keeps only the first of them.
            return object.Equals(other._columnName, _columnName);
        }

        public override bool Equals(object obj)
        {
            if (obj == null) return false;
            if (ReferenceEquals(this, obj)) return true;
            // Only an exact ColumnDisplaySettings matches; an instance of a derived type is never
            // equal here, even with the same column name, but the typed Equals overload does not
            // apply this check.
            if (obj.GetType() != typeof(ColumnDisplaySettings)) return false;
            return Equals((ColumnDisplaySettings)obj);
        }

        public override int GetHashCode()
        {
            // Kept in step with Equals: only the column name feeds the hash, and a null column
            // name hashes to zero, so all unnamed settings share one bucket and compare equal to
            // each other.
            return _columnName != null ? _columnName.GetHashCode() : 0;
        }
    }
}

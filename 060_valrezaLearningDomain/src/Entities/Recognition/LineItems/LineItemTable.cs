/*
 * Definition of a line item table: a named set of LineItemTypes whose Fields serve as the table's
 * columns. ExportName, InternalName and FFSkriptName fall back to TableName when unset, and the
 * fallback is written into the backing field on first read. The display name comes from a
 * translation container built lazily from TableName. The lookup methods scan Types in list order
 * and return the first match, so a field present in several types resolves to the copy in the
 * earliest type. Equality combines the translation container, TableName, InternalName and the
 * types list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using valreza.AF.Common.Extensions;
using valreza.AF.Common.Logging;
using valreza.Translation.Domain;

namespace valreza.Learning.Domain.Entities.Recognition.LineItems
{
    /// <summary>
    /// Eine LineItemTable enthält mehrere LineItemTypes
    /// </summary>
    [Serializable]
    public class LineItemTable : EntityBase, ITranslateable
    {
        private string _tableName;
        private DisplayNameTranslationContainer _displayNameTranslationContainer;
        private string _exportName;
        private bool _isVirtual;

        private string _internalName;

        private string _ffSkriptName;
        private List<LineItemType> _types;
        private bool _doNotShowInTraining = false;

        #region Konstruktoren

        public LineItemTable()
        {
            Types = new List<LineItemType>();
        }

        #endregion Konstruktoren

        #region Properties

        public string TableName
        {
            get { return _tableName; }
            set { _tableName = value; }
        }

        /// <summary>
        /// Converts the translation container to and from a CSV string. Reading this property
        /// creates the container if it does not exist yet.
        /// </summary>
        public virtual string DisplayNameTranslationCSV
        {
            get
            {
                var converter = new DisplayNameTranslationContainerCSVConverter();
                return converter.ToCSV(DisplayNameTranslationContainer);
            }
            set
            {
                var converter = new DisplayNameTranslationContainerCSVConverter();
                DisplayNameTranslationContainer = converter.FromCSV(value);
            }
        }

        public DisplayNameTranslationContainer DisplayNameTranslationContainer
        {
            get
            {
                if (_displayNameTranslationContainer == null)
                {
                    // Built from the TableName at first access. Once set, it does not follow later
                    // changes to TableName.
                    _displayNameTranslationContainer = new DisplayNameTranslationContainer().Init(TableName, false);
                }
                return _displayNameTranslationContainer;
            }
            set { _displayNameTranslationContainer = value; }
        }

        public string DisplayName
        {
            get
            {
                return DisplayNameTranslationContainer.TextForCurrentCulture;
            }
        }

        public string ExportName
        {
            get
            {
                // Once filled from TableName, the value sticks even if TableName changes later.
                // Assigning null or whitespace brings the fallback back on the next read.
                if (string.IsNullOrWhiteSpace(_exportName)) _exportName = TableName;
                return _exportName;
            }
            set { _exportName = value; }
        }

        public bool IsVirtual
        {
            get { return _isVirtual; }
            set { _isVirtual = value; }
        }

        public bool IsTrainable
        {
            // The negation of IsVirtual over the same field, so setting one property sets the
            // other.
            get => !_isVirtual; set => _isVirtual = !value;
        }

        public bool DoNotShowInTraining
        {
            get { return _doNotShowInTraining; }
            set { _doNotShowInTraining = value; }
        }

        public bool ShowInTraining
        {
            // Inverse view of DoNotShowInTraining.
            get => !DoNotShowInTraining; 
            set => DoNotShowInTraining = !value;
        }

        public string InternalName
        {
            get
            {
                if (string.IsNullOrWhiteSpace(_internalName)) _internalName = TableName;
                return _internalName;
            }
            set { _internalName = value; }
        }

        public string FFSkriptName
        {
            get
            {
                if (string.IsNullOrWhiteSpace(_ffSkriptName)) _ffSkriptName = TableName;
                return _ffSkriptName;
            }
            set { _ffSkriptName = value; }
        }


        /// <summary>
        /// Matches Name exactly and case-sensitively, whereas GetColumnByInternalName compares
        /// InternalName ignoring case.
        /// </summary>
        public Field GetColumn(string name)
        {
            foreach (LineItemType type in Types)
            {
                foreach (var field in type.Fields)
                {
                    if (field.Value.Name == name) return field.Value;
                }
            }
            return null;
        }

        public Field GetColumnByInternalName(string name)
        {
            foreach (LineItemType type in Types)
            {
                foreach (var field in type.Fields)
                {
                    if (string.Equals(field.Value.InternalName, name, StringComparison.InvariantCultureIgnoreCase)) return field.Value;
                }
            }
            return null;
        }

        public List<LineItemType> Types
        {
            get
            {
                // Never returns null. A null assigned through the setter is replaced by a new
                // empty list on the next read.
                return _types ?? (_types = new List<LineItemType>());
            }
            set
            {
                _types = value;
            }
        }

        /// <summary>
        /// Gibt den DisplayName zurück
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            return string.IsNullOrWhiteSpace(DisplayName) ? "Kein Name definiert." : DisplayName;
        }

        public LineItemType GetType(int typeId)
        {
            // Returns the first type with that id, or null.
            return Types != null ? Types.FirstOrDefault(c => c.Id == typeId) : null;
        }

        public LineItemType GetType(string typeName)
        {
            return Types != null ? Types.FirstOrDefault(c => c.Name == typeName) : null;
        }
         
        public Field GetColumn(int fieldId)
        {
            // Unlike GetColumns, this searches every field, duplicates included, and returns the
            // first match in type order.
            return Types.SelectMany(type => type.Fields.Values).FirstOrDefault(col => col.Id == fieldId);
        }

        /// <summary>
        /// Removes duplicates by reference or by Id, so a later field sharing an Id with an earlier
        /// one is skipped even if its Name differs. Example: types A{5:"Qty"} and B{5:"Menge",
        /// 6:"Price"} yield Qty and Price.
        /// </summary>
        public List<Field> GetColumns()
        {
            List<Field> list = new List<Field>();
            foreach (LineItemType type in Types)
            {
                foreach (Field col in type.Fields.Values)
                {
                    if (list.Contains(col) || list.Any(x => x.Id == col.Id)) continue;
                    list.Add(col);
                }
            }

            return list;
        }

        public List<Field> GetFields()
        {
            return GetColumns();
        }

        public Field GetColumnByInternalNames(params string[] internalNames)
        {
            // For each type in order, the first field whose InternalName is in the list is picked,
            // and the first type that has one wins, so the order of internalNames does not matter.
            // This match is case-sensitive.
            return Types.Select(t => t.Fields.Values.FirstOrDefault(x => internalNames.Contains(x.InternalName))).FirstOrDefault(f => f != null);
        }

        #endregion Properties

        #region Methoden

        public bool HasUnitQuantityAndTotalPrice()
        {
            // True only when all three internal names exist, compared case-insensitively, across
            // the types.
            return (GetColumnByInternalName("TotalPrice") != null && GetColumnByInternalName("UnitPrice") != null && GetColumnByInternalName("Quantity") != null);
        }

        #region IEquatable<LineItemTable>

        public bool Equals(LineItemTable other)
        {
            if (other == null) return false;
            if (ReferenceEquals(this, other)) return true;

            // The type lists are compared with object.Equals, which for List<T> compares
            // references. Two tables with equal but separate type lists are therefore not equal.
            return object.Equals(other.DisplayNameTranslationContainer, DisplayNameTranslationContainer) && object.Equals(other.TableName, TableName) && object.Equals(other.InternalName, InternalName) && object.Equals(other._types, _types);
        }

        public override bool Equals(object obj)
        {
            if (obj == null) return false;
            if (ReferenceEquals(this, obj)) return true;
            // Requires the exact type, so an instance of a subclass never equals a LineItemTable.
            if (obj.GetType() != typeof(LineItemTable)) return false;

            return Equals((LineItemTable)obj);
        }

        public override int GetHashCode()
        {
            unchecked
            {
                // Uses the same four members as Equals, so equal tables hash alike. Multiplying by
                // 397 inside unchecked lets overflow wrap around instead of throwing.
                int hashCode = (DisplayNameTranslationContainer != null ? DisplayNameTranslationContainer.GetHashCode() : 0);
                hashCode = (hashCode * 397) ^ (TableName != null ? TableName.GetHashCode() : 0);
                hashCode = (hashCode * 397) ^ (InternalName != null ? InternalName.GetHashCode() : 0);
                hashCode = (hashCode * 397) ^ (_types != null ? _types.GetHashCode() : 0);
                return hashCode;
            }
        }

        #endregion

        #endregion Methoden
    }
}

using System;
using System.Collections.Generic;
using System.Linq;

namespace valreza.Learning.Domain.ValueObjects.CI
{
	/// <summary>
	/// Kategorie eines Feldtyps (Format oder Sonderformat) mit Anzeigenamen.
	/// </summary>
	[Serializable]
    public class FieldTypeCategory : ICloneable, IEquatable<FieldTypeCategory>
    {
        public bool Equals(FieldTypeCategory other)
        {
            if (ReferenceEquals(null, other)) return false;
            if (ReferenceEquals(this, other)) return true;
            return Category == other.Category && string.Equals(DisplayName, other.DisplayName);
        }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj)) return false;
            if (ReferenceEquals(this, obj)) return true;
            if (obj.GetType() != this.GetType()) return false;
            return Equals((FieldTypeCategory) obj);
        }

        /// <summary>
        /// 397 is an odd prime multiplier that spreads the enum value before it is combined with
        /// the name hash. Equal objects still hash equally, because both Equals and this hash use
        /// Category and DisplayName.
        /// </summary>
        public override int GetHashCode()
        {
            unchecked
            {
                return ((int) Category * 397) ^ (DisplayName != null ? DisplayName.GetHashCode() : 0);
            }
        }

        public enum FieldTypeCategoryEnum
        {
            Format,
            SpecialFormat,
            General,
            // the category of organisational field types such as Department (046)
            Orgunit,
            // the category of the user defined field type "Custom" (046)
            Text
        }

        public FieldTypeCategoryEnum Category { get; set; }

        public string DisplayName { get; set; }

        public object Clone()
        {
            return new FieldTypeCategory {DisplayName = DisplayName, Category = Category};
        }

        /// <summary>
        /// Liefert statische Feldtypkategorien, die die unterstützen Regextypen (aka Formate) gruppieren, damit sie nach Wahl einfacher darstellbar sind
        /// zB im Format- und Sonderformat_Wahldialog.
        /// Wenn ein neuer Formattyp unterstützt wird, MUSS er einer Kategorie zugeordnet werden.
        /// </summary>       
        /// <returns></returns>
        public static List<FieldTypeCategory> GetCategories()
        {
            // A new list with new instances is built on every call, so callers may change the
            // entries without affecting anyone else.
            return new List<FieldTypeCategory>
                       {
                           new FieldTypeCategory
                               {
                                    DisplayName = "Format",
                                    Category = FieldTypeCategoryEnum.Format
                               },

                           new FieldTypeCategory
                               {
                                    DisplayName = "Sonderformat",
                                    Category = FieldTypeCategoryEnum.SpecialFormat
                               },

                           new FieldTypeCategory
                               {
                                    DisplayName = "Organisationseinheit",
                                    Category = FieldTypeCategoryEnum.Orgunit
                               },

                           new FieldTypeCategory
                               {
                                    DisplayName = "Text",
                                    Category = FieldTypeCategoryEnum.Text
                               }
                       };
        }

        public static FieldTypeCategory GetCategory(FieldTypeCategoryEnum categoryEnum)
        {
            // First throws if an enum member has no entry in GetCategories, so every new enum
            // value must also be added there.
            return GetCategories().First(v => v.Category == categoryEnum);
        }

        public override string ToString()
        {
            return DisplayName;
        }
    }
}

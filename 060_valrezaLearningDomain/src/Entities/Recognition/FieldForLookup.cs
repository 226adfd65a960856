using System;
using valreza.AF.Common;

namespace valreza.Learning.Domain.Entities.Recognition
{
    /// <summary>
	/// Class <see cref="FieldForLookup"/> repressents a entity to use in a lookup.
	/// </summary>
	[Serializable]
    public class FieldForLookup : EntityBase, IEntitiy<int>, ICloneable
    {
        private string _internalNameOfField;

        /// <summary>
        /// Initializes a new instance of the <see cref="FieldForLookup"/> class.
        /// </summary>
        [Obsolete("use FieldForLookup.Convert(...)")]
        public FieldForLookup()
        {
        }

        /// <summary>
        /// Returns a <see cref="string"/> that represents the current instance.
        /// </summary>
        /// <returns> a string </returns>
        public override string ToString()
        {
            // Falls back from DisplayName to Name to InternalNameOfField, and returns null if all
            // three are null.
            var result = this.DisplayName ?? this.Name ?? this.InternalNameOfField;
            return result;
        }

        /// <summary>
        /// Convert the specified <paramref name="field"/>.
        /// </summary>
        /// <param name="field">The field.</param>
        /// <param name="prefixForDoctypes">the prefix for the returned <see cref="FieldForLookup.DisplayName"/> if applicaple</param>
        /// <returns>the coverted field</returns>
        public static FieldForLookup Convert(Field field, string prefixForDoctypes = "")
        {
            if (field == null) throw new ArgumentNullException(nameof(field));
            // Only persisted fields with a positive Id can be converted; zero or negative Ids
            // throw.
            if (field.Id <= 0) throw new ArgumentOutOfRangeException("field.Id");
            // The obsolete constructor is still used here, since Convert is the intended way in.
            var result = new FieldForLookup();
            UpdateWithFieldData(result, field, prefixForDoctypes);
            return result;
        }

        /// <summary>
        /// Update the values of the <paramref name="fieldForLookup"/> with the provided values of <paramref name="field"/>
        /// </summary>
        /// <param name="fieldForLookup">the field</param>
        /// <param name="field">The data</param>
        /// <param name="prefixForDoctypes">the prefix for the returned <see cref="FieldForLookup.DisplayName"/> if applicaple</param>
        public static void UpdateWithFieldData(FieldForLookup fieldForLookup, Field field, string prefixForDoctypes = null)
        {
            fieldForLookup.Id = field.Id;
            fieldForLookup.Addition = field.Addition;
            fieldForLookup.IsVirtual = field.IsVirtual;
            fieldForLookup.IsDoctypeField = field.IsDoctypeField;
            fieldForLookup.Name = field.Name;

            // The prefix applies only to doctype fields and only when it has non-whitespace
            // content. For example, prefix "Invoice" and display name "Total" give "Invoice:
            // Total".
            if (fieldForLookup.IsDoctypeField && !string.IsNullOrWhiteSpace(prefixForDoctypes))
            {
                fieldForLookup.DisplayName = prefixForDoctypes + ": " + field.DisplayName;
            }
            else
            {
                fieldForLookup.DisplayName = field.DisplayName;
            }

            // InternalNameOfField has a protected setter, so this static member of the class is
            // the only shown way, besides cloning, to set it from outside an instance.
            fieldForLookup.InternalNameOfField = field.InternalName;
        }

        #region Properties
        /// <summary>
        /// Gets or sets the display name.
        /// </summary>
        public virtual string DisplayName { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is virtual.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is virtual; otherwise, <c>false</c>.
        /// </value>
        public virtual bool IsVirtual { get; set; }

        /// <summary>
        /// Gets or sets the name.
        /// </summary>
        /// <value>
        /// The name.
        /// </value>
        public virtual string Name { get; set; }

        /// <summary>
        /// Gets or sets the name of the internal of field.
        /// </summary>
        /// <value>
        /// The name of the internal of field.
        /// </value>
        public virtual string InternalNameOfField
        {
            get { return this._internalNameOfField; }
            protected set { this._internalNameOfField = value; }
        }

        /// <summary>
        /// Gets or sets the addition.
        /// </summary>
        /// <value>
        /// The addition.
        /// </value>
        public virtual string Addition { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is doctype field.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is doctype field; otherwise, <c>false</c>.
        /// </value>
        public virtual bool IsDoctypeField { get; set; }
        #endregion

        /// <summary>
        /// Compares two field for Lookup.
        /// </summary>
        /// <param name="other">The other.</param>
        /// <returns>true, if the fields are equal otherwise false</returns>
        public virtual bool Equals(FieldForLookup other)
        {
            if (ReferenceEquals(null, other)) return false;
            if (ReferenceEquals(this, other)) return true;
            // Equality ignores Id and DisplayName, so two lookups for different fields with the
            // same name, internal name, addition and flags count as equal.
            return other.IsVirtual.Equals(this.IsVirtual) && object.Equals(other.Name, this.Name) && object.Equals(other.InternalNameOfField, this.InternalNameOfField) && object.Equals(other.Addition, this.Addition) && other.IsDoctypeField.Equals(this.IsDoctypeField);
        }

        /// <summary>
        /// Determines whether the specified <see cref="System.Object"/> is equal to this instance.
        /// </summary>
        /// <param name="obj">The <see cref="System.Object"/> to compare with this instance.</param>
        /// <returns>
        /// true if the specified <see cref="System.Object"/> is equal to this instance; otherwise, false.
        /// </returns>
        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj)) return false;
            if (ReferenceEquals(this, obj)) return true;
            // The exact type is compared, so an instance of a derived type is never equal to a
            // FieldForLookup through this overload.
            if (obj.GetType() != typeof(FieldForLookup)) return false;
            return this.Equals((FieldForLookup)obj);
        }

        /// <summary>
        /// Return a hash code for this instance.
        /// </summary>
        /// <returns>
        /// A hash code for this instance, suitable for use in hashing algorithms and data structures like a hash table.
        /// </returns>
        public override int GetHashCode()
        {
            // Overflow from the multiplications wraps instead of throwing.
            unchecked
            {
                // Hashes the same five members that Equals compares, so equal instances always get
                // equal hash codes. Changing one list requires changing the other.
                var result = this.IsVirtual.GetHashCode();
                result = (result * 397) ^ (this.Name != null ? this.Name.GetHashCode() : 0);
                result = (result * 397) ^ (this.InternalNameOfField != null ? this.InternalNameOfField.GetHashCode() : 0);
                result = (result * 397) ^ (this.Addition != null ? this.Addition.GetHashCode() : 0);
                result = (result * 397) ^ this.IsDoctypeField.GetHashCode();
                return result;
            }
        }

        /// <summary>
        /// Compares to.
        /// </summary>
        /// <param name="fieldForLookup">The field for lookup.</param>
        /// <returns>if the fields are equal true otherwise false</returns>
        public virtual bool CompareTo(FieldForLookup fieldForLookup)
        {
            if (fieldForLookup == null) return false;
            // Unlike Equals, this comparison includes Id, and it returns a bool rather than an
            // ordering.
            if (fieldForLookup.Id != this.Id) return false;
            if (fieldForLookup.Name != this.Name) return false;
            if (fieldForLookup.Addition != this.Addition) return false;
            if (fieldForLookup.IsDoctypeField != this.IsDoctypeField) return false;
            if (fieldForLookup.IsVirtual != this.IsVirtual) return false;
            // Strings are compared with the == operator, which is ordinal and case-sensitive;
            // DisplayName is not compared.
            if (fieldForLookup.InternalNameOfField != this.InternalNameOfField) return false;
            return true;
        }

        /// <summary>
        /// Clones this instance.
        /// </summary>
        /// <returns>the clone</returns>
        public virtual object Clone()
        {
            return this.CloneWithType();
        }

        /// <summary>
        /// Clone this instance as typed fieldForLookup.
        /// </summary>
        /// <returns>the clone</returns>
        public virtual FieldForLookup CloneWithType()
        {
            var field = new FieldForLookup();
            field.Addition = this.Addition;
            field.IsDoctypeField = this.IsDoctypeField;
            field.Id = this.Id;
            field.IsVirtual = this.IsVirtual;
            // LastChangeOn is copied here, although Convert and UpdateWithFieldData never set it.
            field.LastChangeOn = this.LastChangeOn;
            field.Name = this.Name;
            field.InternalNameOfField = this.InternalNameOfField;
            // DisplayName is copied as stored, including any doctype prefix, so a clone is not
            // rebuilt from a Field.
            field.DisplayName = this.DisplayName;
            return field;
        }
    }
}

using System;

namespace valreza.Learning.Domain.Entities.CI
{
    /// <summary>
    /// Identifies a set of patterns by field type and origin. Equality uses the field type's
    /// InternalName, not the field type instance.
    /// </summary>
    public class SpecialFormatSourceIdentifier
    {
        public SpecialFormatSourceIdentifier(SpecialFormatFieldType fieldType, RegexListElementSource regexSource)
        {
            // FieldType must not be null, because Equals and GetHashCode read
            // FieldType.InternalName without checking it.
            FieldType = fieldType ?? throw new ArgumentNullException(nameof(fieldType));
            RegexSource = regexSource;
        }

        public SpecialFormatFieldType FieldType { get; }

        public RegexListElementSource RegexSource { get; }

        /// <summary>
        /// Determines whether the specified <see cref="object" />, is equal to this instance.
        /// </summary>
        /// <param name="obj">The <see cref="object" /> to compare with this instance.</param>
        /// <returns>
        ///   <c>true</c> if the specified <see cref="object" /> is equal to this instance; otherwise, <c>false</c>.
        /// </returns>
        public override bool Equals(object obj)
        {
            var ident = obj as SpecialFormatSourceIdentifier;

            if (ident != null)
            {
                // This comparison is case-sensitive, so internal names that differ only in letter
                // case are treated as different identifiers.
                return FieldType.InternalName.Equals(ident.FieldType.InternalName) && RegexSource == ident.RegexSource;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Returns a hash code for this instance.
        /// </summary>
        /// <returns>
        /// A hash code for this instance, suitable for use in hashing algorithms and data structures like a hash table.
        /// </returns>
        public override int GetHashCode()
        {
            return FieldType.InternalName.GetHashCode() ^ RegexSource.GetHashCode();
        }

        /// <summary>
        /// Returns a <see cref="System.String" /> that represents this instance.
        /// </summary>
        /// <returns>
        /// A <see cref="System.String" /> that represents this instance.
        /// </returns>
        public override string ToString()
        {
            return string.Format("Feldtype: {0}, Source: {1}", FieldType, RegexSource);
        }
    }
}

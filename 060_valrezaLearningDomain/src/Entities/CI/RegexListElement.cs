using System;

namespace valreza.Learning.Domain.Entities.CI
{
    [Serializable]
    public class RegexListElement : EntityBase, IEquatable<RegexListElement>, ICloneable
    {
        #region Constructor

        public RegexListElement()
        {
            Source = RegexListElementSource.User;
            IsActive = true;
        }

        public RegexListElement(string regex)
            : this()
        {
            Regex = regex;
        }

        #endregion

        public string Regex { get; set; }

        public RegexListElementSource Source { get; set; }

        public bool IsActive { get; set; }

        public RegexListElementAction DataAction { get; set; }

        public int ImportHitCount { get; set; }

        /// <summary>
        /// Returns a string that represents the current object.
        /// </summary>
        /// <returns>
        /// A string that represents the current object.
        /// </returns>
        public override string ToString()
        {
            return Regex;
        }

        /// <summary>
        /// Determines whether the specified <see cref="object" />, is equal to this instance.
        /// </summary>
        /// <param name="obj">The <see cref="object" /> to compare with this instance.</param>
        /// <returns>
        ///   <c>true</c> if the specified <see cref="object" /> is equal to this instance; otherwise, <c>false</c>.
        /// </returns>
        /// <remarks>The equal-method only compairs the value of the regex-property and then of the source-property. 
        /// The Id- and other properties will be ignored in this comparison</remarks>
        public override bool Equals(object obj)
        {
            return Equals(obj as RegexListElement);
        }

        /// <summary>
        /// Returns a hash code for this instance.
        /// </summary>
        /// <returns>
        /// A hash code for this instance, suitable for use in hashing algorithms and data structures like a hash table. 
        /// </returns>
        public override int GetHashCode()
        {
            // A null Regex hashes as zero, which matches Equals treating two null patterns with
            // the same source as equal.
            int hash = Regex?.GetHashCode() ?? 0;
            hash ^= Source.GetHashCode();
            return hash;
        }

        public bool Equals(RegexListElement other)
        {
            if ((object)other != null)
            {
                return string.Equals(Regex, other.Regex) && Source == other.Source;
            }
            else
            {
                return false;
            }
        }

        public object Clone()
        {
            // DataAction is not copied, so a clone always has the default action value.
            return new RegexListElement() { Id = Id, Regex = Regex, Source = Source, IsActive = IsActive, ImportHitCount = ImportHitCount };
        }

        /// <summary>
        /// Equalses the specified r1.
        /// </summary>
        /// <param name="r1">The r1.</param>
        /// <param name="r2">The r2.</param>
        public static bool operator ==(RegexListElement r1, RegexListElement r2)
        {
            // The casts to object keep these null checks from calling this operator again, which
            // would recurse without end.
            if ((object)r1 == null && (object)r2 == null)
            {
                return true;
            }
            else if ((object)r1 != null && (object)r2 == null)
            {
                return false;
            }
            else if ((object)r1 == null && (object)r2 != null)
            {
                return false;
            }
            else
            {
                return r1.Equals(r2);
            }
        }

        /// <summary>
        /// Not equalses the specified r1.
        /// </summary>
        /// <param name="r1">The r1.</param>
        /// <param name="r2">The r2.</param>
        public static bool operator !=(RegexListElement r1, RegexListElement r2)
        {
            if ((object)r1 == null && (object)r2 == null)
            {
                return false;
            }
            else if ((object)r1 != null && (object)r2 == null)
            {
                return true;
            }
            else if ((object)r1 == null && (object)r2 != null)
            {
                return true;
            }
            else
            {
                return !r1.Equals(r2);
            }
        }

        /// <summary>
        /// Performs an implicit conversion from <see cref="valreza.Learning.Domain.Entities.CI.RegexListElement"/> to <see cref="System.String"/>.
        /// </summary>
        /// <param name="regexListElement">The regex list element.</param>
        /// <returns>
        /// The result of the conversion.
        /// </returns>
        public static implicit operator string(RegexListElement regexListElement)
        {
            return regexListElement.Regex;
        }
    }
}

/*
 * Holds the result of matching one organizational unit: five unit keys for levels 3 to 7, the
 * matched column results and an optional field configuration. Lazily cached read-only properties
 * derive four values from these: the distinct classification types, the first value list id, the
 * deepest non-empty level and that level's key. SetOrganizationalUnitKey and the property setters
 * must run before any derived property is first read, because the caches are never cleared.
 * Equality and hashing use only the derived level and key, so two results with different column
 * lists or different shallower keys can still be equal.
 */
using System;
using System.Linq;

namespace valreza.Learning.Domain.ValueObjects.Recognition
{
    /// <summary>
    /// Holds the result of a match for on OE
    /// </summary>
    public class MatchOeResult : IEquatable<MatchOeResult>
    {
        /// <summary>
        /// Both caches fill on first read and are never reset, so later changes to
        /// MatchColumnResultList do not show in MatchColumnTypes or
        /// CompanyOrganizationvalreZaValueListId.
        /// </summary>
        private ClassificationItemType[] _matchColumnTypes;
        /// <summary>
        /// Nullable so that the -1 fallback still counts as a filled cache and is not recomputed on
        /// every read.
        /// </summary>
        private int? _valueListId;

        /// <summary>
        /// Both caches fill on first read of CompanyOrganizationvalreZa or
        /// CompanyOrganizationalUnitKey, so later changes to the unit keys or
        /// SetOrganizationalUnitKey calls do not show in them.
        /// </summary>
        private int? _level;
        private string _unitKey;

        public FieldRecognitionConfiguration FieldRecognitionConfiguration { get; set; }
        /// <summary>
        /// Starts as an empty list; if it is set to null, MatchColumnTypes gives an empty array and
        /// CompanyOrganizationvalreZaValueListId gives -1.
        /// </summary>
        public MatchColumnResultList MatchColumnResultList { get; set; } = new MatchColumnResultList();
        /// <summary>
        /// The unit keys default to the empty string, which IsEmptyUnitKey treats as unset, so a
        /// new instance reports level -1 and an empty key.
        /// </summary>
        public string CompanyOrganizationalUnit3Key { get; set; } = string.Empty;
        public string CompanyOrganizationalUnit4Key { get; set; } = string.Empty;
        public string CompanyOrganizationalUnit5Key { get; set; } = string.Empty;
        public string CompanyOrganizationalUnit6Key { get; set; } = string.Empty;
        public string CompanyOrganizationalUnit7Key { get; set; } = string.Empty;

        #region Readonly properties
        /// <summary>
        /// Provides all match unit types for further processing
        /// </summary>
        public ClassificationItemType[] MatchColumnTypes
        {
            get
            {
                if (_matchColumnTypes == null)
                {
                    // Takes each column result's classification type and drops duplicates, so
                    // types A, B, A give two entries; a null list gives an empty array.
                    _matchColumnTypes = MatchColumnResultList?.Select(x => x.ClassificationItem.TypeRating.Type).Distinct().ToArray() ?? new ClassificationItemType[0];
                }

                return _matchColumnTypes;
            }
        }
        /// <summary>
        /// Holds information about the hit list
        /// </summary>
        public int CompanyOrganizationvalreZaValueListId
        {
            get
            {
                if (!_valueListId.HasValue)
                {
                    // Only the first column result's ValueListId is used; a null or empty list
                    // gives -1.
                    _valueListId = MatchColumnResultList?.FirstOrDefault()?.ValueListId ?? -1;
                }
                return _valueListId.Value;
            }
        }
        public int CompanyOrganizationvalreZa
        {
            get
            {
                if (!_level.HasValue)
                {
                    // Levels are checked from 7 down to 3, so the deepest non-empty key wins; for
                    // example, with Unit7 "0", Unit6 " " and Unit5 "A1", the level is 5.
                    if (!IsEmptyUnitKey(this.CompanyOrganizationalUnit7Key))
                    {
                        _level = 7;
                    }
                    else if (!IsEmptyUnitKey(this.CompanyOrganizationalUnit6Key))
                    {
                        _level = 6;
                    }
                    else if (!IsEmptyUnitKey(this.CompanyOrganizationalUnit5Key))
                    {
                        _level = 5;
                    }
                    else if (!IsEmptyUnitKey(this.CompanyOrganizationalUnit4Key))
                    {
                        _level = 4;
                    }
                    else if (!IsEmptyUnitKey(this.CompanyOrganizationalUnit3Key))
                    {
                        _level = 3;
                    }
                    else
                    {
                        // -1 means that no level from 3 to 7 holds a non-empty key.
                        _level = -1;
                    }
                }

                return _level.Value;
            }
        }
        /// <summary>
        /// Uses the same order as CompanyOrganizationvalreZa, so the key always belongs to the
        /// reported level. The empty-string fallback is not null, so it is still cached.
        /// </summary>
        public string CompanyOrganizationalUnitKey
        {
            get
            {
                if (_unitKey == null)
                {
                    if (!IsEmptyUnitKey(this.CompanyOrganizationalUnit7Key))
                    {
                        _unitKey = this.CompanyOrganizationalUnit7Key;
                    }
                    else if (!IsEmptyUnitKey(this.CompanyOrganizationalUnit6Key))
                    {
                        _unitKey = this.CompanyOrganizationalUnit6Key;
                    }
                    else if (!IsEmptyUnitKey(this.CompanyOrganizationalUnit5Key))
                    {
                        _unitKey = this.CompanyOrganizationalUnit5Key;
                    }
                    else if (!IsEmptyUnitKey(this.CompanyOrganizationalUnit4Key))
                    {
                        _unitKey = this.CompanyOrganizationalUnit4Key;
                    }
                    else if (!IsEmptyUnitKey(this.CompanyOrganizationalUnit3Key))
                    {
                        _unitKey = this.CompanyOrganizationalUnit3Key;
                    }
                    else
                    {
                        _unitKey = string.Empty;
                    }
                }

                return _unitKey;
            }
        }
        #endregion Readonly properties

        /// <summary>
        /// Sets the organizational key based on the organizational level
        /// </summary>
        /// <param name="organizationalUnitKey"></param>
        /// <param name="organizationvalreZa"></param>
        public void SetOrganizationalUnitKey(string organizationalUnitKey, int organizationvalreZa)
        {
            // A level outside 3 to 7 falls through the switch and changes nothing; a null key can
            // be stored, and IsEmptyUnitKey treats it as empty.
            switch (organizationvalreZa)
            {
                case 3: this.CompanyOrganizationalUnit3Key = organizationalUnitKey; break;
                case 4: this.CompanyOrganizationalUnit4Key = organizationalUnitKey; break;
                case 5: this.CompanyOrganizationalUnit5Key = organizationalUnitKey; break;
                case 6: this.CompanyOrganizationalUnit6Key = organizationalUnitKey; break;
                case 7: this.CompanyOrganizationalUnit7Key = organizationalUnitKey; break;
            }
        }

        public override string ToString()
        {
            // Reading MatchColumnTypes here fills its cache, so a ToString call made before the
            // column list is final freezes the types that are reported later.
            var oeKeys = $"OE3={this.CompanyOrganizationalUnit3Key}; OE4={this.CompanyOrganizationalUnit4Key}; OE5={this.CompanyOrganizationalUnit5Key}; OE6={this.CompanyOrganizationalUnit6Key}; OE7={this.CompanyOrganizationalUnit7Key}; ColumnHits={this.MatchColumnTypes.Length}";
            if (this.FieldRecognitionConfiguration != null)
            {
                // Reading CompanyOrganizationalUnitKey here fills both the key cache and, through
                // the shared order, the key's level later, so this branch also freezes the key.
                return this.FieldRecognitionConfiguration.Field.DisplayName + ": " + this.CompanyOrganizationalUnitKey + " (" + oeKeys + ")";
            }

            return oeKeys;
        }

        public static bool IsEmptyUnitKey(string unitKey)
        {
            // Null, empty, whitespace-only and the literal "0" all count as empty; "00" or " 0" do
            // not, since only the exact string "0" is matched.
            return string.IsNullOrWhiteSpace(unitKey) || unitKey == "0";
        }

        public bool Equals(MatchOeResult other)
        {
            if (other == null)
            {
                return false;
            }

            // Reading both derived properties fills the level and key caches on this object and on
            // the other one.
            return (this.CompanyOrganizationvalreZa == other.CompanyOrganizationvalreZa) &&
                (this.CompanyOrganizationalUnitKey == other.CompanyOrganizationalUnitKey);
        }

        public override bool Equals(object obj)
        {
            // A null argument or an object of another type becomes null through the as cast, and
            // the typed Equals then returns false.
            return this.Equals(obj as MatchOeResult);
        }

        public override int GetHashCode()
        {
            // Combines the same two values that Equals compares, so equal results hash alike; the
            // key is never null because its fallback is the empty string.
            return this.CompanyOrganizationvalreZa.GetHashCode() ^ this.CompanyOrganizationalUnitKey.GetHashCode();
        }
    }
}

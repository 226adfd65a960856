/*
 * Holds one organizational-unit match: the column results that produced it and up to six unit keys
 * for levels 2 to 7. The deepest level whose key is not empty decides both OrganizationvalreZa and
 * OrganizationalUnitKey. Those two, like MatchColumnTypes and ValueListId, are computed on first
 * read and then kept in private fields that no setter clears. FullDetails and GetAllSources build
 * a readable description from the keys and from the recognition sources of the column results.
 * Equality compares the level and all six keys.
 */
using valreza.CaptureThis.Common.Recognition;

using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace valreza.Learning.Domain.ValueObjects.Recognition
{
    public class OrganizationvalreZaMatchResult : IEquatable<OrganizationvalreZaMatchResult>
    {
        /// <summary>
        /// Caches for the lazily computed properties; null means the value has not been computed
        /// yet.
        /// </summary>
        private ClassificationItemType[] _matchColumnTypes;
        private int? _valueListId;
        private int? _level;
        private string _unitKey;

        public MatchColumnResultList MatchColumnResultList { get; set; } = new MatchColumnResultList();

        public string OrganizationalUnit2Key { get; set; } = string.Empty;

        public string OrganizationalUnit3Key { get; set; } = string.Empty;

        public string OrganizationalUnit4Key { get; set; } = string.Empty;

        public string OrganizationalUnit5Key { get; set; } = string.Empty;

        public string OrganizationalUnit6Key { get; set; } = string.Empty;

        public string OrganizationalUnit7Key { get; set; } = string.Empty;

        public OrganizationvalreZaMatchResult()
        {
            // empty
        }

        public FieldRecognitionConfiguration FieldRecognitionConfiguration { get; set; }

        /// <summary>
        /// Distinct classification types across all column results. A null list gives an empty
        /// array. The array is cached even when empty, so items added to the list later are not
        /// reflected.
        /// </summary>
        public ClassificationItemType[] MatchColumnTypes => _matchColumnTypes ?? (_matchColumnTypes = MatchColumnResultList?.Select(x => x.ClassificationItem.TypeRating.Type).Distinct().ToArray() ?? new ClassificationItemType[] { });

        public int ValueListId
        {
            get
            {
                // Takes the first column result's ValueListId, or -1 when the list is null or
                // empty. A -1 is cached as well.
                if (!_valueListId.HasValue)
                    _valueListId = MatchColumnResultList?.FirstOrDefault()?.ValueListId ?? -1;

                return _valueListId.Value;
            }
        }

        public int OrganizationvalreZa
        {
            get
            {
                // Scans from level 7 down to 2 and picks the first key that IsEmptyUnitKey does
                // not reject. With Unit7 "0", Unit6 "" and Unit5 "A12", the level is 5. A found
                // level is cached, so later key changes do not move it. When every key is empty,
                // -1 is returned without caching, and the scan runs again on the next read.
                if (!_level.HasValue)
                {
                    if (!IsEmptyUnitKey(OrganizationalUnit7Key))
                        _level = 7;
                    else if (!IsEmptyUnitKey(OrganizationalUnit6Key))
                        _level = 6;
                    else if (!IsEmptyUnitKey(OrganizationalUnit5Key))
                        _level = 5;
                    else if (!IsEmptyUnitKey(OrganizationalUnit4Key))
                        _level = 4;
                    else if (!IsEmptyUnitKey(OrganizationalUnit3Key))
                        _level = 3;
                    else if (!IsEmptyUnitKey(OrganizationalUnit2Key))
                        _level = 2;
                    else
                        return -1;
                }

                return _level.Value;
            }
        }

        public string OrganizationalUnitKey
        {
            get
            {
                // Uses the same downward scan as the level, so the example above returns "A12".
                // The empty-string result for all-empty keys is likewise not cached.
                if (_unitKey == null)
                {
                    if (!IsEmptyUnitKey(OrganizationalUnit7Key))
                        _unitKey = OrganizationalUnit7Key;
                    else if (!IsEmptyUnitKey(OrganizationalUnit6Key))
                        _unitKey = OrganizationalUnit6Key;
                    else if (!IsEmptyUnitKey(OrganizationalUnit5Key))
                        _unitKey = OrganizationalUnit5Key;
                    else if (!IsEmptyUnitKey(OrganizationalUnit4Key))
                        _unitKey = OrganizationalUnit4Key;
                    else if (!IsEmptyUnitKey(OrganizationalUnit3Key))
                        _unitKey = OrganizationalUnit3Key;
                    else if (!IsEmptyUnitKey(OrganizationalUnit2Key))
                        _unitKey = OrganizationalUnit2Key;
                    else
                        return string.Empty;
                }

                return _unitKey;
            }
        }

        /// <summary>
        /// Levels outside 2 to 7 are ignored. Setting a key does not clear the cached level or unit
        /// key, so values already read keep their old result.
        /// </summary>
        public void SetOrganizationalUnitKey(string organizationalUnitKey, int organizationvalreZa)
        {
            switch (organizationvalreZa)
            {
                case 2:
                    OrganizationalUnit2Key = organizationalUnitKey;
                    break;
                case 3:
                    OrganizationalUnit3Key = organizationalUnitKey;
                    break;
                case 4:
                    OrganizationalUnit4Key = organizationalUnitKey;
                    break;
                case 5:
                    OrganizationalUnit5Key = organizationalUnitKey;
                    break;
                case 6:
                    OrganizationalUnit6Key = organizationalUnitKey;
                    break;
                case 7:
                    OrganizationalUnit7Key = organizationalUnitKey;
                    break;
            };
        }

        public override string ToString()
        {
            return FullDetails;
        }

        public string FullDetails
        {
            get
            {
                StringBuilder sourcesLine = new StringBuilder();

                // Level 2's key is not part of this line. ColumnHits counts distinct column types,
                // not column results.
                sourcesLine.Append(string.Format("OE3={0}; OE4={1}; OE5={2}; OE6={3}; OE7={4}; ColumnHits={5}",
                    OrganizationalUnit3Key, OrganizationalUnit4Key, OrganizationalUnit5Key, OrganizationalUnit6Key, OrganizationalUnit7Key, MatchColumnTypes.Length));

                // The sources text is appended with no separator after the hit count.
                sourcesLine.Append(GetAllSources());

                var sourcesLineString = sourcesLine.ToString();

                // With a field configuration, the line is placed in parentheses after the field's
                // display name and the deepest unit key.
                if (FieldRecognitionConfiguration != null)
                {
                    return FieldRecognitionConfiguration.Field.DisplayName + ": " + OrganizationalUnitKey + " (" + sourcesLineString + ")";
                }

                return sourcesLineString;
            }
        }

        public string GetAllSources()
        {
            var sourcesLine = new StringBuilder();
            var sourcesFound = new List<string>();

            foreach (var item in MatchColumnResultList)
            {
                // Each column result contributes the short symbol of its source, with "?" passed
                // as the argument. When the learning field id is positive, " #" and that id follow
                // the symbol.
                RecognitionSource source = item.ClassificationItem.RecognitionNormalizationItem.RecognitionSource;

                if (item.ClassificationItem.RecognitionNormalizationItem.LearningFieldId > 0)
                {
                    sourcesFound.Add(string.Format("{0} #{1}", source.GetShortSymbol("?"), item.ClassificationItem.RecognitionNormalizationItem.LearningFieldId));
                }
                else
                {
                    sourcesFound.Add(source.GetShortSymbol("?") ?? "");
                }
            }

            // Duplicate entries are dropped before joining, so two hits from the same source and
            // field appear once. With no column results, the method returns an empty string.
            if (sourcesFound.Count > 0)
            {
                sourcesLine.Append("by " + string.Join(", ", sourcesFound.Distinct()));
            }

            var sourcesLineString = sourcesLine.ToString();

            return sourcesLineString;
        }

        /// <summary>
        /// A key of "0" counts as empty, just like null or whitespace.
        /// </summary>
        public static bool IsEmptyUnitKey(string unitKey)
        {
            return string.IsNullOrWhiteSpace(unitKey) || unitKey == "0";
        }

        #region IEquatable

        public bool Equals(OrganizationvalreZaMatchResult other)
        {
            if (other == null)
            {
                return false;
            }

            // Keys are compared exactly, so "0" and "" differ here even though both count as empty
            // for the level.
            return OrganizationvalreZa == other.OrganizationvalreZa
                && OrganizationalUnit2Key == other.OrganizationalUnit2Key
                && OrganizationalUnit3Key == other.OrganizationalUnit3Key
                && OrganizationalUnit4Key == other.OrganizationalUnit4Key
                && OrganizationalUnit5Key == other.OrganizationalUnit5Key
                && OrganizationalUnit6Key == other.OrganizationalUnit6Key
                && OrganizationalUnit7Key == other.OrganizationalUnit7Key;
        }

        public override bool Equals(object obj)
        {
            return this.Equals(obj as OrganizationvalreZaMatchResult);
        }

        public override int GetHashCode()
        {
            // Combines the level and all six keys with XOR, using the same members as Equals.
            return OrganizationvalreZa.GetHashCode()
                ^ OrganizationalUnit2Key.GetHashCode()
                ^ OrganizationalUnit3Key.GetHashCode()
                ^ OrganizationalUnit4Key.GetHashCode()
                ^ OrganizationalUnit5Key.GetHashCode()
                ^ OrganizationalUnit6Key.GetHashCode()
                ^ OrganizationalUnit7Key.GetHashCode();
        }

        #endregion
    }

    /// <summary>
    /// A named list of match results with no members of its own.
    /// </summary>
    public class OrganizationvalreZaMatchResultList : List<OrganizationvalreZaMatchResult>
    {
    }
}

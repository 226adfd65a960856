/*
 * Holds two generations of matching settings and a stored vector fingerprint record, and lets each
 * be copied, compared and written out with BinaryFormatter. DmsParameters carries keyword, vector,
 * distance and region thresholds, and DmsParametersV2 adds relation, line and column options on
 * top of them. DmsVectorFingerprint keeps keywords, OCR items, grouped items and a two-level
 * dictionary of vector results, together with an IDmsParameters instance. Each type's Clone builds
 * a fresh instance and fills it through WriteDataTo, so a field added to a parameter class also
 * has to go into WriteDataTo, Equals and GetHashCode. Save and ToByteArray serialize the runtime
 * object graph, and the fingerprint computes its lower-cased keywords and defined-vector count
 * lazily and caches them on first read.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using valreza.AF.Common;
using valreza.AF.Common.PageOcr;
using System.Runtime.Serialization.Formatters.Binary;
using valreza.AF.Common.Logging;

namespace valreza.CaptureThis.Common.Fingerprints
{
    /// <summary>
    /// Every field starts from its initializer, so new DmsParameters() is already a complete
    /// configuration. Because the class is [Serializable] and written with BinaryFormatter, the
    /// private field names and types define the serialized form that Save and ToByteArray produce
    /// and that reading it back expects. Renaming or retyping a field changes that form.
    /// </summary>
    [Serializable]
    public class DmsParameters : IDmsParameters, ICloneable, IEquatable<DmsParameters>
    {
        [NonSerialized]
        private static readonly ILog _log = LogManager.GetLogger(typeof(DmsParameters));

        /// <summary>
        /// Aliases share numeric values: OnAll and All are 0, MinCount and MinCountMatching are 2,
        /// and NoKeywordSearch, which follows MinCount, is 3. Stored or compared values cannot tell
        /// which alias was used, a switch cannot list two aliases as separate cases, and ToString
        /// on an aliased value may return either name.
        /// </summary>
        public enum KeywordSearchMethod
        {
            OnAll,
            Percent,
            MinCount,
            // The names under which the vector fingerprint services (090) set and read these values.
            NoKeywordSearch,
            All = OnAll,
            MinCountMatching = MinCount
        }

        /// <summary>
        /// Only two distinct values exist: 0 for GetPageByKeywords, Keywords and
        /// AllowAllWrongPages, and 1 for GetPageByVectors, Vectors and
        /// AllowSomeWrongPagesForCompleteResult. The default set on _pageMatching below is 1.
        /// </summary>
        public enum PageMatchingMethod
        {
            GetPageByKeywords,
            GetPageByVectors,
            // The names under which the vector fingerprint services (090) set and read these values:
            // their DMS defaults set AllowSomeWrongPagesForCompleteResult where the same defaults of
            // the supplier service set Vectors, and keyword matching allows all pages by keywords.
            Keywords = GetPageByKeywords,
            Vectors = GetPageByVectors,
            AllowSomeWrongPagesForCompleteResult = GetPageByVectors,
            AllowAllWrongPages = GetPageByKeywords
        }

        /// <summary>
        /// Starts empty rather than null. ToString returns it, and Equals and GetHashCode both
        /// include it, with GetHashCode treating a null name as 0.
        /// </summary>
        private string _name = string.Empty;

        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }

        private bool _getFirst = true;

        public bool GetFirst
        {
            get { return _getFirst; }
            set { _getFirst = value; }
        }

        /// <summary>
        /// The percent defaults in this class are written as whole-number percentages (100.0 here,
        /// 40.0 and 80.0 below), not as fractions.
        /// </summary>
        private double _minPercentForKeywordSearch = 100.0;

        public double MinPercentForKeywordSearch
        {
            get { return _minPercentForKeywordSearch; }
            set { _minPercentForKeywordSearch = value; }
        }

        private int _minCountForKeywordSearch = 3;

        public int MinCountForKeywordSearch
        {
            get { return _minCountForKeywordSearch; }
            set { _minCountForKeywordSearch = value; }
        }

        private bool _shortGroupsEnabled = true;

        public bool ShortGroupsEnabled
        {
            get { return _shortGroupsEnabled; }
            set { _shortGroupsEnabled = value; }
        }

        private int _minPoints = 0;

        public int MinPoints
        {
            get { return _minPoints; }
            set { _minPoints = value; }
        }

        private bool _ignoreCase = false;

        public bool IgnoreCase
        {
            get { return _ignoreCase; }
            set { _ignoreCase = value; }
        }

        private double _minPercentKeywords = 40.0;

        public double MinPercentKeywords
        {
            get { return _minPercentKeywords; }
            set { _minPercentKeywords = value; }
        }

        /// <summary>
        /// Has no initializer, so it starts at 0, unlike the other counts in this class, which have
        /// explicit defaults.
        /// </summary>
        private int _minMatchCountForVectors;

        public int MinMatchCountForVectors
        {
            get { return _minMatchCountForVectors; }
            set
            {
                _minMatchCountForVectors = value;
            }
        }

        private bool _removeBackVectors = false;

        public bool RemoveBackVectors
        {
            get { return _removeBackVectors; }
            set { _removeBackVectors = value; }
        }

        private bool _useMinCountVectors = true;

        public bool UseMinCountVectors
        {
            get { return _useMinCountVectors; }
            set { _useMinCountVectors = value; }
        }

        private int _minCountVectors = 2;

        public int MinCountVectors
        {
            get { return _minCountVectors; }
            set { _minCountVectors = value; }
        }

        private bool _useAnlgeForScaling = false;

        public bool UseAnlgeForScaling
        {
            get { return _useAnlgeForScaling; }
            set { _useAnlgeForScaling = value; }
        }

        /// <summary>
        /// SetMaxAngleDifferenceForScalingByDegree writes this field through
        /// Vector.DegreeToRadiant, and GetMaxAngleDifferenceForScalingInDegree reads it through
        /// Vector.RadiantToDegree. The property below reads and writes the stored number with no
        /// conversion, so values passed to it must already be in the stored unit.
        /// </summary>
        private double _maxAngleDifferenceForScaling = Math.PI / 4;

        public double MaxAngleDifferenceForScaling
        {
            get { return _maxAngleDifferenceForScaling; }
            set { _maxAngleDifferenceForScaling = value; }
        }

        private double _minPercentVectors = 80.0;

        public double MinPercentVectors
        {
            get { return _minPercentVectors; }
            set { _minPercentVectors = value; }
        }

        private double _maxDistance = 10;

        public double MaxDistance
        {
            get { return _maxDistance; }
            set { _maxDistance = value; }
        }

        private int _maxDistanceLineY = 5;

        public int MaxDistanceLineY
        {
            get { return _maxDistanceLineY; }
            set { _maxDistanceLineY = value; }
        }

        private int _maxDistanceColoumnX = 5;

        public int MaxDistanceColoumnX
        {
            get { return _maxDistanceColoumnX; }
            set { _maxDistanceColoumnX = value; }
        }

        private int _maxRegionShifting = 10;

        public int MaxRegionShifting
        {
            get { return _maxRegionShifting; }
            set { _maxRegionShifting = value; }
        }

        private int _maxRegionSizeDifference = 5;

        public int MaxRegionSizeDifference
        {
            get { return _maxRegionSizeDifference; }
            set { _maxRegionSizeDifference = value; }
        }

        private PageMatchingMethod _pageMatching = PageMatchingMethod.GetPageByVectors;

        public PageMatchingMethod PageMatching
        {
            get { return _pageMatching; }
            set { _pageMatching = value; }
        }

        /// <summary>
        /// Serializes the runtime object rather than the declared type, so calling it on a
        /// DmsParametersV2 through a DmsParameters reference still includes the derived fields.
        /// ToArray copies the stream's contents before the using block disposes the stream.
        /// </summary>
        public virtual byte[] ToByteArray()
        {
            var bformatter = new BinaryFormatter();
            using (var stream = new MemoryStream())
            {
                bformatter.Serialize(stream, this);
                return stream.ToArray();
            }
        }

        /// <summary>
        /// Appends the extension only when the name does not already end with it. EndsWith is
        /// case-sensitive here, so "setup.dmsparam" becomes "setup.dmsparam.DMSPARAM" while
        /// "setup.DMSPARAM" is kept. FileMode.Create replaces any existing file of that name. A
        /// null fileName throws from EndsWith before the try block, so that case is not logged.
        /// </summary>
        public virtual void Save(string fileName)
        {
            if (!fileName.EndsWith(".DMSPARAM"))
            {
                fileName += ".DMSPARAM";
                _log.WarnFormat("Fingerprint-Filename musste um Extension erweitert werden. \n" + fileName, this);
            }
            try
            {
                using (FileStream stream = new FileStream(fileName, FileMode.Create, FileAccess.Write))
                {
                    BinaryFormatter formatter = new BinaryFormatter();
                    formatter.Serialize(stream, this);
                }
            }
            catch (Exception e)
            {
                // Any failure while opening the file or serializing is logged here. The bare throw
                // then rethrows the same exception with its original stack trace.
                _log.Error(e.Message, e);
                throw;
            }
        }

        /// <summary>
        /// Overwrites all 21 instance fields of target with this object's values, Name included.
        /// Every field is a value type or a string, so the two objects share nothing mutable
        /// afterwards. Target must not be null. A field added to the class must also be added here,
        /// in Equals and in GetHashCode, or clones and comparisons will ignore it.
        /// </summary>
        public virtual void WriteDataTo(DmsParameters target)
        {
            target._getFirst = _getFirst;
            target._maxAngleDifferenceForScaling = _maxAngleDifferenceForScaling;
            target._minCountForKeywordSearch = _minCountForKeywordSearch;
            target._minCountVectors = _minCountVectors;
            target._minPercentForKeywordSearch = _minPercentForKeywordSearch;
            target._pageMatching = _pageMatching;
            target._removeBackVectors = _removeBackVectors;
            target._shortGroupsEnabled = _shortGroupsEnabled;
            target._useAnlgeForScaling = _useAnlgeForScaling;
            target._useMinCountVectors = _useMinCountVectors;
            target._ignoreCase = _ignoreCase;
            target._maxDistance = _maxDistance;
            target._maxDistanceColoumnX = _maxDistanceColoumnX;
            target._maxDistanceLineY = _maxDistanceLineY;
            target._maxRegionShifting = _maxRegionShifting;
            target._maxRegionSizeDifference = _maxRegionSizeDifference;
            target._minPercentKeywords = _minPercentKeywords;
            target._minPercentVectors = _minPercentVectors;
            target._minPoints = _minPoints;
            target._minMatchCountForVectors = _minMatchCountForVectors;
            target._name = _name;
        }

        /// <summary>
        /// Always constructs a DmsParameters, so a subclass that does not override Clone gets a
        /// base-typed copy without its own fields. DmsParametersV2 overrides it and returns its own
        /// type.
        /// </summary>
        public virtual object Clone()
        {
            var clone = new DmsParameters();
            WriteDataTo(clone);
            return clone;
        }

        /// <summary>
        /// Converts once when writing: the stored value is whatever Vector.DegreeToRadiant returns.
        /// Reading it back through the method below gives the degree value only as exactly as the
        /// two converters round-trip.
        /// </summary>
        public void SetMaxAngleDifferenceForScalingByDegree(double degree)
        {
            _maxAngleDifferenceForScaling = Vector.DegreeToRadiant(degree);
        }

        public double GetMaxAngleDifferenceForScalingInDegree()
        {
            return Vector.RadiantToDegree(_maxAngleDifferenceForScaling);
        }

        /// <summary>
        /// Compares the same 21 fields that WriteDataTo copies. Doubles compare with ==, so two
        /// distinct instances holding NaN in the same field are unequal. This overload has no type
        /// check: given a DmsParametersV2, it compares only the base fields, so it can return true
        /// where Equals(object) returns false.
        /// </summary>
        public bool Equals(DmsParameters other)
        {
            if (ReferenceEquals(other, null))
                return false;
            if (ReferenceEquals(this, other))
                return true;
            return string.Equals(other._name, _name) && other._getFirst.Equals(_getFirst) && other._minPercentForKeywordSearch == _minPercentForKeywordSearch && other._minCountForKeywordSearch == _minCountForKeywordSearch && other._shortGroupsEnabled.Equals(_shortGroupsEnabled) && other._minPoints == _minPoints && other._ignoreCase.Equals(_ignoreCase) && other._minPercentKeywords == _minPercentKeywords && other._minMatchCountForVectors == _minMatchCountForVectors && other._removeBackVectors.Equals(_removeBackVectors) && other._useMinCountVectors.Equals(_useMinCountVectors) && other._minCountVectors == _minCountVectors && other._useAnlgeForScaling.Equals(_useAnlgeForScaling) && other._maxAngleDifferenceForScaling == _maxAngleDifferenceForScaling && other._minPercentVectors == _minPercentVectors && other._maxDistance == _maxDistance && other._maxDistanceLineY == _maxDistanceLineY && other._maxDistanceColoumnX == _maxDistanceColoumnX && other._maxRegionShifting == _maxRegionShifting && other._maxRegionSizeDifference == _maxRegionSizeDifference && Equals(other._pageMatching, _pageMatching);
        }

        /// <summary>
        /// Requires the exact runtime type DmsParameters. A DmsParametersV2 passed as object is
        /// therefore never equal to a base instance here, whatever its field values.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj)) return false;
            if (ReferenceEquals(this, obj)) return true;
            if (obj.GetType() != typeof(DmsParameters)) return false;
            return Equals((DmsParameters)obj);
        }

        /// <summary>
        /// Folds in the same fields that Equals compares, multiplying by 397 and xoring at each
        /// step. The unchecked block lets the multiplication wrap even in a checked build. For a
        /// null Name and GetFirst true, the first two steps give 0 and then (0 * 397) ^ 1 = 1. All
        /// fields are mutable, so an instance used as a dictionary key or set member must not
        /// change after insertion.
        /// </summary>
        public override int GetHashCode()
        {
            unchecked
            {
                var hashCode = (_name != null ? _name.GetHashCode() : 0);
                hashCode = (hashCode * 397) ^ _getFirst.GetHashCode();
                hashCode = (hashCode * 397) ^ _minPercentForKeywordSearch.GetHashCode();
                hashCode = (hashCode * 397) ^ _minCountForKeywordSearch;
                hashCode = (hashCode * 397) ^ _shortGroupsEnabled.GetHashCode();
                hashCode = (hashCode * 397) ^ _minPoints;
                hashCode = (hashCode * 397) ^ _ignoreCase.GetHashCode();
                hashCode = (hashCode * 397) ^ _minPercentKeywords.GetHashCode();
                hashCode = (hashCode * 397) ^ _minMatchCountForVectors;
                hashCode = (hashCode * 397) ^ _removeBackVectors.GetHashCode();
                hashCode = (hashCode * 397) ^ _useMinCountVectors.GetHashCode();
                hashCode = (hashCode * 397) ^ _minCountVectors;
                hashCode = (hashCode * 397) ^ _useAnlgeForScaling.GetHashCode();
                hashCode = (hashCode * 397) ^ _maxAngleDifferenceForScaling.GetHashCode();
                hashCode = (hashCode * 397) ^ _minPercentVectors.GetHashCode();
                hashCode = (hashCode * 397) ^ _maxDistance.GetHashCode();
                hashCode = (hashCode * 397) ^ _maxDistanceLineY;
                hashCode = (hashCode * 397) ^ _maxDistanceColoumnX;
                hashCode = (hashCode * 397) ^ _maxRegionShifting;
                hashCode = (hashCode * 397) ^ _maxRegionSizeDifference;
                hashCode = (hashCode * 397) ^ _pageMatching.GetHashCode();
                return hashCode;
            }
        }

        /// <summary>
        /// If exactly one operand is null the result is false; the same reference, or two nulls,
        /// gives true; otherwise the typed Equals decides. Operators bind to the static types, so
        /// two DmsParametersV2 instances held in DmsParameters variables are compared on base
        /// fields only.
        /// </summary>
        public static bool operator ==(DmsParameters left, DmsParameters right)
        {
            if (ReferenceEquals(left, null) && !ReferenceEquals(right, null) ||
                (!ReferenceEquals(left, null)) && ReferenceEquals(right, null)
                )
                return false;
            if (ReferenceEquals(right, left))
                return true;
            return left.Equals(right);

        }

        /// <summary>
        /// Mirrors == case by case, so a != b is always the negation of a == b.
        /// </summary>
        public static bool operator !=(DmsParameters left, DmsParameters right)
        {
            if (ReferenceEquals(left, null) && !ReferenceEquals(right, null) ||
                (!ReferenceEquals(left, null)) && ReferenceEquals(right, null)
                )
                return true;
            if (ReferenceEquals(right, left))
                return false;
            return !left.Equals(right);
        }

        /// <summary>
        /// Returns Name unchanged, so the result can be empty or null; the DmsParametersV2 override
        /// delegates here.
        /// </summary>
        public override string ToString()
        {
            return this.Name;
        }
    }

    /// <summary>
    /// Its WriteDataTo is a new overload rather than an override. It is chosen only when the target
    /// is statically typed DmsParametersV2, as in Clone. A call with a DmsParameters-typed target
    /// runs the base method and copies base fields only.
    /// </summary>
    [Serializable]
    public class DmsParametersV2 : DmsParameters, IEquatable<DmsParametersV2>
    {
        [NonSerialized]
        private static readonly ILog _log = LogManager.GetLogger(typeof(DmsParametersV2));

        /// <summary>
        /// Three distinct values exist: Dms, DMS and DistanceBased are 0; SupplierTemplates,
        /// SupplierTemplate and VectorFingerprint are 1; KeywordMatching is 2.
        /// </summary>
        public enum ParameterType
        {
            Dms,
            SupplierTemplates,
            KeywordMatching,
            // The names under which the vector fingerprint services (090) ask for these defaults.
            DMS = Dms,
            DistanceBased = Dms,
            SupplierTemplate = SupplierTemplates,
            VectorFingerprint = SupplierTemplates,
        }

        private bool _generateOnedimensionalRelations = false;

        public bool GenerateOnedimensionalRelations
        {
            get { return _generateOnedimensionalRelations; }
            set { _generateOnedimensionalRelations = value; }
        }

        private bool _generateColoumnAndLineGroups = true;

        public bool GenerateColoumnAndLineGroups
        {
            get { return _generateColoumnAndLineGroups; }
            set { _generateColoumnAndLineGroups = value; }
        }

        /// <summary>
        /// Defaults to the six characters . , : ; ! and |. Equals treats the array as a multiset,
        /// ignoring order but not repeats, and WriteDataTo gives the copy its own array. The
        /// property hands out this array itself, so editing an element through it changes this
        /// instance.
        /// </summary>
        private char[] _itemsToRemoveAtEnd = ".,:;!|".ToCharArray();

        public char[] ItemsToRemoveAtEnd
        {
            get { return _itemsToRemoveAtEnd; }
            set { _itemsToRemoveAtEnd = value; }
        }

        private bool removeAtEnd = true;

        public bool RemoveAtEnd
        {
            get { return removeAtEnd; }
            set { removeAtEnd = value; }
        }

        /// <summary>
        /// Has no initializer, so a new instance starts at value 0, which is OnAll, also named All.
        /// </summary>
        private KeywordSearchMethod _keywordSearch;

        public KeywordSearchMethod KeywordSearch
        {
            get { return _keywordSearch; }
            set { _keywordSearch = value; }
        }

        private bool _useLineMatching = false;

        public bool UseLineMatching
        {
            get { return _useLineMatching; }
            set { _useLineMatching = value; }
        }

        private bool _useXRelationOrderMatching = false;

        public bool UseXRelationOrderMatching
        {
            get { return _useXRelationOrderMatching; }
            set { _useXRelationOrderMatching = value; }
        }

        private bool _useYRelationOrderMatching = false;

        public bool UseYRelationOrderMatching
        {
            get { return _useYRelationOrderMatching; }
            set { _useYRelationOrderMatching = value; }
        }

        private bool _useColoumnMatching = false;

        public bool UseColoumnMatching
        {
            get { return _useColoumnMatching; }
            set { _useColoumnMatching = value; }
        }

        private int _maxDifferenceYRealtions = 150;

        public int MaxDifferenceYRealtions
        {
            get { return _maxDifferenceYRealtions; }
            set { _maxDifferenceYRealtions = value; }
        }

        private int _maxDifferenceXRealtions = 150;

        public int MaxDifferenceXRealtions
        {
            get { return _maxDifferenceXRealtions; }
            set { _maxDifferenceXRealtions = value; }
        }

        private int _minCountXRealtions = 1;

        public int MinCountXRealtions
        {
            get { return _minCountXRealtions; }
            set { _minCountXRealtions = value; }
        }

        private int _minCountYRealtions = 1;

        public int MinCountYRealtions
        {
            get { return _minCountYRealtions; }
            set { _minCountYRealtions = value; }
        }

        private double _minPercentXVectors = 80.0;

        public double MinPercentXVectors
        {
            get { return _minPercentXVectors; }
            set { _minPercentXVectors = value; }
        }

        private double _minPercentYVectors = 80.0;

        public double MinPercentYVectors
        {
            get { return _minPercentYVectors; }
            set { _minPercentYVectors = value; }
        }

        private bool _useRelationMatching = false;

        public bool UseRelationMatching
        {
            get { return _useRelationMatching; }
            set { _useRelationMatching = value; }
        }

        public enum RelationMatchingMethod
        {
            UNKNOWN,
            OR,
            AND,
            MEDIAN,
            // The names under which the vector fingerprint matching services (090) read these values.
            Logic_Or = OR,
            Logic_And = AND,
            AverageMatchingRate = MEDIAN,
            IGNORE = MEDIAN
        }

        private RelationMatchingMethod _relationMatching = RelationMatchingMethod.OR;

        /// <summary>
        /// Defaults to OR. The getter turns UNKNOWN (0) into OR and stores it, so reading the
        /// property changes the field. WriteDataTo and Equals use the raw field rather than the
        /// getter. An instance holding UNKNOWN therefore differs from one holding OR until its
        /// getter has been read, and its clone also holds UNKNOWN.
        /// </summary>
        public RelationMatchingMethod RelationMatching
        {
            get
            {
                if (_relationMatching == RelationMatchingMethod.UNKNOWN)
                    _relationMatching = RelationMatchingMethod.OR;
                return _relationMatching;
            }
            set { _relationMatching = value; }
        }

        /// <summary>
        /// Produces the same kind of stream as the base method; the stream records DmsParametersV2
        /// as the type, so deserializing it yields this class.
        /// </summary>
        public override byte[] ToByteArray()
        {
            var bformatter = new BinaryFormatter();
            using (var stream = new MemoryStream())
            {
                bformatter.Serialize(stream, this);
                return stream.ToArray();
            }
        }

        /// <summary>
        /// Appends .DMSPARAMV2 whenever the name lacks it, even if the name ends in the base
        /// extension, so "setup.DMSPARAM" becomes "setup.DMSPARAM.DMSPARAMV2". Otherwise it behaves
        /// like the base Save: it replaces an existing file, and it logs and rethrows failures.
        /// </summary>
        public override void Save(string fileName)
        {
            if (!fileName.EndsWith(".DMSPARAMV2"))
            {
                fileName += ".DMSPARAMV2";
                _log.WarnFormat("Fingerprint-Filename musste um Extension erweitert werden. \n" + fileName, this);
            }
            try
            {
                using (FileStream stream = new FileStream(fileName, FileMode.Create, FileAccess.Write))
                {
                    BinaryFormatter formatter = new BinaryFormatter();
                    formatter.Serialize(stream, this);
                }
            }
            catch (Exception e)
            {
                _log.Error(e.Message, e);
                throw;
            }
        }

        /// <summary>
        /// Because clone is declared as DmsParametersV2, this call binds to the overload below,
        /// which copies both the base and the derived fields.
        /// </summary>
        public override object Clone()
        {
            var clone = new DmsParametersV2();
            WriteDataTo(clone);
            return clone;
        }

        /// <summary>
        /// Copies the base fields first through base.WriteDataTo, then the 17 fields declared here.
        /// The character array is copied element by element into a new array of the same length,
        /// and a null source array leaves the target's array null.
        /// </summary>
        public void WriteDataTo(DmsParametersV2 target)
        {
            base.WriteDataTo(target);

            if (_itemsToRemoveAtEnd != null)
            {
                target._itemsToRemoveAtEnd = new char[_itemsToRemoveAtEnd.Length];
                for (int i = 0; i < _itemsToRemoveAtEnd.Length; i++)
                {
                    target._itemsToRemoveAtEnd[i] = _itemsToRemoveAtEnd[i];
                }
            }
            else
                target._itemsToRemoveAtEnd = null;
            target.removeAtEnd = removeAtEnd;
            target._keywordSearch = _keywordSearch;
            target._useColoumnMatching = _useColoumnMatching;
            target._useLineMatching = _useLineMatching;
            target._maxDifferenceXRealtions = _maxDifferenceXRealtions;
            target._maxDifferenceYRealtions = _maxDifferenceYRealtions;
            target._minCountXRealtions = _minCountXRealtions;
            target._minCountYRealtions = _minCountYRealtions;
            target._generateColoumnAndLineGroups = _generateColoumnAndLineGroups;
            target._generateOnedimensionalRelations = _generateOnedimensionalRelations;
            target._useXRelationOrderMatching = _useXRelationOrderMatching;
            target._useYRelationOrderMatching = _useYRelationOrderMatching;
            target._useLineMatching = _useLineMatching;
            target._useColoumnMatching = _useColoumnMatching;
            target._minPercentXVectors = _minPercentXVectors;
            target._minPercentYVectors = _minPercentYVectors;
            target._useRelationMatching = _useRelationMatching;
            target._relationMatching = _relationMatching;
        }

        #region IEquatable member

        /// <summary>
        /// Compares the base fields through base.Equals, which binds to the typed DmsParameters
        /// overload and so skips the exact-type check, then each field declared here. Both
        /// _itemsToRemoveAtEnd arrays must be non-null, because ListsEqual calls ToList on them and
        /// ToList throws ArgumentNullException for a null array.
        /// </summary>
        public bool Equals(DmsParametersV2 other)
        {
            if (ReferenceEquals(other, null))
                return false;
            if (ReferenceEquals(this, other))
                return true;
            return base.Equals(other) && ListsEqual(other._itemsToRemoveAtEnd, _itemsToRemoveAtEnd) && other.removeAtEnd.Equals(removeAtEnd) &&
                    Equals(other._keywordSearch, _keywordSearch) && other._useLineMatching.Equals(_useLineMatching) &&
                    other._useColoumnMatching.Equals(_useColoumnMatching) &&
                    other._generateColoumnAndLineGroups.Equals(_generateColoumnAndLineGroups) && other._generateOnedimensionalRelations.Equals(_generateOnedimensionalRelations) &&
                    other._maxDifferenceXRealtions == _maxDifferenceXRealtions &&
                    other._maxDifferenceYRealtions == _maxDifferenceYRealtions &&
                    other._minCountXRealtions == _minCountXRealtions &&
                    other._minCountYRealtions == _minCountYRealtions &&
                    other._useXRelationOrderMatching.Equals(_useXRelationOrderMatching) &&
                    other._useYRelationOrderMatching.Equals(_useYRelationOrderMatching) &&
                    other._useLineMatching.Equals(_useLineMatching) &&
                    other._useColoumnMatching.Equals(_useColoumnMatching) &&
                    other._minPercentXVectors == _minPercentXVectors &&
                    other._minPercentYVectors == _minPercentYVectors &&
                    other._useRelationMatching.Equals(_useRelationMatching) &&
                    other._relationMatching.Equals(_relationMatching);
        }

        /// <summary>
        /// Performs a multiset comparison on copies, so the arrays themselves are left unchanged.
        /// It takes each character of list1 in turn and removes one matching occurrence from the
        /// copy of list2, failing as soon as none is left. ['.', ','] against [',', '.'] succeeds.
        /// ['.', '.'] against ['.'] fails on the second dot. ['.'] against ['.', ','] empties list1
        /// but leaves ',' in list2, which the final count check rejects.
        /// </summary>
        private bool ListsEqual(char[] list1, char[] list2)
        {
            List<char> lookinglist1 = list1.ToList();
            List<char> lookingList2 = list2.ToList();
            while (lookinglist1.Count > 0)
            {
                char toRemove = lookinglist1[0];
                lookinglist1.Remove(toRemove);
                if (lookingList2.Contains(toRemove))
                    lookingList2.Remove(toRemove);
                else
                    return false;
            }
            if (lookinglist1.Count != 0 || lookingList2.Count != 0)
                return false;
            return true;
        }

        /// <summary>
        /// Uses as rather than an exact type check. A plain DmsParameters becomes null and compares
        /// unequal, while any DmsParametersV2 or subclass is compared field by field.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj)) return false;
            if (ReferenceEquals(this, obj)) return true;
            return Equals(obj as DmsParametersV2);
        }

        /// <summary>
        /// Hashes the array contents regardless of order, and covers fewer fields than Equals does.
        /// </summary>
        public override int GetHashCode()
        {
            unchecked
            {
                var hashCode = base.GetHashCode();
                // Sums the character codes, so {'.', ','} and {',', '.'} both contribute 46 + 44 =
                // 90; a null array contributes 0.
                hashCode = (hashCode * 397) ^ (_itemsToRemoveAtEnd != null ? _itemsToRemoveAtEnd.Aggregate(0, (h, c) => h + c) : 0);
                hashCode = (hashCode * 397) ^ removeAtEnd.GetHashCode();
                hashCode = (hashCode * 397) ^ _keywordSearch.GetHashCode();
                hashCode = (hashCode * 397) ^ _useLineMatching.GetHashCode();
                hashCode = (hashCode * 397) ^ _useColoumnMatching.GetHashCode();
                return hashCode;
            }
        }

        /// <summary>
        /// Handles nulls and identical references like the base operator, but left.Equals binds to
        /// the DmsParametersV2 overload, so the derived fields count. This operator applies only
        /// when both operands are statically DmsParametersV2; otherwise the base operator is used.
        /// </summary>
        public static bool operator ==(DmsParametersV2 left, DmsParametersV2 right)
        {
            if (ReferenceEquals(left, null) && !ReferenceEquals(right, null) ||
                (!ReferenceEquals(left, null)) && ReferenceEquals(right, null)
                )
                return false;
            if (ReferenceEquals(right, left))
                return true;
            return left.Equals(right);
        }

        /// <summary>
        /// The negation of == in every case.
        /// </summary>
        public static bool operator !=(DmsParametersV2 left, DmsParametersV2 right)
        {
            if (ReferenceEquals(left, null) && !ReferenceEquals(right, null) ||
                (!ReferenceEquals(left, null)) && ReferenceEquals(right, null)
                )
                return true;
            if (ReferenceEquals(right, left))
                return false;
            return !left.Equals(right);
        }

        public override string ToString()
        {
            return base.ToString();
        }
        #endregion
    }

    /// <summary>
    /// Holds one stored fingerprint: identifying numbers and timestamps, keywords, OCR items, line
    /// and column groups of OCR items, vector results keyed by two strings, and the parameters
    /// attached to it. DefinedVectors and LowerCase are derived lazily and cached. Neither cache is
    /// cleared when Vectors or Keywords is replaced, so a change made after the first read is not
    /// reflected in them.
    /// </summary>
    [Serializable]
    public class DmsVectorFingerprint : IDmsVectorFingerprint, IFingerprint, ICloneable
    {
        [NonSerialized]
        private static readonly ILog _log = LogManager.GetLogger(typeof(DmsVectorFingerprint));

        private long _creationTime;

        #region IFingerprint Members

        public long CreationTime
        {
            get { return _creationTime; }
            set
            {
                _creationTime = value;
            }
        }

        public int ReleaseId { get; set; }

        /// <summary>
        /// Starts as "none", unlike DmsParameters, whose name starts empty.
        /// </summary>
        private string _name = "none";

        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }

        public int FileId { get; set; }

        public int ProfileId { get; set; }

        public bool Active { get; set; }

        public int Id
        {
            get;
            set;
        }

        public DateTime LastChangeOn
        {
            get;
            set;
        }

        public void Initialize()
        {

        }

        public bool IsDummy { get; set; }
        #endregion

        private bool _deleted;

        public bool Deleted
        {
            get { return _deleted; }
            set { _deleted = value; }
        }

        private IDmsParameters _param = null;

        public IDmsParameters Param
        {
            get { return _param; }
            set { _param = value; }
        }

        /// <summary>
        /// Starts as an empty list rather than null. The setter accepts null, and WriteDataTo then
        /// copies null through.
        /// </summary>
        private List<string> _creationFiles = new List<string>();

        public List<string> CreationFiles
        {
            get { return _creationFiles; }
            set { _creationFiles = value; }
        }

        /// <summary>
        /// -1 marks the count as not yet computed, and NaN is treated the same way. Any other
        /// value, 0 included, is returned without recounting.
        /// </summary>
        private double _definedVectors = -1;

        /// <summary>
        /// Counts, across every inner dictionary of Vectors, the entries whose Vector.Defined is
        /// true, then caches that count. With two inner dictionaries holding 3 and 2 entries of
        /// which 4 are defined, the first read stores and returns 4.0, and later reads return 4.0
        /// even if Vectors changes. On the first read, Vectors, each inner dictionary and each
        /// entry must be non-null, because the loops dereference them unchecked.
        /// </summary>
        public double DefinedVectors
        {
            get
            {
                if (_definedVectors == -1 || double.IsNaN(_definedVectors))
                {
                    int count = 0;
                    foreach (var column in _vectors)
                    {
                        foreach (var row in column.Value)
                        {
                            if (row.Value.Vector.Defined)
                                count++;
                        }
                    }
                    _definedVectors = count;
                }
                return _definedVectors;
            }
        }

        private string[] _keywords;

        public string[] Keywords
        {
            get { return _keywords; }
            set { _keywords = value; }
        }

        private string[] _lowerCase = null;

        /// <summary>
        /// Built on first read by lower-casing each keyword with ToLower, which follows the current
        /// culture; Keywords and every keyword must then be non-null. Setting Keywords afterwards
        /// does not reset this array. Assigning LowerCase directly replaces it, and assigning null
        /// makes the next read rebuild it.
        /// </summary>
        public string[] LowerCase
        {
            get
            {
                if (_lowerCase == null)
                {
                    var newLowerList = new List<String>();
                    foreach (string lower in _keywords)
                    {
                        newLowerList.Add(lower.ToLower());
                    }
                    _lowerCase = newLowerList.ToArray();
                }
                return _lowerCase;
            }
            set
            {
                _lowerCase = value;
            }
        }

        private OcrItem[] _ocrItems;

        /// <summary>
        /// Returns the stored array itself, typed as a sequence. It is null when OcrItems has not
        /// been set, and callers see later changes to its elements.
        /// </summary>
        public IEnumerable<OcrItem> GetOcrItems()
        {
            return OcrItems;
        }

        public OcrItem[] OcrItems
        {
            get { return _ocrItems; }
            set { _ocrItems = value; }
        }

        /// <summary>
        /// Both dictionary levels are keyed by strings. DefinedVectors walks every VectorResult in
        /// them, and WriteDataTo rebuilds both levels with cloned results.
        /// </summary>
        private Dictionary<string, Dictionary<string, VectorResult>> _vectors;

        public Dictionary<string, Dictionary<string, VectorResult>> Vectors
        {
            get { return _vectors; }
            set { _vectors = value; }
        }

        private List<OcrItem[]> _lineGroups;

        public List<OcrItem[]> LineGroups
        {
            get { return _lineGroups; }
            set { _lineGroups = value; }
        }

        private List<OcrItem[]> _coloumnGroups;

        public List<OcrItem[]> ColoumnGroups
        {
            get { return _coloumnGroups; }
            set { _coloumnGroups = value; }
        }

        /// <summary>
        /// Copies this fingerprint into target, rebuilding lists, arrays and dictionaries. OcrItem
        /// elements are copied with Clone(false), and Param and each VectorResult with their own
        /// Clone. Null collections, null group arrays and null inner dictionaries or results stay
        /// null, but every element of a non-null group or of OcrItems must be non-null. Deleted and
        /// IsDummy are not copied, so a fresh Clone target keeps both false, and an existing
        /// target's cached DefinedVectors count is not reset.
        /// </summary>
        public void WriteDataTo(DmsVectorFingerprint target)
        {
            target.Active = Active;
            if (ColoumnGroups != null)
            {
                target.ColoumnGroups = new List<OcrItem[]>();
                foreach (OcrItem[] items in ColoumnGroups)
                {
                    if (items != null)
                    {
                        var clonedItems = new OcrItem[items.Length];
                        for (int i = 0; i < items.Length; i++)
                        {
                            clonedItems[i] = items[i].Clone(false);
                        }
                        target.ColoumnGroups.Add(clonedItems);
                    }
                    else
                        target.ColoumnGroups.Add(null);
                }
            }
            else
                target.ColoumnGroups = null;

            // A new list holding the same strings; strings are immutable, so sharing them is
            // enough for an independent copy.
            if (CreationFiles != null)
            {
                target.CreationFiles = new List<string>();
                foreach (string file in CreationFiles)
                {
                    target.CreationFiles.Add(file);
                }
            }
            else
                target.CreationFiles = null;
            target.CreationTime = CreationTime;
            target.FileId = FileId;
            target.Id = Id;
            // Array.Clone makes a shallow copy, which amounts to a full copy here because strings
            // are immutable.
            if (Keywords != null)
                target.Keywords = (string[])Keywords.Clone();
            else
                target.Keywords = null;
            // Rebuilding from Ticks keeps the same date and time but gives
            // DateTimeKind.Unspecified, whatever Kind the source value had.
            target.LastChangeOn = new DateTime(LastChangeOn.Ticks);
            if (LineGroups != null)
            {
                target.LineGroups = new List<OcrItem[]>();
                foreach (OcrItem[] items in LineGroups)
                {
                    if (items != null)
                    {
                        var clonedItems = new OcrItem[items.Length];
                        for (int i = 0; i < items.Length; i++)
                        {
                            clonedItems[i] = items[i].Clone(false);
                        }
                        target.LineGroups.Add(clonedItems);
                    }
                    else
                        target.LineGroups.Add(null);
                }
            }
            else
                target.LineGroups = null;
            // Copies the cached lower-case array without building it. The target then shares the
            // same array instance rather than a copy.
            target.LowerCase = _lowerCase;
            target.Name = Name;
            if (OcrItems != null)
            {
                target.OcrItems = new OcrItem[OcrItems.Length];
                for (int i = 0; i < OcrItems.Length; i++)
                {
                    target.OcrItems[i] = OcrItems[i].Clone(false);
                }
            }
            else
                target.OcrItems = null;
            // Param's own Clone decides the runtime type of the copy, so a DmsParametersV2 stays a
            // DmsParametersV2 in the target.
            if (Param != null)
                target.Param = (IDmsParameters)Param.Clone();
            else
                target.Param = null;
            target.ProfileId = ProfileId;
            target.ReleaseId = ReleaseId;
            // Both dictionary levels are recreated with the default comparer and the same keys,
            // and each non-null VectorResult is replaced by the object its Clone returns.
            if (Vectors != null)
            {
                target.Vectors = new Dictionary<string, Dictionary<string, VectorResult>>();
                foreach (var vectors in Vectors)
                {
                    if (vectors.Value != null)
                    {
                        target.Vectors.Add(vectors.Key, new Dictionary<string, VectorResult>());
                        foreach (var item in vectors.Value)
                        {
                            if (item.Value != null)
                                target.Vectors[vectors.Key].Add(item.Key, (VectorResult)item.Value.Clone());
                            else
                                target.Vectors[vectors.Key].Add(item.Key, null);
                        }
                    }
                    else
                        target.Vectors.Add(vectors.Key, null);
                }
            }
            else
                target.Vectors = null;
        }

        #region ICloneable Members

        /// <summary>
        /// Always returns a DmsVectorFingerprint filled through WriteDataTo, so a subclass that
        /// does not override Clone gets a base-typed copy.
        /// </summary>
        public virtual object Clone()
        {
            var clone = new DmsVectorFingerprint();
            WriteDataTo(clone);
            return clone;
        }
        #endregion

        #region IFingerprint

        public bool ContentsEqual(IFingerprint other)
        {
            return false;
        }
        #endregion

        public double DefinedXVectors => 0.0;

        public double DefinedYVectors => 0.0;
    }
}

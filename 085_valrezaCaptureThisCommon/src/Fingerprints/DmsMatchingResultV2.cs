/*
 * Holds the outcome of matching one fingerprint against a document: relation-order flags and
 * percentages before and after scaling, timings, found relations, per-page shifting constants and
 * scaling factors, and found line and column groups. Nearly every member is a plain settable
 * property, so the matching code that fills it decides what the values mean. Only Percent is
 * computed here, and Fingerprint is resolved lazily. FingerprintPageResult ranks instances by
 * Percent among those whose FingerprintId is above zero and whose IsMatch is true, so those values
 * must be set before page results are read.
 */
using System;
using System.Collections.Generic;

namespace valreza.CaptureThis.Common.Fingerprints
{
    /// <summary>
    /// Marked for runtime serialization, so every assigned field value, including fingerprint
    /// objects, has to be serializable for a whole result to serialize.
    /// </summary>
    [System.Serializable()]
    public class DmsMatchingResultV2: DmsMatchingResult, IFingerprintResult
    {
        /// <summary>
        /// The four order flags start false and change only through their setters.
        /// </summary>
        private bool _xRealtionsOrderCorrect = false;
        private bool _yRealtionsOrderCorrect = false;
        private bool _xRealtionsOrderCorrectAfterScaling = false;
        private bool _yRealtionsOrderCorrectAfterScaling = false;

        /// <summary>
        /// These doubles have no initializer and start at 0.
        /// </summary>
        private double _percentYRelations;
        private double _percentXRelations;
        private double _percentYRelationsAfterScaling;
        private double _percentXRelationsAfterScaling;

        /// <summary>
        /// These two timings start at -1, while _timeShiftingConstantsCalculation starts at 0, so
        /// the getters can return either value before anything is set.
        /// </summary>
        private long _timeRelationsMatching = -1;
        private long _timeVectorMatchingAfterScaling = -1;
        private long _timeShiftingConstantsCalculation;

        /// <summary>
        /// Each relation map is two levels deep, keyed by string and then by string, and ends in a
        /// list of RelationResult. All four maps start empty, so reading them needs no null check
        /// unless a setter stores null.
        /// </summary>
        private Dictionary<string, Dictionary<string, List<RelationResult>>> _foundXRelations = new Dictionary<string, Dictionary<string, List<RelationResult>>>();

        private Dictionary<string, Dictionary<string, List<RelationResult>>> _foundYRelationsAfterScaling = new Dictionary<string, Dictionary<string, List<RelationResult>>>();

        private Dictionary<string, Dictionary<string, List<RelationResult>>> _foundXRelationsAfterScaling = new Dictionary<string, Dictionary<string, List<RelationResult>>>();

        private Dictionary<string, Dictionary<string, List<RelationResult>>> _foundYRelations = new Dictionary<string, Dictionary<string, List<RelationResult>>>();
        private IDmsVectorFingerprint _matchingFingerprint = null;
        private IDmsVectorSupplierFingerprint _matchingSupplierFingerprint = null;
        /// <summary>
        /// The per-page maps and the group lists start null and stay null until they are assigned.
        /// </summary>
        private Dictionary<int, System.Drawing.Point> _shiftingConstantsPerPage;
        private Dictionary<int, double> _scalingFactorsPerPage;
        private List<LineGroup> _foundLineGroups = null;
        private List<ColoumnGroup> _foundColoumnGroups = null;

        public bool XRealtionsOrderCorrect
        {
            get { return _xRealtionsOrderCorrect; }
            set { _xRealtionsOrderCorrect = value; }
        }

        public bool YRealtionsOrderCorrect
        {
            get { return _yRealtionsOrderCorrect; }
            set { _yRealtionsOrderCorrect = value; }
        }

        public bool XRealtionsOrderCorrectAfterScaling
        {
            get { return _xRealtionsOrderCorrectAfterScaling; }
            set { _xRealtionsOrderCorrectAfterScaling = value; }
        }

        public bool YRealtionsOrderCorrectAfterScaling
        {
            get { return _yRealtionsOrderCorrectAfterScaling; }
            set { _yRealtionsOrderCorrectAfterScaling = value; }
        }

        public double PercentYRelations
        {
            get { return _percentYRelations; }
            set { _percentYRelations = value; }
        }

        public double PercentXRelations
        {
            get { return _percentXRelations; }
            set { _percentXRelations = value; }
        }

        public double PercentYRelationsAfterScaling
        {
            get { return _percentYRelationsAfterScaling; }
            set { _percentYRelationsAfterScaling = value; }
        }

        public double PercentXRelationsAfterScaling
        {
            get { return _percentXRelationsAfterScaling; }
            set { _percentXRelationsAfterScaling = value; }
        }

        public long TimeRelationsMatching
        {
            get { return _timeRelationsMatching; }
            set { _timeRelationsMatching = value; }
        }

        public long TimeVectorMatchingAfterScaling
        {
            get { return _timeVectorMatchingAfterScaling; }
            set { _timeVectorMatchingAfterScaling = value; }
        }

        public Dictionary<string, Dictionary<string, List<RelationResult>>> FoundXRelations
        {
            get { return _foundXRelations; }
            set { _foundXRelations = value; }
        }

        public Dictionary<string, Dictionary<string, List<RelationResult>>> FoundYRelationsAfterScaling
        {
            get { return _foundYRelationsAfterScaling; }
            set { _foundYRelationsAfterScaling = value; }
        }

        public Dictionary<string, Dictionary<string, List<RelationResult>>> FoundXRelationsAfterScaling
        {
            get { return _foundXRelationsAfterScaling; }
            set { _foundXRelationsAfterScaling = value; }
        }

        public Dictionary<string, Dictionary<string, List<RelationResult>>> FoundYRelations
        {
            get { return _foundYRelations; }
            set { _foundYRelations = value; }
        }
        public long TimeShiftingConstantsCalculation
        {
            get { return _timeShiftingConstantsCalculation; }
            set { _timeShiftingConstantsCalculation = value; }
        }

        public virtual IDmsVectorFingerprint MatchingFingerprint
        {
            get { return _matchingFingerprint; }
            set { _matchingFingerprint = value; }
        }

        public virtual IDmsVectorSupplierFingerprint MatchingSupplierFingerprint
        {
            get { return _matchingSupplierFingerprint; }
            set { _matchingSupplierFingerprint = value; }
        }

        public Dictionary<int, System.Drawing.Point> ShiftingConstantsPerPage
        {
            get
            {
                return _shiftingConstantsPerPage;
            }
            set
            {
                _shiftingConstantsPerPage = value;
            }
        }

        public Dictionary<int, double> ScalingFactorsPerPage
        {
            get
            {
                return _scalingFactorsPerPage;
            }
            set
            {
                _scalingFactorsPerPage = value;
            }
        }

        public List<LineGroup> FoundLineGroups
        {
            get { return _foundLineGroups; }
            set { _foundLineGroups = value; }
        }

        public List<ColoumnGroup> FoundColoumnGroups
        {
            get { return _foundColoumnGroups; }
            set { _foundColoumnGroups = value; }
        }

        /// <summary>
        /// Chains to the main constructor with null, which leaves _fingerprint null and
        /// FingerprintId at 0.
        /// </summary>
        public DmsMatchingResultV2() : this(null)
        {

        }

        /// <summary>
        /// FingerprintPageResult ignores results whose FingerprintId is 0 or less. A result built
        /// without a fingerprint therefore never wins a page unless FingerprintId is set later.
        /// </summary>
        public DmsMatchingResultV2(IFingerprint fingerprint)
        {
            _fingerprint = fingerprint;
            // The page results pick their best fingerprint by this id.
            FingerprintId = fingerprint != null ? fingerprint.Id : 0;
        }

        /// <summary>
        /// Backed by its own field, separate from TimeShiftingConstantsCalculation, so setting one
        /// does not change the other.
        /// </summary>
        public long TimeShiftingCalculation
        {
            get { return _timeShiftingCalculation; }
            set { _timeShiftingCalculation = value; }
        }

        private System.Drawing.Point _shiftingConstants;
        private long _timeShiftingCalculation;

        /// <summary>
        /// Returns the post-scaling vector percentage when it is a number, otherwise the plain
        /// vector percentage, otherwise zero. For example, NaN after scaling and 0.8 before gives
        /// 0.8m, while 0.9 after scaling gives 0.9m whatever PercentVectors holds.
        /// </summary>
        public decimal Percent
        {
            get
            {
                if (Double.IsNaN(PercentVectorsAfterScaling))
                {
                    if (Double.IsNaN(PercentVectors))
                    {
                        return decimal.Zero;
                    }
                    else
                    {
                        return (decimal)PercentVectors;
                    }
                }
                return (decimal)PercentVectorsAfterScaling;
            }

            // Assignments are discarded, because Percent is always derived from the inherited
            // vector percentages.
            set
            {
            }
        }

        private IFingerprint _fingerprint;

        /// <summary>
        /// If _fingerprint is null and IsMatch is true on a read, the getter falls back to
        /// _matchingFingerprint and caches it. Later reads keep returning that value even if
        /// MatchingFingerprint or IsMatch change.
        /// </summary>
        public IFingerprint Fingerprint
        {
            get
            {
                if(_fingerprint == null && IsMatch && _matchingFingerprint != null) _fingerprint = _matchingFingerprint;
                return _fingerprint;
            }
            set
            {
                // The cast lets null through, but any non-null value that is not an
                // IDmsVectorFingerprint throws InvalidCastException.
                _fingerprint = (IDmsVectorFingerprint)value;
            }
        }

        public System.Drawing.Point ShiftingConstants
        {
            get
            {
                return _shiftingConstants;
            }

            set
            {
                _shiftingConstants = value;
            }
        }

        /// <summary>
        /// FingerprintId is the value the page and document results filter and report on.
        /// </summary>
        public List<valreza.CaptureThis.Common.Recognition.RegionKeywordCombination> Combination { get; set; }
        public int FingerprintId { get; set; }
    }
}

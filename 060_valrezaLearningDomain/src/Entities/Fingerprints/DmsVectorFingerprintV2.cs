/*
 * Holds a learned document fingerprint: the OCR items of a page, keyword lists, line and column
 * groups, parameters, and named vectors and x/y relations. The vectors and relations are keyed by
 * two string levels, and each comes in a single-value form and a list-valued (multi) form. Counts
 * of defined vectors and relations are worked out on first read and cached in double fields that
 * use -1 to mean not yet computed. WriteDataTo copies the stored members into another instance,
 * cloning most nested objects, and Clone builds a new instance through it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using valreza.CaptureThis.Common.Fingerprints;
using valreza.AF.Common.PageOcr;

namespace valreza.Learning.Domain.Entities.Fingerprints
{
    [Serializable]
    public class DmsVectorFingerprintV2 : EntityBase, IDmsVectorFingerprint
    {
        [NonSerialized]
        private static readonly valreza.AF.Common.Logging.ILog _log = valreza.AF.Common.Logging.LogManager.GetLogger(typeof(DmsVectorFingerprintV2));

        public int FileId { get; set; }
        public int ProfileId { get; set; }
        public bool Active { get; set; }
        public override int Id { get; set; }

        private bool _deleted;
        public bool Deleted { get { return _deleted; } set { _deleted = value; } }


        private DateTime _lastChangeOn;
        public DateTime LastChangeOn { get { return _lastChangeOn; } set { _lastChangeOn = value; } }

        public bool IsDummy { get; set; }

        private Dictionary<string, Dictionary<string, RelationResult>> _xRealtions = null;
        public Dictionary<string, Dictionary<string, RelationResult>> XRealtions { get { return _xRealtions; } set { _xRealtions = value; } }

        private Dictionary<string, Dictionary<string, List<RelationResult>>> _multiXRealtions = null;
        public Dictionary<string, Dictionary<string, List<RelationResult>>> MultiXRealtions { get { return _multiXRealtions; } set { _multiXRealtions = value; } }

        private int _version = 2;
     

        /// <summary>
        /// A 0 is treated as unset: the getter writes 2 into the field and returns it, so setting
        /// Version to 0 reads back as 2.
        /// </summary>
        public int Version { get { if (_version == 0) _version = 2; return _version; } set { _version = value; } }

        private List<OcrItem> _xOrder = null;
        public List<OcrItem> XOrder { get { return _xOrder; } set { _xOrder = value; } }

        private List<OcrItem> _yOrder = null;
        public List<OcrItem> YOrder { get { return _yOrder; } set { _yOrder = value; } }

        private Dictionary<string, Dictionary<string, RelationResult>> _yRealtions = null;
        public Dictionary<string, Dictionary<string, RelationResult>> YRealtions { get { return _yRealtions; } set { _yRealtions = value; } }

        private Dictionary<string, Dictionary<string, List<RelationResult>>> _multiYRealtions = null;
        public Dictionary<string, Dictionary<string, List<RelationResult>>> MultiYRealtions { get { return _multiYRealtions; } set { _multiYRealtions = value; } }


        private long _creationTime;
        public long CreationTime { get { return _creationTime; } set { _creationTime = value; } }
        public int ReleaseId { get; set; }

        private string _name = "none";
        public string Name { get { return _name; } set { _name = value; } }

        private IDmsParameters _param = null;
        public IDmsParameters Param { get { return _param; } set { _param = value; } }

        /// <summary>
        /// Starts as an empty list rather than null, but the setter and WriteDataTo can still leave
        /// it null.
        /// </summary>
        private List<string> _creationFiles = new List<string>();
        public List<string> CreationFiles { get { return _creationFiles; } set { _creationFiles = value; } }


        /// <summary>
        /// -1 means the count has not been computed; DefinedVectors fills it on first read.
        /// </summary>
        private double _definedVectors = -1;

        public double DefinedVectors
        {
            get
            {
                // Recomputes only while the cache holds -1 or NaN; after the first read the stored
                // count is returned even if Vectors or MultiVectors are replaced later, as nothing
                // in this class resets it.
                if (_definedVectors == -1 || double.IsNaN(_definedVectors))
                {
                    // Counts across both collections, and a vector counts only when its
                    // Vector.Defined flag is set. Example: Vectors with two defined entries and
                    // one undefined entry, plus MultiVectors lists holding three defined vectors,
                    // gives 5.
                    int definedVectors = 0;
                    if (Vectors != null)
                    {
                        foreach (var firstKVP in Vectors)
                        {
                            foreach (var secondKVP in firstKVP.Value)
                            {
                                if (secondKVP.Value.Vector.Defined)
                                    definedVectors++;
                            }
                        }
                    }
                    if (MultiVectors != null)
                    {
                        foreach (var firstMKVP in MultiVectors)
                        {
                            // Looks the inner dictionary and list up again by key instead of using
                            // the pair values; the entries visited are the same.
                            foreach (var secondMKVP in MultiVectors[firstMKVP.Key])
                            {
                                foreach (var thirdMKVP in MultiVectors[firstMKVP.Key][secondMKVP.Key])
                                {
                                    if (thirdMKVP.Vector.Defined)
                                        definedVectors++;
                                }
                            }
                        }
                    }

                    _definedVectors = definedVectors;
                }
                return _definedVectors;
            }
        }

        private double _definedXVectors = -1;

        /// <summary>
        /// The number of defined x-vectors
        /// </summary>
        public double DefinedXVectors
        {
            get
            {
                // Uses the same -1/NaN cache rule as DefinedVectors.
                if (_definedXVectors == -1 || double.IsNaN(_definedXVectors))
                {
                    // Counts relation entries without checking any defined flag. XRealtions wins
                    // when it is non-null, and MultiXRealtions is read only when XRealtions is
                    // null, with each list adding its length. Example: XRealtions with two outer
                    // keys holding 3 and 2 inner entries gives 5, whatever MultiXRealtions holds.
                    int definedVectors = 0;
                    if (_xRealtions != null)
                    {
                        foreach (var firstKVP in _xRealtions)
                        {
                            foreach (var secondKVP in firstKVP.Value)
                            {
                                definedVectors++;
                            }
                        }
                    }
                    else if (_multiXRealtions != null)
                    {
                        foreach (var firstMKVP in _multiXRealtions)
                        {
                            foreach (var secondMKVP in firstMKVP.Value)
                            {
                                definedVectors += secondMKVP.Value.Count;
                            }
                        }
                    }

                    _definedXVectors = definedVectors;
                }
                return _definedXVectors;
            }
        }

        private double _definedYVectors = -1;

        /// <summary>
        /// The number of defined y-vectors
        /// </summary>
        public double DefinedYVectors
        {
            get
            {
                // Unlike the x count, this test treats any negative value as not computed, not
                // just -1.
                if (_definedYVectors < 0 || double.IsNaN(_definedYVectors))
                {
                    // Same precedence as the x count: YRealtions is counted when non-null, and
                    // MultiYRealtions list lengths are summed only when YRealtions is null.
                    int definedVectors = 0;

                    if (_yRealtions != null)
                    {
                        foreach (var firstKVP in _yRealtions)
                        {
                            foreach (var secondKVP in firstKVP.Value)
                            {
                                definedVectors++;
                            }
                        }
                    }
                    else if (_multiYRealtions != null)
                    {
                        foreach (var firstMKVP in _multiYRealtions)
                        {
                            foreach (var secondMKVP in firstMKVP.Value)
                            {
                                definedVectors += secondMKVP.Value.Count;
                            }
                        }
                    }

                    _definedYVectors = definedVectors;
                }
                return _definedYVectors;
            }
        }

        private string[] _keywords;
        public string[] Keywords { get { return _keywords; } set { _keywords = value; } }
        private string[] _lowerCase = null;
        public string[] LowerCase
        {
            get
            {
                // Built once from Keywords using the current culture's lowercase rules. After that
                // it is returned as is, so later changes to Keywords show up only after LowerCase
                // is set again; setting it to null rebuilds it on the next read.
                if (_lowerCase == null && _keywords != null)
                {
                    var lw = new List<string>();
                    foreach (var str in _keywords)
                    {
                        lw.Add(str.ToLower());
                    }
                    _lowerCase = lw.ToArray();
                }
                return _lowerCase;
            }
            set
            {
                _lowerCase = value;
            }
        }
        private OcrItem[] _ocrItems;
        public OcrItem[] OcrItems { get { return _ocrItems; } set { _ocrItems = value; } }
        private Dictionary<string, Dictionary<string, VectorResult>> _vectors;
        private Dictionary<string, Dictionary<string, List<VectorResult>>> _multiVectors = null;
        public Dictionary<string, Dictionary<string, VectorResult>> Vectors { get { return _vectors; } set { _vectors = value; } }

        /// <summary>
        /// Dictionary of multimatching vectors. First is the vectorname, second the tag containing a list of vectors.
        /// </summary>
        public Dictionary<string, Dictionary<string, List<VectorResult>>> MultiVectors { get { return _multiVectors; } set { _multiVectors = value; } }

        private List<LineGroup> _lineGroups;
        public List<LineGroup> LineGroups { get { return _lineGroups; } set { _lineGroups = value; } }

        private List<ColoumnGroup> _coloumnGroups;
        public List<ColoumnGroup> ColoumnGroups { get { return _coloumnGroups; } set { _coloumnGroups = value; } }

        public override string ToString()
        {
            return _name;
        }

        /// <summary>
        /// Overwrites target with this instance's data. A null member here becomes null on the
        /// target. List, array and dictionary members get new containers, and their elements are
        /// cloned except where another comment says otherwise.
        /// </summary>
        public void WriteDataTo(DmsVectorFingerprintV2 target)
        {
            target.Active = Active;
            if (ColoumnGroups != null)
            {
                target.ColoumnGroups = new List<ColoumnGroup>();
                foreach (var cg in ColoumnGroups)
                {
                    target.ColoumnGroups.Add((ColoumnGroup)cg.Clone());
                }
            }
            else target.ColoumnGroups = null;
            if (CreationFiles != null)
            {
                target.CreationFiles = new List<string>();
                foreach (var cf in CreationFiles)
                {
                    target.CreationFiles.Add(cf);
                }
            }
            else target.CreationFiles = null;
            target.CreationTime = CreationTime;
            target.FileId = FileId;
            target.Id = Id;
            if (Keywords != null)
                target.Keywords = (string[])Keywords.Clone();
            else target.Keywords = null;
            // Rebuilding from Ticks gives a DateTime whose Kind is Unspecified, whatever Kind the
            // source had.
            target.LastChangeOn = new DateTime(LastChangeOn.Ticks);
            if (LineGroups != null)
            {
                target.LineGroups = new List<LineGroup>();
                foreach (var lg in LineGroups)
                {
                    // Null slots are kept as null, so the target list has the same length and
                    // positions as the source.
                    if (lg != null)
                        target.LineGroups.Add((LineGroup)lg.Clone());
                    else target.LineGroups.Add(null);
                }

            }
            else target.LineGroups = null;
            // Reading LowerCase here first builds it from Keywords if needed; the target then
            // receives that same array instance, not a copy.
            target.LowerCase = LowerCase;
            target.Name = Name;
            if (OcrItems != null)
            {
                target.OcrItems = new OcrItem[OcrItems.Length];
                for (int i = 0; i < OcrItems.Length; i++)
                {
                    target.OcrItems[i] = OcrItems[i].Clone(false);
                }
            }
            else target.OcrItems = null;
            if (Param != null)
                target.Param = (IDmsParameters)Param.Clone();
            else target.Param = null;
            target.ProfileId = ProfileId;
            target.ReleaseId = ReleaseId;
            if (Vectors != null)
            {
                target.Vectors = new Dictionary<string, Dictionary<string, VectorResult>>();

                foreach (var kvp in Vectors)
                {
                    // Null inner dictionaries and null VectorResult values are kept as null
                    // entries under the same keys.
                    if (kvp.Value != null)
                    {
                        target.Vectors.Add(kvp.Key, new Dictionary<string, VectorResult>());
                        foreach (var kvp2 in kvp.Value)
                        {
                            if (kvp2.Value != null)
                                target.Vectors[kvp.Key].Add(kvp2.Key, (VectorResult)kvp2.Value.Clone());
                            else target.Vectors[kvp.Key].Add(kvp2.Key, null);
                        }
                    }
                    else
                        target.Vectors.Add(kvp.Key, null);
                }
            }
            else target.Vectors = null;
            // Keeps the same shape for the multi form. Each outer and inner dictionary and each
            // list is new, nulls stay null at every level, and each non-null VectorResult is
            // cloned.
            target.MultiVectors = MultiVectors == null ? null : MultiVectors.ToDictionary(m => m.Key, m => m.Value == null ? null : m.Value.ToDictionary(m2 => m2.Key, m2 => m2.Value == null ? null : m2.Value.Select(v => v == null ? null : (VectorResult)v.Clone()).ToList()));
            // The relation dictionaries and lists are new, the RelationResult entries are shared.
            target.XRealtions = XRealtions == null ? null : XRealtions.ToDictionary(r => r.Key, r => r.Value == null ? null : new Dictionary<string, RelationResult>(r.Value));
            target.YRealtions = YRealtions == null ? null : YRealtions.ToDictionary(r => r.Key, r => r.Value == null ? null : new Dictionary<string, RelationResult>(r.Value));
            target.MultiXRealtions = MultiXRealtions == null ? null : MultiXRealtions.ToDictionary(r => r.Key, r => r.Value == null ? null : r.Value.ToDictionary(r2 => r2.Key, r2 => r2.Value == null ? null : new List<RelationResult>(r2.Value)));
            target.MultiYRealtions = MultiYRealtions == null ? null : MultiYRealtions.ToDictionary(r => r.Key, r => r.Value == null ? null : r.Value.ToDictionary(r2 => r2.Key, r2 => r2.Value == null ? null : new List<RelationResult>(r2.Value)));
            // The order lists are rebuilt in the same order, with nulls kept and other items
            // copied through Clone(false).
            target.XOrder = XOrder == null ? null : XOrder.Select(o => o == null ? null : o.Clone(false)).ToList();
            target.YOrder = YOrder == null ? null : YOrder.Select(o => o == null ? null : o.Clone(false)).ToList();
            target.IsDummy = IsDummy;
            target.Deleted = Deleted;
            // The cached defined counts are not copied. The target's caches start at -1 and
            // are recomputed from the copied data.
            target.Version = this.Version;
        }

        /// <summary>
        /// Returns the copy typed as object, so callers cast it back to DmsVectorFingerprintV2.
        /// </summary>
        public object Clone()
        {
            var c = new DmsVectorFingerprintV2();
            WriteDataTo(c);
            return c;
        }
        /// <summary>
        /// Not used.
        /// </summary>
        public void Initialize()
        {
        }

        /// <summary>
        /// Always false.
        /// </summary>        
        public bool ContentsEqual(IFingerprint other)
        {
            return false;
        }

        public System.Collections.Generic.IEnumerable<valreza.AF.Common.PageOcr.OcrItem> GetOcrItems()
        {
            // Returns the stored array itself, not a copy, so callers share its items with this
            // fingerprint; null when OcrItems is unset.
            return _ocrItems;
        }

        /// <summary>
        /// Recounts on every call and does not read or fill the DefinedVectors cache. It looks only
        /// at Vectors, counting an entry when its Vector.Defined is set, and ignores MultiVectors.
        /// </summary>
        public int GetDefinedVectorCount()
        {
            int definedVectors = 0;
            if (Vectors != null)
            {
                foreach (var firstKVP in Vectors)
                {
                    foreach (var secondKVP in Vectors[firstKVP.Key])
                    {
                        if (Vectors[firstKVP.Key][secondKVP.Key].Vector.Defined)
                            definedVectors++;
                    }
                }
            }

            return definedVectors;
        }

        /// <summary>
        /// Counts every entry of every MultiVectors list with no Defined check, so it can differ
        /// from the multi part of DefinedVectors. Example: one vector name whose tags hold 3 and 1
        /// vectors gives 4, even if some are undefined.
        /// </summary>
        public int GetDefinedMultiVectorsCount()
        {
            int definedVectors = 0;
            if (MultiVectors != null)
            {
                foreach (var firstMKVP in MultiVectors)
                {
                    foreach (var secondMKVP in firstMKVP.Value)
                    {
                        foreach (var thirdMKVP in secondMKVP.Value)
                        {
                            definedVectors++;
                        }
                    }
                }
            }


            return definedVectors;
        }
    }
}

/*
 * Holds a supplier fingerprint: OCR items, keywords with a lazily lowercased copy, line and column
 * groups, parameters and a two-level dictionary of named vectors. DefinedVectors counts the
 * vectors whose Vector.Defined flag is set and caches that count, with -1 meaning not yet
 * computed. WriteDataTo copies the stored members into another instance, and Clone builds a fresh
 * instance through it. Unlike DmsVectorFingerprintV2, it keeps no multi-vectors, relations, order
 * lists or version.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using valreza.CaptureThis.Common.Fingerprints;
using valreza.AF.Common.PageOcr;

namespace valreza.Learning.Domain.Entities.Fingerprints
{
    [Serializable]
    public class DmsVectorSupplierFingerprintV2 : EntityBase, IDmsVectorSupplierFingerprint
    {
        [NonSerialized]
        private static readonly valreza.AF.Common.Logging.ILog _log = valreza.AF.Common.Logging.LogManager.GetLogger(typeof(DmsVectorFingerprintV2));

        public int FileId { get; set; }
        public int ProfileId { get; set; }
        public bool Active { get; set; }
        public override int Id { get; set; }
        public DateTime LastChangeOn { get; set; }
        public bool IsDummy { get; set; }

        private bool _deleted;
        public bool Deleted { get { return _deleted; } set { _deleted = value; } }



        long _creationTime;
        public long CreationTime { get { return _creationTime; } set { _creationTime = value; } }
        public int ReleaseId { get; set; }

        private string _name = "none";
        public string Name { get { return _name; } set { _name = value; } }

        private IDmsParameters _param = null;
        public IDmsParameters Param { get { return _param; } set { _param = value; } }

        /// <summary>
        /// Starts as an empty list, but the setter and WriteDataTo can still leave it null.
        /// </summary>
        private List<string> _creationFiles = new List<string>();
        public List<string> CreationFiles { get { return _creationFiles; } set { _creationFiles = value; } }

        private double _definedVectors = -1;
        /// <summary>
        /// The number of defined vectors
        /// </summary>
        public double DefinedVectors
        {
            get
            {
                // Computed only while the cache is -1 or NaN. Once filled, the count is kept even
                // if Vectors is replaced later, since nothing here resets it.
                if (_definedVectors == -1 || double.IsNaN(_definedVectors))
                {
                    // Only entries whose Vector.Defined is set are counted. Example: two vector
                    // names holding entries flagged defined and undefined in one, and defined and
                    // defined in the other, give 3.
                    int definedVectors = 0;
                    if (_vectors != null)
                    {
                        foreach (var firstKVP in _vectors)
                        {
                            foreach (var secondKVP in firstKVP.Value)
                            {
                                if (secondKVP.Value.Vector.Defined)
                                    definedVectors++;
                            }
                        }
                    }
                    _definedVectors = definedVectors;
                }
                return _definedVectors;
            }
        }

        private string[] _keywords;
        public string[] Keywords { get { return _keywords; } set { _keywords = value; } }
        private string[] _lowerCase = null;
        public string[] LowerCase
        {
            get
            {
                // Built once from Keywords using the current culture's lowercase rules. Later
                // changes to Keywords show up only after LowerCase is set to null or to a new
                // array.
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

        public Dictionary<string, Dictionary<string, VectorResult>> Vectors { get { return _vectors; } set { _vectors = value; } }

        private List<LineGroup> _lineGroups;
        public List<LineGroup> LineGroups { get { return _lineGroups; } set { _lineGroups = value; } }

        private List<ColoumnGroup> _coloumnGroups;
        public List<ColoumnGroup> ColoumnGroups { get { return _coloumnGroups; } set { _coloumnGroups = value; } }

        public override string ToString()
        {
            return _name;
        }

        /// <summary>
        /// Deep copy into target, IsDummy and Deleted included. The DefinedVectors cache is rebuilt
        /// on the target when first read.
        /// </summary>
        public void WriteDataTo(DmsVectorSupplierFingerprintV2 target)
        {
            target.Active = Active;
            if (ColoumnGroups != null)
            {
                target.ColoumnGroups = new List<ColoumnGroup>();
                foreach (var cg in ColoumnGroups)
                {
                    // Each column group is cast back from Clone, so the target list holds new
                    // ColoumnGroup objects in the same order.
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
            // Array.Clone gives a new array holding the same string references.
            if (Keywords != null)
                target.Keywords = (string[])Keywords.Clone();
            else target.Keywords = null;
            // Recreated from Ticks, so the copy's Kind is Unspecified whatever the source's Kind
            // was.
            target.LastChangeOn = new DateTime(LastChangeOn.Ticks);
            if (LineGroups != null)
            {
                target.LineGroups = new List<LineGroup>();
                foreach (var lg in LineGroups)
                {
                    // Null line groups stay as null entries, keeping positions aligned with the
                    // source list.
                    if (lg != null)
                        target.LineGroups.Add((LineGroup)lg.Clone());
                    else target.LineGroups.Add(null);
                }

            }
            else target.LineGroups = null;
            // Reading LowerCase may first build it from Keywords; the target then holds that same
            // array instance.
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
                    // Null inner dictionaries and null VectorResult values are copied as nulls
                    // under the same keys; other values are cloned.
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
            target.IsDummy = IsDummy;
            target.Deleted = Deleted;
        }

        public object Clone()
        {
            // Returns the copy typed as object, so callers cast it back to
            // DmsVectorSupplierFingerprintV2.
            var c = new DmsVectorSupplierFingerprintV2();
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

        public IEnumerable<OcrItem> GetOcrItems()
        {
            // Returns the stored array itself, not a copy, so callers share its items; null when
            // OcrItems is unset.
            return _ocrItems;
        }
    }
}

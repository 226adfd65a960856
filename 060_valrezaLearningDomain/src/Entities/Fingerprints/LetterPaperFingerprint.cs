/*
 * Holds a letter's OCR items per page, several vector fingerprints (all pages, first page, page
 * two onward, and one per page), a storage map keyed by fingerprint, and identity and status
 * fields. GetOcrItems flattens the per-page OCR items into one sequence, and gives nothing for a
 * dummy. Clone builds an empty instance and hands it to WriteDataTo. WriteDataTo clones each
 * fingerprint and storage value through ICloneable and copies the plain fields by assignment. The
 * _internalReader field is excluded from serialization.
 */
using valreza.AF.Common.PageOcr;
using valreza.CaptureThis.Common.Fingerprints;
using System;
using System.Collections.Generic;

namespace valreza.Learning.Domain.Entities.Fingerprints
{
    [Serializable]
    public class LetterPaperFingerprint : EntityBase, ILetterPaperFingerprint
    {
        private bool _initialized = false;

        /// <summary>
        /// Page number to that page's OCR items. GetOcrItems joins the arrays in the dictionary's
        /// enumeration order, not sorted by key, and every array must be non-null.
        /// </summary>
        public Dictionary<int, OcrItem[]> OrcItemsForPages { get; set; }

		/// <summary>
		/// NonSerialized leaves this field out of binary serialization, so a deserialized instance
		/// holds null here.
		/// </summary>
		[NonSerialized]
		public MultiPageResultReader _internalReader;
		
        public bool Initialized
        {
            get { return _initialized; }
            set { _initialized = value; }
        }

        /// <summary>
        /// Fingerprint to storage map. WriteDataTo clones both the keys and the values, so a copy
        /// shares no key or storage object with its source.
        /// </summary>
        private Dictionary<IDmsVectorFingerprint, MultiPurposeStorage> _data;

        public Dictionary<IDmsVectorFingerprint, MultiPurposeStorage> Data
        {
            get { return _data; }
            set { _data = value; }
        }

        private DmsParametersV2 _param = null;

        public DmsParametersV2 Param
        {
            get { return _param; }
            set { _param = value; }
        }

        private Dictionary<int,IDmsVectorFingerprint> _fingerprintsForPages = null;

        public Dictionary<int, IDmsVectorFingerprint> FingerprintsForPages
        {
            get { return _fingerprintsForPages; }
            set { _fingerprintsForPages = value; }
        }

        private IDmsVectorFingerprint _fingerprintForAllPages = null;

        public IDmsVectorFingerprint FingerprintForAllPages
        {
            get { return _fingerprintForAllPages; }
            set { _fingerprintForAllPages = value; }
        }

        private IDmsVectorFingerprint _fingerprintForPage2ff = null;

        public IDmsVectorFingerprint FingerprintForPage2ff
        {
            get { return _fingerprintForPage2ff; }
            set { _fingerprintForPage2ff = value; }
        }

        private IDmsVectorFingerprint _fingerprintForFirstPage = null;

        public IDmsVectorFingerprint FingerprintForFirstPage
        {
            get { return _fingerprintForFirstPage; }
            set { _fingerprintForFirstPage = value; }
        }

        public void Initialize()
        {
        }

        #region Ids, Active, DataValid, Deleted, LastChangeOn, Name

        private int _releaseId;

        /// <summary>
        /// Get/ Set the iD of the release.
        /// </summary>
        public int ReleaseId { get { return _releaseId; } set { _releaseId = value; } }

        private string _name = string.Empty;

        /// <summary>
        /// Get/ Set the name of the entity.
        /// </summary>
        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }

        /// <summary>
        /// Starts at -1 until a caller assigns a file id.
        /// </summary>
        private int _fileId = -1;

        public int FileId { get => _fileId; set => _fileId = value; }

        private int _profileId = -1;

        /// <summary>
        /// Get/Set the Id of the profile this fingerprint belongs to.
        /// </summary>
        public int ProfileId
        {
            get { return _profileId; }
            set { _profileId = value; }
        }

        private bool _active = true;

        /// <summary>
        /// Gets/Sets if this profile is active.
        /// </summary>
        public bool Active
        {
            get { return _active; }
            set { _active = value; }
        }

        private bool _deleted = false;

        /// <summary>
        /// Gets/Sets if this profile is deleted.
        /// </summary>
        public bool Deleted
        {
            get { return _deleted; }
            set { _deleted = value; }
        }

        private int _id = -1;

        /// <summary>
        /// Gets/Sets the Id of this profile.
        /// </summary>
        public override int Id
        {
            get { return _id; }
            set { _id = value; }
        }

        /// <summary>
        /// Set from local time when the object is built. WriteDataTo overwrites it with the
        /// source's value, so a clone keeps the original timestamp.
        /// </summary>
        private DateTime _lastChangeOn = DateTime.Now;

        /// <summary>
        /// Gets/Sets the date/time of the last change made to this profile.
        /// </summary>
        public DateTime LastChangeOn
        {
            get { return _lastChangeOn; }
            set { _lastChangeOn = value; }
        }

        private bool _isDummy = false;

        public bool IsDummy { get => _isDummy; set => _isDummy = value; }

        /// <summary>
        /// The OCR items of all pages; none for a dummy.
        /// </summary>
        public IEnumerable<OcrItem> GetOcrItems()
        {
            // An empty array is returned rather than null, so callers can enumerate the result
            // without a check. For example, a dummy that holds pages 1 and 2 still yields zero
            // items.
            if (IsDummy || OrcItemsForPages == null) return new OcrItem[0];
            var items = new List<OcrItem>();
            // AddRange throws ArgumentNullException on a null page array, so each value in the map
            // must be set.
            foreach (var page in OrcItemsForPages.Values) items.AddRange(page);
            return items;
        }

        #endregion	// Ids, Active, DataValid, Deleted, LastChangeOn, Name

        #region Region ICloneable Member

        /// <summary>
        /// Creates a default instance and lets WriteDataTo overwrite its fields, so Clone and
        /// WriteDataTo give the same copy.
        /// </summary>
        public object Clone()
        {
            var target = new LetterPaperFingerprint();
            WriteDataTo(target);
            return target;
        }

        #endregion

        public void WriteDataTo(LetterPaperFingerprint target)
        {
            target._active = _active;
            target._fileId = _fileId;

            // Each fingerprint is cast to ICloneable before cloning, so an implementation that
            // lacks ICloneable throws InvalidCastException here. A null source field sets the
            // target field to null.
            if (null != _fingerprintForAllPages) target._fingerprintForAllPages = (IDmsVectorFingerprint)((ICloneable)_fingerprintForAllPages).Clone(); 
            else target._fingerprintForAllPages = null;
            if (null != _fingerprintForFirstPage) target._fingerprintForFirstPage = (IDmsVectorFingerprint)((ICloneable)_fingerprintForFirstPage).Clone(); else target._fingerprintForFirstPage = null;
            if (null != _fingerprintForPage2ff) target._fingerprintForPage2ff = (IDmsVectorFingerprint)((ICloneable)_fingerprintForPage2ff).Clone(); else target._fingerprintForPage2ff = null;

            // A null map stays null in the target and an empty map becomes a new empty map. A key
            // whose value is null keeps its key with a null value, so {1: fp, 2: null} copies to
            // {1: clone of fp, 2: null}.
            if (null != _fingerprintsForPages)
            {
                target._fingerprintsForPages = new Dictionary<int, IDmsVectorFingerprint>();
                if (_fingerprintsForPages.Count > 0)
                {
                    foreach (var kv in _fingerprintsForPages)
                    {
                        if (null != kv.Value)
                        {
                            target._fingerprintsForPages.Add(kv.Key, (IDmsVectorFingerprint)((ICloneable)kv.Value).Clone());
                        }
                        else
                            target._fingerprintsForPages.Add(kv.Key, (IDmsVectorFingerprint)null);
                    }
                }
            }
            else
                target._fingerprintsForPages = null;

            if (null != _data)
            {
                target._data = new Dictionary<IDmsVectorFingerprint, MultiPurposeStorage>();
                if (_data.Count != 0)
                {
                    foreach (var kv in _data)
                    {
                        // Clone is called on every key and value without a null check, so each
                        // storage value must be non-null. Dictionary already forbids null keys.
                        target._data.Add((IDmsVectorFingerprint)((ICloneable)kv.Key).Clone(), (MultiPurposeStorage)kv.Value.Clone());
                    }
                }
            }
            else
                target._data = null;


            // Ints, bools and DateTime are copied by value. The name string is shared, which is
            // harmless because strings are immutable.
            target._id = _id;
            target._isDummy = _isDummy;
            target._lastChangeOn = _lastChangeOn;
            target._name = _name;
            target._profileId = _profileId;
            target._releaseId = _releaseId;
        }
        #region Content comparisson

        public bool ContentsEqual(IFingerprint other)
        {
            return false;
        }

        #endregion	// Content comparisson
    }
}

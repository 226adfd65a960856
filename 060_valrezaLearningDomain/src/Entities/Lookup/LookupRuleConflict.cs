/*
 * Holds recognition conflicts for lookup rules. A LookupRuleConflict groups entries, and each
 * LookupRuleConflictEntry links one LookupRule to a serializable LookupRuleConflictData. That data
 * carries the rule ID, OCR items keyed by int and a line-item data row. The conflict's entry set
 * is created lazily, so reading it never yields null.
 */
using System;
using System.Collections.Generic;
using valreza.AF.Common;
using valreza.AF.Common.PageOcr;
using valreza.CaptureThis.Common.Recognition.LineItems;
using Iesi.Collections.Generic;

namespace valreza.Learning.Domain.Entities.Lookup
{
    public class LookupRuleConflict : IEntitiy<int>
    {
        public virtual int Id { get; set; }

        private ISet<LookupRuleConflictEntry> _lookupRuleConflictEntries;

        public virtual ISet<LookupRuleConflictEntry> LookupRuleConflictEntries
        {
            get { return _lookupRuleConflictEntries ?? (_lookupRuleConflictEntries = new HashedSet<LookupRuleConflictEntry>()); }
            set { _lookupRuleConflictEntries = value; }
        }

        public virtual string Description { get; set; }


        public virtual string ArchiveId { get; set; }
        public virtual bool Ignore { get; set; }
    }

    /// <summary>
    /// not persisted to target
    /// </summary>
    [Serializable]
    public class LookupRuleConflictData
    {
        /// <summary>
        /// None of these fields is initialised, so RuleId is 0 and OcrItemsForConflict and DataRow
        /// are null until assigned.
        /// </summary>
        private int _ruleId;
        private Dictionary<int, OcrItem> _ocrItemsForConflict;
        private LineItemDataRow _dataRow;

        public int RuleId
        {
            get { return _ruleId; }
            set { _ruleId = value; }
        }

        public Dictionary<int, OcrItem> OcrItemsForConflict
        {
            get { return _ocrItemsForConflict; }
            set { _ocrItemsForConflict = value; }
        }

        public LineItemDataRow DataRow
        {
            get { return _dataRow; }
            set { _dataRow = value; }
        }
    }

    /// <summary>
    /// wird in ihrer Purpose-Anwendung 1:1 Zuordnung von LookupRuleConflict ==> LookupRuleConflictEntries
    /// 
    /// dient vornehmlich dazu einen typisierten User-Type zu haben
    /// </summary>
    public class LookupRuleConflictEntry : IEntitiy<int>
    {
        public virtual int Id { get; set; }

        public virtual LookupRule LookupRule { get; set; }

        private LookupRuleConflictData _conflictData;

        /// <summary>
        /// persisted as user-type in LookupRuleConflict.LookupRuleConflictEntries
        /// </summary>
        public virtual LookupRuleConflictData ConflictData
        {
            get { return _conflictData; }
            set { _conflictData = value; }
        }

    }
}

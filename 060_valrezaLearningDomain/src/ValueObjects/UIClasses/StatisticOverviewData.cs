/*
 * Holds the per-field, per-table or per-document-type recognition statistics shown in overview
 * screens, together with the rule entries behind them. StatisticOverviewData stores document and
 * recognition counts and derives percentage quotas from them, each capped at 100. It also derives
 * its kind (field, table or document-type field) from which IDs are positive. OverviewRuleData
 * describes one rule: its keyword and value, the linked learning or cache field, and fingerprint
 * strings, which it formats for display. Both types are marked Serializable, so their fields form
 * their serialized shape.
 */
using valreza.Learning.Domain.Entities.Recognition;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using valreza.CaptureThis.Common.Recognition;
using valreza.FieldDefinitions;

namespace valreza.Learning.Domain.ValueObjects.UIClasses
{
    /// <summary>
    /// Statistics for one overview row. The quota properties read DocumentCount, RecognizedCount,
    /// RecognizedLearningCount and FieldCount, so set these counts before reading any quota.
    /// </summary>
    [Serializable]
    public class StatisticOverviewData
    {
        #region Private Fields

        private string _displayName;
        private string _internalName;
        /// <summary>
        /// Not read by any member here; ProdQuota computes its value from the counts instead.
        /// </summary>
        private double _prodQuota;
        private int _ruleCount;
        private int _fieldId;
        private int _tableId;
        private int _doctypeId;
        /// <summary>
        /// Created lazily by RuleDatas. RuleCount reads this field directly so that counting rules
        /// never allocates a list.
        /// </summary>
        private List<OverviewRuleData> _ruleDatas;

        #endregion Private Fields

        #region Public Properties

        public MainCategory MainCategory { get; set; } = MainCategory.None;

        #endregion Public Properties

        #region Public Constructors

        /// <summary>
        /// FieldCount starts at 1, so an entry that never sets it divides RecognizedCount by
        /// DocumentCount alone in QuotaRecognized.
        /// </summary>
        public StatisticOverviewData()
        {
            FieldCount = 1;
        }

        #region Public Methods

        public override string ToString()
        {
            var text = DetailText;
            return text;
        }

        #endregion Public Methods

        #endregion Public Constructors

        #region Public Properties

        /// <summary>
        /// Builds a one-line diagnostic description. The IDs appear only when positive and the
        /// names only when not blank, while category, counts and quota always appear. The alignment
        /// specifiers pad values into columns, for example FieldId 7 is written as "   7" and the
        /// quota as " 75.00%".
        /// </summary>
        public string DetailText
        {
            get
            {
                StringBuilder stringBuilder = new StringBuilder();
                if (DoctypeId > 0) stringBuilder.Append($"DoctypeId: {DoctypeId,2} ");
                if (FieldId > 0) stringBuilder.Append($"FieldId: {FieldId,4} ");
                if (!string.IsNullOrWhiteSpace(DisplayName)) stringBuilder.Append($"DisplayName: {DisplayName,-15} ");
                // Reads the backing field directly; InternalName returns the same value.
                if (!string.IsNullOrWhiteSpace(_internalName)) stringBuilder.Append($"InternalName: {_internalName,-15} ");
                if (TableId > 0) stringBuilder.Append($"TableId: {TableId,2} ");
                stringBuilder.Append($"MainCategory: {MainCategory,-15} ");
                stringBuilder.Append($"FieldCount: {FieldCount,2} ");
                stringBuilder.Append($"RecognizedCount: {RecognizedCount,2} ");
                stringBuilder.Append($"DocumentCount: {DocumentCount,2} ");
                stringBuilder.Append($"QuotaRecognized: {QuotaRecognized,6:N2}% ");
                var text = stringBuilder.ToString();
                return text;
            }
        }

        public int DocumentCount { get; set; }

        /// <summary>
        /// Percentage of expected recognitions achieved, where the expected number is DocumentCount
        /// times FieldCount. For example, 45 recognised over 10 documents with 5 fields gives 45 /
        /// 50 * 100 = 90. The cast makes the denominator a double, so there is no integer
        /// truncation. Results above 100 are clamped, which happens when recognitions exceed
        /// documents times fields.
        /// </summary>
        public double QuotaRecognized
        {
            get
            {
                // Guards against dividing by zero documents and reports an empty row as 0 rather
                // than NaN.
                if (DocumentCount == 0) return 0;
                double val = (RecognizedCount / (DocumentCount * (double)FieldCount)) * 100.0;
                if (val > 100)
                {
                    val = 100;
                }
                return val;
            }
        }

        public int FieldCount { get; set; }

        /// <summary>
        /// Unlike QuotaRecognized, this ignores FieldCount. For a row with several fields it can
        /// therefore reach the 100 cap even though not every field was recognised.
        /// </summary>
        [Obsolete("Use QuotaRecognized")]
        public double ProdQuota
        {
            get
            {
                if (DocumentCount == 0) return 0;
                double val = (RecognizedCount / (double)DocumentCount) * 100.0;
                if (val > 100)
                {
                    val = 100;
                }
                return val;
            }
        }

        /// <summary>
        /// Same formula as ProdQuota, but counts recognitions from learning
        /// (RecognizedLearningCount). It also ignores FieldCount and is capped at 100.
        /// </summary>
        public double ProdQuotaLearning
        {
            get
            {
                if (DocumentCount == 0) return 0;
                double val = (RecognizedLearningCount / (double)DocumentCount) * 100.0;
                if (val > 100)
                {
                    val = 100;
                }
                return val;
            }
        }


        public int RecognizedCount { get; set; }

        /// <summary>
        /// Clamped at zero so that a row with more recognitions than documents never reports a
        /// negative miss count.
        /// </summary>
        public int NotRecognizedCount => Math.Max(DocumentCount - RecognizedCount, 0);

        public int RecognizedLearningCount { get; set; }

        public int NotRecognizedLearningCount => Math.Max(DocumentCount - RecognizedLearningCount, 0);

        /// <summary>
        /// The getter creates a list with initial capacity 50 on first access, and again after the
        /// setter assigns null, so callers always receive a list they can add to.
        /// </summary>
        public List<OverviewRuleData> RuleDatas
        {
            get
            {
                return _ruleDatas ?? (_ruleDatas = new List<OverviewRuleData>(50));
            }
            set
            {
                _ruleDatas = value;
            }
        }

        public string DisplayName
        {
            get
            {
                return _displayName;
            }
            set
            {
                _displayName = value;
            }
        }

        public string InternalName
        {
            get
            {
                return _internalName;
            }
            set
            {
                _internalName = value;
            }
        }

        /// <summary>
        /// A document-type field is excluded even when it has a positive FieldId, so IsField and
        /// IsDoctypeField are never both true.
        /// </summary>
        public bool IsField
        {
            get
            {
                return _fieldId > 0 && !IsDoctypeField;
            }
        }

        public int FieldId
        {
            get
            {
                return _fieldId;
            }
            set
            {
                _fieldId = value;
            }
        }

        /// <summary>
        /// The length of a non-empty rule list takes precedence; the explicitly set count is used
        /// only when no rules are loaded. For example, after RuleCount = 12 with 3 rules loaded,
        /// the getter returns 3.
        /// </summary>
        public int RuleCount
        {
            get
            {
                if (_ruleDatas != null && _ruleDatas.Count > 0)
                {
                    return _ruleDatas.Count;
                }
                return _ruleCount;
            }
            set
            {
                _ruleCount = value;
            }
        }

        public bool IsDoctypeField
        {
            get
            {
                return _doctypeId > 0;
            }
        }

        public int DoctypeId
        {
            get
            {
                return _doctypeId;
            }
            set
            {
                _doctypeId = value;
            }
        }

        public bool IsTable
        {
            get
            {
                return _tableId > 0;
            }
        }

        public int TableId
        {
            get
            {
                return _tableId;
            }
            set
            {
                _tableId = value;
            }
        }

        #endregion Public Properties


    }

    /// <summary>
    /// One rule entry in an overview. It is created either for a table type alone or from a
    /// keyword, field value and learning-field ID. The other properties are filled in afterwards
    /// through setters.
    /// </summary>
    [Serializable]
    public class OverviewRuleData
    {
        #region Private Fields

        private string keyword;
        private string fieldvalue;
        private int progressMax;
        private bool dark;
        private LearningField learningField;
        private CacheField cacheField;
        private int learningFieldId;
        private int fileId;
        private FieldtableType tableType;
        private int _listPositionIndex;


        #endregion Private Fields

        #region Public Methods


        /// <summary>
        /// Lists only the learning field, keyword and field value. The fingerprint and IDs are left
        /// out.
        /// </summary>
        public override string ToString()
        {
            return $"{nameof(LearningField)}: {LearningField}, {nameof(Keyword)}: {Keyword}, {nameof(Fieldvalue)}: {Fieldvalue}";
        }

        #endregion Public Methods

        #region Public Properties

        public LearningField LearningField
        {
            get
            {
                return learningField;
            }
            set
            {
                learningField = value;
            }
        }

        public CacheField CacheField
        {
            get
            {
                return cacheField;
            }
            set
            {
                cacheField = value;
            }
        }

        public int LearningFieldId
        {
            get
            {
                return learningFieldId;
            }
            set
            {
                learningFieldId = value;
            }
        }

        public int FileId
        {
            get
            {
                return fileId;
            }
            set
            {
                fileId = value;
            }
        }

        public bool Dark
        {
            get
            {
                return dark;
            }
            set
            {
                dark = value;
            }
        }
        public string Keyword
        {
            get
            {
                return keyword;
            }
            set
            {
                keyword = value;
            }
        }
        public string Fieldvalue
        {
            get
            {
                return fieldvalue;
            }
            set
            {
                fieldvalue = value;
            }
        }

        public FieldtableType TableType
        {
            get
            {
                return tableType;
            }
            set
            {
                tableType = value;
            }
        }

        #region Public Constructors
        /// <summary>
        /// Starts as an empty list, but the FingerprintValues setter can replace it with null,
        /// which the display properties below handle.
        /// </summary>
        private List<string> _fingerprintValues = new List<string>();

        /// <summary>
        /// Leaves keyword, value and IDs unset; only the table type is stored.
        /// </summary>
        public OverviewRuleData(FieldtableType tableType)
        {
            this.tableType = tableType;
        }

        public OverviewRuleData(string keyword, string fieldvalue, int learningFieldId)
        {
            this.learningFieldId = learningFieldId;
            this.keyword = keyword;
            this.fieldvalue = fieldvalue;
        }

        public int ListPositionIndex { get => _listPositionIndex; set => _listPositionIndex = value; }
        public List<string> FingerprintValues { get => _fingerprintValues; set => _fingerprintValues = value; }

        /// <summary>
        /// Compact form for limited space: at most three values, one per line, with " ..." appended
        /// when more exist. For example, five values produce three lines, the last ending in "
        /// ...". A null list gives an empty string.
        /// </summary>
        public string FingerprintValueForDisplayShort
        {
            get
            {
                if (_fingerprintValues == null)
                    return String.Empty;
                else
                {
                    if (_fingerprintValues.Count > 3)
                    {
                        return String.Join(Environment.NewLine, _fingerprintValues.Take(3).ToArray()) + " ...";
                    }
                    else
                        return String.Join(Environment.NewLine, _fingerprintValues.ToArray());
                }
            }
        }

        /// <summary>
        /// Full form: every fingerprint value on its own line, or an empty string for a null list.
        /// </summary>
        public string FingerprintValueForDisplay
        {
            get
            {
                if (_fingerprintValues == null)
                    return String.Empty;
                else
                    return String.Join(Environment.NewLine, _fingerprintValues.ToArray());
            }
        }

        public int SupplierFingerprintId
        {
            get;
            set;
        }
        public Fingerprint Fingerprint
        {
            get; set;
        }

        public string Barcode { get; set; }
        public string ArchiveId { get; set; }
        #endregion Public Constructors

        #endregion Public Properties
    }
}

/*
 * Serializable per-field statistics record that holds counts of documents and recognized values
 * plus a list of rule entries, and derives percentage quotas and not-recognized counts on read.
 * Nothing is cached: each derived property recomputes from the current property values, so the
 * counts can be set in any order.
 */
using System;

namespace valreza.Learning.Domain.ValueObjects.UIClasses
{
  [Serializable]
  public class FieldOverviewData
  {
    private string _fieldname;
    private double _prodQuota;
    private int _ruleCount;
    private int _fieldId;
    private int _tableId;
    private int _doctypeId;

    private System.Collections.Generic.List<OverviewRuleData> _ruleDatas;

    public FieldOverviewData()
    {
      _ruleDatas = new System.Collections.Generic.List<OverviewRuleData>();
      // FieldCount starts at 1, so QuotaRecognized divides by DocumentCount alone unless a caller
      // sets a larger field count.
      FieldCount = 1;
    }

    public override string ToString()
    {
      return string.Format("Fieldname: {0}, FieldId: {1}, RecognizedCount: {2}, DocumentCount: {3}, QuotaRecognized: {4}", _fieldname, _fieldId, RecognizedCount, DocumentCount, QuotaRecognized);
    }

    public int DocumentCount { get; set; }

    public double QuotaRecognized
    {
      get
      {
        if (DocumentCount == 0) return 0D; // Avoid division by 0
        // Recognized values are spread over every field of every document, e.g. 30 recognized, 10
        // documents and 4 fields give 30 / (10 * 4) * 100 = 75; anything above 100 is capped at
        // 100.
        double count = (double)RecognizedCount / ((double)DocumentCount * (double)FieldCount) * 100D;
        if(count > 100)
        {
          count = 100;
        }
        return count;
      }
    }

    public int FieldCount { get; set; }

    [Obsolete("Use QuotaRecognized")]
    public double ProdQuota
    {
      get
      {
        if (DocumentCount == 0) return 0D; // Avoid division by 0
        // Same calculation as QuotaRecognized but without FieldCount, so with several fields it
        // reaches the cap sooner.
        double count = (double)RecognizedCount / (double)DocumentCount * 100D;
        if (count > 100)
        {
          count = 100;
        }
        return count;
      }
    }

    public double ProdQuotaLearning
    {
      get
      {
        if (DocumentCount == 0) return 0D; // Avoid division by 0
        // Uses the learning count instead of RecognizedCount, with the same zero guard and cap at
        // 100.
        double count = (double)RecognizedLearningCount / (double)DocumentCount * 100D;
        if (count > 100)
        {
          count = 100;
        }
        return count;
      }
    }

    public int RecognizedCount { get; set; }

    public int NotRecognizedCount
    {
      get
      {
        // Clamped at 0, so 12 recognized out of 10 documents gives 0 rather than -2.
        return Math.Max(DocumentCount - this.RecognizedCount, 0);
      }
    }

    public int RecognizedLearningCount { get; set; }

    public int NotRecognizedLearningCount
    {
      get
      {
        return Math.Max(DocumentCount - RecognizedLearningCount, 0);
      }
    }

    public System.Collections.Generic.List<OverviewRuleData> RuleDatas
    {
      get
      {
        return _ruleDatas;
      }
      set
      {
        _ruleDatas = value;
      }
    }

    public string Fieldname
    {
      get
      {
        return _fieldname;
      }
      set
      {
        _fieldname = value;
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

    public int RuleCount
    {
      get
      {
        // A non-empty rule list takes precedence over the stored count; with a null or empty list
        // the last value set is returned.
        if (_ruleDatas != null && _ruleDatas.Count > 0)
        {
          return _ruleDatas.Count; 
        }
        else
          return _ruleCount;
      }
      set
      {
        // The stored value is kept but not returned while RuleDatas has entries.
        _ruleCount = value;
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
  }
}

/*
 * Collects statistics for one supplier: a file count, a count of completely correct results, a
 * supplier percent and a dictionary of per-field percentages keyed by string. RecognitionPercent
 * is not stored. It is computed from the dictionary on every read, so it always follows the
 * current field entries. ClearData resets the dictionary and every counter, so one instance can be
 * reused between runs.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlTypes;
using System.Linq;
using vb = Microsoft.VisualBasic;

namespace valreza.CaptureThis.Common.Supplier
{
    public class SupplierStatisticResult
    {
        private decimal _supplierPercent;

        public decimal SupplierPercent
        {
            get { return _supplierPercent; }
            set { _supplierPercent = value; }
        }

        private int _fileCount;

        public int FileCount
        {
            get { return _fileCount; }
            set { _fileCount = value; }
        }

        public decimal RecognitionPercent
        {
            get
            {
                decimal val = 0;
                foreach (var @field in _fieldStatisticResults)
                {
                    val += @field.Value.Percent;
                }

                if (_fieldStatisticResults.Count > 0)
                {
                    // The field percents are averaged and then rounded to a whole number.
                    // Math.Round on decimal rounds half to even by default, so fields of 80 and 85
                    // give 82.5, which returns 82.
                    return Math.Round(val / _fieldStatisticResults.Count, 0);
                }

                // An empty dictionary gives 0 instead of dividing by zero.
                return 0;
            }
        }

        private int _completeCorrect;

        public int CompleteCorrect
        {
            get { return _completeCorrect; }
            set { _completeCorrect = value; }
        }

        private Dictionary<string, FieldStatisticResult> _fieldStatisticResults =
            new Dictionary<string, FieldStatisticResult>();

        public Dictionary<string, FieldStatisticResult> FieldStatisticResults
        {
            get { return _fieldStatisticResults; }
            set { _fieldStatisticResults = value; }
        }

        public void ClearData()
        {
            // The dictionary is emptied in place, so any caller holding the same instance through
            // FieldStatisticResults also sees it cleared.
            _fieldStatisticResults.Clear();
            _completeCorrect = 0;
            _fileCount = 0;
            _supplierPercent = 0;
        }
    }
}

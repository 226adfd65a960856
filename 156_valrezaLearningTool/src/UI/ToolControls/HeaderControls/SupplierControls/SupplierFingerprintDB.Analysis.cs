/*
 * Tallies supplier fingerprint filter items into named counts and lets a filter item be compared
 * with a learning file. SupplierFingerprintAnalysisContainer keeps one
 * SupplierFingerprintAnalysisResult per distinct item or name in Results. The item overload adds
 * one per call, while the string overload sets the count outright.
 */
using DevExpress.XtraEditors;
using System;
using System.Collections.Generic;
using System.Linq;
using valreza.AF.Common.Tools;
using valreza.Learning.Domain.ValueObjects.Files;
using valreza.LearningTool.UI.FingerprintControls;

namespace valreza.LearningTool.UI.ToolControls.HeaderControls.SupplierControls
{
    public class SupplierFingerprintFilterItem : FilterItemBase, IEquatable<LearningFile>
    {
        public bool Equals(LearningFile other)
        {
            var item = other.GetSupplierFingerprintFilterItem(null);
            // The file is first turned into its own filter item, and the cast makes the comparison
            // use FilterItemBase's Equals.
            return ((FilterItemBase) item).Equals(this);
        }
    }

    public class SupplierFingerprintAnalysisContainer
    {
        private List<SupplierFingerprintAnalysisResult> _results = new List<SupplierFingerprintAnalysisResult>();

        public List<SupplierFingerprintAnalysisResult> Results
        {
            get { return _results; }
            set { _results = value; }
        }

        internal void AddShortcut(SupplierFingerprintFilterItem item)
        {
            // Entries created by the string overload have a null FilterItem and are skipped here,
            // so a matching item still gets a separate entry. Adding the same item three times
            // gives one result with Count 3.
            var result = _results.FirstOrDefault(c => c.FilterItem != null && c.FilterItem.Equals(item));
            if (result == null)
            {
                result = new SupplierFingerprintAnalysisResult();
                _results.Add(result);
            }
            result.FilterItem = item;
            result.Name = item.FullText;
            result.Count++;
        }

        internal void AddShortcut(string shortcut, int count)
        {
            // This overload matches by Name only and overwrites Count: ("A", 5) then ("A", 2)
            // leaves one entry with Count 2 and FilterItem unchanged.
            var result = _results.FirstOrDefault(c => c.Name == shortcut);
            if (result == null)
            {
                result = new SupplierFingerprintAnalysisResult();
                _results.Add(result);
            }

            result.Name = shortcut;
            result.Count = count;
        }
    }

    public class SupplierFingerprintAnalysisResult
    {
        private string _name;
        private int _count;
        private SupplierFingerprintFilterItem _filterItem;

        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }

        public int Count
        {
            get { return _count; }
            set { _count = value; }
        }

        public SupplierFingerprintFilterItem FilterItem
        {
            get { return _filterItem; }
            set { _filterItem = value; }
        }
    }
}

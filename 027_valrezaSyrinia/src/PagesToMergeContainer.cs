/*
 * Collects extracted documents as entries, each pairing the page numbers it spans with string
 * field values keyed by internal field name. The container hands out its list directly for callers
 * to fill. Each entry exposes its page list and value dictionary the same way, so edits through
 * those properties change the stored data.
 */
using System.Collections.Generic;

namespace valreza.Syrinia
{
    public class PagesToMergeContainer
    {
        readonly List<PagesToMergeEntry> _data;
        public PagesToMergeContainer(int pageCount)
        {
            // pageCount only sets the initial capacity, so the list starts empty.
            _data = new List<PagesToMergeEntry>(pageCount);
        }

        public List<PagesToMergeEntry> Data => _data;
    }

    public class PagesToMergeEntry
    {
        private readonly List<int> _pageNumbers = new List<int>();
        public List<int> PageNumbers
        {
            get
            {
                return _pageNumbers;
            }
        }

        private readonly Dictionary<string, string> _values = new Dictionary<string, string>();
        public Dictionary<string, string> Values
        {
            get
            {
                return _values;
            }
        }

        public string DocumentDate
        {
            get
            {
                return GetValue("DocumentDate");
            }
            set
            {
                SetValue("DocumentDate", value);
            }
        }

        public string DocumentNumber
        {
            get
            {
                return GetValue("DocumentNumber");
            }
            set
            {
                SetValue("DocumentNumber", value);
            }
        }

        public string DocumentAmount
        {
            get
            {
                // The value is stored under the key Gross, so setting DocumentAmount = "9.90" is
                // read back by GetValue("Gross").
                return GetValue("Gross");
            }
            set
            {
                SetValue("Gross", value);
            }
        }

        public void SetValue(string internalFieldName, string value)
        {
            Values[internalFieldName] = value;
        }

        public string GetValue(string internalFieldName)
        {
            // A missing key yields null rather than throwing.
            _values.TryGetValue(internalFieldName, out var result);
            return result;
        }

        public override string ToString()
        {
            // Unset fields concatenate as empty text; for example, setting only DocumentNumber A1
            // gives "DocumentNumber: A1, DocumentDate: , DocumentAmount: ".
            return "DocumentNumber: " + DocumentNumber + ", DocumentDate: " + DocumentDate + ", DocumentAmount: " + DocumentAmount;
        }
    }
}

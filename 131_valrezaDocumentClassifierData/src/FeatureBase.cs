/*
 * Holds per-document-type counts and probabilities for one feature, keyed by doctype name in a
 * sorted dictionary, filled row by row from a data reader and enumerated in key order. Counts can
 * be read, summed across all types or incremented one at a time.
 */
using System.Collections.Generic;
using System.Data;

namespace valreza.DocumentClassifier.Data
{
    [System.Serializable]
    public class FeatureBase : IEnumerable<KeyValuePair<string, DocType>>
    {
        private bool changed;

        public bool Changed
        {
            get => this.changed;
            set => this.changed = value;
        }

        /// <summary>
        /// Throws KeyNotFoundException if Fill never added this doctype; GetPropability and
        /// IncreaseCount behave the same.
        /// </summary>
        public int GetCount(string doctype)
        {
            return this.dict[doctype].Count;
        }

        /// <summary>
        /// Sums Count through this class's own enumerator, so counts 3 and 5 give 8 and an empty
        /// base gives 0.
        /// </summary>
        public int GetCompleteCount()
        {
            int c = 0;
            foreach (KeyValuePair<string, DocType> kp in this)
            {
                c += kp.Value.Count;
            }
            return c;
        }

        public double GetPropability(string doctype)
        {
            return this.dict[doctype].Propability;
        }


        public void IncreaseCount(string doctype)
        {
            this.dict[doctype].Count++;
        }

        /// <summary>
        /// A null Propability column or text that fails to parse leaves prop at 0.0; Count must
        /// hold a boxed int, and a repeated Doctype makes Add throw.
        /// </summary>
        public void Fill(IDataReader reader)
        {
            object dtObj = reader["Doctype"];
            object countObj = reader["Count"];
            object propObj = reader["Propability"];

            double prop = 0.0;
            if (propObj != null)
            {
                double.TryParse(propObj.ToString(), out prop);
            }

            this.dict.Add(dtObj.ToString(), new DocType((int)countObj, prop));
        }
        private SortedDictionary<string, DocType> dict = new SortedDictionary<string, DocType>();

        /// <summary>
        /// Yields entries in the dictionary's sorted key order.
        /// </summary>
        public IEnumerator<KeyValuePair<string, DocType>> GetEnumerator()
        {
            foreach (KeyValuePair<string, DocType> item in this.dict)
            {
                yield return item;
            }
        }
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            foreach (KeyValuePair<string, DocType> item in this.dict)
            {
                yield return item;
            }
        }

    }
}

/*
 * Tallies one feature string as a total count plus per-document-type counts, held in two parallel
 * lists: doctypes in sorted order and doctypeCount at the matching index. IncreaseFeatureCount
 * either puts a new type at its sorted slot or raises the count of a known one, and AreSame
 * compares two tallies field by field.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using valreza.DocumentClassifier.UnsupervisedLearning;
using valreza.AF.Common.PageOcr;

namespace valreza.DocumentClassifier.NeuronalNetwork
{
    [Serializable]
    public class FeatureCounter
    {
        private List<string> doctypes;
        private List<int> doctypeCount;
        private String feature;
        private int count;

        /// <summary>
        /// The starting count serves as both the total and the first type's count. The total
        /// therefore equals the sum of the per-type counts as long as only IncreaseFeatureCount
        /// changes them.
        /// </summary>
        public FeatureCounter(String feature, int count, string doctype)
        {
            this.feature = feature;
            this.count = count;
            doctypes = new List<string>();
            doctypeCount = new List<int>();
            doctypes.Add(doctype);
            doctypeCount.Add(count);
        }

        public List<String> Doctypes
        {
            get { return this.doctypes; }
            set { doctypes = value; }
        }

        public List<int> DoctypeCount
        {
            get { return this.doctypeCount; }
            set { doctypeCount = value; }
        }

        public String Feature
        {
            get { return this.feature; }
            set { feature = value; }
        }

        public int Count
        {
            get { return this.count; }
            set { count = value; }
        }

        public int IncreaseFeatureCount(string doctype)
        {
            int i = -1;
            // A new type gets its sorted index from insertString, and its count of 1 goes in at
            // the same index so both lists stay aligned.
            if (!doctypes.Contains(doctype))
            {
                i = insertString(doctypes, doctype);
                doctypeCount.Insert(i, 1);
            }
            // This branch runs only for a known type. BinarySearch finds its index because
            // insertString keeps doctypes sorted.
            if (i == -1)
            {
                i = doctypes.BinarySearch(doctype);
                doctypeCount[i]++;
            }

            count++;
            return count;
        }

        /// <summary>
        /// Inserts before the first element that compares greater, so the index equals the number
        /// of elements that are not greater. Example: ["a","c"] with "b" gives index 1 and
        /// ["a","b","c"].
        /// </summary>
        private int insertString(List<string> theList, string theString)
        {
            int i = 0;
            bool insert = false;
            foreach (string s in theList)
            {
                if (!insert)
                {
                    if (s.CompareTo(theString) > 0)
                    {
                        insert = true;
                    }
                    else
                    {
                        i++;
                    }
                }
            }
            theList.Insert(i, theString);
            return i;
        }
        
        public static Boolean AreSame(FeatureCounter fc1, FeatureCounter fc2)
        {
            if(fc1.Count != fc2.Count) return false;
            else if (fc1.Feature != fc2.Feature) return false;
            else if (fc1.DoctypeCount.Count != fc2.DoctypeCount.Count) return false;
            else if (fc1.Doctypes.Count != fc2.Doctypes.Count) return false;
            else
            {
                // Comparing by index works because both type lists are kept sorted.
                for (int i = 0; i < fc1.Doctypes.Count; i++)
                {
                    if (fc1.Doctypes[i] != fc2.Doctypes[i]) return false;
                }

                for (int i = 0; i < fc1.DoctypeCount.Count; i++)
                {
                    if (fc1.DoctypeCount[i] != fc2.DoctypeCount[i]) return false;
                }
            }
            return true;
        }
    }
}

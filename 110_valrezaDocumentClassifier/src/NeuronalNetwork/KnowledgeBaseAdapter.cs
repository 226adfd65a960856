/*
 * Counts a classifier learning file in memory: how many documents were learned per doctype, and
 * how often each feature was seen per doctype. Open fills two dictionaries from the file's lines,
 * and the query methods read them, returning 0 for anything unknown.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace valreza.DocumentClassifier.NeuronalNetwork
{
    /// <summary>
    /// Liest eine Wissensbasis im Format der Lerndatei des Classifiers: eine Zeile "doctype" je
    /// gelerntem Dokument, eine Zeile "feature;doctype" je gefundenem Merkmal.
    /// </summary>
    public class KnowledgeBaseAdapter
    {
        /// <summary>
        /// Maps each doctype to the number of its document lines.
        /// </summary>
        private Dictionary<string, int> documents = new Dictionary<string, int>();
        /// <summary>
        /// Maps each feature to a map of doctype to the number of its feature lines.
        /// </summary>
        private Dictionary<string, Dictionary<string, int>> featureCounts = new Dictionary<string, Dictionary<string, int>>();

        public void Open(string path)
        {
            Open(path, null);
        }

        /// <summary>
        /// With doctypes given, lines of other doctypes are skipped.
        /// </summary>
        public void Open(string path, List<string> doctypes)
        {
            // Counts from an earlier Open are dropped, so a second Open replaces the data rather
            // than adding to it.
            Close();
            foreach (string line in File.ReadAllLines(path))
            {
                string[] param = line.Split(';');
                // The doctype is always the last field: "Total;Invoice" counts feature Total for
                // Invoice, and a line "Invoice" counts one Invoice document.
                string doctype = param[param.Length - 1];
                if (doctypes != null && !doctypes.Contains(doctype)) continue;
                if (param.Length == 1)
                {
                    documents[doctype] = GetCount(doctype) + 1;
                    continue;
                }
                if (!featureCounts.ContainsKey(param[0])) featureCounts[param[0]] = new Dictionary<string, int>();
                featureCounts[param[0]][doctype] = GetFeatureCount(param[0], doctype) + 1;
            }
        }

        public void Close()
        {
            documents.Clear();
            featureCounts.Clear();
        }

        /// <summary>
        /// Sorted like List.Sort, so the classifier's BinarySearch finds them.
        /// </summary>
        public List<string> GetSortedFeatures(int minCount)
        {
            // A feature's count is summed over all doctypes: seen twice for A and once for B, it
            // has 3 and is kept for minCount 3.
            List<string> result = featureCounts.Keys.Where(f => GetCompleteFeatureCount(f) >= minCount).ToList();
            result.Sort();
            return result;
        }

        public List<string> GetSortedDoctypes()
        {
            // Doctypes seen only in feature lines are included too.
            List<string> result = documents.Keys.Union(featureCounts.Values.SelectMany(d => d.Keys)).ToList();
            result.Sort();
            return result;
        }

        public int GetCount(string doctype)
        {
            int count;
            return documents.TryGetValue(doctype, out count) ? count : 0;
        }

        public int GetFeatureCount(string feature, string doctype)
        {
            int count;
            return featureCounts.ContainsKey(feature) && featureCounts[feature].TryGetValue(doctype, out count) ? count : 0;
        }

        public int GetCompleteFeatureCount(string feature)
        {
            return featureCounts.ContainsKey(feature) ? featureCounts[feature].Values.Sum() : 0;
        }
    }
}

/*
 * Loads feature strings from a text file and compares them with the features of another
 * FingerprintClass instance. The first line of the file is skipped, and reading stops at the first
 * line that begins with "CADO". Each line can optionally be normalized with ToLookEx. The Test
 * mode decides how the lines are stored. List and ListSorted fill the fingerprint list, unsorted
 * or sorted. ArrayBinarySearch fills only the sorted fingerprintArray. The get* methods read the
 * fingerprint list of both instances. getPercent reads the other instance's storage for this
 * instance's mode, so the two instances need the same mode.
 */
using valreza.AF.Common.Extensions;
using System;
using System.Collections.Generic;
using System.Linq;

namespace valreza.DocumentClassifier.FingerprintDeveloper
{
    [Serializable()]
    public class FingerprintClass
    {
        private string fileName = "";
        public string FileName
        {
            get { return fileName; }
            set { fileName = value; }
        }

        public enum PerformanceTest { List, ListSorted, ArrayBinarySearch }
        /// <summary>
        /// Chosen once in the constructor; it fixes which of fingerprint or fingerprintArray is
        /// filled and which lookup getPercent uses.
        /// </summary>
        public FingerprintClass.PerformanceTest Test;

        private string[] fingerprintArray;

        public string[] FingerprintArray
        {
            get { return fingerprintArray; }
            set { fingerprintArray = value; }
        }

        private List<string> fingerprint;

        public List<string> Fingerprint
        {
            get { return fingerprint; }
            set { fingerprint = value; }
        }


        public FingerprintClass(string featureDatei, bool normalize, FingerprintClass.PerformanceTest test)
        {
            this.Test = test;
            string f = featureDatei;
            // A missing file raises a plain Exception carrying the path before any reader is
            // opened.
            if (!System.IO.File.Exists(featureDatei)) throw new Exception("Feature-Datei nicht gefunden: " + featureDatei);

            System.IO.StreamReader sr = new System.IO.StreamReader(f);
            // ersten Featurestring lesen..
            sr.ReadLine();
            List<string> l = new List<string>();
            string ss;
            // If the file has only its first line, the loop does not run and the feature list
            // stays empty.
            while (!sr.EndOfStream)
            {
                ss = sr.ReadLine();
                if (ss.StartsWith("CADO"))
                {
                    break;
                }
                l.Add(ss);
            }
            sr.Close();

            // Normalization runs before sorting, so the sorted order and the binary searches work
            // on the normalized strings.
            if (normalize)
            {
                for (int i = 0; i < l.Count; i++)
                {
                    l[i] = l[i].ToLookEx();
                }
            }

            #region Fingerprint Einlesen
            switch (this.Test)
            {
                case PerformanceTest.List:
                    fingerprint = l;
                    break;
                // Sort and BinarySearch both use the default string comparer, so this sorted list
                // is valid for the BinarySearch calls in getPercent.
                case PerformanceTest.ListSorted:
                    l.Sort();
                    fingerprint = l;
                    break;
                case PerformanceTest.ArrayBinarySearch:
                    l.Sort();
                    fingerprintArray = l.ToArray<string>();
                    break;
            }
            #endregion


        }

        /// <summary>
        /// Returns entries of fp that are absent here, using a linear Contains for each one;
        /// duplicates in fp are repeated in the result.
        /// </summary>
        public List<string> getUeberzaehlige(FingerprintClass fp)
        {
            List<string> l = new List<string>();
            foreach (string s in fp.fingerprint)
            {
                if (!fingerprint.Contains(s)) l.Add(s);
            }
            return l;
        }

        /// <summary>
        /// Returns entries of fp that are also present here, in fp's order.
        /// </summary>
        public List<string> getGemeinsame(FingerprintClass fp)
        {
            List<string> l = new List<string>();
            foreach (string s in fp.fingerprint)
            {
                if (fingerprint.Contains(s)) l.Add(s);
            }
            return l;
        }

        /// <summary>
        /// The reverse direction of getUeberzaehlige: entries of this instance that fp lacks.
        /// </summary>
        public List<string> getNichtGefundene(FingerprintClass fp)
        {
            List<string> l = new List<string>();
            foreach (string s in fingerprint)
            {
                if (!fp.fingerprint.Contains(s))
                {
                    l.Add(s);
                }
            }
            return l;
        }

        /// <summary>
        /// Returns the share of this instance's features found in fp as a percentage; for example,
        /// 3 of 4 found gives 75.0. An empty feature list divides 0.0 by 0.0 and yields NaN.
        /// </summary>
        public double getPercent(FingerprintClass fp)
        {
            double p = 0;
            int pcounter = 0;
            switch (Test)
            {
                case PerformanceTest.List:
                    foreach (string s in fingerprint)
                    {
                        if (fp.fingerprint.Contains(s)) pcounter++;
                    }
                    double counter = pcounter;
                    double maxCount = fingerprint.Count;
                    p = (counter / maxCount) * 100.0;
                    break;

                case PerformanceTest.ListSorted:
                    foreach (string s in fingerprint)
                    {
                        // The binary search on fp's list is only meaningful because ListSorted
                        // sorted it in fp's constructor.
                        if (fp.fingerprint.BinarySearch(s) >= 0) pcounter++;
                    }
                    counter = pcounter;
                    maxCount = fingerprint.Count;
                    p = (counter / maxCount) * 100.0;
                    break;

                case PerformanceTest.ArrayBinarySearch:
                    foreach (string s in fingerprintArray)
                    {
                        if (Array.BinarySearch(fp.fingerprintArray, s) >= 0) pcounter++;
                    }
                    counter = pcounter;
                    maxCount = fingerprintArray.Length;
                    p = (counter / maxCount) * 100.0;
                    break;
            }

            return p;
        }



    }
}

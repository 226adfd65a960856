/*
 * Reads and writes the per-page doctype classification of a document through
 * DocumentPreClassification, and also holds a few small helpers for keyword patterns, feature
 * vectors and folder lists. CreateDoctypeCache builds the classification from a text file with one
 * doctype per line. ChangeClassification edits one page of a stored classification, and
 * GetDoctypesForFile reads it back. Each read or write goes through DocumentPreClassification.Load
 * or Save with the file name that is passed in.
 */
using valreza.AF.Common.Extensions;
using valreza.AF.Common.Logging;
using valreza.DocumentClassifier.Doctypes;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace valreza.DocumentClassifier
{
    public static partial class Extensions
    {
        /// <summary>
        /// Line n of the derived text file becomes page n, so the first line is page 1. Reading
        /// stops at the end of the file or at the first empty line, and any lines after that are
        /// ignored.
        /// </summary>
        public static void CreateDoctypeCache(this string file)
        {
            DocumentPreClassification res = new DocumentPreClassification();
            using (StreamReader sr = new StreamReader(file.GetNewFileName("txt")))
            {
                string s = string.Empty;
                int i = 1;
                while (!string.IsNullOrEmpty(s = sr.ReadLine()))
                {
                    PagePreClassification pr = new PagePreClassification();
                    pr.Doctype = DoctypeStatics.ConvertDoctype(s);
                    pr.Page = i;
                    res.PageResults.Add(i, pr);
                    i++;
                }
            }
            // Save is given the original file name, not the derived text file name that was read.
            res.Save(file);
        }

        /// <summary>
        /// Works on an existing classification or, when Load returns null, on an empty one; calling
        /// it for page 3 of an unknown file therefore stores a classification holding only page 3.
        /// </summary>
        public static void ChangeClassification(this string filename, string newDoctype, int page)
        {
            DocumentPreClassification doc = DocumentPreClassification.Load(filename);
            if (doc == null)
            {
                doc = new DocumentPreClassification();
            }
            if (doc.PageResults.ContainsKey(page))
            {
                var pg = doc.PageResults[page];
                pg.Doctype = newDoctype;
            }
            else
            {
                var pg = new PagePreClassification();
                pg.Doctype = newDoctype;
                pg.Page = page;
                doc.PageResults.Add(page, pg);
            }
            doc.Save(filename);
        }

        /// <summary>
        /// Returns doctypes in ascending page order. Any exception, including the one raised when
        /// Load returns null, yields null instead of a list.
        /// </summary>
        public static List<string> GetDoctypesForFile(this string filename, bool mainDoctypes)
        {
            try
            {
                var doctypeCache = DocumentPreClassification.Load(filename);
                List<string> res = new List<string>();
                foreach (var p in doctypeCache.PageResults.OrderBy(c => c.Value.Page))
                {
                    if (mainDoctypes)
                    {
                        res.Add(p.Value.MainDoctype);
                    }
                    else
                    {
                        res.Add(p.Value.Doctype);
                    }
                }
                return res;
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Unlike the list overload, this one has no try/catch, so errors from Load reach the
        /// caller.
        /// </summary>
        public static DocumentPreClassification GetDoctypesForFile(this string filename)
        {
            return DocumentPreClassification.Load(filename);
        }

        /// <summary>
        /// Builds an alternation pattern. Example: with regex "Rechnung" and keywords "Rechnung"
        /// and "Betreff", the first keyword already matches and is skipped, and the result is
        /// "Rechnung|Betreff". The match test is case-sensitive, and an empty keyword adds nothing.
        /// </summary>
        public static string CreateOrAttachRegex(this string regex, List<string> keywords)
        {
            if (string.IsNullOrEmpty(regex)) regex = "";
            foreach (var keyword in keywords)
            {
                var newKeyword = keyword.CorrectRegex();
                // The raw keyword is checked and tested, and its corrected form is appended.
                if (!string.IsNullOrEmpty(keyword))
                {
                    // The keyword is used as the input text here and the existing pattern as the
                    // pattern, so this asks whether the current pattern already matches the
                    // keyword; an empty pattern matches nothing yet.
                    if (string.IsNullOrEmpty(regex) || !System.Text.RegularExpressions.Regex.IsMatch(keyword, regex))
                    {
                        if (!string.IsNullOrEmpty(regex)) regex += "|";
                        regex += newKeyword;
                    }
                }
            }

            return regex;
        }

        /// <summary>
        /// Wraps the features together with their page number and source path; ToList builds a new
        /// list for the vector. CreateInputVektor2 does the same for a List argument.
        /// </summary>
        public static valreza.DocumentClassifier.UnsupervisedLearning.FeatureInputVektor CreateInputVektor(this IEnumerable<IBayesFeature> features,int page, string path)
        {
            valreza.DocumentClassifier.UnsupervisedLearning.FeatureInputVektor vek = new DocumentClassifier.UnsupervisedLearning.FeatureInputVektor();
            vek.FeatureList = features.ToList();
            vek.FileName = path;
            vek.Page = page;
            return vek;
        }

        public static valreza.DocumentClassifier.UnsupervisedLearning.FeatureInputVektor CreateInputVektor2(this List<IBayesFeature> features, int page, string path)
        {
            valreza.DocumentClassifier.UnsupervisedLearning.FeatureInputVektor vek = new DocumentClassifier.UnsupervisedLearning.FeatureInputVektor();
            vek.FeatureList = features.ToList();
            vek.FileName = path;
            vek.Page = page;
            return vek;
        }

        /// <summary>
        /// Returns null when the folder is missing. Otherwise it returns the folder itself first,
        /// followed only by its direct subfolders, without recursion.
        /// </summary>
        public static List<string> GetListOfFolders(this string folder)
        {
            List<string> subfloders = new List<string>();
            if (!Directory.Exists(folder)) return null;
            subfloders.Add(folder);
            subfloders.AddRange(Directory.GetDirectories(folder));
            return subfloders;
        }
    }
}

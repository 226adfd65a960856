/*
 * Runs an optional Bayes document classification for a recognition container and copies the
 * per-page results onto its recognition document. Classify returns null unless the profile enables
 * Bayes, a script path is set and a matrix.classifier file exists in that path's classifier
 * subfolder. It takes a DocumentMaster from EntityCache.DocumentClassifiers when one is cached
 * under that file name, and otherwise loads one from the file. It then records all known doctypes,
 * classifies the multi-page reader and hands the result to WriteResultToDocument, which can also
 * be called directly.
 */
using valreza.AF.Common.Logging;
using valreza.Learning.Core.ServiceBase;
using valreza.Learning.Core.IServices.Classification;
using valreza.Learning.Domain.ValueObjects.Recognition;
using valreza.CaptureThis.Common.Classification;
using System;
using System.Linq;
using valreza.DocumentClassifier;
using valreza.Learning.Domain.Entities.Recognition.Results;
using valreza.Learning.Domain.Entities.Profiles;
using System.Collections.Generic;
using System.IO;

namespace valreza.Learning.Core.Services.Classification
{
    public class BayesClassifierService : valreza.Learning.Core.ServiceBase.ServiceBase, IClassificationService
    {

        private static readonly ILog _log = LogManager.GetLogger(typeof(BayesClassifierService));

        public IClassificationResult Classify(RecognitionContainer container)
        {
            IClassificationResult result = null;
            if (!container.Profile.EnableBayes) return result;


            // retrieve classifier 
            if (!String.IsNullOrEmpty(container.FreeformScriptPath))
            {
                // Appends backslash-separated segments to the full directory path, so a script
                // path of "D:\scripts" gives "D:\scripts\classifier\matrix.classifier". The same
                // string serves as the cache key.
                var classifierFileName = new DirectoryInfo(container.FreeformScriptPath).FullName + @"\classifier\matrix.classifier";
                DocumentMaster classifier = null;
                if (File.Exists(classifierFileName))
                {
                    if (EntityCache.DocumentClassifiers.ContainsKey(classifierFileName))
                    {
                        // The "as" cast yields null when the cached entry is not a DocumentMaster,
                        // so that case falls through to loading from the file.
                        classifier = EntityCache.DocumentClassifiers[classifierFileName] as DocumentMaster;
                    }
                    if (classifier == null)
                    {
                        // A classifier loaded here serves this call only; this method does not add
                        // it to EntityCache.
                        classifier = new DocumentMaster(classifierFileName);
                    }
                }

                if (classifier != null)
                {
                    // Stores every doctype the matrix knows, sorted with the default string
                    // comparer, whether or not it scores on any page.
                    container.RecognitionDocument.AllClassificationDoctypes = classifier.Matrix.doctypes.OrderBy(c => c).ToList();
                    result = classifier.Classify(container.MultiPageResultReader);
                    WriteResultToDocument(container, result);
                }
            }
            return result;

        }

        /// <summary>
        /// Schreiben von Ergebnissen in interne Dokumentenstruktur
        /// </summary>
        public void WriteResultToDocument(RecognitionContainer container, IClassificationResult result)
        {
            // A null result or a null page list leaves the document untouched.
            if (result != null && result.PageResults != null)
            {
                foreach (var pageResult in result.PageResults)
                {
                    if (container.RecognitionDocument != null)
                    {
                        RecognitionPage page = container.RecognitionDocument.Pages[pageResult.Page];

                        // A fresh list is created for each page in the result, so earlier entries
                        // on that page are dropped. Pages missing from the result keep what they
                        // had.
                        page.ClassifierResults = new List<string>();
                        foreach (var doctype in pageResult.PossibleDoctypes)
                        {
                            if (doctype.Percent > 0.1)
                            {
                                page.ClassifierResults.Add(doctype.DocType);
                                _log.InfoFormat("Klassifizerung {0} mit einer Quote von {1}% hinzugefügt", doctype.DocType, doctype.Percent);
                            }
                            // The count is checked after each add, so a page never holds more than
                            // 10 entries. With 15 doctypes above the threshold, the first 10 in
                            // PossibleDoctypes order are kept and the rest are skipped.
                            if (page.ClassifierResults.Count == 10)
                            {
                                break;
                            }
                        }
                    }
                }
            }
        }
    }
}

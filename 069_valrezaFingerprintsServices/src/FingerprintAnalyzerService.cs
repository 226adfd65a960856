/*
 * Matches fingerprints against OCR results, either for one page or for a whole document, and
 * collects the hits. The document overload first creates one empty page result per distinct OCR
 * page number. It then handles each fingerprint by its runtime type. Recognition fingerprints are
 * checked once against the whole document and their hit is added to every page. Vector
 * fingerprints are matched using the profile's configuration and added only to the pages the match
 * reports. Any other fingerprint type aborts the run with an exception.
 */
using valreza.AF.Common.IoC_Kernel;
using valreza.AF.Common.Logging;
using valreza.AF.Common.PageOcr;
using valreza.AF.Common.Tools;
using valreza.CaptureThis.Common.Fingerprints;
using valreza.Learning.Core.IServices.Fingerprints;
using valreza.Learning.Core.ServiceBase;
using valreza.Learning.Domain.Entities.Fingerprints;
using Ninject;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

namespace valreza.Fingerprints.Services
{

    /// <summary>
    /// Holds no state apart from the static logger; recognition services are resolved from the
    /// inherited ServiceFactory on each call.
    /// </summary>
    public class FingerprintAnalyzerService : ServiceBase, IFingerprintAnalyzerService
    {

        private static readonly ILog _log = LogManager.GetLogger(typeof(FingerprintAnalyzerService));


        /// <summary>
        /// Has nothing to prepare, because the services are fetched on each call.
        /// </summary>
        public void Initialize()
        {
        }

        /// <summary>
        /// Adds one FingerprintResult for each recognition fingerprint that Check accepts;
        /// fingerprints that do not match are not recorded, and an empty list yields an empty
        /// result.
        /// </summary>
        public IFingerprintPageResult Recognize(SinglePageResultReader reader, List<IFingerprint> fingerprints)
        {
            IFingerprintRecognitionService fingerprintRecognitionService = base.ServiceFactory.Get<IFingerprintRecognitionService>();
            FingerprintPageResult recognitionResult = new FingerprintPageResult();
            foreach (IFingerprint item in fingerprints)
            {
                // Other fingerprint types are silently skipped here, whereas the document overload
                // throws for them.
                if (!(item is Learning.Domain.Entities.Recognition.Fingerprint))
                {
                    continue;
                }
                decimal percent;
                if (fingerprintRecognitionService.Check(reader, out percent, (Learning.Domain.Entities.Recognition.Fingerprint)item))
                {
                    FingerprintResult oneResult = new FingerprintResult();
                    oneResult.Percent = percent;
                    oneResult.FingerprintId = item.Id;
                    oneResult.IsMatch = true;
                    recognitionResult.FingerprintResults.Add(oneResult);
                    // Page is assigned only when at least one fingerprint matched.
                    recognitionResult.Page = 0;
                }
            }
            return recognitionResult;
        }


        public IFingerprintDocumentResults Recognize(MultiPageResultReader mulitPageResultReader, List<IFingerprint> fingerprints,
            VectorFingerprintConfiguration config)
        {
            IFingerprintRecognitionService fingerprintService = base.ServiceFactory.Get<IFingerprintRecognitionService>();
            IDmsVectorFingerprintV2Service fingerprintV2Service = base.ServiceFactory.Get<IDmsVectorFingerprintV2Service>();
            // Pages must exist before matching, because the vector path indexes PageResults by
            // page number.
            FingerprintDocumentResults fingerprintDocumentResults = InitFingerprintDocumentResults(mulitPageResultReader);
            // With an empty list, no timing entries are written and the result contains only empty
            // page results.
            if (fingerprints.Any())
            {
                var sw = new Stopwatch();
                sw.Start();
                IPerformanceLogger performancelogger = Kernel.Instance.Get<IPerformanceLogger>();
                foreach (IFingerprint item in fingerprints)
                {
                    if (item is Learning.Domain.Entities.Recognition.Fingerprint)
                    {
                        Recognize(mulitPageResultReader, fingerprintDocumentResults, item, fingerprintService);
                    }
                    else if (item is DmsVectorFingerprintV2)
                    {
                        DmsVectorFingerprintV2 dmsVectorFingerprint = (DmsVectorFingerprintV2)item;
                        var swfp = new Stopwatch();
                        swfp.Start();
                        Recognize(mulitPageResultReader, config, fingerprintDocumentResults, dmsVectorFingerprint, fingerprintV2Service);
                        swfp.Stop();
                        // The per-item timing is keyed by fingerprint name; recognition
                        // fingerprints get no per-item entry, only a share of the total.
                        performancelogger.CreateEntry($"FP_Matching", "FP_Matching_Item", dmsVectorFingerprint.Name, swfp.ElapsedMilliseconds, false);
                    }
                    else
                    {
                        throw new NotSupportedException("Nicht unterstützter Fingerprint");
                    }
                }
                sw.Stop();
                performancelogger.CreateEntry("Komplettes Dokument", "FP_Matching", "Complete", sw.ElapsedMilliseconds, false);
            }
            if (_log.IsDebugEnabled)
            {
                // A value above 0 is taken to mean that some fingerprint matched the document.
                if (fingerprintDocumentResults.BestMatchingFingerprintIdForAllPages > 0)
                    _log.DebugFormat("Best Matching FP:{0} for {1}", fingerprintDocumentResults.BestMatchingFingerprintIdForAllPages, mulitPageResultReader.Filename);
                else
                    _log.DebugFormat("Non Matching FP for {0}", mulitPageResultReader.Filename);
            }
            return fingerprintDocumentResults;
        }


        /// <summary>
        /// Check runs once on the whole document. On a match, the same FingerprintResult instance
        /// is added to every page and each page's Page is set to 0, so this kind of hit carries no
        /// page position.
        /// </summary>
        private void Recognize(MultiPageResultReader mulitPageResultReader, FingerprintDocumentResults fingerprintDocumentResults,
            IFingerprint fingerprint, IFingerprintRecognitionService fingerprintService)
        {
            decimal percent;
            if (fingerprintService.Check(mulitPageResultReader, out percent, (Learning.Domain.Entities.Recognition.Fingerprint)fingerprint))
            {
                _log.InfoFormat("FingerprintId {0} recognized!", fingerprint.Id);
                
                FingerprintResult oneResult = new FingerprintResult();
                oneResult.Percent = percent;
                oneResult.FingerprintId = fingerprint.Id;
                oneResult.IsMatch = true;

                foreach (var result in fingerprintDocumentResults.PageResults.Values)
                {
                    result.FingerprintResults.Add(oneResult);
                    result.Page = 0;
                }
            }
        }

        private void Recognize(MultiPageResultReader mulitPageResultReader,
            VectorFingerprintConfiguration config,
            FingerprintDocumentResults fingerprintDocumentResults,
            DmsVectorFingerprintV2 dmsVectorFingerprintV2, IDmsVectorFingerprintV2Service fingerprintV2Service)
        {
            // The configuration is required only once a vector fingerprint is reached; results
            // already added by earlier fingerprints remain in the shared object when this throws.
            if (config == null)
                throw new ArgumentException("Auf dem Profil muss noch eine Konfiguration für Vektor-Fingerprints angelegt werden.\nProfil -> Erweiterte ProfilEinstellungen");
            DmsMatchingResultV2 dmsMatchingResultV2 = fingerprintV2Service.IsMatch(mulitPageResultReader,
                config.DefaultParam, config.UseParameterFromFingerprintIfAvailable, config.DoComplete,
                dmsVectorFingerprintV2);
            
            // With DoComplete set, the result is recorded even when IsMatch is false, so pages can
            // hold non-matching entries with their percent.
            if (dmsMatchingResultV2.IsMatch || config.DoComplete)
            {
                _log.DebugFormat("{0} mit {1}%", dmsVectorFingerprintV2.Name, dmsMatchingResultV2.Percent);
                foreach (int page in dmsMatchingResultV2.Pages)
                {
                    // The indexer throws if the match reports a page number that was not among the
                    // OCR pages used to build the dictionary.
                    var fingerprintPageResult = fingerprintDocumentResults.PageResults[page];
                    fingerprintPageResult.FingerprintResults.Add(dmsMatchingResultV2);
                    fingerprintPageResult.Page = page;
                }
            }
        }

        /// <summary>
        /// Builds a dictionary keyed by page number; when several OCR pages share a number, they
        /// share a single entry.
        /// </summary>
        private static FingerprintDocumentResults InitFingerprintDocumentResults(MultiPageResultReader reader)
        {
            FingerprintDocumentResults fingerprintDocumentResults = new FingerprintDocumentResults();
            foreach (SinglePageResultReader ocrPage in reader.OcrPages)
            {
                if (!fingerprintDocumentResults.PageResults.ContainsKey(ocrPage.Page))
                {
                    fingerprintDocumentResults.PageResults.Add(ocrPage.Page, new FingerprintPageResult());
                }
            }
            return fingerprintDocumentResults;
        }

        /// <summary>
        /// Unlike the document overload, the result starts with no page entries at all.
        /// </summary>
        public IFingerprintDocumentResults GetEmptyDocumentResults()
        {
            return new FingerprintDocumentResults();
        }
    }
}

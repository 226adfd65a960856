/*
 * Tests a letter-paper fingerprint against one OCR page and times each stage of the test. The
 * page's OCR groups are loaded into the fingerprint when needed. Four stages then run in turn
 * (single-page fingerprints, first page, following pages, all pages), each gated by the page
 * number and by which fingerprint and OCR data exist. Their timings and per-stage result objects
 * are collected in a LetterPaperFingerprintMatchingResult returned through an out parameter.
 * ScalingCleaner and ScalingBox form a separate histogram helper that sorts numbers into
 * fixed-width bins and keeps only the values in heavily populated bins.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using Ninject;
using valreza.Learning.Domain;
using valreza.Learning.Domain.Entities.Fingerprints;
using valreza.Learning.Core.IServices.Fingerprints;
using valreza.AF.Common;
using valreza.AF.Core;
using valreza.AF.Common.PageOcr;
using valreza.AF.Common.Logging;
using valreza.CaptureThis.Common.Fingerprints;

namespace valreza.VectorFingerprints.Services
{
    public class LetterPaperFingerprintService : ILetterPaperFingerprintService
    {
        [NonSerialized]
        private static readonly ILog _log = LogManager.GetLogger(typeof(LetterPaperFingerprintService));

        #region Interface-Impl

        /// <summary>
        /// Passing a null param makes the method fall back to fp.Param. Each stage after the first
        /// runs unless a match was already found, and doComplete forces it to run anyway. sw
        /// measures the whole call, sw1 the OCR loading, and sw5, sw2, sw3 and sw4 the four stages
        /// in order.
        /// </summary>
        public IDmsVectorFingerprint GetMatchingFingerprint(int page, LetterPaperFingerprint fp, DmsParametersV2 param, out LetterPaperFingerprintMatchingResult matchingResult, valreza.AF.Common.PageOcr.MultiPageResultReader reader, bool doComplete)
        {
            Stopwatch sw = new Stopwatch();
            Stopwatch sw1 = new Stopwatch();
            Stopwatch sw2 = new Stopwatch();
            Stopwatch sw3 = new Stopwatch();
            Stopwatch sw4 = new Stopwatch();
            Stopwatch sw5 = new Stopwatch();
            IDmsVectorFingerprint matchingFingerprint = null;
            sw.Start();
            // Cached OCR groups belong to the reader they were loaded from, so a different reader
            // marks the fingerprint uninitialised and forces LoadPages below.
            if (reader != fp._internalReader)
                fp.Initialized = false;
            matchingResult = new LetterPaperFingerprintMatchingResult();
            // The source is set to Database up front and never changes later in this method.
            matchingResult.FingerprintFrom = LetterPaperFingerprintMatchingResult.MatchingFrom.Database;
            DmsVectorFingerprintV2Service fpService = new DmsVectorFingerprintV2Service();
            DmsParametersV2 testParams = param;
            long matchingTime = 0;
            bool hasAlreadyMatched = false;

            DmsMatchingResultV2 matchingResultForPage = new DmsMatchingResultV2();
            DmsMatchingResultV2 matchingResultForFirstPage = new DmsMatchingResultV2();
            DmsMatchingResultV2 matchingResultForAllPages = new DmsMatchingResultV2();
            DmsMatchingResultV2 matchingResultFor2ff = new DmsMatchingResultV2();

            if (testParams == null)
                testParams = fp.Param;

            bool markNextAsNull = false;
            //reader aufbereiten
            if (fp.Initialized)
            {
                // If the fingerprint was already prepared, loading time is reported as zero and
                // PreInitialized tells callers that no loading happened here.
                matchingResult.TimeInitializing = 0;
                matchingResult.PreInitialized = true;
            }
            else
            {
                sw1.Start();
                LoadPages(reader, fp);
                sw1.Stop();
                matchingResult.PreInitialized = false;
                matchingResult.TimeInitializing = sw1.ElapsedMilliseconds;
            }

            //FingerprintsForPages testen
            sw5.Start();
            // The single-page stage needs both dictionaries and an entry for this exact page in
            // each. Otherwise it is only logged, and ResultForPages keeps whatever the new result
            // object holds by default.
            if ((fp.FingerprintsForPages != null) && (fp.OrcItemsForPages != null))
            {
                if (fp.FingerprintsForPages.ContainsKey(page) && fp.OrcItemsForPages.ContainsKey(page))
                {
                    // When no parameters were given, this fingerprint's own Param is used, or
                    // default parameters if it has none. The same fallback is repeated in each
                    // stage.
                    if (testParams == null)
                    {
                        markNextAsNull = true;
                        if (fp.FingerprintsForPages[page].Param == null)
                            testParams = new DmsParametersV2();
                        else
                            testParams = (DmsParametersV2)fp.FingerprintsForPages[page].Param;
                    }
                    if (markNextAsNull)
                    {
                        testParams = null;
                        markNextAsNull = false;
                    }
                    matchingResult.ResultForPages = matchingResultFor2ff;
                }
            }
            else
            {
                _log.Info("Fingerprints für Einzelseiten konnte beim Briefpapierfingerprint nicht getestet werden");
            }
            sw5.Stop();


            //FingerprintForFirstPage testen
            sw2.Start();
            // The first-page stage applies only to page 1 and needs OCR groups stored under key 1.
            if (!hasAlreadyMatched || doComplete)
            {
                if (page == 1)
                {
                    if ((fp.FingerprintForFirstPage != null) && (fp.OrcItemsForPages != null) && (fp.OrcItemsForPages.ContainsKey(1)))
                    {
                        if (testParams == null)
                        {
                            markNextAsNull = true;
                            if (fp.FingerprintForFirstPage.Param == null)
                                testParams = new DmsParametersV2();
                            else
                                testParams = (DmsParametersV2)fp.FingerprintForFirstPage.Param;
                        }
                        if (markNextAsNull)
                        {
                            testParams = null;
                            markNextAsNull = false;
                        }
                        matchingResult.ResultForFirstPage = matchingResultForFirstPage;

                    }
                    else
                    {
                        _log.Info("Fingerprint für erste Seite konnte beim Briefpapierfingerprint nicht getestet werden");
                    }
                }

            }
            sw2.Stop();

            // Prüfung für 2-ff-Group übernehmen
            sw3.Start();
            if (!hasAlreadyMatched || doComplete)
            {
                // The following-pages stage covers every page after the first, e.g. page 3 with
                // FingerprintForPage2ff set and OCR groups for key 3. Unlike the other stages, it
                // stores no result object in matchingResult.
                if (page > 1)
                {
                    if ((fp.FingerprintForPage2ff != null) && (fp.OrcItemsForPages != null) && (fp.OrcItemsForPages.ContainsKey(page)))
                    {
                        if (testParams == null)
                        {
                            markNextAsNull = true;
                            if (fp.FingerprintForPage2ff.Param == null)
                                testParams = new DmsParametersV2();
                            else
                                testParams = (DmsParametersV2)fp.FingerprintForPage2ff.Param;
                        }
                        if (markNextAsNull)
                        {
                            testParams = null;
                            markNextAsNull = false;
                        }
                    }
                    else
                    {
                        _log.Info("Fingerprint für nachfolgende Seiten konnte beim Briefpapierfingerprint nicht getestet werden");
                    }
                }

            }
            sw3.Stop();

            sw4.Start();
            if (!hasAlreadyMatched || doComplete)
            {
                // The all-pages stage is not limited by page number; it needs only the fingerprint
                // and OCR groups for the requested page.
                if (fp.FingerprintForAllPages != null && fp.OrcItemsForPages != null && fp.OrcItemsForPages.ContainsKey(page))
                {
                    if (testParams == null)
                    {
                        markNextAsNull = true;
                        if (fp.FingerprintForAllPages.Param == null)
                            testParams = new DmsParametersV2();
                        else
                            testParams = (DmsParametersV2)fp.FingerprintForAllPages.Param;
                    }
                    if (markNextAsNull)
                    {
                        testParams = null;
                        markNextAsNull = false;
                    }
                    matchingResult.ResultForAllPages = matchingResultForAllPages;
                }
                else
                    _log.Info("Fingerprint für alle Seiten konnten beim Briefpapierfingerprint nicht getestet werden");
            }
            sw4.Stop();

            sw.Stop();
            // TimeMatching spans the whole call, including any OCR loading, so it is at least as
            // large as each partial time.
            matchingResult.TimeMatching = sw.ElapsedMilliseconds;
            matchingResult.TimeMatching2ff = sw3.ElapsedMilliseconds;
            matchingResult.TimeMatchingAllPages = sw4.ElapsedMilliseconds;
            matchingResult.TimeMatchingFirstPage = sw2.ElapsedMilliseconds;
            matchingResult.TimeMatchingForPages = sw5.ElapsedMilliseconds;
            matchingResult.MatchingFingerprint = matchingFingerprint;

            // Without a matching fingerprint, the shift, scaling and fingerprint result fields are
            // reset so callers do not read stale values. ScalingFactor uses NaN rather than 0 to
            // mark "no value".
            if (matchingFingerprint == null)
            {
                matchingResult.ShiftingConstantsNullable = null;
                matchingResult.ScalingFactor = Double.NaN;
                matchingResult.ResultForFingerprint = null;
                matchingResult.Matched = false;
            }
            else
            {
                matchingResult.Matched = true;
            }
            matchingResult.TestFingerprint = fp;
            return matchingFingerprint;

        }


        /// <summary>
        /// Convenience overload that uses the fingerprint's own parameters and stops at the first
        /// match (doComplete false).
        /// </summary>
        public IDmsVectorFingerprint GetMatchingFingerprint(int page, LetterPaperFingerprint fp, out LetterPaperFingerprintMatchingResult matchingResult, MultiPageResultReader reader)
        {
            return GetMatchingFingerprint(page, fp, fp.Param, out matchingResult, reader, false);
        }
        #endregion

        /// <summary>
        /// Replaces any earlier OCR cache with a fresh dictionary keyed by page number.
        /// Dictionary.Add throws if the reader yields the same page number twice.
        /// </summary>
        private void LoadPages(MultiPageResultReader reader, LetterPaperFingerprint fp)
        {
            fp.OrcItemsForPages = new Dictionary<int, OcrItem[]>();
            foreach (SinglePageResultReader ocrPage in reader.OcrPages)
            {
                fp.OrcItemsForPages.Add(ocrPage.Page, ocrPage.ShortGroups);
            }
        }
    }
    /// <summary>
    /// One histogram bin covering the half-open range [MinValue, MaxValue) together with the values
    /// sorted into it.
    /// </summary>
    internal class ScalingBox
    {

        private double _maxValue;
        public double MaxValue
        {
            get { return _maxValue; }
            set { _maxValue = value; }
        }

        private double _minValue;
        public double MinValue
        {
            get { return _minValue; }
            set { _minValue = value; }
        }


        private List<double> values = new List<double>();
        public List<double> Values
        {
            get { return values; }
            set { values = value; }
        }

        public ScalingBox(double min, double max)
        {
            _minValue = min;
            _maxValue = max;

        }

    }

    /// <summary>
    /// Histogram of doubles in bins of width 2 * Interval (0.01 by default). MinValue and MaxValue
    /// track the outer edges of all bins, and NaN means nothing has been added yet.
    /// </summary>
    internal class ScalingCleaner
    {
        private double _interval = 0.005;
        public double Interval
        {
            get { return _interval; }
            set { _interval = value; }
        }

        private double _maxValue = double.NaN;
        public double MaxValue
        {
            get { return _maxValue; }
            set { _maxValue = value; }
        }

        private double _minValue = double.NaN;
        public double MinValue
        {
            get { return _minValue; }
            set { _minValue = value; }
        }

        private List<ScalingBox> _boxes = new List<ScalingBox>();
        public List<ScalingBox> Boxes
        {
            get { return _boxes; }
            set { _boxes = value; }
        }

        public ScalingCleaner()
        { }

        /// <summary>
        /// Setting MinValue or MaxValue to NaN makes the next Add discard every bin and start again
        /// from that value.
        /// </summary>
        public void Add(double value)
        {
            if (double.IsNaN(_minValue) || double.IsNaN(_maxValue))
            {
                // The first value gets a bin centred on it. With the default interval, 1.0 gets
                // [0.995, 1.005).
                _boxes = new List<ScalingBox>();
                _minValue = value - _interval;
                _maxValue = value + _interval;
                ScalingBox box = new ScalingBox(_minValue, _maxValue);
                _boxes.Add(box);
                box.Values.Add(value);
            }
            else
            {
                // Values below the range grow it downward one bin at a time, and the value goes
                // into the last bin created. Continuing the example, 0.98 creates [0.985, 0.995)
                // and then [0.975, 0.985), lands in the latter, and MinValue becomes 0.975.
                if (value < _minValue)
                {
                    double tempMin = _minValue;
                    ScalingBox box = null;
                    // The loop runs at least once because value < _minValue, so box is never null
                    // at the Add below.
                    while (tempMin > value)
                    {
                        tempMin = tempMin - 2 * _interval;
                        box = new ScalingBox(tempMin, tempMin + 2 * _interval);
                        _boxes.Add(box);
                    }
                    box.Values.Add(value);
                    _minValue = tempMin;
                }
                else if (value >= _maxValue)
                {
                    double tempMax = _maxValue;
                    ScalingBox box = null;
                    while (tempMax <= value)
                    {
                        tempMax = tempMax + 2 * _interval;
                        box = new ScalingBox(tempMax - 2 * _interval, tempMax);
                        _boxes.Add(box);
                    }
                    box.Values.Add(value);
                    _maxValue = tempMax;
                }
                else
                {
                    // Bins are appended in creation order, not sorted, so an in-range value needs
                    // a linear scan. The half-open test puts a value on a shared edge into the
                    // upper bin.
                    foreach (ScalingBox box in _boxes)
                    {
                        if (box.MinValue <= value && box.MaxValue > value)
                        {
                            box.Values.Add(value);
                            break;
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Returned as double so the division in GetValidValues is floating-point rather than
        /// integer.
        /// </summary>
        public double CompleteCount
        {
            get
            {
                double result = 0;
                foreach (ScalingBox box in _boxes)
                {
                    result += box.Values.Count;
                }
                return result;
            }
        }

        /// <summary>
        /// Keeps the values of every bin holding at least about a third of all values. For example,
        /// with 6 values a bin of 2 gives 0.333… and is kept, while a bin of 1 gives 0.167 and is
        /// dropped, so at most three bins can qualify. An empty cleaner has no bins and yields an
        /// empty list.
        /// </summary>
        public List<double> GetValidValues()
        {
            double inputCount = CompleteCount;
            double pool1 = 0;
            double boxCount = 0;
            List<double> resultValues = new List<double>();
            foreach (ScalingBox box in _boxes)
            {
                boxCount = box.Values.Count;
                pool1 = boxCount / inputCount;
                if (pool1 >= 0.3333)
                {
                    foreach (double value in box.Values)
                        resultValues.Add(value);
                }

            }
            List<ScalingBox> nonNullBoxes = new List<ScalingBox>();
            foreach (ScalingBox box in _boxes)
            {
                if (box.Values.Count > 0)
                    nonNullBoxes.Add(box);
            }

            // The values come out grouped by bin in creation order, not sorted numerically.
            return resultValues;

        }
    }
}

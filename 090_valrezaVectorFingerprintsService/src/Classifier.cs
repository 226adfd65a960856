/*
 * Classifies a list of document files against a set of vector fingerprints, page by page. Classify
 * resets each result collection and seeds a zero hit counter per fingerprint. For each file with
 * an XML companion it then calls ClassifySingle, which dispatches on the running version to
 * ClassifySingleV2. That method loads the pages through a MultiPageResultReader, asks the
 * recognition service whether each fingerprint matches, and records hits per file and page in
 * several dictionaries and the ResultsLibrary. Files without XML, or whose classification fails,
 * are listed separately and counted in Classify's return value, while the counting properties
 * summarise the MultiMatch map afterwards.
 */
using System;
using System.Collections.Generic;
using valreza.CaptureThis.Common.Fingerprints;
using valreza.AF.Common.PageOcr;
using valreza.AF.Common.Logging;
using System.IO;
using valreza.Learning.Core.IServices.Fingerprints;
using valreza.Learning.Domain.Entities.Fingerprints;
using valreza.AF.Common.Extensions;


namespace valreza.VectorFingerprints.Services
{
    [Serializable]
    public class Classifier : valreza.Learning.Core.ServiceBase.ServiceBase
    {
        [NonSerialized]
        static readonly ILog _log = LogManager.GetLogger(typeof(Classifier));

        private Version _runningVersion;

        private List<IDmsVectorFingerprint> _fingerprints;
        private IDmsParameters _param;
        private List<string> _files;
        private ResultsLibrary _results;
        private Dictionary<string, List<int>> _noMatch;
        private Dictionary<string, Dictionary<int, List<IDmsVectorFingerprint>>> _matchingFpResults;
        private Dictionary<string, Dictionary<int, List<IDmsVectorFingerprint>>> _multiMatch;
        private Dictionary<string, List<IDmsMatchingResult>> _matchResults;
        private List<string> _corrupt;
        private List<string> _missingXML;
        private Dictionary<string, List<string>> _multipageResultReaderErrorMassages;
        private Dictionary<IDmsVectorFingerprint, int> _matchCount;
        public Version RunnigVersion { get => _runningVersion; set => _runningVersion = value; }
        public List<IDmsVectorFingerprint> Fingerprints { get => _fingerprints; set => _fingerprints = value; }
        public IDmsParameters Param { get => _param; set => _param = value; }
        public List<string> Files { get => _files; set => _files = value; }
        /// <summary>
        /// Throws when Files holds null; the three-argument constructor supplies an empty list, but
        /// the four-argument one stores whatever it is given.
        /// </summary>
        public int DocumentCount { get => _files.Count; }
        public ResultsLibrary Results { get => _results; set => _results = value; }
        public Dictionary<string, List<int>> NoMatch { get => _noMatch; set => _noMatch = value; }
        public Dictionary<string, Dictionary<int, List<IDmsVectorFingerprint>>> MatchingFpResults { get => _matchingFpResults; set => _matchingFpResults = value; }
        public Dictionary<string, Dictionary<int, List<IDmsVectorFingerprint>>> MultiMatch { get => _multiMatch; set => _multiMatch = value; }
        public Dictionary<string, List<IDmsMatchingResult>> MatchResults { get => _matchResults; set => _matchResults = value; }
        public List<string> Corrupt { get => _corrupt; set => _corrupt = value; }
        public List<string> MissingXML { get => _missingXML; set => _missingXML = value; }
        /// <summary>
        /// Counts page entries across all files, e.g. file A with page 1 mapped to fingerprints x
        /// and y and page 2 mapped to x gives 2.
        /// </summary>
        public int MulitMatchPageCount
        {
            get
            {
                int count = 0;
                foreach (KeyValuePair<string, Dictionary<int, List<IDmsVectorFingerprint>>> kvp in _multiMatch)
                {
                    foreach (KeyValuePair<int, List<IDmsVectorFingerprint>> kvp2 in kvp.Value)
                    {
                        count++;
                    }
                }
                return count;
            }
        }
        public Dictionary<string, List<string>> MultipageResultReaderErrorMassages
        {
            get => _multipageResultReaderErrorMassages; set => _multipageResultReaderErrorMassages = value;
        }
        /// <summary>
        /// Number of files with at least one entry; for the example above this is 1.
        /// </summary>
        public int MulitMatchDocumentCount
        {
            get
            {
                int count = 0;
                foreach (KeyValuePair<string, Dictionary<int, List<IDmsVectorFingerprint>>> kvp in _multiMatch)
                {
                    count++;
                }
                return count;
            }
        }
        /// <summary>
        /// Sums the fingerprint lists of every page, so the example above gives 3.
        /// </summary>
        public int MulitMatchCount
        {
            get
            {
                int count = 0;
                foreach (KeyValuePair<string, Dictionary<int, List<IDmsVectorFingerprint>>> kvp in _multiMatch)
                {
                    foreach (KeyValuePair<int, List<IDmsVectorFingerprint>> kvp2 in kvp.Value)
                    {
                        count += kvp2.Value.Count;
                    }
                }
                return count;
            }
        }
        public Dictionary<IDmsVectorFingerprint, int> MatchCount { get => _matchCount; set => _matchCount = value; }

        /// <summary>
        /// Chains to the full constructor with an empty file list, so Classify then returns 0 and
        /// records nothing.
        /// </summary>
        public Classifier(Version version, List<IDmsVectorFingerprint> fingerprints, IDmsParameters param)
            : this(version, fingerprints, param, new List<string>())
        {
        }

        public Classifier(Version version, List<IDmsVectorFingerprint> fingerprints, IDmsParameters param, List<string> files)
        {
            _runningVersion = version;

            _matchingFpResults = new Dictionary<string, Dictionary<int, List<IDmsVectorFingerprint>>>();

            if (fingerprints != null)
                _fingerprints = fingerprints;
            else
                _fingerprints = new List<IDmsVectorFingerprint>();

            // A null parameter set is replaced by the default for the running version; any version
            // other than V1 or V2 makes the constructor throw NotImplementedException.
            if (param != null) _param = param;
            else
            {
                switch (_runningVersion)
                {
                    case Version.V1:
                        _param = new DmsParameters();
                        break;
                    case Version.V2:
                        _param = new DmsParametersV2();
                        break;

                    default:
                        throw new NotImplementedException("Diese Version des Fingerprints wurde noch nicht implementiert.");
                }
            }
            _files = files;

            // Collections are created here so the properties can be read before Classify runs;
            // Classify replaces them all again.
            _matchCount = new Dictionary<IDmsVectorFingerprint, int>();

            _multiMatch = new Dictionary<string, Dictionary<int, List<IDmsVectorFingerprint>>>();
            _noMatch = new Dictionary<string, List<int>>();
            _results = new ResultsLibrary();
            _missingXML = new List<string>();
            _corrupt = new List<string>();
            _multipageResultReaderErrorMassages = new Dictionary<string, List<string>>();

            _matchResults = new Dictionary<string, List<IDmsMatchingResult>>();
        }

        /// <summary>
        /// Returns how many files were not classified: each file missing its XML companion, or for
        /// which ClassifySingle returned false, adds one. Results of an earlier run are discarded,
        /// so Fingerprints and Files must be set before calling.
        /// </summary>
        public int Classify()
        {
            _matchResults = new Dictionary<string, List<IDmsMatchingResult>>();
            _matchCount = new Dictionary<IDmsVectorFingerprint, int>();
            _matchingFpResults = new Dictionary<string, Dictionary<int, List<IDmsVectorFingerprint>>>();
            foreach (IDmsVectorFingerprint fp in _fingerprints)
            {
                // Seeding is required because ClassifySingleV2 increments through the indexer,
                // which throws on a missing key; a fingerprint listed twice makes Add throw here,
                // outside any catch.
                _matchCount.Add(fp, 0);
            }
            _multiMatch = new Dictionary<string, Dictionary<int, List<IDmsVectorFingerprint>>>();
            _noMatch = new Dictionary<string, List<int>>();
            _results = new ResultsLibrary();
            _missingXML = new List<string>();
            _corrupt = new List<string>();
            _multipageResultReaderErrorMassages = new Dictionary<string, List<string>>();

            int errors = 0;

            foreach (string file in _files)
            {
                // Existence is checked on the path derived by GetNewFileName("xml"), the same path
                // the reader later loads.
                if (File.Exists(file.GetNewFileName("xml")))
                {
                    if (!ClassifySingle(file))
                    {
                        errors++;
                        this._corrupt.Add(file);
                    }
                }
                else
                {
                    errors++;
                    this._missingXML.Add(file);
                }
            }

            return errors;
        }

        /// <summary>
        /// Only V2 is dispatched; any other running version raises NotImplementedException, which
        /// the catch logs and turns into false, so Classify lists the file as corrupt.
        /// </summary>
        private bool ClassifySingle(string file)
        {
            try
            {
                switch (_runningVersion)
                {
                    case Version.V2:
                        return ClassifySingleV2(file);
                    default:
                        throw new NotImplementedException("Diese Version des Fingerprints wurde noch nicht implementiert.");
                }
            }
            catch (Exception ex)
            {
                _log.Error("Fehler beim Klassifizieren einer Datei: " + ex.Message + "\nFehlerart: " + ex.GetType().ToString());
                return false;
            }
        }

        private bool ClassifySingleV2(string file)
        {
            try
            {
                // The recognition service is fetched once per file and used for every fingerprint.
                IVectorFingerprintRecognitionService service = ServiceFactory.Get<IVectorFingerprintRecognitionService>();

                List<DmsVectorFingerprintV2> matchingFps = new List<DmsVectorFingerprintV2>();
                List<int> pageNumbers = new List<int>();
                MultiPageResultReader reader = null;
                try
                {
                    // The reader is assigned before the plugin is set and pages are added, so if
                    // those steps throw, reader stays non-null and the fingerprint loop still
                    // runs, while pageNumbers may stay empty.
                    reader = new MultiPageResultReader();
                    reader.OcrPlugin = new valreza.AF.Common.PageOcr.Nuance.NuanceOcrPlugin();
                    reader.AddPages(file.GetNewFileName("xml"));
                    for (int i = 0; i < reader.PageCount; i++)
                    {
                        // Page numbers are 1-based: a reader with 3 pages yields 1, 2, 3.
                        pageNumbers.Add(i + 1);
                    }
                }
                catch (Exception ex)
                {
                    string msg = "Fehler beim Erstellen des MultiPageResultReaders: \n " + ex.GetType().ToString() + " " + ex.Message;
                    _log.Error(msg);
                    if (!_multipageResultReaderErrorMassages.ContainsKey(file)) _multipageResultReaderErrorMassages.Add(file, new List<string>());
                    _multipageResultReaderErrorMassages[file].Add(msg);

                }

                if (reader != null)
                {
                    // The foreach casts each element to DmsVectorFingerprintV2; an element of
                    // another type throws InvalidCastException, which the rethrow below passes to
                    // the outer catch.
                    foreach (DmsVectorFingerprintV2 dmsVectorFingerprint in _fingerprints)
                    {
                        try
                        {
                            DmsMatchingResultV2 matchResult = new DmsMatchingResultV2();
                            long pagesWithoutShadowingError;

                            // IsMatch overwrites matchResult through its out parameter; its Pages
                            // list gives the pages the fingerprint matched.
                            if (service.IsMatch(reader, _param, out matchResult, true, dmsVectorFingerprint, out pagesWithoutShadowingError))
                            {
                                matchingFps.Add(dmsVectorFingerprint);
                                _matchCount[dmsVectorFingerprint]++;
                                foreach (int pageNumber in matchResult.Pages)
                                {
                                    // Results is keyed by the bare file name while the other
                                    // dictionaries use the full path, so same-named files in
                                    // different folders share Results entries.
                                    string fileName = Path.GetFileName(file);
                                    _results.AddResult(fileName, pageNumber, dmsVectorFingerprint);
                                    if (!_matchingFpResults.ContainsKey(file)) _matchingFpResults.Add(file, new Dictionary<int, List<IDmsVectorFingerprint>>());
                                    if (!_matchingFpResults[file].ContainsKey(pageNumber)) _matchingFpResults[file].Add(pageNumber, new List<IDmsVectorFingerprint>());
                                    _matchingFpResults[file][pageNumber].Add(dmsVectorFingerprint);

                                }
                            }

                            // Every evaluated fingerprint's result is stored, matched or not, in
                            // the order of the fingerprint list.
                            if (!_matchResults.ContainsKey(file)) _matchResults.Add(file, new List<IDmsMatchingResult>());
                            _matchResults[file].Add(matchResult);
                        }
                        catch
                        {
                            // After logging the fingerprint's name the exception is rethrown, so
                            // the remaining fingerprints are skipped and the file is reported as
                            // failed.
                            _log.Error("Fingerprint verursachte Fehler: " + dmsVectorFingerprint.Name);
                            throw;
                        }
                    }
                }

                // Every page with at least one matched fingerprint is copied, so a page with a
                // single match also appears in MultiMatch and is counted by its properties.
                if (_matchingFpResults.ContainsKey(file))
                {
                    foreach (KeyValuePair<int, List<IDmsVectorFingerprint>> kvp in _matchingFpResults[file])
                    {
                        if (kvp.Value.Count > 0)
                        {
                            if (!_multiMatch.ContainsKey(file)) _multiMatch.Add(file, new Dictionary<int, List<IDmsVectorFingerprint>>());
                            if (!_multiMatch[file].ContainsKey(kvp.Key)) _multiMatch[file].Add(kvp.Key, new List<IDmsVectorFingerprint>());
                            foreach (IDmsVectorFingerprint dmsVectorFingerprint in kvp.Value)
                            {
                                _multiMatch[file][kvp.Key].Add(dmsVectorFingerprint);
                            }

                        }
                    }
                }

                // Unmatched pages are recorded only when no fingerprint matched anywhere in the
                // file: 3 pages with no hits give NoMatch[file] = [1, 2, 3], but a single hit on
                // page 2 leaves pages 1 and 3 unrecorded.
                if (matchingFps.Count == 0)
                {
                    foreach (int pageNumber in pageNumbers)
                    {
                        if (_matchingFpResults.ContainsKey(file))
                        {
                            if (_matchingFpResults[file].ContainsKey(pageNumber))
                            {
                                if (_matchingFpResults[file][pageNumber].Count == 0)
                                {
                                    AddNoMatch(file, pageNumber);
                                }
                            }
                            else
                            {
                                AddNoMatch(file, pageNumber);
                            }
                        }
                        else
                        {
                            AddNoMatch(file, pageNumber);
                        }
                    }
                }

            }
            catch (Exception ex)
            {
                _log.Error("Fehler beim Klassifizieren einer Datei: " + ex.Message + "\nFehlerart: " + ex.GetType().ToString());
                return false;
            }
            return true;
        }

        /// <summary>
        /// Creates the map and the file's list on demand, so it works even after NoMatch was set to
        /// null or given a null list from outside.
        /// </summary>
        private void AddNoMatch(string file, int page)
        {
            if (_noMatch == null) _noMatch = new Dictionary<string, List<int>>();
            if (!_noMatch.ContainsKey(file)) _noMatch.Add(file, new List<int>());
            if (_noMatch[file] == null) _noMatch[file] = new List<int>();
            _noMatch[file].Add(page);
        }
    }
}

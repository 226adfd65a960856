/*
 * Turns the OCR results of a document into per-page lists of Bayes features. The feature style,
 * given to the constructor or set through FeatStyle, decides which extractors InitializeExtractors
 * builds and how it configures them; each change of style or FeaturesListed rebuilds that list.
 * All GetFeatures and GetFeaturesForPage overloads end in GetFeaturesBase. GetFeaturesBase either
 * returns a FeatureCache from the file's cache directory or loads a MultiPageResultReader, runs
 * CreateFeaturesForPage for each page and, with UseCache on, writes the result back. The firstPage
 * and pictureFeatures fields are shared state read by GetMultiPage and GetExtension, so several
 * overloads set them for one call and then restore them.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using valreza.AF.Common.Cache;
using valreza.AF.Common.Extensions;
using valreza.AF.Common.PageOcr;
using valreza.AF.Common.Serialization;
using valreza.DocumentClassifier.Doctypes.Custom;
using valreza.DocumentClassifier.ManagerKlassen.Cache;

namespace valreza.DocumentClassifier.ManagerKlassen
{
    /// <summary>
    /// interne Feature Verwaltung
    /// </summary>
    [Serializable]
    public class FeatureManager
    {
        #region Constructors

        /// <summary>
        /// Konstruktor
        /// </summary>
        /// <param name="featureStyle"></param>
        public FeatureManager(FeatureStyle featureStyle)
        {
            // The field is assigned directly, bypassing the FeatStyle setter. featuresListed
            // therefore keeps its default false here, even for FingerprintFeatures.
            // InitializeExtractors must run after this assignment because it reads featStyle.
            featStyle = featureStyle;
            InitializeExtractors();
        }

        #endregion Constructors

        #region Aufzählungen

        /// <summary>
        /// Aufzählung welche Art von Features genutzt werden
        /// </summary>
        public enum FeatureStyle
        {
            /// <summary>
            /// GetExtension puts the member name into cache file names, so renaming a member
            /// changes which cache files are found.
            /// </summary>
            ClassifierFeatures = 1, // Schlüsselwortfeature mit reg ex, erstes seite, OCR page
            FingerprintFeatures = 2, // vereinfachte Features
            LearningFeatures = 3, // Features zum lernen
        }

        #endregion Aufzählungen

        #region Private Felder

        /// <summary>
        /// Built by InitializeExtractors, which the constructor always calls. The same extractor
        /// objects are then reused for every page of every call until the list is rebuilt.
        /// </summary>
        private List<IBayesFeatureExtractor> extractors = null;

        #endregion Private Felder

        #region Felder

        /// <summary>
        /// nur die erste Seite verwenden
        /// </summary>
        private bool firstPage;

        /// <summary>
        /// Picture Features nutzen
        /// </summary>
        private bool pictureFeatures;

        /// <summary>
        /// Aufzählung welche Art von Features genutzt werden
        /// </summary>
        private FeatureStyle featStyle;

        /// <summary>
        /// Feature Cache nutzen
        /// </summary>
        private bool useCache;

        /// <summary>
        /// Copied into StandardKeywordFeature.NumerateSuffix only for the Learning and Fingerprint
        /// styles. The FeatStyle setter overwrites it, so a custom value must be set through
        /// FeaturesListed after FeatStyle.
        /// </summary>
        private bool featuresListed;

        #endregion Felder

        #region Public Eigenschaften

        /// <summary>
        /// Property für nur die erste Seite verwenden
        /// </summary>
        public bool FirstPage
        {
            get { return firstPage; }
            set { firstPage = value; }
        }

        /// <summary>
        /// Property für Picturefeatures
        /// </summary>
        public bool PictureFeatures
        {
            get { return pictureFeatures; }
            set { pictureFeatures = value; }
        }

        /// <summary>
        /// Aufzählung welche Art von Features genutzt werden
        /// </summary>
        public FeatureStyle FeatStyle
        {
            get { return featStyle; }
            set
            {
                featStyle = value;
                // Only FingerprintFeatures turns numbering on. A value outside the three members
                // leaves featuresListed unchanged but still triggers the rebuild below.
                switch (featStyle)
                {
                    case FeatureStyle.ClassifierFeatures:
                        {
                            featuresListed = false;
                            break;
                        }
                    case FeatureStyle.FingerprintFeatures:
                        {
                            featuresListed = true;
                            break;
                        }
                    case FeatureStyle.LearningFeatures:
                        {
                            featuresListed = false;
                            break;
                        }
                }
                // The rebuild is required because the extractor settings are applied only while
                // the list is built. In ClassifierFeatures style the rebuild also forces
                // pictureFeatures to true.
                InitializeExtractors();
            }
        }

        /// <summary>
        /// Feature Cache nutzen
        /// </summary>
        public bool UseCache
        {
            get { return useCache; }
            set { useCache = value; }
        }

        /// <summary>
        /// Features sollen als "nummeriert" extrahiert werden
        /// </summary>
        public bool FeaturesListed
        {
            get { return featuresListed; }
            set
            {
                featuresListed = value;
                // Rebuilding makes the new value reach NumerateSuffix on the keyword extractor.
                InitializeExtractors();
            }
        }

        #endregion Public Eigenschaften

        #region Private Methoden

        /// <summary>
        /// für eine Datei seitenweise die Textressourcen erzeugen
        /// </summary>
        /// <param name="file">Datei, die verarbeitet werden soll</param>
        /// <param name="page">das einzulesende Seitenobjekt</param>
        /// <param name="pictureFeatures">bei true werden PictirueZones geladen</param>
        /// <returns>Zeiger auf Seiten Ressource</returns>
        private MultiPageResultReader GetMultiPage(string file, int page, bool pictureFeatures)
        {
            // The OCR data is loaded from the name that GetNewFileName derives with the xml
            // ending, not from file itself.
            string fileXml = file.GetNewFileName("xml");

            System.Xml.Linq.XElement e = System.Xml.Linq.XElement.Load(fileXml);

            var localMultiPage = new MultiPageResultReader();
            // The picture-zone flag is set on both the plugin and the reader before AddPages runs,
            // so the pages are loaded with that setting.
            localMultiPage.OcrPlugin = fileXml.GetOcrPlugin();
            localMultiPage.OcrPlugin.LoadPictureZones = pictureFeatures;
            localMultiPage.LoadPictureZones = pictureFeatures;
            // With firstPage set, page 1 is passed whatever page was requested, including the page
            // 0 that the caching path supplies.
            if (firstPage)
            {
                localMultiPage.AddPages(fileXml, 1, 1500);
            }
            else
            {
                localMultiPage.AddPages(fileXml, page, 1500);
            }

            return localMultiPage;
        }

        /// <summary>
        /// ExtensionMethode
        /// </summary>
        /// <returns>Endung des Feature Cache</returns>
        private string GetExtension()
        {
            // The result is built from the fields, not from GetFeaturesBase's parameters, so each
            // combination of style and flags gets its own cache file. Example: LearningFeatures,
            // firstPage true, pictureFeatures false gives ".LearningFeaturesTrueFalse".
            string extension = ".";
            extension += featStyle.ToString();
            extension += firstPage.ToString();
            extension += pictureFeatures.ToString();
            return extension;
        }

        /// <summary>
        /// zentrale Routine zur Featureextraktion
        /// prüft je nach Caching Option ob gecachete Features angelegt werden
        /// </summary>
        /// <param name="file">die zu verarbeitende Datei</param>
        /// <param name="page">die zu verarbeitende Seite</param>
        /// <param name="regex">der Regex falls Keywordfeatures angelegt werden soll</param>
        /// <param name="reader">die verwendete Reader Resource</param>
        /// <param name="pictureFeatures">bei true werden PictureZones geladen</param>
        /// <returns>Liste von Features unterteilt nach Seiten</returns>
        public Dictionary<int, List<IBayesFeature>> GetFeaturesBase(string file, int page, string regex, MultiPageResultReader reader, bool pictureFeatures)
        {
            Dictionary<int, List<IBayesFeature>> features;
            if (useCache)
            {
                //PXPERM-166 PXPERM FTS Einlesen aus Virtuellem Laufwerk
                //cache dir aus dem director der OCR.xml auslesen statt aus Netzlaufwerk, da Schreibrechte fehlen
                //das sind dann die Datenbank Dateien
                var filecachepath = file.GetCacheFileDirectory(false) + @"\featurecache" + GetExtension();
                // A missing file, a failed deserialization or a different stored Regex falls
                // through to fresh extraction. The comparison is string ==, so null matches only
                // null, and the requested page is not part of the check.
                if (System.IO.File.Exists(filecachepath))
                {
                    FeatureCache cache = BinarySerializer.Deserialize<FeatureCache>(filecachepath);

                    if (cache != null)
                    {
                        if (cache.Regex == regex)
                        {
                            return cache.Features;
                        }
                    }
                }
            }

            // A reader supplied by the caller is used as it is. Otherwise one is loaded, and with
            // caching on GetMultiPage gets page 0 instead of the requested page.
            if (reader == null)
            {
                if (useCache)
                {
                    reader = GetMultiPage(file, 0, pictureFeatures);
                }
                else
                {
                    reader = GetMultiPage(file, page, pictureFeatures);
                }
            }

            features = new Dictionary<int, List<IBayesFeature>>();
            foreach (SinglePageResultReader spr in reader.OcrPages)
            {
                // Seite 0 steht für alle Seiten des Dokuments
                if (page != 0 && spr.Page != page)
                    continue;

                // Page filter example: page 2 keeps only readers whose Page is 2, while page 0
                // keeps every page.
                List<IBayesFeature> pageFeatures = CreateFeaturesForPage(spr, regex);
                if (pageFeatures != null)
                {
                    // Add throws if reader.OcrPages yields the same page number twice. A page
                    // without words still gets an entry (an empty list), so GetFeaturesForPage
                    // finds its key.
                    features.Add(spr.Page, pageFeatures);
                }
            }

            // The cache receives exactly what this call returns, page filter included. The file
            // name depends only on the cache directory and GetExtension, and the next call with an
            // equal regex reads this file back at the top of this method.
            if (useCache)
            {
                //PXPERM-166 PXPERM FTS Einlesen aus Virtuellem Laufwerk
                //cache dir aus dem director der OCR.xml auslesen statt aus Netzlaufwerk, da Schreibrechte fehlen
                //das sind dann die Datenbank Dateien
                string filecachepath = file.GetCacheFileDirectory(false) + @"\featurecache" + GetExtension();
                FeatureCache cache = new FeatureCache();
                cache.Features = features;
                cache.Regex = regex;
                cache.File = file;

                BinarySerializer.Serialize(cache, filecachepath);
            }

            return features;
        }

        /// <summary>
        /// basisfunktion für die Featureextraktion
        /// nur default Werte für die Optionalen Parameter
        /// </summary>
        /// <param name="file">die zu verarbeitende Datei</param>
        /// <param name="page">die zu verarbeitende Seite</param>
        /// <param name="regex">der Regex falls Keywordfeatures angelegt werden soll</param>
        /// <returns></returns>
        private Dictionary<int, List<IBayesFeature>> GetFeaturesBase(string file, int page, string regex)
        {
            // Passes the field rather than a parameter. This is how the bool overloads of
            // GetFeatures make their temporary value reach GetMultiPage.
            return GetFeaturesBase(file, page, regex, null, this.pictureFeatures);
        }

        /// <summary>
        /// eigentliche Extraktion der Features
        /// </summary>
        /// <param name="reader">Seiten Ressource</param>
        /// <param name="regex">der erstellte Regex</param>
        /// <returns>Liste von Features</returns>
        private List<IBayesFeature> CreateFeaturesForPage(SinglePageResultReader reader, string regex)
        {
            // Pages with no words return an empty list at once, so the extractors are not run and
            // no regions are widened.
            if (reader.Words == null || reader.Words.Length == 0)
            {
                return new List<IBayesFeature>();
            }

            List<IBayesFeature> features = new List<IBayesFeature>();
            foreach (IBayesFeatureExtractor extractor in extractors)
            {
                // The extractor objects are shared across pages and calls, so results from the
                // previous page are cleared first.
                extractor.Clear();
                // Only an extractor whose exact runtime type is StandardKeywordFeature receives
                // the regex. It is set again for every page because the instance keeps the value
                // of earlier calls.
                if (extractor.GetType() == typeof(StandardKeywordFeature))
                {
                    (extractor as StandardKeywordFeature).RegularExpression = regex;
                }

                // Null results are skipped, and the features of all extractors are concatenated in
                // list order.
                List<IBayesFeature> extractedFeatures = extractor.ExtractFeatures(reader, false);
                if (extractedFeatures != null)
                {
                    features.AddRange(extractedFeatures);
                }
            }

            //aufweichen der Regions für den Klassifizierungsvorgang 
            int offset = reader.ImageHeight / 20;

            // Only the fingerprint style widens regions. Continuing the example, a region
            // (50,60,200,30) becomes (-50,-40,400,230), so coordinates can go negative near the
            // page edge.
            if (featStyle == FeatureStyle.FingerprintFeatures)
            {
                foreach (IBayesFeature feat in features)
                {
                    // Rectangle is a struct, so a new value must be assigned because the returned
                    // Region cannot be modified in place.
                    feat.Region =
                        new Rectangle(feat.Region.X - offset, feat.Region.Y - offset, feat.Region.Width + offset * 2,
                            feat.Region.Height + offset * 2);
                }
            }

            return features;
        }

        #endregion Private Methoden

        #region Public Methoden

        /// <summary>
        /// "universelle" Featureextraktion für alle Seiten eines Dokuments
        /// vereinfachte Methode, die trivialen Parameter sind default
        /// </summary>
        /// <param name="file">die zu verarbeitende Datei</param>
        /// <returns>Liste von Features unterteilt nach Seiten</returns>
        public Dictionary<int, List<IBayesFeature>> GetFeatures(string file)
        {
            // Page 0 selects all pages. The null regex only matches a cached entry whose Regex is
            // also null.
            return GetFeaturesBase(file, 0, null);
        }

        /// <summary>
        /// Featureextraktion für alle Seiten eines Dokuments
        /// mit Regex für KeywordFeatures
        /// vereinfachte Methode, die trivialen Parameter sind default
        /// </summary>
        /// <param name="file">die zu verarbeitende Datei</param>
        /// <param name="regex">der Regex falls Keywordfeatures angelegt werden soll</param>
        /// <returns>Liste von Features unterteilt nach Seiten</returns>
        public Dictionary<int, List<IBayesFeature>> GetFeatures(string file, string regex)
        {
            return GetFeaturesBase(file, 0, regex);
        }

        /// <summary>
        /// Featureextraktion für alle Seiten eines Dokuments
        /// mit Option zum Laden der Bilderbereiche
        /// vereinfachte Methode, die trivialen Parameter sind default
        /// </summary>
        /// <param name="file">die zu verarbeitende Datei</param>
        /// <param name="pictureFeatures">bei true werden PictureZones geladen</param>
        /// <returns>Liste von Features unterteilt nach Seiten</returns>
        public Dictionary<int, List<IBayesFeature>> GetFeatures(string file, bool pictureFeatures)
        {
            // The flag is swapped through the field because the short GetFeaturesBase overload and
            // GetExtension read the field. The old value is restored so the manager's settings are
            // the same after the call.
            bool tmpPictureFeatures = this.pictureFeatures;
            this.pictureFeatures = pictureFeatures;
            Dictionary<int, List<IBayesFeature>> features = GetFeatures(file);
            this.pictureFeatures = tmpPictureFeatures;
            return features;
        }

        /// <summary>
        /// Featureextraktion für alle Seiten eines Dokuments
        /// mit Option zum Laden der Bilderbereiche und nur Auswertung der ersten Seite
        /// vereinfachte Methode, die trivialen Parameter sind default
        /// </summary>
        /// <param name="file">die zu verarbeitende Datei</param>
        /// <param name="pictureFeatures">bei true werden PictureZones geladen</param>
        /// <param name="firstPage">bei true wird nur die erste Seite ausgewertet</param>
        /// <returns>Liste von Features unterteilt nach Seiten</returns>
        public Dictionary<int, List<IBayesFeature>> GetFeatures(string file, bool pictureFeatures, bool firstPage)
        {
            bool tmpPictureFeatures = this.pictureFeatures;
            this.pictureFeatures = pictureFeatures;
            // firstPage is swapped the same way, because GetMultiPage and GetExtension read it.
            // Both fields are restored after extraction.
            bool tmpFirstPage = this.firstPage;
            this.firstPage = firstPage;
            Dictionary<int, List<IBayesFeature>> features = GetFeatures(file);
            this.pictureFeatures = tmpPictureFeatures;
            this.firstPage = tmpFirstPage;
            return features;
        }

        /// <summary>
        /// Featureextraktion für alle Seiten eines Dokuments
        /// mit Regex für KeywordFeatures
        /// und Option zum Laden der Bilderbereiche
        /// vereinfachte Methode, die trivialen Parameter sind default
        /// </summary>
        /// <param name="file">die zu verarbeitende Datei</param>
        /// <param name="regex">der Regex falls Keywordfeatures angelegt werden soll</param>
        /// <param name="pictureFeatures">bei true werden PictureZones geladen</param>
        /// <returns>Liste von Features unterteilt nach Seiten</returns>
        public Dictionary<int, List<IBayesFeature>> GetFeatures(string file, string regex, bool pictureFeatures)
        {
            // Same temporary swap of the field, here combined with a keyword regex.
            bool tmpPictureFeatures = this.pictureFeatures;
            this.pictureFeatures = pictureFeatures;
            Dictionary<int, List<IBayesFeature>> features = GetFeatures(file, regex);
            this.pictureFeatures = tmpPictureFeatures;
            return features;
        }

        /// <summary>
        /// Featureextraktion für alle Seiten eines Dokuments
        /// mit Regex für KeywordFeatures
        /// und Option zum Laden der Bilderbereiche und nur Auswertung der ersten Seite
        /// vereinfachte Methode, die trivialen Parameter sind default
        /// </summary>
        /// <param name="file">die zu verarbeitende Datei</param>
        /// <param name="regex">der Regex falls Keywordfeatures angelegt werden soll</param>
        /// <param name="pictureFeatures">bei true werden PictureZones geladen</param>
        /// <param name="firstPage">bei true wird nur die erste Seite ausgewertet</param>
        /// <returns>Liste von Features unterteilt nach Seiten</returns>
        public Dictionary<int, List<IBayesFeature>> GetFeatures(string file, string regex, bool pictureFeatures, bool firstPage)
        {
            // Both flags are swapped, and both are restored in the reverse order of setting them.
            bool tmpPictureFeatures = this.pictureFeatures;
            this.pictureFeatures = pictureFeatures;
            bool tmpFirstPage = this.firstPage;
            this.firstPage = firstPage;
            Dictionary<int, List<IBayesFeature>> features = GetFeatures(file, regex);
            this.pictureFeatures = tmpPictureFeatures;
            this.firstPage = tmpFirstPage;
            return features;
        }

        /// <summary>
        /// Featureextraktion für eine Seite eines Dokuments
        /// vereinfachte Methode, die trivialen Parameter sind default
        /// </summary>
        /// <param name="file">die zu verarbeitende Datei</param>
        /// <param name="page">die zu verarbeitende Seite</param>
        /// <returns>Liste von Features</returns>
        public List<IBayesFeature> GetFeaturesForPage(string file, int page)
        {
            // Always passes true for picture zones and an empty regex, which differs from the null
            // regex of GetFeatures(file), so their cache entries never match each other. The
            // indexer throws KeyNotFoundException when the reader has no page with that number.
            return GetFeaturesBase(file, page, string.Empty, null, true)[page];
        }

        /// <summary>
        /// Featureextraktion für eine Seite eines Dokuments
        /// mit Regex für KeywordFeatures
        /// vereinfachte Methode, die trivialen Parameter sind default
        /// </summary>
        /// <param name="file">die zu verarbeitende Datei</param>
        /// <param name="page">die zu verarbeitende Seite</param>
        /// <param name="regex">der Regex falls Keywordfeatures angelegt werden soll</param>
        /// <returns>Liste von Features</returns>
        public List<IBayesFeature> GetFeaturesForPage(string file, int page, string regex)
        {
            // Uses the current PictureFeatures value. The indexer throws if the page is absent
            // from the result.
            return GetFeaturesBase(file, page, regex, null, pictureFeatures)[page];
        }

        /// <summary>
        /// Featureextraktion für eine Seite eines Dokuments
        /// mit Option zum Laden der Bilderbereiche
        /// vereinfachte Methode, die trivialen Parameter sind default
        /// </summary>
        /// <param name="file">die zu verarbeitende Datei</param>
        /// <param name="page">die zu verarbeitende Seite</param>
        /// <param name="pictureFeatures">bei true werden PictureZones geladen</param>
        /// <returns>Liste von Features</returns>
        public List<IBayesFeature> GetFeaturesForPage(string file, int page, bool pictureFeatures)
        {
            // Empty regex, so only a cache entry stored with an empty Regex can be reused.
            return GetFeaturesBase(file, page, string.Empty, null, pictureFeatures)[page];
        }

        /// <summary>
        /// Featureextraktion für eine Seite eines Dokuments
        /// mit Regex für KeywordFeatures
        /// und Option zum Laden der Bilderbereiche
        /// vereinfachte Methode, die trivialen Parameter sind default
        /// </summary>
        /// <param name="file">die zu verarbeitende Datei</param>
        /// <param name="page">die zu verarbeitende Seite</param>
        /// <param name="regex">der Regex falls Keywordfeatures angelegt werden soll</param>
        /// <param name="pictureFeatures">bei true werden PictureZones geladen</param>
        /// <returns>Liste von Features</returns>
        public List<IBayesFeature> GetFeaturesForPage(string file, int page, string regex, bool pictureFeatures)
        {
            // Both options come from the caller, and the returned list is the result entry for
            // that page.
            return GetFeaturesBase(file, page, regex, null, pictureFeatures)[page];
        }

        /// <summary>
        /// Featureextraktion für eine Seite eines Dokuments
        /// mit Regex für KeywordFeatures
        /// und Option zum Laden der Bilderbereiche
        /// und ReaderResource
        /// </summary>
        /// <param name="file">die zu verarbeitende Datei</param>
        /// <param name="page">die zu verarbeitende Seite</param>
        /// <param name="regex">der Regex falls Keywordfeatures angelegt werden soll</param>
        /// <param name="pictureFeatures">bei true werden PictureZones geladen</param>
        /// <param name="reader">die benutzte ReaderResource</param>
        /// <returns>Liste von Features</returns>
        public List<IBayesFeature> GetFeaturesForPage(string file, int page, string regex, bool pictureFeatures, MultiPageResultReader reader)
        {
            // The given reader replaces GetMultiPage, but a cache hit is still returned before the
            // reader is used.
            return GetFeaturesBase(file, page, regex, reader, pictureFeatures)[page];
        }

        /// <summary>
        /// Replaces the extractor list and configures each extractor according to featStyle. The
        /// Learning and Fingerprint styles differ only in UseSingleWord on the keyword extractor.
        /// </summary>
        public void InitializeExtractors()
        {
            extractors = new List<IBayesFeatureExtractor>();
            if (featStyle == FeatureStyle.LearningFeatures)
            {
                // The Learning style has the keyword extractor work without the single-word
                // option, while the underlined and subject extractors use it. All three normalize
                // and skip region extraction.
                IBayesFeatureExtractor extr = StandardKeywordFeature.getInstance();
                (extr as StandardKeywordFeature).UseBoldUnderLineSingle = true;
                (extr as StandardKeywordFeature).PositionAnalyzing = true;
                extr.UseSingleWord = false;
                extr.ExtractRegion = false;
                extr.Normalize = true;
                (extr as StandardKeywordFeature).NumerateSuffix = featuresListed;
                extractors.Add(extr);

                extr = UnderlinedKeywordFeature.getInstance();
                extr.UseSingleWord = true;
                extr.ExtractRegion = false;
                extr.Normalize = true;
                extractors.Add(extr);

                extr = SubjectFeature.getInstance();
                extr.UseSingleWord = true;
                extr.ExtractRegion = false;
                extr.Normalize = true;
                extractors.Add(extr);
            }
            else if (featStyle == FeatureStyle.FingerprintFeatures)
            {
                // The Fingerprint style turns single words on for the keyword extractor as well.
                // CreateFeaturesForPage later widens regions for this style only.
                IBayesFeatureExtractor extr = StandardKeywordFeature.getInstance();
                (extr as StandardKeywordFeature).UseBoldUnderLineSingle = true;
                (extr as StandardKeywordFeature).PositionAnalyzing = true;
                extr.UseSingleWord = true;
                extr.ExtractRegion = false;
                extr.Normalize = true;
                (extr as StandardKeywordFeature).NumerateSuffix = featuresListed;
                extractors.Add(extr);

                extr = UnderlinedKeywordFeature.getInstance();
                extr.UseSingleWord = true;
                extr.ExtractRegion = false;
                extr.Normalize = true;
                extractors.Add(extr);

                extr = SubjectFeature.getInstance();
                extr.UseSingleWord = true;
                extr.ExtractRegion = false;
                extr.Normalize = true;
                extractors.Add(extr);
            }
            else if (featStyle == FeatureStyle.ClassifierFeatures)
            {
                // The Classifier style never numbers keyword features, whatever FeaturesListed
                // holds.
                StandardKeywordFeature feat = StandardKeywordFeature.getInstance();
                feat.ExtractRegion = false;
                feat.NumerateSuffix = false;
                extractors.Add(feat);

                // Every rebuild in this style sets pictureFeatures to true, overriding
                // PictureFeatures and changing the extension GetExtension builds.
                pictureFeatures = true;

                // The picture and first-page extractors are used only in this style.
                extractors.Add(PictureFeature.getInstance());
                extractors.Add(FirstPageFeature.getInstance());
                UnderlinedKeywordFeature fe = UnderlinedKeywordFeature.getInstance();
                fe.ExtractRegion = false;
                extractors.Add(fe);
                SubjectFeature effe = SubjectFeature.getInstance();
                effe.ExtractRegion = false;
                extractors.Add(effe);
            }
        }

        #endregion Public Methoden
    }
}

/*
 * Classifies OCR result XML page by page against a serialized classifier model, then adjusts the
 * ranking of each page. Constructors, LoadMatrix or the four-argument Initialize set the model
 * path; the parameterless Initialize then loads the OCR plugin, the doctype list and the model
 * once. Every file or stream Classify overload builds a MultiPageResultReader with the Nuance
 * plugin and picture zones switched on, and hands it to a reader-based overload. That overload
 * records WorkingFile and OcrResults, initializes, classifies each page in order (or only the
 * first), and post-sorts the result. Page, WorkingFile, OcrResults, doctype and config are
 * instance fields rewritten on every call, so concurrent calls on one instance overwrite each
 * other.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using valreza.AF.Common.Extensions;
using valreza.AF.Common.PageOcr;
using valreza.AF.Common.PageOcr.Nuance;
using valreza.AF.Common.Serialization;
using valreza.CaptureThis.Common.Classification;
using valreza.DocumentClassifier.Configuration;
using logger = valreza.AF.Common.Logging.LogManager;
using _log = valreza.AF.Common.Logging.ILog;
using valreza.DocumentClassifier.NeuronalNetwork;

namespace valreza.DocumentClassifier
{
    public class DocumentMaster : ClassificationBase, IClassificationMaster
    {
        #region Variables

        /// <summary>
        /// One logger shared by all instances.
        /// </summary>
        private static readonly _log _log = logger.GetLogger(typeof(DocumentMaster));
        private MultiPageResultReader reader = null;
        private TrainingStyle trainingStyle;
        private bool mainTypes = false;
        private bool firstPage; // only classify first page
        /// <summary>
        /// Keeps the parameterless Initialize to a single load; the four-argument Initialize clears
        /// it to force a reload.
        /// </summary>
        private bool initialized = false;
        
        /// <summary>
        /// Filled by LoadDoctypes during Initialize.
        /// </summary>
        private List<string> doctypes = null;
        /// <summary>
        /// Path of the serialized model; Initialize deserializes it only when a file exists there.
        /// </summary>
        private string knowledgebasePath;
        /// <summary>
        /// Set true only by the two constructors that receive a model directly.
        /// </summary>
        private bool SDK = false;
        /// <summary>
        /// Hold the configuration and doctype last visited by CheckFuzzyFinderForDoctypes; each
        /// loop pass overwrites them.
        /// </summary>
        private Doctype config = null;
        private IClassificationDocType doctype = null;
        private IOcrPlugin ocrPlugin;

        #endregion
        #region Constructor

        /// <summary>
        /// Loads no model itself. knowledgebasePath stays null, so Initialize finds no file and
        /// leaves Matrix unset until LoadMatrix supplies it.
        /// </summary>
        public DocumentMaster()
        {
            this.FirstPage = false;
        }

        /// <summary>
        /// The existence check runs first, so a missing file raises FileNotFoundException even when
        /// its name is wrong. The extension check is a plain EndsWith, so "model.CLASSIFIER" is
        /// rejected.
        /// </summary>
        public DocumentMaster(string matrixFile)
        {
            if (!File.Exists(matrixFile)) throw new FileNotFoundException(matrixFile);
            if (!(matrixFile.EndsWith(".classifier"))) throw new ArgumentException("Constructor of DocumentMaster needs a .classifier-file, not: " + matrixFile);
            Matrix = BinarySerializer.Deserialize<NeuronalNetwork.Classifier>(matrixFile);
            // initialized stays false, so the first Classify still runs Initialize. Because
            // knowledgebasePath is null there, the Matrix loaded here is kept and not replaced.
            SDK = true;
        }

        public DocumentMaster(NeuronalNetwork.Classifier maxtrix)
        {
            Matrix = maxtrix;
            SDK = true;
        }
        /// <summary>
        /// Initializes eagerly, so the model and doctypes are loaded before the constructor
        /// returns.
        /// </summary>
        internal DocumentMaster(string savePath, string classificationDirectory, string docTypeConfiguration, string settingsConfiguration)
        {
            knowledgebasePath = savePath;
            ClassificationDir = classificationDirectory;
            DoctypeConfigurationFile = docTypeConfiguration;
            SettingsFile = settingsConfiguration;
            FirstPage = false;
            Initialize();
        }

        /// <summary>
        /// Same as above, except ClassificationDir keeps whatever value the base class gives it.
        /// </summary>
        internal DocumentMaster(string savePath, string docTypeConfiguration, string settingsConfiguration)
        {
            knowledgebasePath = savePath;
            DoctypeConfigurationFile = docTypeConfiguration;
            SettingsFile = settingsConfiguration;
            FirstPage = false;
            Initialize();
        }

        #endregion
        #region Properties

        public bool MainTypes
        {
            get { return this.mainTypes; }
            set { this.mainTypes = value; }
        }

        internal TrainingStyle TrainingStyle
        {
            get { return trainingStyle; }
            set { trainingStyle = value; }
        }

        public bool FirstPage
        {
            get { return this.firstPage; }
            set { this.firstPage = value; }
        }

        #endregion

        #region Public Methods
        /// <summary>
        /// The empty directory and doctype arguments do no harm: Initialize derives the doctype
        /// file from matrixFile and ignores the argument.
        /// </summary>
        public void  LoadMatrix(string matrixFile)
        {
            Initialize(matrixFile, "", "", "");
        }

        public void LoadMatrix(string matrixFile, string settingsFile)
        {
            Initialize(matrixFile, "", "", settingsFile);
        }

        public IClassificationResult Classify(string filePath)
        { 
            return Classify(filePath, false);
        }
        /// <summary>
        /// The extension rules apply to a lowercased copy of the path: ".txt" is swapped for an xml
        /// name through GetNewFileName, and any other suffix except ".xml" is rejected. Existence
        /// is checked on filePath as given, while the pages are read from the lowercased copy.
        /// </summary>
        public IClassificationResult Classify(string filePath, bool useCache)
        {

             
            string txtFileStep1 = filePath.ToLower();
            if (txtFileStep1.EndsWith(".txt")) txtFileStep1 = txtFileStep1.GetNewFileName("xml");
            if (!txtFileStep1.EndsWith(".xml")) throw new ArgumentException("Wrong file-extension. Classify needs an xml-file");
            if (!File.Exists(filePath)) throw new FileNotFoundException(filePath);

            // Both branches configure the reader the same way; useCache only changes what is
            // passed on to the next Classify.
            MultiPageResultReader document = null;
            if (useCache)
            {
                document = new MultiPageResultReader();
                document.OcrPlugin = new NuanceOcrPlugin() as IOcrPlugin;
                document.OcrPlugin.LoadPictureZones = true;
                document.LoadPictureZones = true;
                document.AddPages(txtFileStep1, 1500);
            }
            else
            {
                document = new MultiPageResultReader();
                document.OcrPlugin = new NuanceOcrPlugin() as IOcrPlugin;
                document.OcrPlugin.LoadPictureZones = true;
                document.LoadPictureZones = true;
                document.AddPages(txtFileStep1, 1500);
            }
            // May return null, because the reader overload reports exceptions to HandleException
            // instead of rethrowing them.
            return Classify(document, useCache);

        }
        /// <summary>
        /// Unlike the overload above, this one has no ".txt" mapping, and it reads pages from
        /// filePath as given, not from the lowercased copy.
        /// </summary>
        public IClassificationResult Classify(string filePath, List<string> validDoctyes)
        {
            string txtFileStep1 = filePath.ToLower();
            if (!txtFileStep1.EndsWith(".xml")) throw new ArgumentException("Wrong file-extension. Classify needs an xml-file");
            if (!File.Exists(filePath)) throw new FileNotFoundException(filePath);
            MultiPageResultReader mpr = new MultiPageResultReader();
            mpr.OcrPlugin = new NuanceOcrPlugin() as IOcrPlugin;
            mpr.OcrPlugin.LoadPictureZones = true;
            mpr.LoadPictureZones = true;

            mpr.AddPages(filePath, 1500);
            return Classify(mpr, validDoctyes);
        }
        /// <summary>
        /// Stream input skips every extension and existence check; the reader decides whether the
        /// content is valid.
        /// </summary>
        public IClassificationResult Classify(Stream fileStream)
        {
            MultiPageResultReader document = new MultiPageResultReader();
            document.OcrPlugin = new NuanceOcrPlugin() as IOcrPlugin;
            document.OcrPlugin.LoadPictureZones = true;
            document.LoadPictureZones = true;

            document.AddPages(fileStream, 1500);
            return Classify(document);
        }
     
        public IClassificationResult Classify(Stream fileStream, List<string> validDoctyes)
        {
            MultiPageResultReader document = new MultiPageResultReader();
            document.OcrPlugin = new NuanceOcrPlugin() as IOcrPlugin;
            document.OcrPlugin.LoadPictureZones = true;
            document.LoadPictureZones = true;
            document.AddPages(fileStream, 1500);
            return Classify(document, validDoctyes);
        }

        internal ClassificationResult ClassifyFileTestmode(string path)
        {
            return null;
        }
        /// <summary>
        /// WorkingFile and OcrResults must be set before any page is classified, because feature
        /// extraction reads both. Any exception, including one from an empty page list when
        /// FirstPage is set, goes to HandleException, and the method then returns null.
        /// </summary>
        internal IClassificationResult Classify(MultiPageResultReader document, List<string> validDoctypes)
        {
            try
            {
                this.WorkingFile = document.Filename; 
                this.OcrResults = document;
                Initialize();

                if (document == null) { throw new ArgumentNullException("document"); }
                
                ClassificationResult result = null as ClassificationResult;
                result = new ClassificationResult();

                // Page results are appended in OcrPages order; FirstPage limits work to index 0.
                if (this.FirstPage == false)
                {
                    foreach (SinglePageResultReader singlePage in document.OcrPages)
                    {
                        result.PageResults.Add(ClassifyPage(singlePage, validDoctypes));
                    }
                }
                else
                {
                    result.PageResults.Add(ClassifyPage(document.OcrPages[0], validDoctypes));
                }
                // Sorting runs once over the whole result, after every page has been added.
                if (result != null) { result.PostSortResults(); }
                return result;  
            }
            catch (Exception ex)
            {
                HandleException(ex);
            }
            return null;
        }

        public IClassificationResult Classify(MultiPageResultReader document)
        {
            return Classify(document, false);
        }
        /// <summary>
        /// Same flow as the restricted overload, but it classifies against all doctypes and
        /// forwards useCache to ClassifyPage.
        /// </summary>
        public IClassificationResult Classify(MultiPageResultReader document, bool useCache)
        {
            try
            {
                this.WorkingFile = document.Filename;
                this.OcrResults = document;
                Initialize();

                 if (document == null) { throw new ArgumentNullException("document"); }
                ClassificationResult result = null as ClassificationResult;
                result = new ClassificationResult();

                if (this.FirstPage == false)
                {
                    foreach (SinglePageResultReader singlePage in document.OcrPages)
                    {
                        result.PageResults.Add(ClassifyPage(singlePage, useCache));
                        if (this.Testmode)
                        {
                        }
                    }
                }
                else
                {
                    result.PageResults.Add(ClassifyPage(document.OcrPages[0], useCache));
                }
                if (result != null) { result.PostSortResults(); }
                return result;
            }
            catch (Exception ex)
            {
                HandleException(ex);
            }
            return null;
        }

        /// <summary>
        /// The steps run in a fixed order: extract features, compute and sort the candidates,
        /// validate, run the fuzzy check, and finally apply the default doctype. If extraction
        /// returns null, FoundFeatures and PossibleDoctypes keep their defaults, and the later
        /// checks work on those.
        /// </summary>
        private IClassificationPageResult ClassifyPage(SinglePageResultReader singlePage, List<string> validDoctypes)
        { 
            Page = singlePage.Page;
            ClassificationPageResult pageResult = new ClassificationPageResult();
            pageResult.Page = singlePage.Page;

            Dictionary<string, double> docGrade_neu = new Dictionary<string, double>();
            List<IBayesFeature> features = this.ParentManager.FeatManagerClassifying.GetFeaturesForPage(this.WorkingFile, singlePage.Page, null, this.ParentManager.UsePictureFeatures, OcrResults);

            if (features != null)
            {
                foreach (IBayesFeature feature in features)
                {
                    // The list is created lazily, so a page with an empty feature list ends with
                    // FoundFeatures still null.
                    if (pageResult.FoundFeatures == null) pageResult.FoundFeatures = new List<IBayesFeature>();
                    pageResult.FoundFeatures.Add(feature);
                }
                pageResult.PossibleDoctypes = Matrix.ComputeDoctype(features, validDoctypes);
                // CheckDefaultDoctype relies on index 0 holding the top-ranked entry after this
                // sort.
                pageResult.Sort();
            }

                ValidatePage(pageResult, singlePage);

                CheckFuzzyFinderForDoctypes(pageResult, singlePage);

                CheckDefaultDoctype(pageResult);

            return pageResult;
        }

        private IClassificationPageResult ClassifyPage(SinglePageResultReader singlePage)
        {
            return ClassifyPage(singlePage, false);
        }
        /// <summary>
        /// Same steps as the restricted overload, plus timing: watchTh covers the whole page, and
        /// watchgetFeatSTO times feature extraction and then model computation in turn.
        /// </summary>
        private IClassificationPageResult ClassifyPage(SinglePageResultReader singlePage, bool useCache)
        {
           _log.Info("Starte Bayes Klassifizierung für Seite " + singlePage.Page.ToString());
            Page = singlePage.Page;
             Stopwatch watchTh = new Stopwatch();
             watchTh.Start();
            ClassificationPageResult pageResult = new ClassificationPageResult();
            pageResult.Page = singlePage.Page;

            Dictionary<string, double> docGrade_neu = new Dictionary<string, double>();
             Stopwatch watchgetFeatSTO = new Stopwatch();
            watchgetFeatSTO.Start();

            List<IBayesFeature> features = this.ParentManager.FeatManagerClassifying.GetFeaturesForPage(this.WorkingFile, singlePage.Page, null, this.ParentManager.UsePictureFeatures, OcrResults);

            watchgetFeatSTO.Stop();
            _log.Info("Features ermitteln: "+ watchgetFeatSTO.ElapsedMilliseconds.ToString() + " ms");
          
            if (features != null)
            {
                foreach (IBayesFeature feature in features)
                {
                    if (pageResult.FoundFeatures == null) pageResult.FoundFeatures = new List<IBayesFeature>();
                    pageResult.FoundFeatures.Add(feature);
                }

                // Reset clears the extraction time, so the next log line reports only the
                // ComputeDoctype and Sort time.
                watchgetFeatSTO.Reset();
                watchgetFeatSTO.Start();
                pageResult.PossibleDoctypes = Matrix.ComputeDoctype(features);
              
                pageResult.Sort();   
                watchgetFeatSTO.Stop();
                _log.Info("Compute ausführen: " + watchgetFeatSTO.ElapsedMilliseconds.ToString() + " ms");
                
            }
            ValidatePage(pageResult, singlePage);


            CheckFuzzyFinderForDoctypes(pageResult, singlePage);
            CheckDefaultDoctype(pageResult);
            watchTh.Stop();
            _log.Info("Bay Klassifizierung für Seite "+ singlePage.Page.ToString() +" Dauer:"  + watchTh.ElapsedMilliseconds.ToString() + " ms");
       

            return pageResult;
        }
        public bool CreateXML(string folder, bool subfolders)
        {
            return Classifier.CreateXML(folder, subfolders);
        }
        public bool CreateXML(string path)
        {
            return Classifier.CreateXML(path); 
        }

   
        #endregion
        #region Private Methods

        /// <summary>
        /// Promotes the configured DefaultDoctype only when no candidate has features or a found
        /// setting. The scan returns at the first candidate with FeatureCount &gt; 0 or
        /// FoundSetting, even if the default came earlier. Example: [A 40, Default 30, B 10], none
        /// with features, gives Default a Percent of 41, and it sorts to first place.
        /// </summary>
        private void CheckDefaultDoctype(ClassificationPageResult pageResult)
        {
            ClassificationDocType defDoctype = null as ClassificationDocType;
            if (pageResult != null)
            {
                if (pageResult.PossibleDoctypes != null)
                {
                    foreach (IClassificationDocType docType in pageResult.PossibleDoctypes)
                    {
                        if (((docType.FeatureCount > 0) || (docType.FoundSetting)))
                        {
                            return;
                        }
                        if (docType.DocType == this.DefaultDoctype)
                        {
                            // The "as" cast gives null for any other IClassificationDocType
                            // implementation, and promotion is then skipped.
                            defDoctype = docType as ClassificationDocType;
                        }
                    }
                }
                if (defDoctype != null)
                {
                    // One point above the current leader is enough to move the default to the top
                    // once the list is sorted again.
                    defDoctype.Percent = pageResult.PossibleDoctypes[0].Percent + 1;
                    pageResult.Sort();
                }
            }
        }

        /// <summary>
        /// Sorts first so that only the best candidates are examined. The limit is the smaller of
        /// four and the list size, so with 2 candidates the loop runs twice.
        /// </summary>
        private void CheckFuzzyFinderForDoctypes(ClassificationPageResult pageResult, SinglePageResultReader singlePage)
        {
            if (pageResult != null)
            {
                pageResult.Sort();
                if (pageResult.PossibleDoctypes != null)
                {
                    int amount = 4;
                    if (pageResult.PossibleDoctypes.Count < 4)
                    {
                        amount = pageResult.PossibleDoctypes.Count;
                    }
                    for (int i = 0; i < amount; i++)
                    {
                        this.doctype = pageResult.PossibleDoctypes[i];
                        this.config = this.GetDoctypeConfiguration(this.doctype.DocType);
                        if (this.config != null)
                        {
                        }
                    }
                }
            }
        }

        private void CheckAllFeaturesMatch(ClassificationPageResult pageResult, SinglePageResultReader singlePage)
        {
            IClassificationDocType matching = null as IClassificationDocType;
            if (matching != null)
            {
                ClassificationPageResult newPageResult = new ClassificationPageResult();
                newPageResult.Filename = pageResult.Filename;
                newPageResult.FoundFeatures = pageResult.FoundFeatures;
                newPageResult.MatchedSetting = pageResult.MatchedSetting;
                newPageResult.Page = pageResult.Page;
                newPageResult.PossibleDoctypes = new List<IClassificationDocType>();
                newPageResult.PossibleDoctypes.Add(matching);
                pageResult.PossibleDoctypes.Remove(matching);
                foreach (IClassificationDocType docTy in pageResult.PossibleDoctypes)
                {
                    newPageResult.PossibleDoctypes.Add(docTy);
                }
                pageResult = newPageResult;
            }
        }
        #endregion
        #region Hilfsmethoden Initialisierung
        internal void ValidatePage(ClassificationPageResult pageResult, SinglePageResultReader reader)
        {
        }

        /// <summary>
        /// DoctypeConfigurationFile is derived from knowledgebasePath through
        /// GetNewFileName("doctypes"), so the docTypeConfiguration argument has no effect.
        /// initialized is cleared so the call below reloads everything from the new paths.
        /// </summary>
        internal void Initialize(string knowledgebasePath, string classificationDirectory, string docTypeConfiguration, string settingsConfiguration)
        {
            this.knowledgebasePath = knowledgebasePath;
            this.ClassificationDir = classificationDirectory;
            this.DoctypeConfigurationFile = knowledgebasePath.GetNewFileName("doctypes");
            this.SettingsFile = settingsConfiguration;
            this.FirstPage = false;
            initialized = false;
            Initialize();
        }

        /// <summary>
        /// Every reader-based Classify calls this, so after the first load it does nothing. If no
        /// model file exists at knowledgebasePath, Matrix keeps any value already set, such as one
        /// supplied by a constructor.
        /// </summary>
        private void Initialize()
        {
            if (!initialized)
            {
                ocrPlugin = new NuanceOcrPlugin();
                this.doctypes = LoadDoctypes();
                if (File.Exists(knowledgebasePath))
                {
                    this.Matrix = BinarySerializer.Deserialize<NeuronalNetwork.Classifier>(this.knowledgebasePath);
                }
                initialized = true;
            }
        } 
        #endregion

    }

    /// <summary>
    /// String extensions that normalize doctype names: semicolons become underscores, umlauts are
    /// replaced, the "*OK" marker is removed, and the result is trimmed.
    /// </summary>
    public static class DoctypeStatics
    {
        /// <summary>
        /// Keeps only the text before the first separator. Example: "Rechnung;Inland*OK" becomes
        /// "Rechnung_Inland*OK", is split to "Rechnung", and is returned as "Rechnung". A name with
        /// no separator, such as "Invoice*OK", only loses its marker and becomes "Invoice".
        /// </summary>
        public static string CreateMainDoctype(this string s)
        {
            s = s.Replace(";", "_");
            var split = s.Split('_');

            var ret = split[0].ReplaceUmlaut();
            return ret.Replace(";", "_").ReplaceUmlaut().Replace("*OK", "").Trim();
        }
        /// <summary>
        /// Keeps the full name. Example: "Brief;Eingang*OK " becomes "Brief_Eingang".
        /// </summary>
        public static string ConvertDoctype(this string input)
        {
            return input.Replace(";", "_").ReplaceUmlaut().Replace("*OK", "").Trim();

        }
        /// <summary>
        /// Reports through ok whether "*OK" was present before ConvertDoctype strips it. Both
        /// branches assign ok, so any earlier value is always overwritten.
        /// </summary>
        public static string ConvertDoctype(this string input, ref Boolean ok)
        {
            if (input.IndexOf("*OK") > -1)
            {
                ok = true;
            }
            else
            {
                ok = false;
            }
            return input.ConvertDoctype();
        }
    }
}

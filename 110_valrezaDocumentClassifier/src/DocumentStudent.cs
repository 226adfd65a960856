/*
 * Trains the classifier held in the inherited Matrix property. The file-based Train overloads
 * check that the input is an existing .xml file and ask the parent manager's feature manager for
 * per-page feature lists. TrainBase then passes each page's feature texts, together with its
 * document type, to Matrix.LearnFeatures. Constructors and Load either deserialize a stored
 * .classifier file or build a new Classifier, and Save writes the current one back. The shared
 * FirstPage flag limits learning to page one, and TrainingStyle decides by percentage which files
 * of a folder take part in training.
 */
using System;
using System.Collections.Generic;
using System.IO;
using valreza.AF.Common;
using valreza.AF.Common.PageOcr;
using valreza.DocumentClassifier.Data;
using valreza.DocumentClassifier.NeuronalNetwork;
using valreza.DocumentClassifier.UnsupervisedLearning;

namespace valreza.DocumentClassifier
{
    public class DocumentStudent : ClassificationBase
    {
        #region members
        private List<string> doctypes = null;               //Liste mit allen Doktypes die die Software lernen soll
        private Classifier.LearnStyle learnStyle;           //Lernmethode, die das Lernen beeinflusst (regeln, wie das Klassifikationsnetz mit verändert wird)
        private Classifier.StoragingStyle storagingStyle;   //Definiert, wo Daten gespeichert werden
        private IOcrPlugin ocrPlugin = new AF.Common.PageOcr.Nuance.NuanceOcrPlugin();    //Plugin für OCR
        private bool initialized = false;
        private bool firstPage;                             //den ersten File seite nehmen
        private bool learningEnabled = true;                //Legt fest, ob gelernt werden soll
        private TrainingStyle trainingStyle;                //Rate und Verteilung des Auswahl an Lerndaten
        /// <summary>
        /// Set only by Initialize(KnowledgeBaseAdapter), either to the caller's adapter or to a
        /// newly opened one.
        /// </summary>
        private KnowledgeBaseAdapter kba;
        /// <summary>
        /// Set only by the constructors that take a matrix path; Initialize(KnowledgeBaseAdapter)
        /// opens a new adapter on this path.
        /// </summary>
        private string knowledgebasePath;
        private bool browseSubfolder;
        private Lernpaket paket;
        private NetzDualLayer netz;
        private List<string> possibleFeatures = null;
        /// <summary>
        /// When true, TrainBase cuts each document type at the first '_' or ';', so "Invoice_Gas"
        /// and "Invoice;Water" are both learned as "Invoice".
        /// </summary>
        private bool mainTypes = false;
        #endregion

        #region properties

        internal Classifier.LearnStyle LearnStyle { get { return learnStyle; } }
        internal Classifier.StoragingStyle StoragingStyle { get { return storagingStyle; } }
        public bool FirstPage
        {
            get { return firstPage; }
            set { firstPage = value; }
        }

        internal TrainingStyle TrainingStyle
        {
            get { return trainingStyle; }
            set { trainingStyle = value; }
        }

        internal KnowledgeBaseAdapter Kba
        {
            get { return kba; }
            set { kba = value; }
        }

        internal bool BrowseSubfolder
        {
            get { return browseSubfolder; }
            set { browseSubfolder = value; }
        }

        internal bool LearningEnabled 
        {
            get { return learningEnabled; }
            set { learningEnabled = value; }
        }

        internal Lernpaket Paket
        {
            get { return paket; }
            set { paket = value; }
        }

        internal NetzDualLayer Netz
        {
            get { return netz; }
            set { netz = value; }
        }

        public bool MainTypes
        {
            get{ return mainTypes; }
            set { mainTypes = value; }
        }

        #endregion

        #region internal core

        /// <summary>
        /// Assigns no Matrix here, so one must come from Load before training or saving.
        /// </summary>
        internal DocumentStudent()
        {
            this.FirstPage = false;
        }

        /// <summary>
        /// Starts an empty in-memory classifier through Initialize(matrixPath, true), which uses a
        /// minimum count of 1 with OnTheFly learning and buffer storage.
        /// </summary>
        internal DocumentStudent(string matrixPath, string doctypeConfiguration, string classificationDirectory)
        {
            this.knowledgebasePath = matrixPath;
            this.ClassificationDir = classificationDirectory;
            this.DoctypeConfigurationFile = doctypeConfiguration;
            this.FirstPage = false;
            Initialize(matrixPath, true);
        }
        /// <summary>
        /// Initialize is called with false so that it only loads the document types; the classifier
        /// is then built here with the caller's minimum count and styles.
        /// </summary>
        internal DocumentStudent(string matrixPath, string doctypeConfiguration, string classificationDirectory, Classifier.LearnStyle learnStyle, Classifier.StoragingStyle storagingStyle, int minCount)
        {
            this.knowledgebasePath = matrixPath;
            this.ClassificationDir = classificationDirectory;
            this.DoctypeConfigurationFile = doctypeConfiguration;
            this.FirstPage = false;
            Initialize(matrixPath, false);
            Matrix = new Classifier(matrixPath, minCount, learnStyle, storagingStyle);
        }

        /// <summary>
        /// Uses the given adapter, or opens a new one when it is null.
        /// </summary>
        internal DocumentStudent(KnowledgeBaseAdapter adapter, string doctypeConfiguration, string classificationDirectory)
        {
            this.ClassificationDir = classificationDirectory;
            this.DoctypeConfigurationFile = doctypeConfiguration;
            this.FirstPage = false;
            Initialize(adapter);
        }

        #endregion

        #region public core

        /// <summary>
        /// Fails with FileNotFoundException before any deserialization is tried when the file is
        /// missing.
        /// </summary>
        public DocumentStudent(string matrixPath)
		{
            if (!File.Exists(matrixPath))
                throw new FileNotFoundException(matrixPath);

            Matrix = (Classifier)valreza.AF.Common.Serialization.BinarySerializer.Deserialize<Classifier>(matrixPath);
            FirstPage = false;
		}

        public DocumentStudent(Classifier maxtrix)
        {
            Matrix = maxtrix;
            FirstPage = false;
        }

        public DocumentStudent(string matrixPath, bool firstPage)
        {
            if (!File.Exists(matrixPath))
                throw new FileNotFoundException(matrixPath);

            Matrix = (Classifier)valreza.AF.Common.Serialization.BinarySerializer.Deserialize<Classifier>(matrixPath);
            this.FirstPage = firstPage;
        }

        internal DocumentStudent(string matrixPath, int minCount)
        {
            if (!File.Exists(matrixPath))
                throw new FileNotFoundException(matrixPath);

            Matrix = (Classifier)valreza.AF.Common.Serialization.BinarySerializer.Deserialize<Classifier>(matrixPath);
            this.FirstPage = false;
        }

        internal DocumentStudent(string matrixPath, int minCount, bool firstPage)
        {
            if (!File.Exists(matrixPath))
                throw new FileNotFoundException(matrixPath);

            Matrix = (Classifier)valreza.AF.Common.Serialization.BinarySerializer.Deserialize<Classifier>(matrixPath);
            this.FirstPage = firstPage;
        }
        #endregion

        #region training methods

        /// <summary>
        /// Turns extracted features into training calls: each page's feature list is reduced to its
        /// Text values and passed to Matrix.LearnFeatures together with its document type. A
        /// pageNumber of -1 trains the whole document; any other value trains just that page.
        /// </summary>
        internal void TrainBase(Dictionary<int, List<IBayesFeature>> extractedFeatures, List<string> doctypes, int pageNumber)
        {
            if (pageNumber == -1)
            {
                // Pages are keyed from 1, so doctypes[i] labels page i+1; with ["A", "Sonderfall",
                // "B"], page 1 is learned as A, page 2 is skipped and page 3 is learned as B.
                int docCount = 1;
                List<string> importFeatures = new List<string>();
                foreach (string doc in doctypes)
                {
                    string doctype;
                    if (mainTypes)
                    {
                        string[] split = doc.Split('_', ';');
                        doctype = split[0];
                    }
                    else
                    {
                        doctype = doc;
                    }
                    // This test uses the untrimmed entry, so only an entry that is exactly
                    // "Sonderfall" is skipped here.
                    if (doc != "Sonderfall")
                    {
                        // Pages that are missing from the dictionary or that map to null are
                        // skipped, but docCount still advances, so the later pages keep their
                        // labels.
                        if (extractedFeatures.ContainsKey(docCount))
                        {
                            List<IBayesFeature> bayesFeaturesBase = extractedFeatures[docCount];
                            if (bayesFeaturesBase != null)
                            {
                                // One list is reused for every page and cleared before refilling,
                                // so each call receives only the current page's texts.
                                importFeatures.Clear();
                                foreach (IBayesFeature feat in bayesFeaturesBase)
                                {
                                    importFeatures.Add(feat.Text);
                                }

                                Matrix.LearnFeatures(importFeatures, doctype);
                            }
                        }

                    }
                    // With FirstPage set, the loop stops after the first entry, so only page 1 is
                    // learned and the remaining document types are ignored.
                    if (FirstPage)
                    {
                        break;
                    }
                    docCount++;
                }
            }
            else
            {
                List<string> importFeatures = new List<string>();
                // In page mode only the first document type is used, and the features are looked
                // up under the given page number instead of a counter.
                string doctype = doctypes[0];
                if (mainTypes)
                {
                    string[] split = doctype.Split('_', ';');
                    doctype = split[0];
                }
                // Unlike the whole-document branch, this test is made after the optional trimming.
                if (doctype != "Sonderfall")
                {
                    if (extractedFeatures.ContainsKey(pageNumber))
                    {
                        List<IBayesFeature> bayesFeaturesBase = extractedFeatures[pageNumber];

                        if (bayesFeaturesBase != null)
                        {
                            foreach (IBayesFeature feat in bayesFeaturesBase)
                            {
                                importFeatures.Add(feat.Text);
                            }

                            Matrix.LearnFeatures(importFeatures, doctype);
                        }
                    }

                }
            }
        }

        #region xml file

        /// <summary>
        /// Learns a whole document: doctypes lists one type per page, in page order.
        /// </summary>
        public void Train(string filePath, List<string> doctypes)
        {
            try
            {
                // The extension check ignores case, so ".XML" is also accepted.
                string filePathLower = filePath.ToLower();
                if (!filePathLower.EndsWith(".xml"))
                    throw new ArgumentException("Wrong file-extension");

                if (!File.Exists(filePath))
                    throw new FileNotFoundException(filePath);

                Dictionary<int, List<IBayesFeature>> extractedFeatures = null;
                // Passes page 1 to the feature manager when FirstPage is set and 0 otherwise;
                // ParentManager and OcrResults must already be set.
                if (FirstPage) extractedFeatures = this.ParentManager.FeatManagerClassifying.GetFeaturesBase(filePath, 1, null, this.OcrResults, this.ParentManager.UsePictureFeatures);
                else extractedFeatures = this.ParentManager.FeatManagerClassifying.GetFeaturesBase(filePath, 0, null, this.OcrResults, this.ParentManager.UsePictureFeatures);

                TrainBase(extractedFeatures, doctypes, -1);
            }
            catch (Exception ex)
            {
                // Any exception, including the wrong-extension and missing-file checks, goes to
                // HandleException rather than straight to the caller.
                HandleException(ex);
            }

        }
        /// <summary>
        /// Unlike the first-page overloads further down, this one leaves FirstPage set to the given
        /// value after it returns.
        /// </summary>
        public void Train(string filePath, List<string> doctypes, bool firstPage, bool cache)
        {
            try
            {
                this.FirstPage = firstPage;
                string filePathLower = filePath.ToLower();
                if (!filePathLower.EndsWith(".xml"))
                    throw new ArgumentException("Wrong file-extension");

                if (!File.Exists(filePath))
                    throw new FileNotFoundException(filePath);

                Dictionary<int, List<IBayesFeature>> extractedFeatures = null;
                if (FirstPage) extractedFeatures = this.ParentManager.FeatManagerClassifying.GetFeaturesBase(filePath, 1, null, this.OcrResults, this.ParentManager.UsePictureFeatures);
                else extractedFeatures = this.ParentManager.FeatManagerClassifying.GetFeaturesBase(filePath, 0, null, this.OcrResults, this.ParentManager.UsePictureFeatures);

                TrainBase(extractedFeatures, doctypes, -1);
            }
            catch (Exception ex)
            {
                HandleException(ex);
            }

        }

        public void Train(Stream fileStream, List<string> doctypes)
        {
            throw new NotImplementedException("FileStream Verarbeitung bei GetFeaturesBase muss noch implementiert werden!");
        }

        #endregion

        #region page by page

        /// <summary>
        /// Learns one page: features are requested for that page, and TrainBase looks them up under
        /// the same page number with doctype as the label.
        /// </summary>
        public void Train(string filePath, int page, string doctype)
        {
            try
            {
                string filePathLower = filePath.ToLower();
                if (!filePathLower.EndsWith(".xml"))
                    throw new ArgumentException("Wrong file-extension");

                if (!File.Exists(filePath))
                    throw new FileNotFoundException(filePath);
                Dictionary<int, List<IBayesFeature>> extractedFeatures;
                extractedFeatures = this.ParentManager.FeatManagerClassifying.GetFeaturesBase(filePath, page, null, this.OcrResults, this.ParentManager.UsePictureFeatures);
                List<string> doctypes = new List<string>();
                doctypes.Add(doctype);
                TrainBase(extractedFeatures, doctypes, page);
            }
            catch (Exception ex)
            {
                HandleException(ex);
            }
        }

        public void Train(Stream fileStream, int page, string doctype)
        {
   
            throw new NotImplementedException("FileStream-Verarbeitung im FeatureManager.GetFeaturesBase muss noch implementiert werden: Fehlende Überladung!");
        }

        #endregion

        #region first page specified

        /// <summary>
        /// Sets FirstPage for a single call only and restores the previous value afterwards, so the
        /// instance-wide setting is unchanged.
        /// </summary>
        public void Train(string filePath, List<string> doctypes, bool firstPage)
        {
            bool firstPageFlag = this.FirstPage;
            this.FirstPage = firstPage;
            Train(filePath, doctypes);
            this.FirstPage = firstPageFlag;
        }

        public void Train(Stream fileStream, List<string> doctypes, bool firstPage)
        {
            bool firstPageFlag = this.FirstPage;
            this.FirstPage = firstPage;
            Train(fileStream, doctypes);
            this.FirstPage = firstPageFlag;
        }

        /// <summary>
        /// The same save, set and restore pattern applies to the single-page file training
        /// overload.
        /// </summary>
        public void Train(string filePath, int page, string doctype, bool firstPage)
        {
            bool firstPageFlag = this.FirstPage;
            this.FirstPage = firstPage;
            Train(filePath, page, doctype);
            this.FirstPage = firstPageFlag;
        }

        public void Train(Stream fileStream, int page, string doctype, bool firstPage)
        {
            bool firstPageFlag = this.FirstPage;
            this.FirstPage = firstPage;
            Train(fileStream, page, doctype);
            this.FirstPage = firstPageFlag;
        }

        #endregion

        #endregion

        #region create methods

        /// <summary>
        /// Both overloads delegate to the static Classifier.CreateXML and return its result.
        /// </summary>
        public bool CreateXML(string folder, bool subfolders)
        {
            return Classifier.CreateXML(folder, subfolders);
        }

        public bool CreateXML(string path)
        {
            return Classifier.CreateXML(path);
        }

        #endregion

        #region public create methods

        /// <summary>
        /// Writes a new, empty serialized classifier with OnTheFly learning and buffer storage. An
        /// existing file is deleted and its path is reused exactly as given; only a path that does
        /// not yet exist gets the ".classifier" suffix and its directory created.
        /// </summary>
        public static void CreateMatrix(string matrixFile, int minCount)
        {
            if (File.Exists(matrixFile))
                File.Delete(matrixFile);
            else
            {
                if (!matrixFile.EndsWith(".classifier"))
                    matrixFile += ".classifier";
                if (!Directory.Exists(Path.GetDirectoryName(matrixFile)))
                    Directory.CreateDirectory(Path.GetDirectoryName(matrixFile));
            }
            Classifier tmp = new Classifier(matrixFile, minCount, Classifier.LearnStyle.OnTheFly, Classifier.StoragingStyle.StoreInBuffer);
            valreza.AF.Common.Serialization.BinarySerializer.Serialize(tmp, matrixFile);
        }

        /// <summary>
        /// Uses a minimum count of 2. The suffix is added first, so any existing file under the
        /// completed name is deleted before the new one is written.
        /// </summary>
        public static void CreateMatrix(string matrixFile)
        {
            if (!matrixFile.EndsWith(".classifier"))
                matrixFile += ".classifier";

            if (File.Exists(matrixFile))
                File.Delete(matrixFile);
            if (!Directory.Exists(Path.GetDirectoryName(matrixFile)))
                Directory.CreateDirectory(Path.GetDirectoryName(matrixFile));

            Classifier tmp = new Classifier(matrixFile, 2, Classifier.LearnStyle.OnTheFly, Classifier.StoragingStyle.StoreInBuffer);
            valreza.AF.Common.Serialization.BinarySerializer.Serialize(tmp, matrixFile);
        }


        #endregion

        #region methods

        /// <summary>
        /// Existence is checked before the extension, and the ".classifier" test here is
        /// case-sensitive, unlike the .xml test in Train.
        /// </summary>
        public void Load(string matrixFile)
        {
            if (!File.Exists(matrixFile))
                throw new FileNotFoundException(matrixFile);
            if (!matrixFile.EndsWith(".classifier"))
                throw new ArgumentException(".classifier-file is needed, not: " + matrixFile);

            Matrix = (Classifier)AF.Common.Serialization.BinarySerializer.Deserialize<Classifier>(matrixFile);
        }

        /// <summary>
        /// Does its work only on the first call, guarded by initialized: it loads the document
        /// types and then adopts the given adapter, or opens a new one on knowledgebasePath when
        /// the adapter is null.
        /// </summary>
        private void Initialize(KnowledgeBaseAdapter adapter)
        {
            if (!initialized)
            {
                doctypes = LoadDoctypes();
                if (adapter == null)
                {
                    kba = new KnowledgeBaseAdapter();
                    kba.Open(knowledgebasePath, doctypes);
                }
                else
                {
                    kba = adapter;
                }
                initialized = true;
            }
        }

        /// <summary>
        /// Document types are loaded only once, but every call deletes any existing file at path
        /// and replaces Matrix with a new classifier.
        /// </summary>
        private void Initialize(string path, Classifier.LearnStyle learnStyle, Classifier.StoragingStyle storagingStyle, int minCount)
        {
            if (!initialized)
            {
                doctypes = LoadDoctypes();
                initialized = true;
            }
            if (File.Exists(path))
                File.Delete(path);
            Matrix = new Classifier(path, minCount, learnStyle, storagingStyle);
        }

        /// <summary>
        /// When neue is false, only the one-time document type loading happens and Matrix is left
        /// as it is.
        /// </summary>
        private void Initialize(string path, bool neue)
        {
            if (!initialized)
            {
                doctypes = LoadDoctypes();
                initialized = true;
            }
            if (neue)
            {
                Matrix = new Classifier(path, 1, Classifier.LearnStyle.OnTheFly, Classifier.StoragingStyle.StoreInBuffer);
            }
        }

        /// <summary>
        /// Persists through the classifier's own Save, so Matrix must already be set.
        /// </summary>
        public void Save()
        {
            Matrix.Save();
        }
        #endregion
    }

    #region EventArgs

    /// <summary>
    /// Carries the name of a file in an event; the name can still be changed after construction.
    /// </summary>
    public class LearnedFileEventArgs : EventArgs
    {
        private string fileName;

        public LearnedFileEventArgs(string fileName)
        {
            this.fileName = fileName;
        }

        public string Filename
        {
            get { return fileName; }
            set { fileName = value; }
        }
    }

    #endregion

    #region TrainingStyle

    /// <summary>
    /// Selection settings for training files; CheckTrainingStyle reads only FolderStyle and
    /// Percent.
    /// </summary>
    public class TrainingStyle
    {
        FolderStyle folderStyle;
        int percent;
        bool enabled;

        [valreza.AF.Common.Attributes.SerializeToScript]
        public FolderStyle FolderStyle
        {
            get { return folderStyle; }
            set { folderStyle = value; }
        }

        [valreza.AF.Common.Attributes.SerializeToScript]
        public int Percent
        {
            get { return percent; }
            set { percent = value; }
        }

        [valreza.AF.Common.Attributes.SerializeToScript]
        public bool Enabled
        {
            get { return enabled; }
            set { enabled = value; }
        }

        /// <summary>
        /// Returns whether the file at index out of fileCount should be used for training. A null
        /// style or FolderStyle.All accepts every file. For the other styles a Percent of 0 rejects
        /// every file.
        /// </summary>
        public static bool CheckTrainingStyle(TrainingStyle trainingStyle, int fileCount, int index)
        {
            if (trainingStyle != null)
            {
                if (trainingStyle.FolderStyle == FolderStyle.All)
                {
                    return true;
                }
                else if (trainingStyle.FolderStyle == FolderStyle.First)
                {
                    if (trainingStyle.Percent == 0)
                    {
                        return false;
                    }
                    // First takes the leading share: with 10 files and 30 percent, p is 3 after
                    // integer division, so indices 0 to 3 pass and larger ones fail.
                    int p = (fileCount * trainingStyle.Percent) / 100;
                    if (index > p)
                    {
                        return false;
                    }
                }
                else
                {
                    if (trainingStyle.Percent == 0)
                    {
                        return false;
                    }
                    // Any other style takes the trailing share: with 10 files and 30 percent, the
                    // test 10 < 3 + index passes only for index 8 and above.
                    int p = (fileCount * trainingStyle.Percent) / 100;
                    if (fileCount < (p + index))
                    {
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                }
            }
            return true;
        }
    }

    #endregion
}

/*
 * Trains and applies a naive-Bayes style document classifier that keeps per-feature and
 * per-doctype counts, and their log10 probabilities, in parallel lists sorted by feature and
 * doctype name. Learning goes through LearnFeatures. Depending on the mode, it counts features at
 * once, appends them to a learning file that LearnDataFromStorage replays later, or does a mix of
 * both. Features not yet in the matrix go to a LowCountFeatures store, and
 * AddFeatureCounterToMatrix moves them into the matrix whenever that store returns a counter.
 * Under StoreToFile the store lives in a binary file: it is loaded before a learning pass and
 * saved and released after it. ComputeDoctype scores every doctype from the stored logs, and Save
 * serializes the whole object.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using System.IO;

using valreza.DocumentClassifier.Data;
using valreza.AF.Common.Serialization;

using valreza.CaptureThis.Common.Classification;
using valreza.CaptureThis.Common.Tools;

namespace valreza.DocumentClassifier.NeuronalNetwork
{
    /// <summary>
    /// Marked serializable because Save writes the whole instance with BinarySerializer, including
    /// the lowCount reference and the file paths.
    /// </summary>
    [Serializable]
    public class Classifier
    {
        /// <summary>
        /// OnTheFly counts each learned feature immediately. Partial counts features already known
        /// to the matrix or the low-count store and appends unknown ones to the learning file as
        /// feature;doctype. Stored appends a doctype line and all its features to that file, and
        /// counts nothing until LearnDataFromStorage replays it.
        /// </summary>
        public enum LearnStyle { 
            OnTheFly, 
            Partial, 
            Stored 
        }
        /// <summary>
        /// StoreToFile keeps the low-count store in db.lcf between learning passes and drops it
        /// from memory afterwards; StoreInBuffer keeps it in the lowCount field.
        /// </summary>
        public enum StoragingStyle { 
            StoreInBuffer, 
            StoreToFile 
        }
        /// <summary>
        /// Row i belongs to features[i] and column j to doctypes[j]; each cell is
        /// SetPropability(featuresCount[i][j], doctypeCount[j]).
        /// </summary>
        public List<List<double>> Gewichtsmatrix;
        /// <summary>
        /// Kept sorted (insertString inserts, BinarySearch looks up), so it must not be reordered;
        /// its index is the row index of Gewichtsmatrix, featuresCount, featureProb and
        /// featureCompleteCount.
        /// </summary>
        public List<string> features;
        /// <summary>
        /// Also kept sorted and searched with BinarySearch; its index is the column of both
        /// matrices and the position in doctypeCount and doctypeProb.
        /// </summary>
        public List<string> doctypes;
        /// <summary>
        /// log10 of this feature's share of all counted feature occurrences; ComputeDoctype
        /// subtracts it once per matched feature.
        /// </summary>
        public List<double> featureProb;
        /// <summary>
        /// log10 of the share of learned documents that had this doctype; it is the starting score
        /// in ComputeDoctype.
        /// </summary>
        public List<double> doctypeProb;
        public List<int> featureCompleteCount;
        public List<int> doctypeCount;
        /// <summary>
        /// Raw pair counts behind Gewichtsmatrix; UpdateMatrix rebuilds every weight from these and
        /// doctypeCount.
        /// </summary>
        public List<List<int>> featuresCount;
        public string savePath;


        /// <summary>
        /// These defaults are what the knowledge-base constructor leaves in place, since it never
        /// assigns the styles.
        /// </summary>
        private LearnStyle netLearnStyle = LearnStyle.OnTheFly;
        private StoragingStyle netStoragingStyle = StoragingStyle.StoreInBuffer;
        /// <summary>
        /// Only the public constructor sets the two paths. While learningFilePath is null,
        /// LearnFeatures throws in Partial or Stored mode.
        /// </summary>
        private string learningFilePath = null;
        private string lowCountFeaturesPath = null;
        internal string LearningFilePath
        {
            get { return learningFilePath; }
            set { learningFilePath = value; }
        }
        internal string LowCountFeaturesPath
        {
            get { return lowCountFeaturesPath; }
            set { lowCountFeaturesPath = value; }
        }

        /// <summary>
        /// Under StoreToFile this is null between learning passes. LearnFeatures,
        /// LearnDataFromStorage and the MinimumCount setter load it first, but AddFeature called
        /// directly relies on it already being loaded.
        /// </summary>
        private LowCountFeatures lowCount = null;
        internal LowCountFeatures LowCountFeats { get { return lowCount; } set { lowCount = value; } }
        private int minCount;
        private int MinimumCount
        {
            get
            {
                return this.minCount;
            }
            // Throws if no store is available. Counters returned by SetMinimumCount are moved into
            // the matrix, and under StoreToFile the loaded store is not saved back here.
            set
            {
                List<FeatureCounter> features = null;

                if (this.netStoragingStyle == StoragingStyle.StoreToFile) loadLowCountFeatures();

                if (lowCount != null)
                {
                    features = lowCount.SetMinimumCount(value);
                }
                else throw new Exception("Merkwürdiger Fehler");

                this.minCount = value;

                if (features != null) 
                { 
                    foreach (FeatureCounter f in features)
                    {
                        AddFeatureCounterToMatrix(f);
                    }
                }
            }
        }
        internal LearnStyle NetLearnStyle
        {
            get
            {
                return this.netLearnStyle;
            }
            set
            {
                this.netLearnStyle = value;
            }
        }
        internal StoragingStyle NetStoragingStyle
        {
            get
            {
                return this.netStoragingStyle;
            }
            set
            {
                this.netStoragingStyle = value;
            }
        }

        /// <summary>
        /// All working files go into the directory of fileName: Data.lrn for learning lines and
        /// db.lcf for the low-count store. Existing copies are deleted, so unreplayed learning
        /// lines left in that directory are lost. The store is saved using the parameter, because
        /// the netStoragingStyle field is assigned afterwards, and only after lowCountFeaturesPath
        /// is set, which saveLowCountFeatures needs.
        /// </summary>
        public Classifier(string fileName, int minCount, LearnStyle netLearnStyle, StoragingStyle netStoragingStyle)
        {
            string dir = Path.GetDirectoryName(fileName);
            // The trailing backslash lets file names be appended directly, so a directory kb
            // yields kb\Data.lrn.
            if (!dir.EndsWith("\\")) dir = dir + "\\";

            try
            {
                if (!Directory.Exists(dir)) Directory.CreateDirectory(dir);
            }
            catch (System.Exception ex)
            {
                throw new IOException("Verzeichnis " + dir + " konnte nicht angelegt werden. Fehlermeldung: \n" + ex.Message);
            }

            this.learningFilePath = dir + "Data.lrn";
            this.lowCountFeaturesPath = dir + "db.lcf";

            if (File.Exists(learningFilePath)) File.Delete(learningFilePath);
            if (File.Exists(lowCountFeaturesPath)) File.Delete(lowCountFeaturesPath);

            savePath = fileName;
            lowCount = new LowCountFeatures(minCount);
            if (netStoragingStyle == StoragingStyle.StoreToFile) saveLowCountFeatures();
            this.netLearnStyle = netLearnStyle;
            this.netStoragingStyle = netStoragingStyle;
            this.minCount = minCount;
            this.Gewichtsmatrix = new List<List<double>>();
            features = new List<string>();
            doctypes = new List<string>();
            featureProb = new List<double>();
            doctypeProb = new List<double>();
            featureCompleteCount = new List<int>();
            doctypeCount = new List<int>();
            featuresCount = new List<List<int>>();
            
        }
        /// <summary>
        /// Builds counts and log weights from a knowledge base through two adapters, the second
        /// opened with the doctype list. savePath, both file paths and the minCount field stay
        /// unset, and only the new low-count store gets minCount.
        /// </summary>
        internal Classifier(string kbPath, int minCount)
        {
            lowCount = new LowCountFeatures(minCount);

            List<string> lowCountFeatures = new List<string>();

            KnowledgeBaseAdapter kba = new KnowledgeBaseAdapter();
            kba.Open(kbPath);

            List<string> alleFeatures = kba.GetSortedFeatures(minCount);
            List<string> alleDoctypes = kba.GetSortedDoctypes();

            // Later lookups use BinarySearch, so these lists must arrive in the default string
            // comparer's order.
            features = alleFeatures.ToList<string>();
            doctypes = alleDoctypes.ToList<string>();
            
            KnowledgeBaseAdapter kbaLow = new KnowledgeBaseAdapter();
            kbaLow.Open(kbPath, alleDoctypes);
            
            Gewichtsmatrix = new List<List<double>>();
            doctypeProb = new List<double>();
            featureProb = new List<double>();
            featuresCount = new List<List<int>>();

            List<double> line = new List<double>();
            List<int> count2 = new List<int>();

            // Zero-filled first so every row has one cell per doctype before the fill loops index
            // into it.
            for (int i = 0; i < features.Count; i++)
            {
                line = new List<double>();
                count2 = new List<int>();
                for (int j = 0; j < doctypes.Count; j++)
                {
                    line.Add(0);
                    count2.Add(0);
                }
                Gewichtsmatrix.Add(line);
                featuresCount.Add(count2);
            }
            for (int j = 0; j < doctypes.Count; j++)
            {
                doctypeProb.Add(0);
            }
            featureCompleteCount = new List<int>();
            featureProb = new List<double>();
            for (int j = 0; j < features.Count; j++)
            {
                featureCompleteCount.Add(0);
                featureProb.Add(0);                
            }

            GarbageCollectorHelper.Collect(false);
            System.Threading.Thread.Sleep(1);
            #region GewichtsMatrix füllen
            // allCount is the total document count across doctypes. For example, counts 3 and 1
            // give 4, so doctypeProb becomes log10(0.75) ≈ -0.125 and log10(0.25) ≈ -0.602.
            int allCount = 0;
            foreach (string doctype in doctypes)
            {
                allCount += kbaLow.GetCount(doctype);
            }
            for (int i = 0; i < features.Count; i++)
            {
                for (int j = 0; j < doctypes.Count; j++)
                {
                    Gewichtsmatrix[i][j] = SetPropability(kbaLow.GetFeatureCount(features[i], doctypes[j]),
                        kbaLow.GetCount(doctypes[j]));
                }
            }
            for (int i = 0; i < doctypes.Count; i++)
            {
                doctypeProb[i] = SetPropability(kbaLow.GetCount(doctypes[i]),
                    allCount);
            }
            // altCount sums the occurrences of all kept features and is the denominator of
            // featureProb.
            int altCount = 0;
            foreach (string feature in features)
            {
                altCount += kbaLow.GetCompleteFeatureCount(feature);
            }
            featureCompleteCount = new List<int>();
            for (int i = 0; i < this.features.Count; i++)
            {
                featureCompleteCount.Add(kbaLow.GetCompleteFeatureCount(this.features[i]));
                featureProb[i] = SetPropability(featureCompleteCount[i], altCount);
            }
            // Re-sums the per-feature counts collected above and throws if they don't match
            // altCount.
            int controlCount = 0;
            foreach (int f in featureCompleteCount)
            {
                controlCount += f;
            }
            if (controlCount != altCount) throw new System.Exception("Schmarf");

            for (int i = 0; i < this.features.Count; i++)
            {
                for (int j = 0; j < this.doctypes.Count; j++)
                {
                    featuresCount[i][j] = kbaLow.GetFeatureCount(this.features[i], this.doctypes[j]);
                }
            }

            doctypeCount = new List<int>();
            for (int i = 0; i < this.doctypes.Count; i++)
            {
                doctypeCount.Add(kbaLow.GetCount(this.doctypes[i]));
            }
            #endregion

            kba.Close();
            kbaLow.Close(); 

        }
        /// <summary>
        /// Replaces lowCount with the stored copy; a missing file or any deserialization error
        /// becomes an IOException carrying the path.
        /// </summary>
        private void loadLowCountFeatures()
        {
            if (!File.Exists(this.lowCountFeaturesPath)) throw new IOException("LowCountFeatures of Classifier cannnot be loaded.\nFollowing file does not exist: " + this.lowCountFeaturesPath);
            try
            {
                this.lowCount = BinarySerializer.Deserialize<LowCountFeatures>(this.lowCountFeaturesPath);
            }
            catch (Exception ex)
            {
                throw new IOException("LowCountFeatures of Classifier cannot be loaded. \nError:\n\n" + ex.Message + "\n\nSelected Path: " + this.lowCountFeaturesPath + "\n Type: " + ex.GetType().ToString());
            }
        }
        /// <summary>
        /// Creates the directory if needed and deletes the old file, ignoring a failed delete.
        /// Serialization errors are rethrown as IOException with the path and the original
        /// exception type.
        /// </summary>
        private void saveLowCountFeatures()
        {
            if (!Directory.Exists(Path.GetDirectoryName(this.LowCountFeaturesPath))) Directory.CreateDirectory(Path.GetDirectoryName(this.LowCountFeaturesPath));
            if (File.Exists(this.LowCountFeaturesPath))
            {
                try
                {
                    File.Delete(this.LowCountFeaturesPath);
                }
                catch
                {
                }
            }

            try
            {
                BinarySerializer.Serialize<LowCountFeatures>(this.lowCount, this.lowCountFeaturesPath);
            }
            catch (Exception ex)
            {
                throw new IOException("LowCountFeatures of Classifier could not be saved. \nPath: " + this.lowCountFeaturesPath + "\n Error: \n\n" + ex.Message + "\nType: " + ex.GetType().ToString());
            }
        }

        #region Methoden
        /// <summary>
        /// Learns one document of the given doctype with its features. Order matters: the doctype
        /// column is added before its index is looked up, the store is loaded before features are
        /// routed, the writer is closed before the store is saved and released, and
        /// UpdateFeatureProb and UpdateMatrix run last.
        /// </summary>
        public void LearnFeatures(List<string> foundFeatures, string doctype)
        {
            #region InitialLearnings
            if (!this.doctypes.Contains(doctype))
            {
                AddNewDoctype(doctype);
            }
            // BinarySearch is valid here because AddNewDoctype keeps doctypes sorted.
            int indDoctype = this.doctypes.BinarySearch(doctype);
            

            switch (this.netLearnStyle)
            {
                case LearnStyle.OnTheFly:
                    if (this.netStoragingStyle == StoragingStyle.StoreToFile) loadLowCountFeatures();
                    break;

                case LearnStyle.Partial:
                    if (this.netStoragingStyle == StoragingStyle.StoreToFile) loadLowCountFeatures();
                    break;
                
                case LearnStyle.Stored:
                    break;
            }
            FeatureCounter tmpFC;
            StreamWriter s = null;
            // Partial and Stored append to the learning file. Opening with append=true keeps lines
            // from earlier calls until LearnDataFromStorage consumes and deletes the file.
            if (this.netLearnStyle != LearnStyle.OnTheFly)
            {
                if (this.learningFilePath == null) throw new IOException("File could not be generated, path is null. \n Please set the field learningFilePath in Classifier");
                if (!System.IO.Directory.Exists(System.IO.Path.GetDirectoryName(this.learningFilePath))) System.IO.Directory.CreateDirectory(System.IO.Path.GetDirectoryName(this.learningFilePath));
                s = new StreamWriter(this.learningFilePath, true);
                // In Stored mode this line marks a new document, and LearnDataFromStorage counts
                // it when replaying.
                if (this.netLearnStyle == LearnStyle.Stored) s.WriteLine(doctype);
            }
            #endregion

            int docTypes = 0;
            // Stored mode defers the document count to LearnDataFromStorage. For example, counts
            // [1, 1] become [2, 1] after learning doctype 0, for a total of 3, giving doctypeProb
            // log10(2/3) ≈ -0.176 and log10(1/3) ≈ -0.477.
            if (this.netLearnStyle != LearnStyle.Stored)
            {
                this.doctypeCount[indDoctype]++;
                foreach (int i in this.doctypeCount)
                {
                    docTypes += i;
                }
                for (int i = 0; i < this.doctypeProb.Count; i++)
                {
                    this.doctypeProb[i] = SetPropability(doctypeCount[i], docTypes);
                }
            }
            
            switch (this.netLearnStyle)
            {
                case LearnStyle.OnTheFly:
                    foreach (string feature in foundFeatures)
                    {
                        AddFeature(feature, doctype);
                    }
                    break;
                case LearnStyle.Partial:
                    foreach (string feature in foundFeatures)
                    {
                        // A feature may live in only one place, the matrix or the low-count store,
                        // and finding it in both throws. Features known to either go through
                        // AddFeature; unknown ones are written to the learning file.
                        if (this.features.Contains(feature) || this.lowCount.ContainsFeature(feature))
                        {
                            if (this.features.Contains(feature) && lowCount.ContainsFeature(feature)) throw new Exception("Feature taucht in mehreren Tabellen auf. Fehler !!!");
                            if (foundFeatures.Contains(feature))
                            {
                                AddFeature(feature, doctype);
                            }
                            else
                            {
                                tmpFC = this.lowCount.AddFeature(feature, doctype);
                                if (tmpFC != null)
                                {
                                    AddFeatureCounterToMatrix(tmpFC);
                                }
                            }
                        }
                        else
                        {
                            // LearnDataFromStorage splits these lines on ';' and reads only the
                            // first two parts, so neither a feature nor a doctype may contain ';'.
                            s.WriteLine(feature + ";" + doctype);
                        }
                    }
                    break;

                case LearnStyle.Stored:
                    foreach (string feature in foundFeatures)
                    {
                        s.WriteLine(feature + ";" + doctype);
                    }             
                    break;
            }
            if (this.netLearnStyle != LearnStyle.OnTheFly)
            {
                s.Flush();
                s.Close();
            }
            switch (this.netLearnStyle)
            {
                case LearnStyle.OnTheFly:
                    if (this.netStoragingStyle == StoragingStyle.StoreToFile)
                    {
                        // The store is written back and the field cleared, so it isn't held in
                        // memory between calls.
                        saveLowCountFeatures();
                        this.lowCount = null;
                        GarbageCollectorHelper.Collect(false);
                    }
                    break;

                case LearnStyle.Partial:
                    if (this.netStoragingStyle == StoragingStyle.StoreToFile)
                    {
                        saveLowCountFeatures();
                        this.lowCount = null;
                        GarbageCollectorHelper.Collect(false);
                    }
                    break;

                case LearnStyle.Stored:
                    break;
            }

            // This full recomputation replaces the featureProb values AddFeature derived from the
            // pre-increment total. It also rescales every weight in the column whose doctypeCount
            // just grew.
            UpdateFeatureProb();
            UpdateMatrix();

        }
        /// <summary>
        /// Recomputes each featureProb from the current sum of featureCompleteCount; for example,
        /// counts [1, 3] give log10(0.25) ≈ -0.602 and log10(0.75) ≈ -0.125.
        /// </summary>
        public void UpdateFeatureProb()
        {
            int all=0;
            foreach (int i in this.featureCompleteCount)
            {
                all += i;
            }
            double dall=all;
            for (int i=0; i< this.featureProb.Count;i++)
            {
                this.featureProb[i] = SetPropability(featureCompleteCount[i], dall);
            }
        }
        /// <summary>
        /// Rebuilds every weight from featuresCount and doctypeCount. This is needed after a
        /// doctype count changes, because AddFeature updates only the single cell it touched.
        /// </summary>
        public void UpdateMatrix()
        {
            List <double> line;
            for (int i=0; i<this.Gewichtsmatrix.Count; i++)
            {
                line = this.Gewichtsmatrix[i];
                for (int j = 0; j < line.Count; j++)
                {
                    line[j] = SetPropability(this.featuresCount[i][j], doctypeCount[j]);
                }
            }
        }
        /// <summary>
        /// Scores each doctype as 10^(doctypeProb + Σ(weight − featureProb)) over the given
        /// features that are in the matrix with a nonzero weight for that doctype. For example,
        /// doctypeProb -0.301 with one feature of weight -0.602 and featureProb -1 gives 10^0.097 ≈
        /// 1.25, so Percent is not capped at 1. The given features must be looked up by exact Text.
        /// </summary>
        internal List<IClassificationDocType> ComputeDoctype(List<IBayesFeature> Features)
        {
            int tmpInt = 0;
            int featureCount;
            List<IClassificationDocType> retVal = new List<IClassificationDocType>();
            // With nothing trained, a single placeholder entry is returned and the loop below
            // doesn't run.
            if (this.doctypes.Count == 0)
            {
                ClassificationDocType cdd = new ClassificationDocType();

                cdd.DocType = "Dummy_Doctype: Es wurde nichts trainiert";
                cdd.Percent = 0.0001;
                retVal.Add(cdd);
            }
            for (int j = 0; j < this.doctypes.Count; j++)
            {
                featureCount = 0;
                string doctype = this.doctypes[j];
                ClassificationDocType tmpC = new ClassificationDocType();
                tmpC.DocType = doctype;
                retVal.Add(tmpC);

                tmpC.Percent = 0;

                tmpC.Percent += this.doctypeProb[j];
                List<IBayesFeature> feats = new List<IBayesFeature>();
                foreach (IBayesFeature feature in Features)
                {
                    tmpInt = this.features.BinarySearch(feature.Text);
                    if (tmpInt > -1)
                    {
                        // SetPropability returns 0 only for a zero ratio, so a zero cell means the
                        // pair was never counted; such features neither change the score nor
                        // appear in Features.
                        if (this.Gewichtsmatrix[tmpInt][j] != 0)
                        {
                            featureCount += 1;
                            tmpC.Percent += this.Gewichtsmatrix[tmpInt][j];
                            tmpC.Percent -= this.featureProb[tmpInt];
                            // The clone, not the caller's feature, receives this doctype.
                            IBayesFeature fClone = (IBayesFeature)feature.Clone();

                            feats.Add(fClone);
                            fClone.Doctype = doctype;
                        }
                    }
                }
                tmpC.Features = feats;
                tmpC.FeatureCount = featureCount;
                // Converts the log10 sum back into a ratio.
                tmpC.Percent = Math.Pow(10, tmpC.Percent);
            }
            return retVal;
        }
        /// <summary>
        /// Runs the full scoring and keeps only entries whose doctype is in validDoctypes, throwing
        /// ArgumentException when none of them is trained. Entries to drop are collected first and
        /// removed afterwards because a List can't be changed while it is being enumerated.
        /// </summary>
        internal List<IClassificationDocType> ComputeDoctype(List<IBayesFeature> Features,
            List<string> validDoctypes)
        {
            int i = 0;
            foreach (string dt in validDoctypes)
            {
                if (this.doctypes.Contains(dt)) i++;
            }
            if (i < 1) throw new ArgumentException("Argument List<string> validDoctypes in "
                    + "method DocumentMaster.Classify() has to "
                    + "contain at least one existing, trained doctype.");

            List<IClassificationDocType> all;
            List<IClassificationDocType> remove;
            all = ComputeDoctype(Features);
            remove = new List<IClassificationDocType>();
            foreach (IClassificationDocType cdd in all)
            {
                if (!validDoctypes.Contains(cdd.DocType)) remove.Add(cdd);
            }
            foreach (IClassificationDocType cdd in remove)
            {
                all.Remove(cdd);
            }
            return all;
        }
        /// <summary>
        /// Inserts the doctype at its sorted position and puts a zero at that position in every row
        /// of both matrices and in doctypeCount and doctypeProb, keeping the parallel lists
        /// aligned. Returns false for a duplicate or when an insert throws.
        /// </summary>
        internal bool AddNewDoctype(string doctype)
        {
            if (this.doctypes.Contains(doctype))
                return false;
            else
            {
                try
                {
                    int index = this.insertString(this.doctypes, doctype);
                    foreach (List<int> counts in this.featuresCount)
                    {
                        counts.Insert(index, 0);
                    }
                    foreach (List<double> counts in this.Gewichtsmatrix)
                    {
                        counts.Insert(index, 0);
                    }
                    this.doctypeCount.Insert(index, 0);
                    this.doctypeProb.Insert(index, 0);
                }
                catch
                {
                    return false;
                }
                return true;
            }
        }
        /// <summary>
        /// Inserts before the first element that compares greater and returns the position used;
        /// for example, "b" into ["a", "c"] returns 1, and a string greater than all is appended.
        /// Duplicates aren't rejected. string.CompareTo matches List.BinarySearch's default
        /// comparison, which keeps later lookups valid.
        /// </summary>
        private int insertString(List<string> theList, string theString)
        {
            int index = 0;
            bool isInserted = false;

            if (theList.Count == 0)
            {
                theList.Add(theString);
            }
            else
            {
                for (int i = 0; i < theList.Count; i++)
                {
                    if (theList[i].CompareTo(theString) > 0)
                    {
                        theList.Insert(i, theString);
                        index = i;
                        isInserted = true;
                        break;
                    }
                }
                if (!isInserted)
                {
                    theList.Add(theString);
                    index = theList.Count - 1;
                }
            }
            return index;
        }
        /// <summary>
        /// For a feature in the matrix, increments its pair count and total and refreshes that cell
        /// and featureProb. Otherwise the feature goes to the low-count store; if that call returns
        /// a counter, the feature moves into the matrix with its collected counts. The doctype
        /// column must already exist.
        /// </summary>
        internal void AddFeature(string feature, string doctype)
        {
            if (this.features.Contains(feature))
            {
                int sortedIndex = this.features.BinarySearch(feature);
                int secondIndex = this.doctypes.BinarySearch(doctype);
                // allCount is summed before the increment below, so featureProb here uses the
                // previous total. LearnFeatures recomputes it afterwards through
                // UpdateFeatureProb; LearnDataFromStorage does not.
                int allCount = 0;
                foreach(int ic in this.featureCompleteCount)
                {
                    allCount += ic;
                }
                this.featuresCount[sortedIndex][secondIndex]++;
                this.featureCompleteCount[sortedIndex]++;
                this.Gewichtsmatrix[sortedIndex][secondIndex] =
                    SetPropability(this.featuresCount[sortedIndex][secondIndex],
                        this.doctypeCount[secondIndex]);
                for (int i = 0; i < this.featureProb.Count; i++)
                {
                    this.featureProb[i] = SetPropability(this.featureCompleteCount[i],
                        allCount);
                }
            }
            else
            {
                FeatureCounter tmpFC = this.LowCountFeats.AddFeature(feature, doctype);
                if (tmpFC != null) AddFeatureCounterToMatrix(tmpFC);
                
            }

        }
        /// <summary>
        /// Adds a row for fc.Feature at its sorted position in every feature-indexed list, fills
        /// its counts for fc.Doctypes, and rescales all featureProb to the new total. Every entry
        /// of fc.Doctypes must already be in doctypes and fc.Doctypes must be sorted, since both
        /// are searched with BinarySearch and a negative index throws.
        /// </summary>
        internal void AddFeatureCounterToMatrix(FeatureCounter fc)
        {
            int index = insertString(this.features, fc.Feature);
            this.featureCompleteCount.Insert(index, fc.Count);
            int docIndex;
            int fcIndex;
            List<double> newLine = new List<double>();
            List<int> newCount = new List<int>();

            foreach (string doc in this.doctypes)
            {
                newLine.Add(0);
                newCount.Add(0);
            }

            this.Gewichtsmatrix.Insert(index, newLine);
            this.featuresCount.Insert(index, newCount);
            foreach (string doc in fc.Doctypes)
            {
                docIndex = this.doctypes.BinarySearch(doc);
                fcIndex = fc.Doctypes.BinarySearch(doc);
                this.featuresCount[index][docIndex] = fc.DoctypeCount[fcIndex];
                this.Gewichtsmatrix[index][docIndex] = 
                    SetPropability(this.featuresCount[index][docIndex],
                    this.doctypeCount[docIndex]);
            }
            this.featureProb.Insert(index, 0);
            int controlCount = 0;
            foreach (int c in this.featureCompleteCount)
            {
                controlCount += c;
            }
            for (int i = 0; i < this.featureProb.Count;i++ )
            {
                featureProb[i] = SetPropability(featureCompleteCount[i], controlCount);
            }
        }
        /// <summary>
        /// Returns log10(featureCount / countedDocuments) with fixed cases: a ratio of 0 gives 0,
        /// exactly 1 gives 0.01, and a ratio below 0.000001 becomes -6. For example, 1/4 gives
        /// -0.602, 1/2,000,000 gives -6 and 5/5 gives 0.01.
        /// </summary>
        private double SetPropability(double featureCount, double countedDocuments)
        {
             double value = featureCount / countedDocuments;

             if (value < 0.000001 && value!=0 && value != 1) return (double)-6;
             else
             {
                 if (value == 0) return (double)0;
                 else if (value == 1) return (double)0.01;
                 else return (double)System.Math.Log10(value);
             }
        }
        /// <summary>
        /// Replays the learning file: a line containing ';' is a feature;doctype pair for
        /// AddFeature, and any other line is a doctype whose document count goes up. Returns false
        /// when there is no file; otherwise it saves the store under StoreToFile and deletes the
        /// file so its lines apply once. Cells AddFeature didn't touch keep weights based on the
        /// old doctype counts until UpdateMatrix runs.
        /// </summary>
        public bool LearnDataFromStorage()
        {
            if (!File.Exists(this.learningFilePath)) return false;

            StreamReader s = new StreamReader(this.learningFilePath);
            string lRead = null;
            if (this.netStoragingStyle == StoragingStyle.StoreToFile) loadLowCountFeatures();

            while (!s.EndOfStream)
            {
                lRead = s.ReadLine();
                if (lRead.Contains<char>(';'))
                {
                    string[] param = lRead.Split(";".ToCharArray());
                    // The doctype column already exists here, added by LearnFeatures or by a
                    // preceding doctype line.
                    AddFeature(param[0], param[1]);
                }
                else
                {
                    if (!this.doctypes.Contains(lRead))
                    {
                        AddNewDoctype(lRead);
                    }
                    int indDoctype = this.doctypes.BinarySearch(lRead);
                    // The doctype count is incremented, and every doctype's probability is
                    // recomputed from the new total.
                    this.doctypeCount[indDoctype]++;
                    int docTypes = 0;
                    foreach (int i in this.doctypeCount)
                    {
                        docTypes += i;
                    }
                    for (int i = 0; i < this.doctypeProb.Count; i++)
                    {
                        this.doctypeProb[i] = SetPropability(doctypeCount[i], docTypes);
                    }
                }


            }
            if (this.netStoragingStyle == StoragingStyle.StoreToFile) saveLowCountFeatures();
            s.Close();
            File.Delete(this.learningFilePath);
            return true;
        }
        /// <summary>
        /// Walks folder, or with subfolders the list from Extensions.GetListOfFolders, and calls
        /// CreateXML for each .pdf or .tif whose lower-cased path has no .xml next to it. Returns
        /// false if any such call returns false.
        /// </summary>
        public static bool CreateXML(string folder, bool subfolders)
        {
            if (!Directory.Exists(folder)) throw new DirectoryNotFoundException(folder);
            bool retVal = true;
            List<string> pathList = new List<string>();
            if (subfolders) pathList = Extensions.GetListOfFolders(folder);
            else pathList.Add(folder);

            List<string> currentFiles = new List<string>();
            string toTest;
            foreach (string currentFolder in pathList)
            {
                currentFiles = Directory.GetFiles(currentFolder).ToList<string>();
                if (currentFiles != null) 
                {
                    foreach (string file in currentFiles)
                    {
                        // Both the extension test and the .xml lookup use the lower-cased path, so
                        // Scan.PDF is checked against scan.xml.
                        toTest = file.ToLower();
                        if (toTest.EndsWith(".pdf") || toTest.EndsWith(".tif"))
                            if (!File.Exists(toTest.Substring(0, toTest.LastIndexOf(".")) + ".xml"))
                                if (!Classifier.CreateXML(toTest)) retVal = false;
                    }
                }
            }
            return retVal;
        }
        /// <summary>
        /// Checks that path exists and ends in .tif or .pdf in any letter case, throwing
        /// FileNotFoundException or ArgumentException otherwise.
        /// </summary>
        public static bool CreateXML(string path)
        {
            if (!File.Exists(path)) throw new FileNotFoundException(path);
            string p = path.ToLower();
            if (!(p.EndsWith(".tif") || p.EndsWith(".pdf"))) throw new ArgumentException("XML can only be created to tif- and pdf-files. Method CreateXML Argument: "+ path);

            try
            {
            }
            catch
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Serializes the whole instance, adding .classifier when missing and replacing any
        /// existing file, so model becomes model.classifier. EndsWith is case-sensitive, so a name
        /// ending in .CLASSIFIER still gets the extension added.
        /// </summary>
        public void Save(string filePath)
        {
            if (!filePath.EndsWith(".classifier")) filePath = filePath + ".classifier";
            if (!System.IO.Directory.Exists(System.IO.Path.GetDirectoryName(filePath))) 
                System.IO.Directory.CreateDirectory(System.IO.Path.GetDirectoryName(filePath));

            if (File.Exists(filePath)) File.Delete(filePath);
            BinarySerializer.Serialize<Classifier>(this, filePath);
        }
        /// <summary>
        /// Saves to savePath, which only the public constructor sets.
        /// </summary>
        public void Save()
        {
            if (!System.IO.Directory.Exists(System.IO.Path.GetDirectoryName(savePath)))
                System.IO.Directory.CreateDirectory(System.IO.Path.GetDirectoryName(savePath));
            this.Save(this.savePath);
        }

        #endregion


    }

    /// <summary>
    /// Serializable holder for the values passed to its constructor; MultiTime isn't set there and
    /// stays 0.
    /// </summary>
    [Serializable]
    public class Testergebnis
    {
        public double ProzentErkannt;
        public double CountErkannt;
        public long Time;
        public long MultiTime = 0;
        public string DocType;

        public Testergebnis(double prozentErkannt, double countErkannt, long time, string docType)
        {
            ProzentErkannt = prozentErkannt;
            CountErkannt = countErkannt;
            Time = time;
            DocType = docType;
        }
    }
}

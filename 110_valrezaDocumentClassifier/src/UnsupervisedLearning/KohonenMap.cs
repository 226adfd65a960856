/*
 * Builds a square self-organizing map over document feature vectors, trains it, and uses it to
 * group documents and classify new ones. The constructors read each document's feature vector and
 * filter out rare features, optionally features starting with "FirstPageFeature", and for submaps
 * a further percentage-based set. They then fix the sorted feature list that defines the vector
 * layout and create the grid nodes. LearnUnsupervised trains the weights through
 * CalculateWinnerNode and GetNeighborhoodOfNode, then SortFeatureNodes fills each node's learning
 * data. CreateSubmap needs that data to retrain a node's documents in a child map. Classify and
 * CollectAllEndNodes walk that parent/submap tree.
 */
using System;
using System.Collections.Generic;
using System.IO;
using valreza.DocumentClassifier.Data;

namespace valreza.DocumentClassifier.UnsupervisedLearning
{
    [Serializable]
    public class KohonenMap : INodeSort, ILearningUnsupervised
    {
        #region Fields

        /// <summary>
        /// Map that owns the node this map was created for; null for the root. CreateSubmap sets it
        /// after training the child.
        /// </summary>
        private KohonenMap parent = null;

        private int percent;

        /// <summary>
        /// Total node count of this map plus all its submaps, increased by CreateSubmap for this
        /// map and every ancestor.
        /// </summary>
        private int nodeCount;

        private List<string> files;

        private bool resultFolderExists;

        private bool firstPageFeature;

        private int minorFeatures;

        /// <summary>
        /// Distinct feature texts of all stimuli in sorted order; its order defines the index of
        /// each weight and vector component.
        /// </summary>
        private List<string> validFeatures;

        private string trainingDataPath;

        /// <summary>
        /// Training vectors after all feature filtering; SortFeatureNodes reorders this list in
        /// place.
        /// </summary>
        private List<FeatureInputVektor> stimuli;

        private List<KohonenMapNode> nodes;

        private int squareSize;

        /// <summary>
        /// Grid lookup by (x, y); holds the same node objects as nodes, which lists them row by
        /// row.
        /// </summary>
        private KohonenMapNode[,] indexMap;

        private bool firstPage;

        /// <summary>
        /// Training length used by the radius and learn-rate schedules; LearnUnsupervised assigns
        /// it directly, bypassing the minimum of 3 in the Iterations setter.
        /// </summary>
        private int iterations;

        private int aktuelleIteration = 0;

        #endregion

        #region Properties

        public int Percent
        {
            get { return percent; }
            set { percent = value; }
        }

        public KohonenMap Parent
        {
            get { return parent; }
            set { parent = value; }
        }

        public int NodeCount
        {
            get { return nodeCount; }
            set { nodeCount = value; }
        }

        public List<string> Files
        {
            get { return files; }
            set { files = value; }
        }

        public bool ResultFolderExists
        {
            get { return resultFolderExists; }
            set { resultFolderExists = value; }
        }

        public bool FirstPageFeature
        {
            get { return firstPageFeature; }
            set { firstPageFeature = value; }
        }

        public int MinorFeatures
        {
            get { return minorFeatures; }
            set { minorFeatures = value; }
        }

        /// <summary>
        /// Only acts when the node belongs to this map, has no submap yet and has a non-empty
        /// LearningDatabase; otherwise it returns null and changes nothing.
        /// </summary>
        public KohonenMap CreateSubmap(KohonenMapNode node)
        {
            if (node != null)
            {
                if (node.SubMap == null)
                {
                    if ((nodes.Contains(node)) && (node.LearningDatabase != null && node.LearningDatabase.Count != 0))
                    {
                        // The child map uses the same grid size and is built from the node's files
                        // with subMap set to true, so it also drops the features chosen by
                        // Percent. The child does not rebuild the feature register.
                        KohonenMap toReturn = new KohonenMap(squareSize, node.LearningDatabase, firstPage, minorFeatures, firstPageFeature, false, true, percent);
                        // Training also runs SortFeatureNodes, so the child's nodes get their own
                        // LearningDatabase and can be split again.
                        toReturn.LearnUnsupervised();
                        toReturn.Parent = this;
                        node.SubMap = toReturn;
                        // A node with a submap is marked not valid; Classify descends into the
                        // submap before it reaches the Valid check.
                        node.Valid = false;
                        KohonenMap map = this;
                        // Example with squareSize 3: the root starts at 9 nodes, becomes 18 after
                        // one submap, and a submap of that submap adds 9 to both the child and the
                        // root.
                        int i = this.squareSize * this.squareSize;
                        while (map != null)
                        {
                            map.nodeCount += i;
                            map = map.parent;
                        }
                        return toReturn;
                    }
                }
            }
            return null;
        }

        public KohonenMap CreateSubmap(KohonenMapNode node, string path)
        {
            KohonenMap map = this.CreateSubmap(node);
            // Folder sorting runs even when CreateSubmap returned null.
            this.SortNodesToFolder(path);
            return map;
        }

        public List<string> ValidFeaturesSorted
        {
            get { return validFeatures; }
            set { validFeatures = value; }
        }

        public string TrainingDataPath
        {
            get { return trainingDataPath; }
        }

        public void CreateValidFeatureList(List<FeatureInputVektor> allNodes)
        {
            this.validFeatures = new List<string>();
            foreach (FeatureInputVektor featureNode in allNodes)
            {
                foreach (IBayesFeature feature in featureNode.FeatureList)
                {
                    // Contains is a linear search, so building the list is quadratic in the number
                    // of distinct features.
                    if (!this.validFeatures.Contains(feature.Text)) this.validFeatures.Add(feature.Text);
                }
            }
            this.validFeatures.Sort();
        }

        /// <summary>
        /// Searches the folder and, when subDirs is set, only its direct subfolders, because
        /// Directory.GetDirectories without options is not recursive. Only files ending in ".tif",
        /// in any letter case, are returned.
        /// </summary>
        public List<string> GetFileNamesForDataPool(string trainingDataPath, bool subDirs)
        {
            if (!Directory.Exists(trainingDataPath)) throw new DirectoryNotFoundException(trainingDataPath);
            List<string> searchFolder = new List<string>();
            searchFolder.Add(trainingDataPath);
            if (subDirs) searchFolder.AddRange(Directory.GetDirectories(trainingDataPath));
            List<string> files = new List<string>();
            String helpString;
            foreach (string folder in searchFolder)
            {
                foreach (string file in Directory.GetFiles(folder))
                {
                    helpString = file.ToLower();
                    if (helpString.EndsWith(".tif")) files.Add(file);
                }
            }
            return files;
        }

        #endregion

        #region Konstruktoren

        /// <summary>
        /// Builds the map from an explicit file list; an empty list yields no stimuli, an empty
        /// feature list and zero-length node weights.
        /// </summary>
        public KohonenMap(int squareSize, List<string> fileDataBase, bool firstPage, int minorFeatures, bool firstPageFeature, bool createValidList, bool subMap, int percentForSubMaps)
        {
            this.Files = fileDataBase;
            this.Percent = percentForSubMaps;
            this.nodeCount = squareSize * squareSize;
            this.minorFeatures = minorFeatures;
            this.firstPageFeature = firstPageFeature;
            // The check happens after some fields are already assigned, so a failed construction
            // leaves no usable object.
            if (squareSize < 3) throw new Exception("Eine Kohonenkarte braucht mindestens 9 Nodes.");
            this.FirstPage = firstPage;
            this.squareSize = squareSize;
            List<FeatureInputVektor> vectors = Tools.ExtractFeaturesFromFileList(fileDataBase, firstPage);
            List<FeatureCount> featureCount = Tools.ReadFeaturesFromFileList(fileDataBase, firstPage);
            List<string> helpStringList = new List<string>();
            // Only a root map normally asks for this; CreateSubmap passes false.
            if (createValidList) Tools.CreateFeatureRegister(vectors);

            foreach (FeatureCount helpCount in featureCount)
            {
                // A feature occurring at most minorFeatures times is dropped from every vector;
                // for example, with minorFeatures 1 any feature counted only once is removed.
                if (helpCount.Count <= minorFeatures) helpStringList.Add(helpCount.Feature);
            }

            // Matches are collected first and removed afterwards, because removing from
            // FeatureList inside its own foreach would throw InvalidOperationException.
            List<IBayesFeature> toRemove = new List<IBayesFeature>();
            foreach (FeatureInputVektor helpVector in vectors)
            {
                foreach (IBayesFeature feature in helpVector.FeatureList)
                {
                    if (helpStringList.Contains(feature.Text)) toRemove.Add(feature);
                }
                foreach (BayesFeature feature in toRemove)
                {
                    helpVector.FeatureList.Remove(feature);
                }
                toRemove.Clear();
            }

            toRemove.Clear();

            if (!firstPageFeature)
            {
                foreach (FeatureInputVektor helpVector in vectors)
                {
                    foreach (IBayesFeature feature in helpVector.FeatureList)
                    {
                        if (feature.Text.StartsWith("FirstPageFeature")) toRemove.Add(feature);
                    }
                    foreach (IBayesFeature feature in toRemove)
                    {
                        helpVector.FeatureList.Remove(feature);
                    }
                    toRemove.Clear();
                }
            }

            if (subMap) //hier werden alle top featureValues entfernt
            {
                // Uses the percent field, which was set from percentForSubMaps above.
                List<string> featuresToRemove = Tools.GetFeaturesByPercentFileList(fileDataBase, firstPage, percent);
                foreach (FeatureInputVektor helpVector in vectors)
                {
                    foreach (IBayesFeature feature in helpVector.FeatureList)
                    {
                        if (featuresToRemove.Contains(feature.Text)) toRemove.Add(feature);
                    }
                    foreach (IBayesFeature feature in toRemove)
                    {
                        helpVector.FeatureList.Remove(feature);
                    }
                    toRemove.Clear();
                }
            }

            // The valid list is built only after all filtering, so node weights and vectors cover
            // exactly the remaining features.
            CreateValidFeatureList(vectors);
            stimuli = vectors;
            // Placeholder value; LearnUnsupervised replaces it with four times the stimulus count.
            this.Iterations = 200;
            Nodes = new List<KohonenMapNode>();
            indexMap = new KohonenMapNode[squareSize, squareSize];
            int counter = 0;
            for (int i = 0; i < squareSize; i++)
            {
                for (int j = 0; j < squareSize; j++)
                {
                    // Nodes are named by their row-major index, i * squareSize + j, so names are
                    // "0" to squareSize²-1 and restart at "0" in every submap.
                    indexMap[i, j] = new KohonenMapNode(i, j, validFeatures, counter.ToString(), this);
                    this.Nodes.Add(indexMap[i, j]);
                    counter++;
                }
            }
            foreach (FeatureInputVektor helpVector in stimuli)
            {
                // The created object is not stored.
                new KohonenVector(helpVector, true, validFeatures);
            }
        }

        /// <summary>
        /// Same pipeline as the file-list constructor, except that the files come from
        /// GetFileNamesForDataPool, which throws DirectoryNotFoundException for a missing path.
        /// </summary>
        public KohonenMap(int squareSize, string path, bool subDirs, bool firstPage, int minorFeatures, bool firstPageFeature, bool createValidList, bool subMap, int percentForSubMaps)
        {
            List<string> fileDataBase = this.GetFileNamesForDataPool(path, subDirs);
            this.Files = fileDataBase;
            this.Percent = percentForSubMaps;
            this.nodeCount = squareSize * squareSize;
            this.minorFeatures = minorFeatures;
            this.firstPageFeature = firstPageFeature;
            if (squareSize < 3) throw new Exception("Eine Kohonenkarte braucht mindestens 9 Nodes.");
            this.FirstPage = firstPage;
            this.squareSize = squareSize;
            List<FeatureInputVektor> vectors = Tools.ExtractFeaturesFromFileList(fileDataBase, firstPage);
            List<FeatureCount> featureCount = Tools.ReadFeaturesFromFileList(fileDataBase, firstPage);
            List<string> helpStringList = new List<string>();
            if (createValidList) Tools.CreateFeatureRegister(vectors);

            foreach (FeatureCount helpCount in featureCount)
            {
                if (helpCount.Count <= minorFeatures) helpStringList.Add(helpCount.Feature);
            }

            List<IBayesFeature> toRemove = new List<IBayesFeature>();
            foreach (FeatureInputVektor helpVector in vectors)
            {
                foreach (IBayesFeature feature in helpVector.FeatureList)
                {
                    if (helpStringList.Contains(feature.Text)) toRemove.Add(feature);
                }
                foreach (BayesFeature feature in toRemove)
                {
                    helpVector.FeatureList.Remove(feature);
                }
                toRemove.Clear();
            }

            toRemove.Clear();

            if (!firstPageFeature)
            {
                foreach (FeatureInputVektor helpVector in vectors)
                {
                    foreach (IBayesFeature feature in helpVector.FeatureList)
                    {
                        if (feature.Text.StartsWith("FirstPageFeature")) toRemove.Add(feature);
                    }
                    foreach (IBayesFeature feature in toRemove)
                    {
                        helpVector.FeatureList.Remove(feature);
                    }
                    toRemove.Clear();
                }
            }

            if (subMap) //hier werden alle top featureValues entfernt
            {
                List<string> featuresToRemove = Tools.GetFeaturesByPercentFileList(fileDataBase, firstPage, percent);
                foreach (FeatureInputVektor helpVector in vectors)
                {
                    foreach (IBayesFeature feature in helpVector.FeatureList)
                    {
                        if (featuresToRemove.Contains(feature.Text)) toRemove.Add(feature);
                    }
                    foreach (IBayesFeature feature in toRemove)
                    {
                        helpVector.FeatureList.Remove(feature);
                    }
                    toRemove.Clear();
                }
            }

            CreateValidFeatureList(vectors);
            stimuli = vectors;
            this.Iterations = 200;
            Nodes = new List<KohonenMapNode>();
            indexMap = new KohonenMapNode[squareSize, squareSize];
            int counter = 0;
            for (int i = 0; i < squareSize; i++)
            {
                for (int j = 0; j < squareSize; j++)
                {
                    indexMap[i, j] = new KohonenMapNode(i, j, validFeatures, counter.ToString(), this);
                    this.Nodes.Add(indexMap[i, j]);
                    counter++;
                }
            }
            foreach (FeatureInputVektor helpVector in stimuli)
            {
                new KohonenVector(helpVector, true, validFeatures);
            }
        }

        #endregion

        #region public Methoden

        /// <summary>
        /// Only paths ending exactly in ".features" are read, and only their first vector is used.
        /// Any other path returns the failure text.
        /// </summary>
        public string Classify(string path)
        {
            string ret = "Klassifizierung fehlgeschlagen.";
            List<FeatureInputVektor> vectors = null;
            if (path.EndsWith(".features"))
            {
                vectors = Tools.ExtractFeatureNodeFromFile(path, true);
                if (vectors.Count > 0)
                {
                    new KohonenVector(vectors[0], true, validFeatures);
                }
                else return "Nicht klassifizierbar: Keine Merkmale gefunden.";
            }
            if (vectors != null)
            {
                bool isMap = false;
                KohonenMap subMap = this;
                KohonenMapNode node;
                // Descends from this map through the submap of each winner until it reaches a
                // winner without a submap. The leaf result is prefixed "trash:" if Trash is set,
                // otherwise "Invalid_Type:" if the node is not Valid, and is the plain node name
                // otherwise.
                while (!isMap)
                {
                    node = subMap.CalculateWinnerNode(vectors[0]);
                    if (node.SubMap != null) subMap = node.SubMap;
                    else
                    {
                        if (!node.Trash)
                        {
                            if (node.Valid) return node.Name;
                            else return "Invalid_Type:" + node.Name;
                        }
                        else return "trash:" + node.Name;
                    }
                }
            }
            return ret;
        }

        #endregion

        #region Kohonen-Algorithmus

        public List<FeatureInputVektor> Stimuli
        {
            get { return stimuli; }
        }

        public List<KohonenMapNode> Nodes
        {
            get { return nodes; }
            set { nodes = value; }
        }

        public int SquareSize
        {
            get { return squareSize; }
            set { squareSize = value; }
        }

        public KohonenMapNode this[int x, int y]
        {
            get { return indexMap[x, y]; }
            set { indexMap[x, y] = value; }
        }

        public bool FirstPage
        {
            get { return firstPage; }
            set { firstPage = value; }
        }

        public int Iterations
        {
            get { return iterations; }
            set
            {
                // Values below 3 are stored as 3.
                if (value >= 3) iterations = value; else iterations = 3;
            }
        }

        /// <summary>
        /// Linear scan over nodes using the weight vector's Distance. The strict comparison keeps
        /// the earliest node in list order on ties, so results are repeatable.
        /// </summary>
        public KohonenMapNode CalculateWinnerNode(FeatureInputVektor stimulus)
        {
            double[] distanceVector = new double[nodes.Count];
            for (int i = 0; i < nodes.Count; i++)
            {
                distanceVector[i] = nodes[i].Weights.Distance(stimulus.Vector);
            }
            double minValue = distanceVector[0];
            int minIndex = 0;
            for (int j = 0; j < distanceVector.Length; j++)
            {
                if (distanceVector[j] < minValue)
                {
                    minValue = distanceVector[j];
                    minIndex = j;
                }
            }
            return nodes[minIndex];
        }

        /// <summary>
        /// The schedule is based on iterations T and mapSize m. The value is m up to T/3, falls
        /// linearly from m at T/3 to 2 at 2T/3, stays 2 until T, and is 0 outside [0, T). The value
        /// returned is half of that. Example with squareSize 5: the radius is 2.5 early and 1 late.
        /// </summary>
        public double GetNeighborhoodRadius(int iteration)
        {
            double ret = 0;
            double mapSize = squareSize;
            double learnStepCount = iterations;
            if (iteration >= 0 && iteration <= learnStepCount * 0.33333333) ret = mapSize;
            // Linear segment checked at its ends: at iteration T/3 it gives (2-m)+2m-2 = m, and at
            // 2T/3 it gives 2(2-m)+2m-2 = 2.
            if (iteration > learnStepCount * 0.33333333 && iteration <= learnStepCount * 0.66666666) ret = ((2 - mapSize) / (0.33333333 * learnStepCount)) * iteration + (2 * mapSize) - 2;
            if (iteration > learnStepCount * 0.66666666 && iteration < learnStepCount) ret = 2;
            if (iteration >= learnStepCount || iteration < 0) ret = 0;
            return ret / 2;
        }

        /// <summary>
        /// Returns 1 for the first third of training, then -iteration/T + 1 until T, and 0
        /// otherwise. Example with T = 300: iteration 99 gives 1, iteration 150 gives 0.5 and
        /// iteration 299 gives about 0.003.
        /// </summary>
        public double GetLearnrate(int iteration)
        {
            double ret = 0;
            if (iteration >= 0 && iteration < (0.33333333 * iterations)) return 1;
            else
            {
                if (iteration >= 0.33333333 * iterations && iteration < iterations) { ret = ((-1d) / iterations) * iteration + 1; };
                return ret;
            }
        }

        /// <summary>
        /// Returns 1 at distance 0, returns 1 - 0.8/radius for any distance strictly between 0 and
        /// the radius, and returns 0 otherwise. Example with radius 2.5: every non-winner inside
        /// the radius gets 0.68.
        /// </summary>
        public double GetNeighborhoodDistanceRelevance(double distance, double neighborhoodRadius)
        {
            double ret = 0;
            if (distance == 0) return 1;
            else
            {
                if (distance > 0 && distance < neighborhoodRadius) ret = (-1) * (0.8 / neighborhoodRadius) + 1;
                return ret;
            }
        }

        /// <summary>
        /// Computes a neighborhood that wraps around the grid edges. Every node is shifted
        /// cyclically so that the winner lands on the centre cell (squareSize-1)/2, and the
        /// distance to that centre is measured. squareSize of at least 3 guarantees a centre of at
        /// least 1.
        /// </summary>
        public List<KohonenMapNode> GetNeighborhoodOfNode(KohonenMapNode winnerNode, int iteration)
        {
            int mittelpunkt = (SquareSize - 1) / 2;
            if (!(mittelpunkt > 0)) throw new Exception("Seltsamer Fehler: Diese Exception sollte eigentlich nie auftreten! Mitte ist kleiner oder gleich Null.");
            List<KohonenMapNode> neighborhood = new List<KohonenMapNode>();
            // Since |delta| is less than squareSize, a single wrap below always brings a shifted
            // coordinate back into range.
            int deltaX = mittelpunkt - winnerNode.X;
            int deltaY = mittelpunkt - winnerNode.Y;
            int help;
            
            double distance;
            double distanceX;
            double distanceY;
            double neighborhoodRadius = GetNeighborhoodRadius(iteration);
            foreach (KohonenMapNode helpNode in nodes)
            {
                helpNode.OldX = helpNode.X;
                helpNode.OldY = helpNode.Y;
                help = helpNode.OldX + deltaX;
                if (help < 0) helpNode.X = squareSize + help;
                // Example on a 5x5 grid with the winner at (0,0): deltaX is 2, so node (4,0)
                // shifts to x = 6 - 5 = 1. Its distance to the centre 2 is 1, so it counts as
                // adjacent across the edge.
                if (help >= 0 && help < squareSize) helpNode.X = help;
                if (help >= squareSize) helpNode.X = help - squareSize;
                help = helpNode.OldY + deltaY;
                if (help < 0) helpNode.Y = squareSize + help;
                if (help >= 0 && help < squareSize) helpNode.Y = help;
                if (help >= squareSize) helpNode.Y = help - squareSize;
                distanceX = Math.Abs((double)mittelpunkt - (double)helpNode.X);
                distanceY = Math.Abs((double)mittelpunkt - (double)helpNode.Y);
                distance = 0;
                // For axis-aligned offsets this gives the same value as the Euclidean formula
                // below.
                if ((distanceX == 0 || distanceY == 0))
                {
                    if (distanceX == 0) distance = distanceY;
                    if (distanceY == 0) distance = distanceX;
                }
                else
                {
                    distance = Math.Sqrt((distanceX * distanceX) + (distanceY * distanceY));
                }
                // Stored on every node, not only neighbors; LearnUnsupervised reads it right after
                // this call, so the call order matters.
                helpNode.DistanceToWinner = distance;
                if (distance <= neighborhoodRadius)
                {
                    neighborhood.Add(helpNode);
                }
                // X and Y are changed only temporarily and restored here; indexMap is never
                // touched.
                helpNode.X = helpNode.OldX;
                helpNode.Y = helpNode.OldY;
            }
            return neighborhood;
        }

        /// <summary>
        /// Runs four passes over the stimuli in list order, so an empty stimulus list means no
        /// training. Each step moves every neighborhood node's weights toward the current stimulus:
        /// w += rate * (x - w). The winner always has distance 0 and gets the full learn rate.
        /// </summary>
        public void LearnUnsupervised()
        {
            double currentLearnRate = 0;
            iterations = stimuli.Count * 4;
            int stimulusPointer = 0;
            aktuelleIteration = 0;
            while (aktuelleIteration < iterations)
            {
                if (stimulusPointer >= stimuli.Count) stimulusPointer = 0;
                KohonenMapNode winnerNode = this.CalculateWinnerNode(stimuli[stimulusPointer]);
                List<KohonenMapNode> neighborhood = this.GetNeighborhoodOfNode(winnerNode, aktuelleIteration);
                foreach (KohonenMapNode node in neighborhood)
                {
                    currentLearnRate = GetLearnrate(aktuelleIteration) * GetNeighborhoodDistanceRelevance(node.DistanceToWinner, GetNeighborhoodRadius(aktuelleIteration));
                    for (int i = 0; i < node.Weights.Length; i++)
                    {
                        node.Weights[i] = node.Weights[i] + (currentLearnRate * (stimuli[stimulusPointer].Vector[i] - node.Weights[i]));
                    }
                }
                aktuelleIteration++;
                stimulusPointer++;
            }
            // Assigns every stimulus to its final winner, which fills each node's LearningDatabase
            // and LearningVektors for later submap creation and node merging.
            SortFeatureNodes(stimuli);
        }

        /// <summary>
        /// Returns one list per node in nodes order, including empty lists for nodes that won
        /// nothing. It also sets each vector's association and distances and each node's learning
        /// data. Assigned vectors are removed from toSort after each node and re-added at the end,
        /// so the caller's list ends up grouped by node.
        /// </summary>
        public List<List<FeatureInputVektor>> SortFeatureNodes(List<FeatureInputVektor> toSort)
        {
            List<List<FeatureInputVektor>> sortedFeatures = new List<List<FeatureInputVektor>>();
            List<FeatureInputVektor> nodeList = new List<FeatureInputVektor>();
            List<FeatureInputVektor> assotiated = new List<FeatureInputVektor>();
            foreach (KohonenMapNode node in nodes)
            {
                nodeList = new List<FeatureInputVektor>();
                foreach (FeatureInputVektor vector in toSort)
                {
                    // Recomputes the winner for every node-vector pair, so the cost is nodes² ×
                    // vectors distance computations.
                    if (this.CalculateWinnerNode(vector) == node)
                    {
                        vector.AssotiatedWith = node;
                        nodeList.Add(vector);
                        assotiated.Add(vector);
                    }
                }
                sortedFeatures.Add(nodeList);
                List<string> fileList = new List<string>();
                List<FeatureInputVektor> serVectorListe = new List<FeatureInputVektor>();
                foreach (FeatureInputVektor nodeVector in nodeList)
                {
                    fileList.Add(nodeVector.FileName);
                    serVectorListe.Add(nodeVector);
                    nodeVector.DistanceToAssotiatedNode = node.Weights.Distance(nodeVector.Vector);
                    nodeVector.PercentDistanceToAssotiatedNode = node.Weights.PercentDistance(nodeVector.Vector);
                }
                node.AssotiatedStimuli = fileList;
                node.AssotiatedVectors = serVectorListe;
                node.LearningDatabase = fileList;
                node.LearningVektors = serVectorListe;
                foreach (FeatureInputVektor toRemove in assotiated)
                {
                    toSort.Remove(toRemove);
                }
                assotiated.Clear();
            }
            foreach (List<FeatureInputVektor> liste in sortedFeatures)
            {
                foreach (FeatureInputVektor stuff in liste)
                {
                    toSort.Add(stuff);
                }
            }
            return sortedFeatures;
        }

        /// <summary>
        /// Same grouping as SortFeatureNodes, but returns NodeSort pairs and does not overwrite
        /// LearningDatabase, LearningVektors or the percent distance.
        /// </summary>
        public List<NodeSort> SortFeatureNodesListed(List<FeatureInputVektor> toSort)
        {
            List<NodeSort> sortedFeatures = new List<NodeSort>();
            List<FeatureInputVektor> nodeList = new List<FeatureInputVektor>();
            List<FeatureInputVektor> assotiated = new List<FeatureInputVektor>();
            foreach (KohonenMapNode node in nodes)
            {
                nodeList = new List<FeatureInputVektor>();
                foreach (FeatureInputVektor vector in toSort)
                {
                    if (this.CalculateWinnerNode(vector) == node)
                    {
                        vector.AssotiatedWith = node;
                        nodeList.Add(vector);
                        assotiated.Add(vector);
                    }
                }
                // For a non-empty group the recomputed winner is the current node, because the
                // weights have not changed. An empty group gets a null node.
                if (nodeList.Count != 0)
                    sortedFeatures.Add(new NodeSort(CalculateWinnerNode(nodeList[0]), nodeList));
                else
                    sortedFeatures.Add(new NodeSort(null, nodeList));
                List<string> fileList = new List<string>();
                List<FeatureInputVektor> serVectorListe = new List<FeatureInputVektor>();
                foreach (FeatureInputVektor nodeVector in nodeList)
                {
                    fileList.Add(nodeVector.FileName);
                    serVectorListe.Add(nodeVector);
                    nodeVector.DistanceToAssotiatedNode = node.Weights.Distance(nodeVector.Vector);
                }
                node.AssotiatedStimuli = fileList;
                node.AssotiatedVectors = serVectorListe;
                foreach (FeatureInputVektor toRemove in assotiated)
                {
                    toSort.Remove(toRemove);
                }
                assotiated.Clear();
            }
            foreach (NodeSort liste in sortedFeatures)
            {
                foreach (FeatureInputVektor stuff in liste.Assotiated)
                {
                    toSort.Add(stuff);
                }
            }
            return sortedFeatures;
        }

        /// <summary>
        /// Creates one subfolder per end node that has learning data and copies each of its
        /// existing files there with Tools.CopyAllRelevantFiles. Files that no longer exist are
        /// skipped, and Folder is set only when at least one file was copied.
        /// </summary>
        public void SortNodesToFolder(string folder)
        {
            if (!Directory.Exists(folder)) Directory.CreateDirectory(folder);
            if (!folder.EndsWith(@"\")) folder = folder + @"\";
            string nodeName;
            string helpString;
            List<KohonenMapNode> endNodes = this.CollectAllEndNodes();
            foreach (KohonenMapNode node in endNodes)
            {
                if (node.LearningDatabase != null)
                {
                    if (node.LearningDatabase.Count != 0)
                    {
                        nodeName = node.Name;
                        if (!Directory.Exists(folder + nodeName + @"\")) Directory.CreateDirectory(folder + nodeName + @"\");
                        foreach (string file in node.LearningDatabase)
                        {
                            if (File.Exists(file))
                            {
                                helpString = folder + nodeName + @"\";
                                Tools.CopyAllRelevantFiles(file, helpString);
                                node.Folder = helpString;
                            }
                        }
                    }

                }
            }
        }

        public List<KohonenMapNode> CollectAllEndNodes()
        {
            KohonenMap thisMap = this;
            while (thisMap.Parent != null)
            {
                thisMap = thisMap.Parent;
            }
            List<KohonenMapNode> rootList = new List<KohonenMapNode>();
            List<KohonenMapNode> retList = new List<KohonenMapNode>();
            List<KohonenMapNode> toRemove = new List<KohonenMapNode>();
            List<KohonenMapNode> toAdd = new List<KohonenMapNode>();
            // Breadth-first expansion starting from this map's nodes: nodes with no submap and no
            // Reroute flag are collected, rerouted nodes are dropped, and nodes with a submap are
            // replaced by that submap's nodes.
            foreach (KohonenMapNode head in this.nodes)
            {
                rootList.Add(head);
            }
            while (rootList.Count != 0)
            {
                foreach (KohonenMapNode node in rootList)
                {
                    // Reroute is tested first, so a rerouted node is dropped even if it has a
                    // submap.
                    if (!node.Reroute && node.SubMap == null)
                    {
                        retList.Add(node);
                        toRemove.Add(node);
                    }
                    else
                    {
                        if (node.Reroute) toRemove.Add(node);
                        else
                        {
                            toRemove.Add(node);
                            foreach (KohonenMapNode newNode in node.SubMap.nodes)
                            {
                                toAdd.Add(newNode);
                            }
                        }
                    }
                }
                // Removals and additions are buffered because changing rootList inside its foreach
                // would throw.
                foreach (KohonenMapNode node in toRemove)
                {
                    rootList.Remove(node);
                }
                foreach (KohonenMapNode node in toAdd)
                {
                    rootList.Add(node);
                }
                toRemove.Clear();
                toAdd.Clear();
            }

            return retList;
        }

        /// <summary>
        /// Groups the given vectors with SortFeatureNodesListed, which reorders the caller's list,
        /// and copies each group's files into a folder named after its node. Empty groups have a
        /// null node and are skipped.
        /// </summary>
        public void SortVectorsToFolder(string folder, List<FeatureInputVektor> vectors)
        {
            if (!Directory.Exists(folder)) Directory.CreateDirectory(folder);
            if (!folder.EndsWith(@"\")) folder = folder + @"\";
            List<NodeSort> pairList = this.SortFeatureNodesListed(vectors);
            string nodeFolder;
            foreach (NodeSort helpPair in pairList)
            {
                if (helpPair.Node == null) continue;
                nodeFolder = folder + helpPair.Node.Name;
                if (helpPair.Assotiated != null)
                {
                    if (helpPair.Assotiated.Count != 0)
                    {
                        if (!Directory.Exists(nodeFolder)) Directory.CreateDirectory(nodeFolder);
                        foreach (FeatureInputVektor vector in helpPair.Assotiated)
                        {
                            Tools.CopyAllRelevantFiles(vector.FileName, nodeFolder + @"\");
                        }
                    }
                }
            }
        }
        #endregion
    }
}

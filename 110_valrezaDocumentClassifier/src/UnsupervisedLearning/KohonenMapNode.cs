/*
 * Represents one cell of a KohonenMap: its grid position, weight vector, the documents assigned to
 * it, an optional submap, and the flags and links used when nodes are merged. KohonenMap sets the
 * learning lists through SortFeatureNodes and uses OldX, OldY and DistanceToWinner as scratch
 * state while computing neighborhoods. AdoptNode and FuseNodeTo merge one node's learning data
 * into another and mark the source rerouted and invalid. CollectAllEndNodes then skips that
 * source, and Classify reports it with the "Invalid_Type:" prefix.
 */
using System;
using System.Collections.Generic;

namespace valreza.DocumentClassifier.UnsupervisedLearning
{
    [Serializable]
    public class KohonenMapNode
    {
        #region Fields

        private string name;

        private string folder = null;

        private KohonenVector vector;

        private List<FeatureInputVektor> assotiatedVectors;

        private List<FeatureInputVektor> learningVektors;

        private List<string> learningDataBase;

        private List<string> assotiatedStimuli;

        private double distanceToWinner;

        /// <summary>
        /// Holds the real coordinates while KohonenMap.GetNeighborhoodOfNode temporarily shifts X
        /// and Y.
        /// </summary>
        private int oldY;

        private int oldX;

        private int x;

        private int y;

        private KohonenMap subMap = null;

        private KohonenMap parent;

        /// <summary>
        /// When set, CollectAllEndNodes drops this node; it is set when the node's data has been
        /// merged into another node.
        /// </summary>
        private bool reroute = false;

        private bool valid = false;

        /// <summary>
        /// Node whose learning data absorbed this one, set only by AdoptNode.
        /// </summary>
        private KohonenMapNode linkedTo = null;

        private List<KohonenMapNode> linkedToThisNode = new List<KohonenMapNode>();

        private bool trash = false;

        #endregion

        #region Properties

        public string Name
        {
            get { return name; }
            set { name = value; }
        }

        public string Folder
        {
            get { return folder; }
            set { folder = value; }
        }

        public KohonenMap SubMap
        {
            get { return subMap; }
            set { subMap = value; }
        }

        public bool Reroute
        {
            get { return reroute; }
            set { reroute = value; }
        }

        public bool Valid
        {
            get { return valid; }
            set { valid = value; }
        }

        /// <summary>
        /// Beinhaltet den Vektor, der die einzelnen Bayes-Features der Knoten darstellt.
        /// </summary>
        public KohonenVector Weights
        {
            get { return vector; }
            set { vector = value; }
        }

        /// <summary>
        /// Beinhaltet alle Vektoren, die diesem Knoten zugewiesen wurden.
        /// </summary>
        public List<FeatureInputVektor> AssotiatedVectors
        {
            get { return assotiatedVectors; }
            set { assotiatedVectors = value; }
        }

        /// <summary>
        /// Alle Vektoren, die als Lernvektoren benutzt werden sollen. In der Regel diejenigen Dokumente, die diesem Knoten am aehnlichsten sind.
        /// </summary>
        public List<FeatureInputVektor> LearningVektors
        {
            get { return learningVektors; }
            set { learningVektors = value; }
        }

        /// <summary>
        /// Datenbank der Lernvektoren.
        /// </summary>
        public List<string> LearningDatabase
        {
            get { return learningDataBase; }
            set { learningDataBase = value; }
        }

        public List<string> AssotiatedStimuli
        {
            get { return assotiatedStimuli; }
            set { assotiatedStimuli = value; }
        }

        public KohonenMapNode LinkedTo
        {
            get { return linkedTo; }
            set { linkedTo = value; }
        }

        public List<KohonenMapNode> LinkedToThisNode
        {
            get { return linkedToThisNode; }
            set { linkedToThisNode = value; }
        }

        public double DistanceToWinner
        {
            get { return distanceToWinner; }
            set { distanceToWinner = value; }
        }

        public int OldY
        {
            get { return oldY; }
            set { oldY = value; }
        }

        public int OldX
        {
            get { return oldX; }
            set { oldX = value; }
        }

        public int X
        {
            get { return x; }
            set { x = value; }
        }

        public int Y
        {
            get { return y; }
            set { y = value; }
        }

        public bool Trash
        {
            get { return trash; }
            set { trash = value; }
        }

        public KohonenMap Parent
        {
            get { return parent; }
            set { parent = value; }
        }

        #endregion

        #region Konstruktoren

        /// <summary>
        /// Uses the given weights, which must have one component per valid feature; a null feature
        /// list throws before any field is set.
        /// </summary>
        public KohonenMapNode(KohonenVector weights, int x, int y, List<string> validFeaturesSorted, string name, KohonenMap parent)
        {
            if (validFeaturesSorted != null)
            {
                if (weights.Length != validFeaturesSorted.Count) throw new Exception("Die Laenge des Vektors entspricht nicht der Anzahl der zugelassenen Features.");
                Weights = weights;
                X = x;
                Y = y;
                this.DistanceToWinner = 0;
                this.name = name;
                this.parent = parent;
            }
            else throw new Exception("Das statische Feld validFeaturesSorted darf nicht null sein.");
        }

        /// <summary>
        /// Initializes weights randomly: a count of distinct feature indices between a third and
        /// two thirds of the feature count is set to 1. The fixed seed makes the selection repeat
        /// from run to run.
        /// </summary>
        public KohonenMapNode(int x, int y, List<string> validFeaturesSorted, string name, KohonenMap parent)
        {
            if (validFeaturesSorted != null)
            {
                X = x;
                Y = y;
                Random rnd = new Random(100);
                // Random.Next excludes the upper bound; with 30 features, for example, between 10
                // and 19 indices are chosen. With fewer than 3 features both bounds are 0, so no
                // index is chosen.
                int help = rnd.Next(validFeaturesSorted.Count / 3, 2 * (validFeaturesSorted.Count / 3));
                Weights = new KohonenVector(validFeaturesSorted.Count, false);
                List<int> indexList = new List<int>();
                // The loop always ends, because help never exceeds the number of available
                // indices.
                while (indexList.Count != help)
                {
                    int index = rnd.Next(0, validFeaturesSorted.Count);
                    if (!indexList.Contains(index))
                    {
                        indexList.Add(index);
                        Weights[index] = 1;
                    }
                }
                this.name = name;
                this.parent = parent;
            }
            else throw new Exception("Das statische Feld validFeaturesSorted darf nicht null sein.");
        }

        #endregion

        /// <summary>
        /// Merges child into this node. Both nodes need non-null learning lists, as set by
        /// SortFeatureNodes, and neither may have a submap.
        /// </summary>
        public void AdoptNode(KohonenMapNode child)
        {
            if (child == this) throw new ArgumentException("Nodes können nicht mit sich selbst verschmolzen werden");
            if (this.subMap != null) throw new ArgumentException("Nodes mit Submaps können nicht verschmolzen werden");
            if (child.subMap != null) throw new ArgumentException("Nodes mit Submaps können nicht verschmolzen werden");
            this.LinkedToThisNode.Add(child);
            child.linkedTo = this;
            // Duplicates are skipped using list Contains, which compares references for the
            // vectors unless FeatureInputVektor overrides Equals.
            foreach (FeatureInputVektor vector in child.LearningVektors)
            {
                if (!this.LearningVektors.Contains(vector)) this.LearningVektors.Add(vector);
            }
            foreach (string name in child.LearningDatabase)
            {
                if (!this.LearningDatabase.Contains(name)) this.LearningDatabase.Add(name);
            }
            // If the two lists no longer pair up, the vectors are rebuilt from the file names,
            // using the first vector of each file and the owning map's FirstPage setting.
            if (this.learningDataBase.Count != this.learningVektors.Count)
            {
                this.LearningVektors = new List<FeatureInputVektor>();
                foreach (string file in this.LearningDatabase)
                {
                    this.LearningVektors.Add(Tools.ExtractFeatureNodeFromFile(file, parent.FirstPage)[0]);
                }
            }
            // The child is now skipped by CollectAllEndNodes and classified as invalid.
            child.Reroute = true;
            child.Valid = false;
        }

        /// <summary>
        /// Merges this node's learning data into the target node. Unlike AdoptNode, it does not set
        /// LinkedTo or LinkedToThisNode. The parameter hides the parent field, so parent here is
        /// the target node and this.parent is this node's map.
        /// </summary>
        public void FuseNodeTo(KohonenMapNode parent)
        {
            if (parent == this) throw new ArgumentException("Nodes können nicht mit sich selbst verschmolzen werden");
            if (this.subMap != null) throw new ArgumentException("Nodes mit Submaps können nicht verschmolzen werden");
            if (parent.subMap != null) throw new ArgumentException("Nodes mit Submaps können nicht verschmolzen werden");
            foreach (string name in learningDataBase)
            {
                if (!parent.learningDataBase.Contains(name)) parent.learningDataBase.Add(name);
            }
            foreach (FeatureInputVektor vector in learningVektors)
            {
                if (!parent.learningVektors.Contains(vector)) parent.learningVektors.Add(vector);
            }
            if (parent.learningVektors.Count != parent.learningDataBase.Count)
            {
                parent.LearningVektors = new List<FeatureInputVektor>();
                foreach (string file in parent.LearningDatabase)
                {
                    parent.LearningVektors.Add(Tools.ExtractFeatureNodeFromFile(file, this.parent.FirstPage)[0]);
                }
            }
            // This node is marked as merged, so it stops being an end node and is classified as
            // invalid.
            this.valid = false;
            this.reroute = true;
        }

        /// <summary>
        /// Returns the node's name, which is its row-major index within its own map.
        /// </summary>
        public override string ToString()
        {
            return this.name;
        }
    }
}

/*
 * Describes one input item: a KohonenVector, the item's feature list, its source file name and
 * page, and the KohonenMapNode it is linked to, with an absolute and a percentage distance to that
 * node. Setting the file name keeps the linked node's stimulus list in step.
 */
using System;
using System.Collections.Generic;

namespace valreza.DocumentClassifier.UnsupervisedLearning
{
    [Serializable]
    public class FeatureInputVektor
    {
        #region members

        private KohonenMapNode assotiatedWith;
        /// <summary>
        /// Both distances start as NaN, so an item that has not yet been measured can be recognised
        /// with double.IsNaN.
        /// </summary>
        private double distanceToAssotiatedNode = double.NaN;
        private double percentDistanceToAssotiatedNode = double.NaN;
        private KohonenVector vector;

        #endregion
        #region properties
        public KohonenMapNode AssotiatedWith
        {
            get { return assotiatedWith; }
            set { assotiatedWith = value; }
        }

        public double DistanceToAssotiatedNode
        {
            get { return distanceToAssotiatedNode; }
            set { distanceToAssotiatedNode = value; }
        }

        public double PercentDistanceToAssotiatedNode
        {
            get { return percentDistanceToAssotiatedNode; }
            set { percentDistanceToAssotiatedNode = value; }
        }

        public KohonenVector Vector
        {
            get { return vector; }
            set { vector = value; }
        }

        private string fileName;

        public string FileName
        {
            get { return fileName; }
            // When a node is linked, the old name is removed from its AssotiatedStimuli and the
            // new one added before the field is overwritten, so Remove still sees the old name.
            // With no node linked, only the field changes.
            set 
            {
                if (AssotiatedWith != null)
                {
                    AssotiatedWith.AssotiatedStimuli.Remove(fileName);
                    AssotiatedWith.AssotiatedStimuli.Add(value);
                }
                fileName = value; 
            }
        }

        private List<IBayesFeature> featureListe;

        public List<IBayesFeature> FeatureList
        {
            get { return featureListe; }
            set { featureListe = value; }
        }

        private int page;

        public int Page
        {
            get { return page; }
            set { page = value; }
        }
        #endregion
    }
}

/*
 * Holds the settings of a serializable Bayes feature extractor: a minimum and a maximum word count
 * given to the constructor, and three flags that start false, each read and written through a
 * property.
 */
using System;
using System.Collections.Generic;
using valreza.AF.Common;
using System.Drawing;

namespace valreza.DocumentClassifier
{
    [Serializable()]
    public class WordcountFeature : ClassificationBase, IBayesFeatureExtractor
    {
        private int maxWords;
        private int minWords;
        private bool useSingleWord;
        private bool normalize;
        private bool useRegion;


        #region Properties

        /// <summary>
        /// Takes the minimum first and the maximum second and stores both as given; the three flags
        /// keep their default of false until their properties are set.
        /// </summary>
        public WordcountFeature(int minWords, int maxWords)
        {
            this.minWords = minWords;
            this.maxWords = maxWords;
        }

        /// <summary>
        /// The setter stores any value, so MaxWords can end up below MinWords; nothing here
        /// compares the two.
        /// </summary>
        public int MaxWords
        {
            get
            {
                return maxWords;
            }
            set
            {
                maxWords = value;
            }
        }


        public int MinWords
        {
            get
            {
                return minWords;
            }
            set
            {
                minWords = value;
            }
        }

        #endregion

        #region IBayesFeatureExtractor Members

        public List<IBayesFeature> ExtractFeatures(valreza.AF.Common.PageOcr.SinglePageResultReader document, bool learn)
        {
            return null;
        }

        public void Clear()
        {
        }

        public void ShowRegion(valreza.AF.Common.ImageViewer.IImageviewer viewer, valreza.AF.Common.PageOcr.SinglePageResultReader singlePage, Color color)
        {
        }

        public bool UseSingleWord
        {
            get
            {
                return useSingleWord;
            }
            set
            {
                useSingleWord = value;
            }
        }

        public bool Normalize
        {
            get
            {
                return normalize;
            }
            set
            {
                normalize = value;
            }
        }

        /// <summary>
        /// Backed by the useRegion field, so serialized data stores this setting under useRegion
        /// rather than ExtractRegion.
        /// </summary>
        public bool ExtractRegion
        {
            get
            {
                return useRegion;
            }
            set
            {
                useRegion = value;
            }
        }

        #endregion
    }
}

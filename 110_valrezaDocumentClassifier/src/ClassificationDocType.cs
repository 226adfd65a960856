/*
 * Describes one candidate document type for a page or document: its name, a score in Percent, a
 * validity flag, trained document and feature counts, optional subtypes and parent type, and the
 * features that support it. CreateHash condenses the feature texts into one number.
 */
using System;
using System.Collections.Generic;
using valreza.CaptureThis.Common.Classification;
using valreza.DocumentClassifier.Data;
using System.Xml.Serialization;

namespace valreza.DocumentClassifier
{
    [Serializable()]
    public class ClassificationDocType : IClassificationDocType
    {
        /// <summary>
        /// A new instance carries this name until DocType is set, so an unset candidate still
        /// reports a type name from ToString.
        /// </summary>
        private string docType = "Anhang";

        public override string ToString()
        {
            return docType;
        }
        public string DocType
        {
            get
            {
                return docType;
            }
            set
            {
                docType = value;
            }
        }
        private bool valid = false;
        public bool Valid
        {
            get
            {
                return valid;
            }
            set
            {
                valid = value;
            }
        }
        /// <summary>
        /// Starting at negative infinity means any real score ranks above an unscored candidate
        /// when pages pick the maximum or sort by Percent descending.
        /// </summary>
        private double percent = double.NegativeInfinity;
        public double Percent
        {
            get
            {
                return percent;
            }
            set
            {
                percent = value;
            }
        }

        int uniqueFeatures = 0;
        public int UniqueFeatures
        {
            get
            {
                return uniqueFeatures;
            }
            set
            {
                uniqueFeatures = value;
            }
        }

        List<IClassificationDocType> subTypes = null;
        public List<IClassificationDocType> SubTypes
        {
            get
            {
                return subTypes;
            }
            set
            {
                subTypes = value;
            }
        }

        int trainedDocuments = 0;
        public int TrainedDocuments
        {
            get
            {
                return trainedDocuments;
            }
            set
            {
                trainedDocuments = value;
            }
        }

        List<IBayesFeature> features = new List<IBayesFeature>();
        public List<IBayesFeature> Features
        {
            get
            {
                return features;
            }
            set
            {
                features = value;
            }
        }

        int featureCount = 0;
        public int FeatureCount
        {
            get
            {
                return featureCount;
            }
            set
            {
                featureCount = value;
            }
        }

        bool foundSetting = false;
        public bool FoundSetting
        {
            get
            {
                return foundSetting;
            }
            set
            {
                foundSetting = value;
            }
        }

        string parentType = null;
        public string ParentType
        {
            get
            {
                return parentType;
            }
            set
            {
                parentType = value;
            }
        }

        /// <summary>
        /// Adds the hash codes of all feature texts into a long, so the order of features does not
        /// matter: texts hashing to 5 and 7 give 12 either way. An empty or null list gives 0, a
        /// duplicated text is counted twice, and a feature with null Text throws.
        /// </summary>
        public long CreateHash()
        {
            if (features != null)
            {
                long hash = 0;
                foreach (IBayesFeature feature in features)
                {
                    hash += feature.Text.GetHashCode();
                }
                return hash;
            }
            return 0;
        }
    }
}

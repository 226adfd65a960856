/*
 * Builds one combined list of Bayes features for a page by running five other feature extractors
 * in a fixed order: standard keywords, pictures, first page, underlined keywords and subject. The
 * constructor adds them and switches off region extraction on the standard, underlined and subject
 * extractors, plus suffix numbering on the standard one. ExtractFeatures appends each extractor's
 * output in list order, so features from an earlier extractor always come first. Clear resets
 * every extractor in the list.
 */
using System.Collections.Generic;
using valreza.AF.Common;
using valreza.AF.Common.PageOcr;
using System.Drawing;
using valreza.AF.Common.ImageViewer;
using valreza.DocumentClassifier.Doctypes.Custom;
using valreza.CaptureThis.Common;

namespace valreza.DocumentClassifier
{
    public class AttachmentFeatureExtractor : ClassificationBase, IBayesFeatureExtractor
    {
        private bool useSingleWord;
        private bool normalize;
        private bool useRegion;

        
        /// <summary>
        /// Order of this list sets the order of features in the combined result.
        /// </summary>
        private List<IBayesFeatureExtractor> featureExtractors = new List<IBayesFeatureExtractor>();
        public AttachmentFeatureExtractor()
        {
            StandardKeywordFeature p = StandardKeywordFeature.getInstance();
             p.ExtractRegion = false;
             p.NumerateSuffix = false;
            featureExtractors.Add(p);
            featureExtractors.Add(PictureFeature.getInstance());
            featureExtractors.Add(FirstPageFeature.getInstance());
            UnderlinedKeywordFeature ufx = UnderlinedKeywordFeature.getInstance();
            ufx.ExtractRegion = false;
            featureExtractors.Add(ufx);
            SubjectFeature subx = SubjectFeature.getInstance();
            subx.ExtractRegion = false;
            featureExtractors.Add(subx);
        }

        public List<IBayesFeature> ExtractFeatures(SinglePageResultReader document, bool learn)
        {
            List<IBayesFeature> features = new List<IBayesFeature>();
            foreach (IBayesFeatureExtractor fx in featureExtractors)
            {
                List<IBayesFeature> flist = fx.ExtractFeatures(document,true);
                // An extractor that returns null or an empty list adds nothing and does not stop
                // the loop.
                if (flist != null && flist.Count > 0)
                {
                    features.AddRange(flist);
                }
                // Runs after every extractor, even one that produced no features.
                fx.PostSetRecognitionObjects();
            }
            return features;
        }

        public void Clear()
        {
            // Forwards the reset to each extractor in the list.
            foreach (IBayesFeatureExtractor fx in featureExtractors)
            {
                fx.Clear();
            }
        }

        public void ShowRegion(IImageviewer viewer, SinglePageResultReader singlePage)
        {
        }

        public void ShowRegion(IImageviewer viewer, SinglePageResultReader singlePage,Color color)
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
        /// Only this object's own flag changes; the settings made on the extractors in the
        /// constructor stay as they are.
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
    }
}

/*
 * Produces Bayes features from OCR results, either as a fingerprint of the first page or per page
 * for a Bayes classifier, and stores them as binary files. CreateFeaturesForFingerprint runs three
 * keyword extractors over page 1 and widens each feature region. CreateFeaturesForBayes runs one
 * shared attachment extractor over every page. The Serialize and Deserialize pairs derive the
 * target name from the XML file name with GetNewFileName ("featureBin" or "bayesBin"), so each
 * pair must be called with the same XML file name; the single-page pair takes the target file name
 * directly.
 */
using valreza.AF.Common.Extensions;
using valreza.AF.Common.Logging;
using valreza.AF.Common.PageOcr;
using valreza.AF.Common.PageOcr.Nuance;
using valreza.AF.Common.Serialization;
using valreza.DocumentClassifier;
using valreza.DocumentClassifier.Doctypes.Custom;
using System.Collections.Generic;
using System.IO;
using System.Xml.Linq;
using System.Xml.XPath;

namespace valreza.DocumentClassifier
{
    public static class FeatureCreator
    {
        /// <summary>
        /// Returns null when page 1 has no words. Otherwise it returns the keyword, underlined
        /// keyword and subject features of page 1, in that order.
        /// </summary>
        public static List<IBayesFeature> CreateFeaturesForFingerprint(string xmlFile)
        {
            IBayesFeatureExtractor extractor = null;
            XElement doc = XElement.Load(xmlFile);
            MultiPageResultReader result = new MultiPageResultReader();
            result.OcrPlugin = xmlFile.GetOcrPlugin();
            result.AddPages(xmlFile, 1, 1500);
            SinglePageResultReader page = result.GetPage(1);
            if (page.Words == null) return null;
            List<IBayesFeature> combined = new List<IBayesFeature>();

            // Each extractor is cleared and set to single words, no region extraction and
            // normalisation before it reads page 1; the standard extractor also has bold/underline
            // and position analysis switched on.
            extractor = StandardKeywordFeature.getInstance();
            (extractor as StandardKeywordFeature).UseBoldUnderLineSingle = true;
            (extractor as StandardKeywordFeature).PositionAnalyzing = true;
            extractor.Clear();
            extractor.UseSingleWord = true;
            extractor.ExtractRegion = false;
            extractor.Normalize = true;
            var features = extractor.ExtractFeatures(result.GetPage(1), false);
            // An extractor that returns null adds nothing, so the combined list may be empty but
            // is never null at this point.
            if (features != null)
            {
                combined.AddRange(features);
            }
            extractor = UnderlinedKeywordFeature.getInstance();
            extractor.Clear();
            extractor.UseSingleWord = true;
            extractor.ExtractRegion = false;
            extractor.Normalize = true;
            features = extractor.ExtractFeatures(result.GetPage(1), false);
            if (features != null)
            {
                combined.AddRange(features);
            }
            extractor = SubjectFeature.getInstance();
            extractor.Clear();
            extractor.UseSingleWord = true;
            extractor.ExtractRegion = false;
            extractor.Normalize = true;
            features = extractor.ExtractFeatures(result.GetPage(1), false);
            if (features != null)
            {
                combined.AddRange(features);
            }
            // Every region grows by a twentieth of the page height on each side. For example, with
            // an image height of 3500 the margin is 175, so a 200x40 region at (1000,500) becomes
            // 550x390 at (825,325).
            var margin = page.ImageHeight / 20;
            foreach (var item in combined)
            {
                item.Region = new System.Drawing.Rectangle(item.Region.X - margin, item.Region.Y - margin, item.Region.Width + ( margin*2), item.Region.Height + ( margin*2));
            }
            return combined;
        }

        /// <summary>
        /// A single instance shared by every call to CreateFeaturesForBayes; it is cleared before
        /// each page it processes.
        /// </summary>
        static AttachmentFeatureExtractor extractor = new AttachmentFeatureExtractor();

        /// <summary>
        /// Any existing file at the target path is deleted before writing, so the stored list
        /// reflects the last call.
        /// </summary>
        public static void SerializeFeatures(string xmlFile, List<IBayesFeature> features)
        {
            var dst = xmlFile.GetNewFileName("featureBin");
            if (File.Exists(dst))
            {
                File.Delete(dst);
            }
            BinarySerializer.Serialize<List<IBayesFeature>>(features, dst);
        }

        /// <summary>
        /// Returns null when no feature file exists yet for this XML file.
        /// </summary>
        public static List<IBayesFeature> DeserializeFeatures(string xmlFile)
        {
            var dst = xmlFile.GetNewFileName("featureBin");
            if (File.Exists(dst))
            {
                return BinarySerializer.Deserialize<List<IBayesFeature>>(dst);
            }
            return null;
        }

        /// <summary>
        /// Loads every page through the Nuance plugin, with picture zones enabled on both the
        /// reader and the plugin. Pages whose extractor result is null are left out of the
        /// dictionary, which is keyed by reader.Page.
        /// </summary>
        public static Dictionary<int, List<IBayesFeature>> CreateFeaturesForBayes(string xmlFile)
        {
            MultiPageResultReader result = new MultiPageResultReader();
            result.LoadPictureZones = true;
            result.OcrPlugin = new NuanceOcrPlugin();
            result.OcrPlugin.LoadPictureZones = true;
            result.AddPages(xmlFile);
            Dictionary<int, List<IBayesFeature>> res = new Dictionary<int, List<IBayesFeature>>();
            foreach (SinglePageResultReader reader in result)
            {
                extractor.Clear();
                var features = extractor.ExtractFeatures(reader, false);
                if (features != null)
                {
                    res.Add(reader.Page, features);
                }
            }
            return res;
        }

        public static void SerializeBayes(string xmlFile, Dictionary<int, List<IBayesFeature>> bayesFeatures)
        {
            var dst = xmlFile.GetNewFileName("bayesBin");
            if (File.Exists(dst))
            {
                File.Delete(dst);
            }
            BinarySerializer.Serialize<Dictionary<int, List<IBayesFeature>>>(bayesFeatures, dst);
        }

        public static Dictionary<int, List<IBayesFeature>> DeserializeBayes(string xmlFile)
        {
            var dst = xmlFile.GetNewFileName("bayesBin");
            if (File.Exists(dst))
            {
                return BinarySerializer.Deserialize<Dictionary<int, List<IBayesFeature>>>(dst);
            }
            return null;
        }

        /// <summary>
        /// Unlike SerializeFeatures, the caller passes the exact target file, which is replaced if
        /// it already exists.
        /// </summary>
        public static void SerializeSinglePageFeatures(string fileName, List<IBayesFeature> features)
        {
            if (File.Exists(fileName))
            {
                File.Delete(fileName);
            }
            BinarySerializer.Serialize<List<IBayesFeature>>(features, fileName);
        }

        /// <summary>
        /// Returns null when the file does not exist.
        /// </summary>
        public static List<IBayesFeature> DeserializeSinglePageFeatures(string file)
        {
            if (File.Exists(file))
            {
                return BinarySerializer.Deserialize<List<IBayesFeature>>(file);
            }
            return null;
        }
    }
}

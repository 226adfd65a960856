/*
 * Extends IClassificationBase with extracting a feature list from one OCR page, where a learn flag
 * is passed per call. It also covers clearing, three boolean options, and drawing the region onto
 * an image viewer in a given colour.
 */
using valreza.AF.Common.ImageViewer;
using valreza.AF.Common.PageOcr;
using System.Collections.Generic;
using System.Drawing;

namespace valreza.DocumentClassifier
{
    public interface IBayesFeatureExtractor : IClassificationBase
    {
        List<IBayesFeature> ExtractFeatures(SinglePageResultReader document, bool learn);

        void Clear();

        bool UseSingleWord
        {
            get;
            set;
        }

        bool Normalize
        {
            get;
            set;
        }

        bool ExtractRegion
        {
            get;
            set;
        }

        void ShowRegion(IImageviewer viewer, SinglePageResultReader singlePage, Color color);
    }
}

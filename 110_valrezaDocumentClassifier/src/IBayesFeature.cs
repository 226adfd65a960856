/*
 * Cloneable feature carrying text, a linked FeatureBase row, a doctype name, a rectangular region,
 * long matched and not-matched counters, and a read-only Count.
 */
using System;
using System.Drawing;
using valreza.AF.Common.PageOcr;
using valreza.DocumentClassifier.Data;

namespace valreza.DocumentClassifier
{
    public interface IBayesFeature : ICloneable
    {
        int Count { get; }

        string Text { get; set; }

        FeatureBase LinkedRow { get; set; }

        string Doctype { get; set; }

        Rectangle Region { get; set; }

        long Matched { get; set; }

        long NotMatched { get; set; }
    }
}

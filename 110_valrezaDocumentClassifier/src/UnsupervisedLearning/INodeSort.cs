/*
 * SortFeatureNodes takes a flat list of FeatureInputVektor and returns a list of lists.
 */
using System.Collections.Generic;

namespace valreza.DocumentClassifier.UnsupervisedLearning
{
    public interface INodeSort
    {
        List<List<FeatureInputVektor>> SortFeatureNodes(List<FeatureInputVektor> toSort);
    }
}

/*
 * Bundles a fuzzy-improvement configuration, a string argument array and the list of matched
 * supplier result sets.
 */
using valreza.Recognition.ImproveAndNormalize;
using System.Collections.Generic;

namespace valreza.CaptureThis.Common.Fuzzy
{
    public interface IFuzzyConfiguration
    {
        FuzzyImprovementConfiguration FuzzyConfig { get; set; }
        string[] Args { get; set; }
        List<FuzzyMatchResultSet> MatchedSuppliers { get; set; }
    }
}

using valreza.LearningTool.UI.FingerprintControls;

namespace valreza.Recognition.LearningSolution
{
    /// <summary>
    /// One entry of a fingerprint analysis: a filter item (or only its name) and how often it was seen.
    /// </summary>
    public class FingerprintAnalysisResult
    {
        public string Name { get; set; }

        public int Count { get; set; }

        public FilterItemBase FilterItem { get; set; }
    }
}

using System.Collections.Generic;
using valreza.CaptureThis.Common.Recognition;

namespace valreza.Recognition.LearningSolution.PrototypeMergingAndValidation
{
    /// <summary>
    /// Ranks recognition results for merging and validation: by the classification of the page a
    /// result was found on (the prioritised doctypes, in their order) and by the quality of its
    /// internal value.
    /// </summary>
    public static class RecognitionResultPriorizationExtensions
    {
        /// <summary>
        /// True without prioritised doctypes; else true when the page of the result is classified
        /// as one of them.
        /// </summary>
        public static bool HasClassification(this RecognitionResult result, List<string> priorizedDoctypes, Dictionary<int, string> classificationResults)
        {
            if (priorizedDoctypes == null || priorizedDoctypes.Count == 0)
                return true;
            return priorizedDoctypes.Contains(GetPageClassification(result, classificationResults));
        }

        /// <summary>
        /// The position of the page's classification among the prioritised doctypes; pages of other
        /// or no classification come after all listed ones (0 for all without prioritised doctypes).
        /// </summary>
        public static int GetClassificationPriorization(this RecognitionResult result, List<string> priorizedDoctypes, Dictionary<int, string> classificationResults)
        {
            if (priorizedDoctypes == null || priorizedDoctypes.Count == 0)
                return 0;
            var index = priorizedDoctypes.IndexOf(GetPageClassification(result, classificationResults));
            return index < 0 ? priorizedDoctypes.Count : index;
        }

        /// <summary>
        /// 0 for a parsed internal value without format conflict, 1 for one with a conflict, 2 when
        /// nothing was parsed.
        /// </summary>
        public static int GetInternalValueQualitySortIndex(this RecognitionResult result)
        {
            if (result.InternalValue == null)
                return 2;
            return result.FormatConflict ? 1 : 0;
        }

        private static string GetPageClassification(RecognitionResult result, Dictionary<int, string> classificationResults)
        {
            string classification = null;
            if (classificationResults != null && classificationResults.TryGetValue(result.Page, out classification))
                return classification;
            return result.Classification;
        }
    }
}

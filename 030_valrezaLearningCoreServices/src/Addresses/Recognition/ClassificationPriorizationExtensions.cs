using System.Collections.Generic;
using valreza.CaptureThis.Common.Recognition;

namespace valreza.Learning.Core.Services.Addresses.Recognition
{
    /// <summary>
    /// Orders sender results by the page classification: the prioritised classifications first, in their order.
    /// </summary>
    internal static class ClassificationPriorizationExtensions
    {
        /// <summary>
        /// The position of the classification in the list; a missing or unlisted one comes after all listed ones.
        /// </summary>
        public static int GetClassificationPriorization(this string classification, List<string> classificationPrio)
        {
            var index = classification == null ? -1 : classificationPrio.IndexOf(classification);
            return index < 0 ? classificationPrio.Count : index;
        }

        public static int GetClassificationPriorization(this RecognitionResult result, List<string> classificationPrio)
        {
            return result?.Classification.GetClassificationPriorization(classificationPrio) ?? classificationPrio.Count;
        }

        /// <summary>
        /// 0 when a sender was found on a page of a prioritised classification, else 1.
        /// </summary>
        public static int GetClassificationPriorizationAndSupplierFound(this RecognitionResult result, List<string> classificationPrio)
        {
            return result != null && result.HasValue && result.GetClassificationPriorization(classificationPrio) < classificationPrio.Count ? 0 : 1;
        }
    }
}

using System.Linq;
using valreza.CaptureThis.Common.Recognition;

namespace valreza.Learning.Core.Services.Lookups
{
    public static class RecognitionResultMultipleValuesExtensions
    {
        /// <summary>
        /// A rule with several output groups keeps one clone per group in MultipleValues; the result
        /// itself takes the value of the first group (the lowest split index), the others stay split values.
        /// </summary>
        public static void RefreshByMultipleValues(this RecognitionResult recognitionResult)
        {
            var first = recognitionResult.MultipleValues.OrderBy(x => x.SplitDistributionIndex ?? 0).First();
            recognitionResult.Text = first.Text;
            recognitionResult.InternalValue = first.InternalValue;
            recognitionResult.Page = first.Page;
            recognitionResult.Region = first.Region;
            recognitionResult.SplitDistribution = first.SplitDistribution;
            recognitionResult.SplitDistributionIndex = first.SplitDistributionIndex;
        }
    }
}

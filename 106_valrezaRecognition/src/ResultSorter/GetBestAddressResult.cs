namespace valreza.Recognition.ResultSorter
{
    using System;

    /// <summary>
    /// Get the most valid Address result
    /// </summary>
    [Serializable]
    public class GetBestAddressResult : SorterBase
    {
        /// <returns>
        /// Returns a string that represents the current object
        /// </returns>
        public override string ToString()
        {
            return "Get the most valid Address result";
        }

        /// <summary>
        /// The sorting method
        /// </summary>
        /// <param name="resultsArray">Recognition result</param>
        /// <returns>An suiting rec result</returns>
        public override valreza.CaptureThis.Common.Recognition.RecognitionResult[][] SortResults(valreza.CaptureThis.Common.Recognition.RecognitionResult[][] resultsArray)
        {
            return base.SortResults(resultsArray);
        }
    }
}

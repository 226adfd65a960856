namespace valreza.Recognition.ResultSorter
{
    using System;
    using System.Linq;
    using valreza.AF.Common;
    using valreza.CaptureThis.Common.Recognition;

    [Serializable]
    public class DocTypeSorter : SorterBase
    {
        /// <returns>
        /// Returns a string that represents the current object
        /// </returns>
        public override string ToString()
        {
            return "Doctype sorter";
        }

        /// <summary>
        /// The sorting mechanism 
        /// </summary>
        /// <param name="resultsArray">Recognition Result array</param>
        /// <returns>The best fit of rec result array</returns>
        public override valreza.CaptureThis.Common.Recognition.RecognitionResult[][] SortResults(valreza.CaptureThis.Common.Recognition.RecognitionResult[][] resultsArray)
        {
            if (resultsArray == null || resultsArray.Length == 0)
            {
                AddDetail(StaticVariables.NoResultsToSort);
                return null; // No results to sort!
            }

            if (Testmode)
            {
                AddDetail("Start sorting with results", resultsArray);
            }

            //Some algorithm that selects the result with the largest biggest bold effect
            var result = (from c in resultsArray
                          where c != null
                          where c.Any(t => t != null && t.LinkedOcrItem != null && t.LinkedOcrItem.Bold && t.LinkedOcrItem.Underlined != "none")
                          orderby c.Sum(z => z != null ? z.Region.Height : 0) descending
                          select c);

            if (result.Any()) return result.ToArray();

            // Without any bold and underlined item, all non-null rows are returned, tallest total
            // first.
            return (from c in resultsArray
                    where c != null
                    orderby c.Sum(x => x != null ? x.Region.Height : 0) descending
                    select c).ToArray();
        }
    }
}

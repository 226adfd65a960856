/*
 * Ranks result sets by the width of the result whose ItemName equals the configured field name,
 * widest first, and adds location points by rank. FieldName is exposed to configuration and script
 * serialization through its attributes and should be set before SortResults, because sets without
 * a matching result are dropped; left unset, only results whose ItemName is null match. The whole
 * sort runs inside a try block, so any exception returns the input array as given instead of
 * reaching the caller.
 */
using System;
using valreza.AF.Common;
using valreza.AF.Common.Attributes;
using valreza.CaptureThis.Common.Recognition;
using valreza.Recognition.Attributes;
using valreza.Recognition.ConfigurationForms;
using System.Linq;

namespace valreza.Recognition.ResultSorter
{
    /// <summary>
    /// Get the widest location
    /// </summary>
    [Serializable]
    public class GetMaxWidthOneField : SorterBase
    {
        /// <summary>
        /// The lambdas in SortResults read this field directly, which is the same value the
        /// FieldName property returns.
        /// </summary>
        private string fieldName;

        /// <summary>
        /// The field name to use.
        /// </summary>
        [ShowConfiguration(typeof(FieldnameConfiguration), header: "Fields", labelText: "The field name:", order: 0)]
        [SerializeToScript]
        [Configurable(ConfigurationType.Fieldname)]
        public string FieldName
        {
            get { return fieldName; }
            set { fieldName = value; }
        }

        /// <summary>
        /// Sort the input resultsArray
        /// </summary>
        /// <param name="resultsArray">unsorted array of resultsets</param>
        /// <returns></returns>
        public override RecognitionResult[][] SortResults(RecognitionResult[][] resultsArray)
        {
            try
            {
                if (resultsArray == null || resultsArray.Length == 0)
                {
                    AddDetail(StaticVariables.NoResultsToSort);
                    return null;
                }
                if (Testmode)
                    AddDetail("Start sorting with results", resultsArray);

                // A set qualifies if any of its results carries the field name, and First then
                // takes the earliest such result when several match; a null result inside a set
                // throws once the query runs and ends in the catch.
                var sorted = resultsArray.Where(c => c != null && c.Where(x => x.ItemName == fieldName).Count() > 0)
                .OrderByDescending(
                    c => c.First(y => y.ItemName == fieldName).Region.Width
                );

                if (sorted.Count() == 0)
                {
                    return null;
                }

                int results = sorted.Count();
                // For example, 5 matching sets give a step of 20: 100, 80, 60, 40 and 20 before
                // PointMultiplicator.
                int pointsLocation = 100 / results;
                int positionLocation = 0;

                foreach (RecognitionResult[] x in sorted)
                {
                    foreach (RecognitionResult y in x)
                    {
                        y.Points += (100 - pointsLocation * positionLocation) * PointMultiplicator;
                    }
                    positionLocation += 1;
                }
                return sorted.ToArray();
            }
            catch
            {
                // Exceptions raised during scoring also end here, after some Points may already
                // have been raised, and the unranked input is returned.
                return resultsArray;
            }
        }

        /// <summary>
        /// Class name
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            return "Max Width for one single result";
        }
    }
}

using System.Collections.Generic;
using valreza.AF.Common.Extensions;
using valreza.Learning.Domain.Entities.Addresses.AddressConnections;
using valreza.Recognition.ImproveAndNormalize;

namespace valreza.Learning.Core.Services.Fuzzy
{
    ///<summary>
    /// IEnumerable FuzzyImprovementRestult
    /// FuzzyMatch Service Extensions
    ///</summary>
    public static class FuzzyExtensions
    {
        ///<summary>
        /// Converts IEnumerable FuzzyImprovementResult to FuzzyMatchResultSet
        /// use for evere FuzzyMAtchResultSet from DB
        /// fitaddress = fieldraw.ApplyFuzzyImprovements(type, treshold, improvement).ToFuzzyMatchResultSet(type, treshold, improvement);
        ///</summary>
        ///<param>FuzzyImprovementResult</param>
        ///<param>ValidationType</param>
        ///<param>FuzzyTresholdSet</param>
        ///<param>FuzzyImprovementSet</param>
        ///<returns>FuzzyMatchResultSet</returns>
        public static FuzzyMatchResultSet ToFuzzyMatchResultSet(this IEnumerable<FuzzyImprovementField> fields, ValidationType type, FuzzyTresholdSet tresHold, FuzzyImprovementSet set, AddressType addressType)
        {
            // The validation type is taken from the threshold set, not from the type argument, so
            // the two can differ if a caller passes mismatched values.
            var result = new FuzzyMatchResultSet();
            result.ValidationType = tresHold.ValidationType;
            result.TresholdSet = tresHold;
            result.FuzzyImprovementSet = set;
            result.AddressType = addressType;
            // An empty sequence yields a result set with its settings filled in and no results.
            foreach (var item in fields)
            {
                var match = new FuzzyMatchResult
                {
                    DataValue = item.DataValue,
                    Name = item.Name,
                    Treshold = item.Treshold,
                    Value = item.Values.Clone(),//Klonen sonst werden die Instanzen über den Cache überschrieben!
                    LoadValueFrom = item.LoadValueFrom,
                    OldFieldName = item.OldFieldName,
                    ExtractFromField = item.ExtractFromField,
                    OcrItem = item.OcrItem
                };

                // Results keep the order of the input fields.
                result.Results.Add(match);
            }

            return result;
        }
    }
}

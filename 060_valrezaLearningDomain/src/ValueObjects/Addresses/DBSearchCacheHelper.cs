/*
 * Looks up values in one search cache by complete text match for a single client. The client id is
 * wrapped in a one-element list, and a null cache gives an empty list instead of an exception.
 */
namespace valreza.Learning.Domain.ValueObjects.Addresses
{
    public class DBSearchCacheHelper
    {
        public System.Collections.Generic.List<object> GetColumnValuesFromValueList(
            string checkValue,
            string columnNameToCheck,
            string returnColumn,
            IDatabaseSearchCache searchCache,
            int clientId)
        {
            if (searchCache != null)
            {
                // The cache call takes a list of client ids, so the single id is wrapped; with
                // clientId 7 the cache receives the list [7].
                var lClientId = new System.Collections.Generic.List<int>() { clientId };
                System.Collections.Generic.List<object> result = searchCache.GetColumnValuesForTextCompleteMatch(checkValue, columnNameToCheck, returnColumn, lClientId);
                return result;
            }
            else
                return new System.Collections.Generic.List<object>();
        }
    }
}

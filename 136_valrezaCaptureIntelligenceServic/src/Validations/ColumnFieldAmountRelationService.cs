/*
 * Assigns each field total to a single subset of column amounts whose sum equals it within a
 * tolerance. GetColumnFieldAmountRelationContainer chooses netAmounts when their sum equals the
 * column sum exactly, otherwise brutAmounts. It then calls CheckPossibleSums for each total over
 * up to three passes, removing matched column amounts from one shared working list so later totals
 * search a smaller pool. CheckPossibleSums and GetAmountList search subsets recursively in list
 * order and yield null when no subset or more than one is found. HasSum and NegativeValuesOk only
 * answer whether some subset exists, and are used to reject column lists in which positive and
 * negative amounts can cancel.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace valreza.CaptureIntelligence.Services.Validations
{
    /// <summary>
    /// Keeps no state between calls; every method works on copies of its lists, except the entry
    /// method, which removes placed totals from the netAmounts or brutAmounts list it receives.
    /// </summary>
    public class ColumnAndFieldAmountRelationService
    {
        public ColumnFieldAmountRelationContainer GetColumnFieldAmountRelationContainer(List<decimal> netAmounts, List<decimal> brutAmounts, List<decimal> columnAmounts, decimal tolerance)
        {
            // Each pass consumes column amounts, so a total that was ambiguous or unmatched on one
            // pass may get a unique subset on the next, once the pool is smaller.
            var maximumCallsForPossibleSums = 3;
            // Working copy; matched amounts are removed from it, while the caller's columnAmounts
            // list stays unchanged.
            var columnAmountList = new List<decimal>();
            foreach (var item in columnAmounts)
            {
                columnAmountList.Add(item);
            }
            var result = new ColumnFieldAmountRelationContainer();
            // Exact decimal comparison with no tolerance: netAmounts [100, 50] against columns
            // [100, 30, 20] gives 150 == 150, so the netAmounts are used.
            if (netAmounts.Sum() == columnAmountList.Sum())
                result.IsNetResult = true;
            else
                result.IsNetResult = false;

            // This refers to the caller's own list, so its placed totals are removed from it by
            // the loop below.
            var list = brutAmounts;
            if (result.IsNetResult)
                list = netAmounts;
            var removeList = new List<decimal>();
            var counter = 0;
            // On the third pass every remaining total is added, matched or not, so the list is
            // empty when the loop ends unless it stopped early because it was already empty.
            while (list.Count > 0 && counter < maximumCallsForPossibleSums)
            {
                counter++;
                foreach (var itemAmount in list)
                {
                    var columnRelationResult = CheckPossibleSums(columnAmountList, itemAmount, tolerance);
                    columnRelationResult.Amount = itemAmount;
                    if (columnRelationResult.AttachedAmounts != null)
                    {
                        // Remove drops one occurrence per attached value, so duplicate column
                        // amounts are consumed one at a time.
                        foreach (var removeItemColumnAnmount in columnRelationResult.AttachedAmounts)
                        {
                            columnAmountList.Remove(removeItemColumnAnmount);
                        }
                    }                    
                    // A total without a unique match is retried on the next pass; on the last pass a
                    // result is added for it even when AttachedAmounts is null.
                    if (columnRelationResult.AttachedAmounts != null || counter == maximumCallsForPossibleSums)
                    {
                        result.ColumnFieldAmountRelationResults.Add(columnRelationResult);
                        removeList.Add(itemAmount);
                    }
                }
                // Totals are removed after the foreach because changing a list while enumerating
                // it throws.
                foreach (var removeItem in removeList)
                {
                    list.Remove(removeItem);
                }
                removeList = new List<decimal>();
            }
            return result;
        }

        /// <summary>
        /// Returns false when the absolute value of some negative amount can be built exactly from
        /// the positive amounts, or some positive amount from the negative ones. Example: [10, -4,
        /// 4] gives negatives [4] and positives [10, 4]; HasSum([10, 4], 4, 0) is true, so the
        /// result is false.
        /// </summary>
        private bool NegativeValuesOk(List<decimal> amounts)
        {
            // Zeros fall into neither list and are ignored.
            List<decimal> negativeAmounts = amounts.Where(v => v < 0).Select(v => Math.Abs(v)).ToList();
            List<decimal> positiveAmounts = amounts.Where(v => v > 0).ToList();
            foreach (var amount in negativeAmounts)
            {
                if(HasSum(positiveAmounts, amount, 0))
                    return false;
            }
            foreach (var amount in positiveAmounts)
            {
                if (HasSum(negativeAmounts, amount, 0))
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Answers whether any subset of columnAmounts sums to amount within tolerance. Its pruning
        /// assumes non-negative items, which holds for NegativeValuesOk, its only caller here.
        /// Example: [6, 3, 2] with amount 5 drops 6, and the remaining sum 5 matches at once.
        /// </summary>
        public bool HasSum(IEnumerable<decimal> columnAmounts, decimal amount, decimal tolerance)
        {
            var removeList = new List<decimal>();
            var amountColl = new List<decimal>();
            foreach (var item in columnAmounts)
            {
                amountColl.Add(item);
            }
            foreach (var item in columnAmounts)
            {
                // An item above amount plus tolerance cannot be part of a matching subset when all
                // items are non-negative.
                if (item - tolerance > amount)
                    removeList.Add(item); // to big amounts are being refused
            }
            foreach (var removItem in removeList) // collection cant be changed during foreach for variable edit
            {
                amountColl.Remove(removItem);
            }
            // Even all remaining items together fall short, so no subset can reach the amount.
            if(amountColl.Sum()+tolerance< amount)
            {
                return false;
            }
            else if (Math.Abs(amountColl.Sum()- amount) <= tolerance)
            {
                return true;
            }
            // Each step fixes the first remaining item and recurses only over the items after it,
            // so each subset is tried once; the cost can grow exponentially with the number of
            // items.
            while (amountColl.Count > 0)
            {
                var currentItem = amountColl[0];
                amountColl.Remove(currentItem);
                var newAmount = amount - currentItem;
                if (Math.Abs(newAmount) <= tolerance)
                {
                    return true;
                }
                else
                {
                    var recursionResult = HasSum(amountColl, newAmount, tolerance);
                    if (recursionResult)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Returns a result whose AttachedAmounts holds the only subset found, or null when none or
        /// several exist. Example: columns [4, 3, 2, 1], amount 5, tolerance 0: 4 with [1] matches,
        /// then 3 with [2] also matches, so AttachedAmounts is null.
        /// </summary>
        public ColumnFieldAmountRelationResult CheckPossibleSums(List<decimal> columnAmounts, decimal amount, decimal tolerance)
        {
            var result = new ColumnFieldAmountRelationResult();
            result.Amount = amount;
            var removeList = new List<decimal>();
            var columnAmountColl = new List<decimal>();
            var hasNegativeAmounts = false;
            foreach (var item in columnAmounts)
            {
                if (item < 0)
                {
                    hasNegativeAmounts = true;
                }
                columnAmountColl.Add(item);
                
            }
            // With negatives, large items are not pruned, since a negative item can pull a sum
            // back down; column lists where negatives and positives offset each other are rejected
            // outright.
            if (hasNegativeAmounts)
            {
                if (!NegativeValuesOk(columnAmountColl))
                {
                    result.AttachedAmounts = null;
                    return result;
                }
            }
            else
            {
                foreach (var item in columnAmounts)
                {
                    if (item - tolerance > amount)
                        removeList.Add(item); // to big amounts are being refused
                }
                foreach (var removItem in removeList) // collection cant be changed during foreach for variable edit
                {
                    columnAmountColl.Remove(removItem);
                }
            }
            if (hasNegativeAmounts)
            {
                // With negatives present, only the positive items bound how high a subset sum can
                // reach.
                List<decimal> positveAmounts = columnAmountColl.Where(v => v > 0).ToList();
                if (positveAmounts.Sum()+ tolerance < amount)
                {
                    result.AttachedAmounts = null;
                    return result;
                }
            }
            else
            {
                if (columnAmountColl.Sum()+ tolerance < amount)
                {
                    result.AttachedAmounts = null;
                    return result;
                }
            }
            // The whole filtered pool matches, so all of it is attached without searching for
            // smaller subsets.
            if (Math.Abs(columnAmountColl.Sum() - amount) <= tolerance)
            {
                result.AttachedAmounts = columnAmountColl;
                return result;
            }            
            var recursionCollection = new List<decimal>();
            List<decimal> highestRecursionCollection = null;
            decimal newAmount = 0;
            var alreadyHadRecursionCollection = false;
            // Each item in turn is taken as the first member of a subset, and only the items after
            // it are searched for the remainder.
            while (columnAmountColl.Count > 0)
            {
                var currentItem = columnAmountColl[0];
                columnAmountColl.Remove(currentItem);
                newAmount = amount - currentItem;
                if (Math.Abs(newAmount) <= tolerance)
                {
                    // Another item of the same value is still left, or an earlier combination
                    // already matched, so the choice is ambiguous and yields no assignment.
                    if (alreadyHadRecursionCollection || columnAmountColl.Contains(currentItem))
                    {
                        result.AttachedAmounts = null;
                        return result;
                    }
                    else
                    {
                        result.AttachedAmounts = new List<decimal>();
                        result.AttachedAmounts.Add(currentItem);
                        return result;
                    }
                }
                
                else
                {
                    // Null here means either no subset or more than one for the remainder; the
                    // loop moves on in both cases.
                    recursionCollection = GetAmountList(columnAmountColl, newAmount, tolerance, hasNegativeAmounts);
                    if (recursionCollection != null)
                    {
                        // A second distinct subset reaches the amount, so the assignment is
                        // ambiguous.
                        if (alreadyHadRecursionCollection) //double result
                        {
                            result.AttachedAmounts = null;
                            return result;
                        }
                        alreadyHadRecursionCollection = true;
                        highestRecursionCollection = recursionCollection;
                        // The list comes freshly built from GetAmountList, so appending the
                        // current item changes no shared list.
                        highestRecursionCollection.Add(currentItem);
                    }
                }

            }
            // Null when no subset was found; otherwise the single subset recorded above.
            result.AttachedAmounts = highestRecursionCollection;
            return result;

        }


        /// <summary>
        /// Same recursive search as CheckPossibleSums, returning the subset itself or null. The
        /// caller's hasNegativeAmounts decides pruning, and no offset check is done. Example: [3,
        /// 2, 1] with amount 1 drops 3 and 2 and returns [1].
        /// </summary>
        public List<decimal> GetAmountList(List<decimal> columnAmounts, decimal amount, decimal tolerance, bool hasNegativeAmounts)
        {
            // An empty pool yields null even when the amount is zero.
            if (columnAmounts.Count == 0)
                return null;
            List<decimal> removeList = new List<decimal>();
            List<decimal> amountColl = new List<decimal>();
            foreach (var item in columnAmounts)
            {
                amountColl.Add(item);
            }
            if (!hasNegativeAmounts) //remove items when there are no negateve amounts
            {
                foreach (var item in columnAmounts)
                {
                    if (item - tolerance > amount)
                        removeList.Add(item); // to big amounts are being refused
                }
                foreach (var removItem in removeList) // collection cant be changed during foreach for variable edit
                {
                    amountColl.Remove(removItem);
                }
            }
            

            if (hasNegativeAmounts)
            {
                List<decimal> positveAmounts = amountColl.Where(v => v > 0).ToList();
                if (positveAmounts.Sum()+ tolerance < amount)
                {
                    return null;
                }
            }
            else
            {
                if (amountColl.Sum()+ tolerance < amount)
                {
                    return null;
                }
            }
            
            if (Math.Abs(amountColl.Sum()- amount) <= tolerance)
            {
                // Returns the filtered copy, not the caller's list.
                return amountColl;
            }
            var recursionCollection = new List<decimal>();
            List<decimal> highestRecursionCollection = null;
            var newAmount = 0.00M;
            var alreadyHadRecursionCollection = false;
            while (amountColl.Count>0)
            {
                decimal currentItem = amountColl[0];
                amountColl.Remove(currentItem);
                newAmount = amount - currentItem;
                if (Math.Abs(newAmount) <= tolerance)
                    {
                    // An earlier combination already reached the amount, so this is a second one.
                    if (alreadyHadRecursionCollection)
                        return null;
                    List<decimal> newAmountCollection = new List<decimal>();
                    newAmountCollection.Add(currentItem);
                    return newAmountCollection;
                }
                
                else
                {
                    
                    // Recurses over the items after currentItem only, since it was already removed
                    // from amountColl.
                    recursionCollection = GetAmountList(amountColl, newAmount, tolerance, hasNegativeAmounts);
                    if (recursionCollection!=null)
                    {
                        if (alreadyHadRecursionCollection) //double result
                        {
                            return null;
                        }
                        else
                        {
                            alreadyHadRecursionCollection = true;
                            highestRecursionCollection = recursionCollection;
                            highestRecursionCollection.Add(currentItem);
                        }
                    }
                }

            }
            return highestRecursionCollection;
            
        }
    }


    /// <summary>
    /// Collects one result per placed total, plus which of the two total lists was used.
    /// </summary>
    public class ColumnFieldAmountRelationContainer
    {
        public ColumnFieldAmountRelationContainer()
        { }
        public bool IsNetResult { get; set; }
        /// <summary>
        /// Starts empty, so results can be added without a null check unless the setter replaces
        /// it.
        /// </summary>
        private List<ColumnFieldAmountRelationResult> _columnFieldAmountRelationResults = new List<ColumnFieldAmountRelationResult>();

        public List<ColumnFieldAmountRelationResult> ColumnFieldAmountRelationResults
        {
            get { return _columnFieldAmountRelationResults; }
            set { _columnFieldAmountRelationResults = value; }
        }
    }

    public class ColumnFieldAmountRelationResult
    {
        public ColumnFieldAmountRelationResult()
        { }
        public decimal Amount { get; set; }
        /// <summary>
        /// Defaults to an empty list, but CheckPossibleSums always overwrites it; null there means
        /// no unique subset was found.
        /// </summary>
        private List<decimal> _attachedAmounts = new List<decimal>();

        public List<decimal> AttachedAmounts
        {
            get { return _attachedAmounts; }
            set { _attachedAmounts = value; }
        }
    }
}

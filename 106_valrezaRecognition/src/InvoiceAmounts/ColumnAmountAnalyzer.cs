using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace valreza.Recognition.InvoiceAmounts
{
    /// <summary>
    /// This class will try to find the amounts which are corrupt
    /// </summary>
    public class ColumnAmountAnalyzer
    {
        /// <summary>
        /// a list of amount combinations which have to be removed 
        /// </summary>
        private List<RemoveAmountCombination> removeAmounts;
        public List<RemoveAmountCombination> RemoveAmounts
        {
            get { return removeAmounts; }
            set { removeAmounts = value; }
        }
        private bool succeed;

        public bool Succeed
        {
            get { return succeed; }
            set { succeed = value; }
        }

        /// <summary>
        /// Start method to find a solution
        /// </summary>
        /// <param name="amounts"></param>
        /// <param name="netCash"></param>
        public void AnalyzeAmounts(List<decimal> amounts, decimal netCash)
        {
            // A zero target is treated as no result, even if some subset sums to zero.
            if (netCash == decimal.Zero)
            {
                succeed = false;
                return;
            }

            removeAmounts = new List<RemoveAmountCombination>();
            // for decrementing the sum, each step we may decrement this value with the 
            // amount at one index
            decimal tempSum;

            tempSum = new decimal();
            // Sum of all amounts first; if it already equals netCash nothing is removed, and
            // RemoveAmounts stays empty while Succeed is true.
            foreach (decimal cash in amounts)
            {
                tempSum += cash;
            }
            if (tempSum == netCash)
            {
                // we don't have to remove any amount
                succeed = true;
                return;
            }
            else if (tempSum < netCash)
            {
                // we don't succeded, there is no sum we could decrement
                succeed = false;
                return;
            }

            // Every subset is tried, so 2^Count sums; 18 amounts give 262144 subsets, and 19 would
            // double that.
            if (amounts.Count > 18)
            {
                // we don't want to do more than 262144 iterations, it is too much !
                succeed = false;
                return;
            }

            bool success = false;
            // maximal exponent/amount.Count
            for (uint i = 0; i < (1 << amounts.Count); i++)
            {
                BitArray asBitArray = new BitArray(BitConverter.GetBytes(i));

                decimal testSum = new decimal();
                for (int j = 0; j < amounts.Count; j++)
                {
                    if (asBitArray.Get(j))
                        testSum += amounts[j];
                }
                if (testSum == netCash)
                {
                    success = true;
                    // this is a solution which has to be removed
                    RemoveAmountCombination removeCombi = new RemoveAmountCombination();
                    for (int j = 0; j < amounts.Count; j++)
                    {
                        if (!asBitArray[j])
                            removeCombi.CorruptIndices.Add(j);
                    }
                    // The all-kept subset is skipped because it removes nothing, though success is
                    // still set.
                    if(removeCombi.CorruptIndices.Count>0)
                        removeAmounts.Add(removeCombi);
                    removeCombi = null;
                }
                asBitArray = null;
            }
            // Several combinations can match; all are returned and the caller chooses.
            this.succeed = success;
        }
    }
}

using System.Collections.Generic;

namespace valreza.Recognition.InvoiceAmounts
{
    /// <summary>
    /// This class holds a combination of amount indices,
    /// which indicates amounts which have to be removed because the sum of 
    /// all other amounts didn't match. 
    /// </summary>
    public class RemoveAmountCombination
    {
        /// <summary>
        /// a list of the indices of the amounts which are corrupt
        /// </summary>
        List<int> corruptIndices;

        /// <summary>
        /// Indices refer to positions in the list given to ColumnAmountAnalyzer.AnalyzeAmounts.
        /// </summary>
        public List<int> CorruptIndices
        {
            get { return corruptIndices; }
            set { corruptIndices = value; }
        }
        public RemoveAmountCombination()
        {
            // Created empty so callers can add indices without a null check.
            corruptIndices = new List<int>();
        }
    }

}

/*
 * A serializable holder for one amount search: the combinations that passed validation, every
 * amount read from the image, and the candidate combinations.
 */
using System.Collections.Generic;

namespace valreza.Recognition.Recognition.FreeFormService.FindAmounts.FindNet19And7
{
    using System;

    [Serializable]
    public class Valid19and7CombinationsContainer
    {
        public List<Valid19and7AmountCombination> AmountResults { get; set; }

        public List<decimal> AllAmountsOnImage { get; set; }

        public List<BrutNetVatCombination> PossibleAmountCombinations { get; set; }
    }
}

/*
 * Holds one candidate set of net, VAT and gross amounts found on a document, wrapped in an
 * AmountAddition, together with the OCR items that back each kind of amount. The amount properties
 * read through to that AmountAddition, so the totals come from the combinations passed to the
 * constructor. The item lists start empty and are filled or replaced by callers through their
 * setters.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace valreza.Recognition.Recognition.FreeFormService.FindAmounts.FindNet19And7
{
    using valreza.AF.Common.Logging;

    public class Valid19and7AmountCombination
    {
        private readonly AmountAddition _amountCombinations;


        /// <summary>
        /// The capacity of 50 only presizes the list; it does not limit how many items it can hold.
        /// </summary>
        private List<AmountAndOcrItemsCombination> _netAmountItems = new List<AmountAndOcrItemsCombination>(50);

        private List<AmountAndOcrItemsCombination> _vatAmountItems = new List<AmountAndOcrItemsCombination>(50);

        private List<AmountAndOcrItemsCombination> _brutAmountItems = new List<AmountAndOcrItemsCombination>(50);


        private List<AmountAndOcrItemsCombination> _brutAmountItemsDetail = new List<AmountAndOcrItemsCombination>(50);




        /// <summary>
        /// Wraps a single combination in a one-element list so both constructors build
        /// AmountAddition the same way; a null argument throws here instead of producing an empty
        /// addition.
        /// </summary>
        public Valid19and7AmountCombination(BrutNetVatCombination amountAdditionAmountCombinations)
        {
            if (amountAdditionAmountCombinations == null) throw new ArgumentNullException(nameof(amountAdditionAmountCombinations));
            _amountCombinations = new AmountAddition(new List<BrutNetVatCombination> { amountAdditionAmountCombinations });
        }

        /// <summary>
        /// Hands the collection straight to AmountAddition without its own null check.
        /// </summary>
        public Valid19and7AmountCombination(ICollection<BrutNetVatCombination> amountAdditionAmountCombinations)
        {
            _amountCombinations = new AmountAddition(amountAdditionAmountCombinations);
        }

        public override string ToString()
        {
            
            // Shows the gross total followed by the string form of the combinations, which the log
            // output can use to tell candidates apart.
            return $"Gesamtbrutto: {BrutAmount} ({string.Join(",", AmountCombinations)})";
        }


        /// <summary>
        /// The setters replace the whole list, so code holding the old list no longer sees later
        /// changes.
        /// </summary>
        public List<AmountAndOcrItemsCombination> NetAmountItems { get => _netAmountItems; set => _netAmountItems = value; }
        public List<AmountAndOcrItemsCombination> VatAmountItems { get => _vatAmountItems; set => _vatAmountItems = value; }
        public List<AmountAndOcrItemsCombination> BrutAmountItems { get => _brutAmountItems; set => _brutAmountItems = value; }

        public List<AmountAndOcrItemsCombination> BrutAmountItemsDetail { get => _brutAmountItemsDetail; set => _brutAmountItemsDetail = value; }

        public AmountAddition AmountCombinations => _amountCombinations;

        /// <summary>
        /// These totals are not stored here; each read asks AmountAddition again.
        /// </summary>
        public decimal NetAmount => AmountCombinations.NetAmount;
        public decimal VatAmount => AmountCombinations.VatAmount;
        public decimal BrutAmount => AmountCombinations.BrutAmount;
    }
}

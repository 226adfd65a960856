/*
 * Checks that the category column of the wage block ("ArbeitslohnESK") lists its rows in the fixed
 * order K1, K2, K3, optionally followed by a fourth entry. That fourth entry is accepted as "M1"
 * or as a code built from the first row of the wage table ("Arbeitslohn") that has booking code
 * "601". Block category cells are marked safe by calculation only when every test passes; any
 * failure returns false without marking anything. PreValidationCheck loads both tables into fields
 * and must run before Validate.
 */
using valreza.AF.Common.Extensions;
using valreza.CaptureThis.Common.Recognition;
using valreza.Learning.Domain.Validation;
using valreza.Validation.Core.Input;
using System.Linq;

namespace valreza.Validation.Core.Validations.Expertise.Blocks
{
    public class BlockClassesInSequence : ValidationBase
    {
        private ValidationInputTable _workBockTable;
        private ValidationInputTable _workTable;

        public BlockClassesInSequence()
        {
            Name = "BlockClassesInSequence";
        }

        [PreConditionDescription("[_workTable] [_workBockTable] [_additionalCostBockTable]")]
        protected override bool PreValidationCheck(ValidationInputContainer container)
        {
            _workBockTable = container.GetLineItemTable("ArbeitslohnESK");
            _workTable = container.GetLineItemTable("Arbeitslohn");

            // The plain wage table only needs to exist, because an empty one simply leaves K at
            // its fallback.
            if (_workBockTable == null || _workBockTable.Equals(ValidationInputTable.Empty) || _workTable == null)
            {
                return false;
            }

            return true;
        }

        [ValidationDescription("[_workTable] + [_workTable] = [sumWages] [THEN] [_workTable] = [TotalPrice]")]
        [CellExampleHeadlineDescription("[_workTable] [_workTable] [sumWages] [_workTable] [TotalPrice]")]
        [CellExampleDescription("[SAFE] 5 +5 =10 5 =5; [WRONG] 5 +10 =20 5 =0")]
        protected override bool Validate(ValidationInputContainer container)
        {
            // A null category in any row fails the whole check at once.
            var list = _workBockTable.Rows.Select(c => c.Category.Value).ToList();
            
            if (list.Any(c => c == null))
            {
                return false;
            }

            // 1. Positionen
            if (list.Count() != 3 && list.Count() != 4)
            {
                return false;
            }

            // The fallback matches no real category, so without a qualifying wage row only "M1" is
            // accepted as the fourth entry. For example, if RemoveNonNumberChars turns that row's
            // category into "2", K becomes "M2".
            var K = "XX";
            var wageM = _workTable.Rows.FirstOrDefault(c => c.BookingCode.Value == "601" && c.Category.Value != null);
            if (wageM != null)
            {
                K = "M" + wageM.Category.Value.RemoveNonNumberChars();
            }

            //2. Postion
            if (list.Count() == 4)
            {
                if (list.ElementAtOrDefault(0) != "K1")
                {
                    return false;
                }
                if (list.ElementAtOrDefault(1) != "K2")
                {
                    return false;
                }
                if (list.ElementAtOrDefault(2) != "K3")
                {
                    return false;
                }
                if (list.ElementAtOrDefault(3) != "M1" && list.ElementAtOrDefault(3) != K)
                {
                    return false;
                }
            }

            if (list.Count() == 3)
            {
                if (list.ElementAtOrDefault(0) != "K1")
                {
                    return false;
                }
                if (list.ElementAtOrDefault(1) != "K2")
                {
                    return false;
                }
                if (list.ElementAtOrDefault(2) != "K3")
                {
                    return false;
                }
            }

            // Marks every category cell, because the sequence was confirmed as a whole.
            foreach (var cell in _workBockTable.Rows)
            {
                cell.Category.Validity = ValidityContainer.SafeByCalculation;
            }
            return true;
        }
    }
}

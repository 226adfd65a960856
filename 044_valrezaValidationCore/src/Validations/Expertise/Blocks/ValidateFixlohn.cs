/*
 * Reconciles the wage rows of the "Arbeitslohn" table with the block rows of "ArbeitslohnESK", in
 * particular the one categorised "Fixlohn". PreValidationCheck loads both tables into fields.
 * Validate tries ValidateWithFoundCategories and, only if that fails, ValidateWithoutCategories.
 * The first groups wage rows by category, while the second groups them by Count and also writes
 * categories onto the wage rows.
 */
using System;
using System.Linq;
using valreza.AF.Common.Extensions;
using valreza.CaptureThis.Common.Recognition;
using valreza.Learning.Domain.Validation;
using valreza.Validation.Core.Input;

namespace valreza.Validation.Core.Validations.Expertise.Blocks
{
    internal class ValidateFixlohn : ValidationBase
    {
        private ValidationInputTable _wageTable;
        private ValidationInputTable _wageBlockTable;
        public ValidateFixlohn()
        {
            Name = "ValidateFixlohn";
        }

        [PreConditionDescription("[_partTable] [_partBlockTable]")]
        protected override bool PreValidationCheck(ValidationInputContainer container)
        {
            _wageTable = container.GetLineItemTable("Arbeitslohn");
            _wageBlockTable = container.GetLineItemTable("ArbeitslohnESK");

            // A null or Empty table, or a wage table with no rows, skips the validation.
            if (_wageTable == null || _wageTable.Equals(ValidationInputTable.Empty) || _wageBlockTable == null ||
                _wageBlockTable.Equals(ValidationInputTable.Empty) || _wageTable.Rows.Count <= 0)
            {
                return false;
            }
            return true;
        }
        [ValidationDescription("[_partTable] + [_partTable] = [TotalPrice]")]
        [CellExampleHeadlineDescription("[_paintTable] [_paintTable] [TotalPrice]")]
        [CellExampleDescription("[SAFE] 5 +10 =15; [WRONG] 5 +10 =20")]
        protected override bool Validate(ValidationInputContainer container)
        {
            bool isSimple = ValidateWithFoundCategories();
            if (isSimple)
                return true;
            isSimple = ValidateWithoutCategories();
            if (isSimple)
                return true;
            return false;
        }

        private bool ValidateWithFoundCategories()
        {
            var rows = _wageTable.Rows.Where(c => c.Category.IsSafe&& !c.Category.IsEmpty).ToList();
            var emptyCategories = _wageTable.Rows.Where(c => c.Category.IsEmpty).ToList();
            var emptyPriceProductRows = _wageTable.Rows.Where(c => c.Category.IsEmpty && !c.TotalPriceNetAfterDiscount.IsEmpty);
            // Passes only when every wage row has either an empty category or a safe one, so a
            // single unconfirmed category ends this path.
            if (emptyCategories.Count()+rows.Count()!=_wageTable.Rows.Count)
                return false;

            var fixlohn = _wageBlockTable.Rows.FirstOrDefault(c => c.Category.Value == "Fixlohn");

            if (fixlohn == null)
                return false;
            if (fixlohn.TotalPriceNetAfterDiscount.IsEmpty)
               return false;
            // Only rows with no category but a total count toward Fixlohn; e.g. such rows of 40
            // and 60 match a Fixlohn total of 100 within Config.SumTolerance.
            decimal? emptyCategoriesSum = emptyPriceProductRows.Sum(c => c.TotalPriceNetAfterDiscount.Value);
            
            if (!emptyCategoriesSum.IsSimilar(fixlohn.TotalPriceNetAfterDiscount.Value, Config.SumTolerance))
            {
                return false;
            }
            // Only the Fixlohn block row is marked; the wage rows keep their validity.
            fixlohn.Category.Validity = ValidityContainer.SafeByCalculation;
            return true;
        }

        private bool ValidateWithoutCategories()
        {
            // Here rows with a safe Count are treated as work rows and rows with an empty Count as
            // Fixlohn rows. Any row with an unconfirmed Count makes the check at the next step
            // fail.
            var rows = _wageTable.Rows.Where(c => c.Count.IsSafe && !c.Count.IsEmpty).ToList();
            var emptyCategories = _wageTable.Rows.Where(c => c.Count.IsEmpty).ToList();
            var emptyPriceProductRows = emptyCategories.Where(c => !c.TotalPriceNetAfterDiscount.IsEmpty).ToList();
            var notEmptySubTotalProductRows = rows.Where(c => !c.TotalPriceNetAfterDiscount.IsEmpty).ToList();

            if (emptyCategories.Count() + rows.Count() != _wageTable.Rows.Count)
                return false;
            // Only exactly two block rows can succeed, because with a single row either fixlohn or
            // wertArbeit is missing below.
            if (_wageBlockTable.Rows.Count > 2)
                return false;
            var fixlohn = _wageBlockTable.Rows.FirstOrDefault(c => c.Category.Value == "Fixlohn");
            var wertArbeit = _wageBlockTable.Rows.FirstOrDefault(c => c.Category.Value != "Fixlohn");
            if (fixlohn == null)
                return false;
            if (wertArbeit == null)
                return false;
            if (fixlohn.TotalPriceNetAfterDiscount.IsEmpty)
                return false;
            if(wertArbeit.TotalPriceNetAfterDiscount.IsEmpty)
                return false;
            decimal? emptyCategoriesSum = emptyPriceProductRows.Sum(c => c.TotalPriceNetAfterDiscount.Value);

            if (!emptyCategoriesSum.IsSimilar(fixlohn.TotalPriceNetAfterDiscount.Value, Config.SumTolerance))
            {
                return false;
            }
            // E.g. Count rows with totals 80 and 20 must match a wertArbeit total of 100, after
            // no-Count rows totalling 50 matched a Fixlohn total of 50.
            decimal? subTotalProductRows = notEmptySubTotalProductRows.Sum(c => c.TotalPriceNetAfterDiscount.Value);
            if (!subTotalProductRows.IsSimilar(wertArbeit.TotalPriceNetAfterDiscount.Value, Config.SumTolerance))
            {
                return false;
            }

            fixlohn.Category.Validity = ValidityContainer.SafeByCalculation;
            wertArbeit.Category.Validity = ValidityContainer.SafeByCalculation;
            // Rows without a total are neither summed nor relabelled. Count rows take wertArbeit's
            // category and no-Count rows take Fixlohn's, both marked SafeByCalculation.
            foreach (var row in notEmptySubTotalProductRows)
            {
                row.Category.Validity = ValidityContainer.SafeByCalculation;
                row.Category.Value = wertArbeit.Category.Value;
            }

            foreach (var row in emptyPriceProductRows)
            {
                row.Category.Validity = ValidityContainer.SafeByCalculation;
                row.Category.Value = fixlohn.Category.Value;
            }
            return true;
        }
    }
}

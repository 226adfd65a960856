/*
 * Extension helpers over validation rows: a sign-aware sum of a selected amount, and a check
 * whether a row's category is "AmountOfGoods".
 */
using System.Collections.Generic;
using System.Linq;

namespace valreza.Learning.Domain.Validation
{
    public static class ValidationInputRowExtension
    {
        /// <summary>
        /// With checkCreditAndDebit, rows whose sign is blank or "H" are summed into debitValue and
        /// rows with "S" into creditValue, and the result is their difference. Rows with any other
        /// sign are left out. Nulls from the selector are skipped and an empty set sums to 0, so
        /// the result is not null; for example, "H" 100, blank 20 and "S" 30 give 90.
        /// </summary>
        public static decimal? GetSum(this IEnumerable<ValidationInputRow> list, System.Func<ValidationInputRow, decimal?> selector, bool checkCreditAndDebit = true)
        {
            if (checkCreditAndDebit)
            {
                decimal? debitValue = list.Where(x => string.IsNullOrWhiteSpace(x.DebitAndCreditSign.Value) || x.DebitAndCreditSign.Value == "H").Sum(selector);
                decimal? creditValue = list.Where(x => x.DebitAndCreditSign.Value == "S").Sum(selector);
                
                return debitValue - creditValue;
            }

            return list.Sum(selector);
        }

        public static bool IsLineTypeCategoryGoods(this ValidationInputRow validationInputRow, bool defaultValueIfNotSet)
        {
            return validationInputRow.IsLineTypeCategoryGoods() ?? defaultValueIfNotSet;
        }

        /// <summary>
        /// Returns null for a blank category; otherwise it returns true only for the exact,
        /// case-sensitive text "AmountOfGoods". The bool overload replaces null with the caller's
        /// default.
        /// </summary>
        public static bool? IsLineTypeCategoryGoods(this ValidationInputRow validationInputRow)
        {
            if (string.IsNullOrWhiteSpace(validationInputRow.Category.Value))
            {
                return null;
            }

            return validationInputRow.Category.Value == "AmountOfGoods";
        }
    }
}

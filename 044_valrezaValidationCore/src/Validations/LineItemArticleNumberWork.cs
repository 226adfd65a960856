/*
 * Mirrors the parts lookup for labour: each line item's article number is normalized with the
 * container's manufacturer and checked against the repository's work entries for that
 * manufacturer. A match marks the number safe by database and sets the row's IsWork flag to true,
 * with value, calculated value and validity all written. Rows without an article number are
 * skipped, and nothing is changed when no match is found.
 */
using valreza.CaptureThis.Common.Recognition;
using valreza.Learning.Domain.Validation;
using valreza.Validation.Core.Input;
using valreza.Validation.Core.Normalization;

namespace valreza.Validation.Core.Validations
{
    public class LineItemArticleNumberWork : ValidationBase
    {
        public LineItemArticleNumberWork()
        {
            Name = nameof(LineItemArticleNumberWork);
        }

        [PreConditionDescription("[ValidationRepository] [Manufacturer]")]
        protected override bool PreValidationCheck(ValidationInputContainer container)
        {
            if (ValidationRepository == null)
            {
                return false;
            }
            // An empty manufacturer stops the run here, because Validate passes its value to both
            // normalization and the work lookup.
            if (container.Manufacturer.Equals(ValidationInputField<string>.Empty) || string.IsNullOrEmpty(container.Manufacturer.Value))
            {
                return false;
            }

            return true;
        }

        [ValidationDescription("[ArticleNumber] + [Manufacturer] [THEN] [ArticleNumber]")]
        [CellExampleHeadlineDescription("[ArticleNumber] [Manufacturer] [ArticleNumber]")]
        [CellExampleDescription("[SAFE] 42956 BMW 42956; [WRONG] 87123 test 'leer'")]
        protected override bool Validate(ValidationInputContainer container)
        {
            foreach (var row in container.LineItems.Rows)
            {
                if (row.ArticleNumber.Equals(ValidationInputField<string>.Empty) || string.IsNullOrEmpty(row.ArticleNumber.Value))
                {
                    continue;
                }

                var articleNumber = ValidationNormalizer
                    .NormalizeArticleNumber(row.ArticleNumber.Value, container.Manufacturer.Value);
                row.ArticleNumber.CalculatedValue = articleNumber;

                // Unlike the parts lookup, no MINI to BMW mapping is applied; the manufacturer is
                // passed exactly as given.
                if (ValidationRepository!.ArticleNumberExistsInWork(container.Manufacturer.Value, articleNumber))
                {
                    row.ArticleNumber.Validity = ValidityContainer.SafeByDatabase;

                    row.IsWork.Value = true;
                    row.IsWork.CalculatedValue = true;
                    row.IsWork.Validity = ValidityContainer.SafeByDatabase;
                }
            }

            return true;
        }
    }
}

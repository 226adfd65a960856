/*
 * Checks whether each line item's normalized article number is a known part for the container's
 * manufacturer. If it is, the number is marked safe by database and the row is flagged as not
 * being work. Both the repository and a non-empty manufacturer are required before Validate runs.
 * Only the calculated value receives the normalized number; the value read from the document stays
 * as it was.
 */
using valreza.CaptureThis.Common.Recognition;
using valreza.Learning.Domain.Validation;
using valreza.Validation.Core.Input;
using valreza.Validation.Core.Normalization;

namespace valreza.Validation.Core.Validations
{
    public class LineItemArticleNumberPart : ValidationBase
    {
        public LineItemArticleNumberPart()
        {
            Name = nameof(LineItemArticleNumberPart);
        }

        [PreConditionDescription("[ValidationRepository] [Manufacturer]")]
        protected override bool PreValidationCheck(ValidationInputContainer container)
        {
            if (ValidationRepository == null)
            {
                return false;
            }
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

                // The manufacturer name MINI is looked up under BMW in the parts table, while
                // normalization above still used the original name; any other name, compared
                // case-sensitively, is passed through unchanged.
                var numberToCheck = container.Manufacturer.Value;
                if (numberToCheck.Equals("MINI"))
                    numberToCheck = "BMW";
                if (ValidationRepository!.ArticleNumberExistsInParts(numberToCheck, articleNumber))
                {
                    row.ArticleNumber.Validity = ValidityContainer.SafeByDatabase;

                    // If LineItemArticleNumberWork also matches the same row, the IsWork value
                    // left by whichever of the two runs later stands.
                    row.IsWork.Value = false;
                    row.IsWork.CalculatedValue = false;
                    row.IsWork.Validity = ValidityContainer.SafeByDatabase;
                }
            }

            return true;
        }
    }
}

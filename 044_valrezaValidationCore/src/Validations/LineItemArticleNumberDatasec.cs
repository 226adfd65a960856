/*
 * Normalizes each line item's article number against the container's manufacturer, writes the
 * normalized form back as both value and calculated value, and looks it up in the validation
 * repository. A hit marks the article number safe by database and replaces the row's description
 * with the one the repository returns. Rows with no article number are skipped, and Validate
 * always reports success.
 */
using valreza.CaptureThis.Common.Recognition;
using valreza.Learning.Domain.Validation;
using valreza.Validation.Core.Input;
using valreza.Validation.Core.Normalization;

namespace valreza.Validation.Core.Validations
{
    public class LineItemArticleNumberDatasec : ValidationBase
    {
        public LineItemArticleNumberDatasec()
        {
            Name = nameof(LineItemArticleNumberDatasec);
        }

        [PreConditionDescription("[ValidationRepository]")]
        protected override bool PreValidationCheck(ValidationInputContainer container)
        {
            // Validate dereferences the repository with the null-forgiving operator, so this check
            // must stop the run when none is set.
            if (ValidationRepository == null)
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

                // Unlike the Part and Work lookups, the raw value is overwritten here too, so
                // later validations see the normalized number.
                row.ArticleNumber.Value = articleNumber;
                row.ArticleNumber.CalculatedValue = articleNumber;

                if (ValidationRepository!.ArticleNumberExists(articleNumber, out var description))
                {
                    row.ArticleNumber.Validity = ValidityContainer.SafeByDatabase;

                    row.Description.Value = description;
                    row.Description.CalculatedValue = description;

                    if (!string.IsNullOrEmpty(row.Description.CalculatedValue))
                        row.Description.Validity = ValidityContainer.SafeByDatabase;
                }
            }

            return true;
        }
    }
}

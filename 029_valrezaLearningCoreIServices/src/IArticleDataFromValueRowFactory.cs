/*
 * Declares turning one recognized value row into an ArticleData object for the factual check.
 */
using valreza.CaptureThis.Common.Recognition;
using valreza.Learning.Domain.Validation.FactualCheck;

namespace valreza.Learning.Core.IServices
{
    public interface IArticleDataFromValueRowFactory
    {
        ArticleData CreateArticleDataFromValueRow(IValueRow valueRow);
    }
}

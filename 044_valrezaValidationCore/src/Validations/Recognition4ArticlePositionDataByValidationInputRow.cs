/*
 * Finds article reference data for one validation input row. The row-match rule is read from the
 * profile's client-or-global custom setting, with the built-in default as fallback. RowMatching
 * runs it against "ArticleReferenceData", and a matched value row becomes ArticleData through the
 * factory resolved from the kernel. The matcher's matched-value container goes back through the
 * out parameter whether or not a row was found, so callers can inspect partial matches.
 */
using System;
using valreza.AF.Common;
using valreza.AF.Common.Extensions;
using valreza.AF.Common.IoC_Kernel;
using valreza.CaptureThis.Common.Extensions;
using valreza.CaptureThis.Common.Profiles;
using valreza.CaptureThis.Common.Recognition;
using valreza.Learning.Core.IServices;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.Validation;
using valreza.Learning.Domain.Validation.FactualCheck;
using Ninject;

namespace valreza.Validation.Core.Validations
{
    public class Recognition4ArticlePositionDataByValidationInputRow
    {
        #region ArticleData
        public ArticleData GetArticleDataByValidationInputRow(ValidationInputRow validationInputRow, out IMatchedValueContainer matchedValues, ValidationInputContainer container, Profile profile)
        {
            // The out value is set up front because a blank rule skips matching entirely; the
            // caller then gets an empty container and a null result.
            matchedValues = new MatchedValueContainer();
            ArticleData articleData = null;
            var defaultArticleRowMatch = GET_ROWMATCH_ARTICLE_DEFAULT();
            var rowMatchArticle = profile.GetCustomSettingValueForClientOrGlobal(ProfileCustomSettingConstants.ROWMATCH_ARTICLE, defaultArticleRowMatch, container.ExternalClientNumber.Value);
            if (!string.IsNullOrWhiteSpace(rowMatchArticle))
            {
                var rm = new RowMatching();
                var clientId = container.ClientId;
                // The as-cast means a result that is not an IValueRow is handled the same as no
                // match.
                var articleValueRow = rm.GetValueRow(container, clientId, rowMatchArticle, "ArticleReferenceData", profile, validationInputRow) as IValueRow;
                if (articleValueRow != null)
                {
                    matchedValues = rm.MatchedValueContainer;
                    var articleDataFactory = Kernel.Instance.Get<IArticleDataFromValueRowFactory>();
                    articleData = articleDataFactory.CreateArticleDataFromValueRow(articleValueRow);
                }
                else
                {
                    matchedValues = rm.MatchedValueContainer;
                }
            }
            return articleData;
        }
        /// <summary>
        /// Builds the fallback rule list: six ';'-terminated entries, three of which pair
        /// SupplierRefId with an article number via '&amp;'. Newlines become spaces and the
        /// indentation runs go through ReplaceDoubleSpaceWithSingleSpaceCharacters, so the verbatim
        /// literal ends up as one line.
        /// </summary>
        public static string GET_ROWMATCH_ARTICLE_DEFAULT()
        {
            return @"SupplierRefId&ArticleNo;
                      SupplierRefId&ArticleNo2;
                      SupplierRefId&ArticleNo3;
                      ArticleNo;
                      ArticleNo2;
                      ArticleNo3;".Replace(Environment.NewLine, " ").ReplaceDoubleSpaceWithSingleSpaceCharacters();
        }
        #endregion ArticleData
    }
}

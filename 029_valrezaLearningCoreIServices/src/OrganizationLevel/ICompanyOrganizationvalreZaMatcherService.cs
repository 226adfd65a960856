using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.Domain.ValueObjects.Recognition;
using valreza.CaptureThis.Common.Recognition;

namespace valreza.Learning.Core.IServices.OrganizationLevel
{
    /// <summary>
    /// Contract for scoring recognised classification items against every stored company hierarchy.
    /// A result it produces can be passed back to GetValueRowFromMatchResult, which keeps only the
    /// levels that are fully validated. A hierarchy that is validated only down to some level
    /// yields a partial row, and one with no validated level yields no row.
    /// </summary>
    public interface ICompanyOrganizationvalreZaMatcherService
    {
        /// <summary>
        /// Matches the <see cref="ClassificationItemList"/> in the <paramref name="classificationItemList"/> against all corresponding values in each of the <see cref="CompanyOrganizationvalreZa"/>.
        /// </summary>
        /// <param name="classificationItemList"></param>
        /// <param name="fieldRecognitionConfigurations"></param>
        /// <returns></returns>
        MatchOeResultList GetMatchResult(ClassificationItemList classificationItemList, FieldRecognitionConfigurationList fieldRecognitionConfigurations);

        /// <summary>
        /// Gets the part of a <see cref="ClassificationItemList"/> that is already completely validated for the given <paramref name="result"/>.
        /// For example, if the classification item for the ClassificationItem Organizational Unit 3 is not validated for any element, then no ValueRow will be returned by this method.
        /// If there are valid recognitions for Organizational Unit 1 and 2, the returned ValueRow will contain those results and leave Organizational Unit 3 empty.
        /// </summary>
        /// <param name="result"></param>
        /// <returns><see cref="IValueRow"/> with valid recognitions filled in.</returns>
        IValueRow GetValueRowFromMatchResult(MatchOeResult result);
    }
}

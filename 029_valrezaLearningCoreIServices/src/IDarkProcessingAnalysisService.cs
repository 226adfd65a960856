/*
 * Declares a service contract, derived from IService, with one void operation taking a workflow
 * DocumentContainer and a Profile.
 */
namespace valreza.Learning.Core.IServices
{
    using valreza.AF.Core.Services;
    using valreza.Learning.Domain.Entities.Profiles;
    using valreza.Workflow.Core;

    public interface IDarkProcessingAnalysisService : IService
    {
        /// <summary>
        /// Returns nothing, so callers get no result or status back from the call.
        /// </summary>
        void InsertDarkProcessingAnalysis(DocumentContainer document, Profile profile);
    }
}

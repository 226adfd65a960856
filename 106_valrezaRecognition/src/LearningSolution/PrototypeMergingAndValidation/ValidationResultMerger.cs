/*
 * Declares a PrototypeMerger subclass that adds no members, so it behaves exactly like its
 * PrototypeMerger base.
 */
namespace valreza.Recognition.LearningSolution.PrototypeMergingAndValidation
{
    using valreza.AF.Common.Logging;
    using valreza.Learning.Core.IServices;
    using valreza.Learning.Core.Services.Recognition;
    using valreza.Learning.Domain.Entities.Recognition;
    using valreza.Learning.Domain.ValueObjects.Recognition;

    public class ValidationResultMerger : PrototypeMerger
    {
    }
}

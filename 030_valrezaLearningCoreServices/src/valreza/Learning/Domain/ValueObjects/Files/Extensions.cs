/*
 * Resolves a learning file's learning-tool doctype: null for a null file or an id below 1,
 * otherwise loaded through IDoctypeService from the Ninject kernel.
 */
using valreza.AF.Common;
using valreza.Learning.Core.IServices;
using valreza.Learning.Domain.Entities.Doctypes;
using valreza.Learning.Domain.Entities.Files;
using Ninject;

namespace valreza.Learning.Domain.ValueObjects.Files
{
    public static class Extensions
    {
        public static Doctype GetDoctypeForLearningTool(this LearningFile learningFile)
        {
            if (learningFile == null) return null;

            if (learningFile.LearningToolDoctypeId < 1) return null;

            return IoC_Kernel.Kernel.Instance.Get<IDoctypeService>().GetDoctype(learningFile.LearningToolDoctypeId);
        }
    }
}

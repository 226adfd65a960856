using System;
using valreza.AF.Data.Repositories;

namespace valreza.Learning.Data.IRepositories.Completion.ConfiguredLayout
{
    /// <summary>
    /// Contract of JsonLayoutRepository, as the learning services reach it through the kernel.
    /// </summary>
    public interface ILayoutRepository
    {
        CompletionV2.Common.ConfiguredLayout.ConfiguredLayoutContainer ReadFromFile(string fileName);
        void SaveToFile( CompletionV2.Common.ConfiguredLayout.ConfiguredLayoutContainer configuredLayoutContainer, string fileName);
    }
}

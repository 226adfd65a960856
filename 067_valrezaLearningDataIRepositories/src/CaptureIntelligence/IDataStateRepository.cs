using System;
using valreza.AF.Data.Repositories;

namespace valreza.Learning.Data.IRepositories.CaptureIntelligence
{
    /// <summary>
    /// Contract of DataStateRepository, as the learning services reach it through the kernel.
    /// </summary>
    public interface IDataStateRepository : IRepository, IDisposable
    {
        int GetNumberOfRemainingDocuments();
    }
}

using valreza.AF.Data.Repositories;
using System;

namespace valreza.Learning.Data.IRepositories.MT940
{
    /// <summary>
    /// Contract of Mt940Repository, as the learning services reach it through the kernel.
    /// </summary>
    public interface IMt940Repository : IRepository, IDisposable
    {
        string GetValue(string intendedUse, string accountNumber, decimal amount);
        void AddValue(string archiveId, string intendedUse, string accountNumber, string amount);
    }
}

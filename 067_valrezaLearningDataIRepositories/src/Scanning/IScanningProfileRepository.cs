using System;
using System.Collections.Generic;
using valreza.AF.Data.Repositories;
using valreza.Learning.Domain.ValueObjects.Scanning;

namespace valreza.Learning.Data.IRepositories.Scanning
{
    /// <summary>
    /// Contract of ScanningRepository, as the learning services reach it through the kernel.
    /// </summary>
    public interface IScanningProfileRepository : IRepository, IDisposable
    {
        List<ScanProfile> GetProfiles();
        void Insert(ScanProfile profile);
        void Update(ScanProfile profile);
        void Delete(ScanProfile profile);
        ScanProfile GetById(int id);
    }
}

using valreza.Learning.Domain.Entities.Licensing;
using System;
using System.Collections.Generic;
using System.Data;
using valreza.AF.Data.Repositories;

namespace valreza.Learning.Data.IRepositories.Licensing
{
    /// <summary>
    /// Contract of LicensingRepository, as the learning services reach it through the kernel.
    /// </summary>
    public interface ILicensingRepository : IRepository, IDisposable
    {
        List<LicensingData> GetAllLicensingData();
        void DeleteLicenseInfo();
        List<FeatureData> GetAllFeatureData(string guidOfDatabase);
        Guid GetOrCreateDataBaseID();
        Guid GetOrCreateDataBaseID(IDbConnection connection);
        void CreateInitialFeatureValidationEntry(Guid dbGuid);
    }
}

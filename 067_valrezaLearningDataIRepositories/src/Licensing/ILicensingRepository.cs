using valreza.AF.Common.Logging;
using valreza.AF.Data.UnitOfWork;
using valreza.Data;
using valreza.Learning.Domain.Entities.Licensing;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Security;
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

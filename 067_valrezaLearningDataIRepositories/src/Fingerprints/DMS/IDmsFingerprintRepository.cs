using System;
using System.Collections.Generic;
using valreza.AF.Common.Logging;
using valreza.AF.Data;
using valreza.AF.Data.Repositories;
using valreza.AF.Data.UnitOfWork;
using valreza.AF.Common.Extensions;
using valreza.Data;
using valreza.Learning.Domain.Entities.Recognition;
using System.Data;
using System.Data.Common;

namespace valreza.Learning.Data.IRepositories.Fingerprints.DMS
{
    /// <summary>
    /// Contract of DmsFingerprintRepository, as the learning services reach it through the kernel.
    /// </summary>
    public interface IDmsFingerprintRepository : IRepository, IDisposable
    {
        void InsertDmsFingerprint(DmsFingerprint dmsFingerprint);
        void DeleteDmsFingerprint(DmsFingerprint dmsFingerprint);
        List<DmsFingerprint> GetDmsFingerprints();
        void UpdateDmsFingerprint(DmsFingerprint dmsFingerprint);
        DmsFingerprint GetDmsFingerprint(int id);
        List<DmsFingerprint> GetDmsFingerprints(string dmsName);
    }
}

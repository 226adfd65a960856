/*
 * Declares the data access for DMS fingerprints, which callers also use as an IRepository and
 * IDisposable: write single entries, read one by integer id, or read lists.
 */
using System;
using System.Collections.Generic;
using valreza.AF.Data.Repositories;
using valreza.Learning.Domain.Entities.Recognition;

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
        /// <summary>
        /// Overload of the parameterless list read that narrows the result to one DMS name.
        /// </summary>
        List<DmsFingerprint> GetDmsFingerprints(string dmsName);
    }
}

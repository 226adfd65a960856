/*
 * Implements IDmsFingerprintRepository for the web variant by deriving from RepositoryBase and
 * throwing NotImplementedException from all six members. None of them reaches WebConnection.Proxy,
 * so DMS fingerprints cannot be read, listed, inserted, updated or deleted through this type, and
 * any caller fails at its first call.
 */
using System.Collections.Generic;
using System;
using valreza.AF.Common.Logging;
using valreza.AF.Data.Repositories;
using valreza.AF.Data.UnitOfWork;
using valreza.Learning.Data.IRepositories.Fingerprints.DMS;
using valreza.Learning.Domain.Entities.Recognition;

namespace valreza.Learning.Data.Repositories.Web.Fingerprints.DMS
{
    /// <summary>
    /// Holds only the unit of work; the web connection offers none of its calls, so every member
    /// throws.
    /// </summary>
    public class DmsFingerprintRepositoryWeb : RepositoryBase, IDmsFingerprintRepository
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(DmsFingerprintRepositoryWeb));

        /// <summary>
        /// Passes the unit of work to RepositoryBase and stores nothing, so construction succeeds
        /// even though every later call throws.
        /// </summary>
        public DmsFingerprintRepositoryWeb(IUnitOfWork unitOfWork)
            : base(unitOfWork)
        {

        }

        public void DeleteDmsFingerprint(DmsFingerprint dmsFingerprint)
        {
            throw new NotImplementedException();
        }

        public DmsFingerprint GetDmsFingerprint(int id)
        {
            throw new NotImplementedException();
        }

        public List<DmsFingerprint> GetDmsFingerprints()
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// The overload that filters by DMS name throws just as the unfiltered list does, so
        /// neither form of GetDmsFingerprints returns a list.
        /// </summary>
        public List<DmsFingerprint> GetDmsFingerprints(string dmsName)
        {
            throw new NotImplementedException();
        }

        public void InsertDmsFingerprint(DmsFingerprint dmsFingerprint)
        {
            throw new NotImplementedException();
        }

        public void UpdateDmsFingerprint(DmsFingerprint dmsFingerprint)
        {
            throw new NotImplementedException();
        }
    }
}

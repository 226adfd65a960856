/*
 * Meets ITestsetRepository for the web-connected setup, so the type can be created and handed
 * around. Any production quota read or write made through it ends in NotImplementedException.
 */
using System.Collections.Generic;
using System;
using valreza.AF.Common.Logging;
using valreza.AF.Data.Repositories;
using valreza.AF.Data.UnitOfWork;
using valreza.Learning.Data.IRepositories;
using valreza.Learning.Domain.Entities.QA;
using static valreza.Learning.Data.IRepositories.WebConnection;

namespace valreza.Learning.Data.Repositories.Web
{
    /// <summary>
    /// The web connection offers no test-set calls, so every member throws; the constructor
    /// only hands the unit of work to RepositoryBase.
    /// </summary>
    public class TestsetRepositoryWeb : RepositoryBase, ITestsetRepository
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(TestsetRepositoryWeb));

        public TestsetRepositoryWeb(IUnitOfWork unitOfWork)
            : base(unitOfWork)
        {
        }

        /// <summary>
        /// Adding a file to a quota throws, as do DocumentDone and the delete methods, so no
        /// file-to-quota link can be made, checked or removed here.
        /// </summary>
        public void AddFileToProdQuota(string archiveId, int quotaId, bool found)
        {
            throw new NotImplementedException();
        }

        public void DeleteFileFromProdQuota(int quotaId, string archiveId)
        {
            throw new NotImplementedException();
        }

        public void DeleteFilesForProdQuota(int quotaId)
        {
            throw new NotImplementedException();
        }

        public void DeleteOldProductionQuotas(int supplierId, int fieldId, int profileId, DateTime latestQuota)
        {
            throw new NotImplementedException();
        }

        public void DeleteProductionQuotas(int fieldId)
        {
            throw new NotImplementedException();
        }

        public bool DocumentDone(string archiveId, int quotaId)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Both GetProductionQuota overloads throw before returning, so a caller never gets a quota
        /// object or null from them.
        /// </summary>
        public ProductionQuota GetProductionQuota(int quotaId)
        {
            throw new NotImplementedException();
        }

        public ProductionQuota GetProductionQuota(int supplierId, int fieldId, int profileId)
        {
            throw new NotImplementedException();
        }

        public List<ProductionQuota> GetProductionQuotas(int supplierId, int profileId)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// HasProductionQuota throws rather than returning false, so it cannot be used as a guard
        /// before StartProductionQuota, which throws as well.
        /// </summary>
        public bool HasProductionQuota(int supplierId, int fieldId, int profileId)
        {
            throw new NotImplementedException();
        }

        public void StartProductionQuota(int supplierId, int fieldId, int profileId)
        {
            throw new NotImplementedException();
        }

        public void UpdateProductionQuota(ProductionQuota quota)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Because the method throws, valuesToFind and valuesFound are never assigned for the
        /// caller.
        /// </summary>
        public void GetValuesToFindAndFound(int quotaId, out int valuesToFind, out int valuesFound)
        {
            throw new NotImplementedException();
        }
    }
}

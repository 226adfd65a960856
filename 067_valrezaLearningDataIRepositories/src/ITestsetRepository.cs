/*
 * Declares a disposable repository contract for production quotas keyed by supplier, field and
 * profile. Callers start, check, update, read and delete quotas, and add or remove archive
 * documents on a quota together with a found flag.
 */
using System;
using System.Collections.Generic;
using valreza.AF.Data.Repositories;
using valreza.Learning.Domain.Entities.QA;
using valreza.Learning.Domain.ValueObjects.Cache;

namespace valreza.Learning.Data.IRepositories
{
    public interface ITestsetRepository : IRepository, IDisposable
    {
        void StartProductionQuota(int supplierId, int fieldId, int profileId);
        bool HasProductionQuota(int supplierId, int fieldId, int profileId);
        void UpdateProductionQuota(ProductionQuota quota);
        ProductionQuota GetProductionQuota(int quotaId);
        List<ProductionQuota> GetProductionQuotas(int supplierId, int profileId);
        /// <summary>
        /// Returns both counts through out parameters instead of a return value, so callers must
        /// supply two int variables.
        /// </summary>
        void GetValuesToFindAndFound(int quotaId, out int valuesToFind, out int valuesFound);
        ProductionQuota GetProductionQuota(int supplierId, int fieldId, int profileId);
        void DeleteFileFromProdQuota(int quotaId, string archiveId);
        void AddFileToProdQuota(string archiveId, int quotaId, bool found);
        void DeleteProductionQuotas(int fieldId);
        void DeleteOldProductionQuotas(int supplierId, int fieldId, int profileId, DateTime latestQuota);
        void DeleteFilesForProdQuota(int quotaId);
        bool DocumentDone(string archiveId, int quotaId);
    }
}

/*
 * Keeps production quotas per supplier, profile and field for archived documents, and computes
 * quota figures as doubles.
 */
using System.Collections.Generic;
using valreza.AF.Core.Services;
using valreza.CaptureThis.Common.Recognition;
using valreza.Learning.Domain.Entities.QA;

namespace valreza.Learning.Core.IServices;

public interface ITestsetService : IService
{
    /// <summary>
    /// This batch overload takes all results of one archived document plus the active field ids;
    /// the overload below updates a single field with a found flag.
    /// </summary>
    void UpdateProductionQuotas(string archiveId, int supplierId, List<RecognitionResult> results, List<int> activeFields, int profileId);
    double CalculateProductionQuotaForSupplier(int supplierId, int profileId);
    ProductionQuota GetProductionQuota(int quotaId);
    double CalculateProductionQuota(ProductionQuota prodQuota);
    void UpdateProductionQuotas(string archiveId, int supplierId, int fieldId, int profileId, bool found);
    double GetSupplierPercent(string customerSupplierNumber, int profileId);
    bool ProductionQutotaDocumentAlreadryDone(ProductionQuota productionQuota, string archiveId);
    double CalculateQuota(ProductionQuota productionQuota);
}

/*
 * Maintains per-supplier, per-field production quotas in the test-set store: which archived
 * documents were counted for a quota and whether the field was found in each. Every public method
 * opens its own unit of work, mostly of TestSet type. It resolves ITestsetRepository from that
 * unit of work, commits and disposes it, and logs and rethrows any exception.
 * UpdateProductionQuotas turns a list of recognition results into one per-field update per active
 * field. CalculateProductionQuotaForSupplier averages CalculateProductionQuota over a supplier's
 * quotas, which opens a further unit of work inside the outer one for each quota.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using valreza.AF.Common.Logging;
using valreza.AF.Core;
using valreza.AF.Data.UnitOfWork;
using valreza.CaptureThis.Common.Recognition;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.ServiceBase;
using valreza.Learning.Data.IRepositories;
using valreza.Learning.Domain.Entities.QA;

namespace valreza.Learning.Core.Services
{
    public class TestsetService : ServiceBase.ServiceBase, ITestsetService
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(TestsetService));

        /// <summary>
        /// Supplier and field ids must be positive, and non-positive ids raise
        /// ArgumentNullException. profileId is not checked. The quota is created only when none
        /// exists for this triple, so repeated calls leave a single quota.
        /// </summary>
        public void StartProductionQuota(int supplierId, int fieldId, int profileId)
        {
            if (supplierId <= 0)
                throw new ArgumentNullException("supplierId");

            if (fieldId <= 0)
                throw new ArgumentNullException("fieldId");

            try
            {
                using (IUnitOfWork uow = CreateUnitOfWork(UnitOfWorkType.TestSet, null))
                {
                    ITestsetRepository testsetRepository = RepositoryFactory.Get<ITestsetRepository>(uow);

                    if (!testsetRepository.HasProductionQuota(supplierId, fieldId, profileId))
                    {
                        testsetRepository.StartProductionQuota(supplierId, fieldId, profileId);
                    }

                    uow.Commit();
                }
            }
            catch (Exception e)
            {
                _log.Error(e);
                throw;
            }
        }

        /// <summary>
        /// Unlike the other methods, this one uses the default CreateUnitOfWork overload rather
        /// than the TestSet type. It returns the repository's answer after committing.
        /// </summary>
        public bool DocumentDoneForQuotas(string archiveId, int quotaId)
        {
            if (string.IsNullOrEmpty(archiveId))
                throw new ArgumentNullException("archiveId");

            try
            {
                using (IUnitOfWork uow = CreateUnitOfWork())
                {
                    ITestsetRepository testsetRepository = RepositoryFactory.Get<ITestsetRepository>(uow);

                    bool result = testsetRepository.DocumentDone(archiveId, quotaId);

                    uow.Commit();

                    return result;
                }
            }
            catch (Exception e)
            {
                _log.Error(e);
                throw;
            }
        }

        public void UpdateProductionQuotas(string archiveId, int supplierId, List<RecognitionResult> results, List<int> activeFields, int profileId)
        {
            if (string.IsNullOrEmpty(archiveId))
                throw new ArgumentNullException("archiveId");

            if (supplierId <= 0)
                throw new ArgumentNullException("supplierId");

            if (results == null)
                throw new ArgumentNullException("results");

            if (activeFields == null)
                throw new ArgumentNullException("activeFields");

            try
            {
                // An empty field list means no quotas are configured, so the method returns
                // without opening a unit of work.
                if (activeFields.Count == 0)
                    return; // Keine ProdQuoten konfiguriert

                foreach (int fieldId in activeFields)
                {
                    // A field counts as found when any result for it has a LearningFieldId above 0
                    // and is ValidAfterMerge. For field 7, a single result with LearningFieldId 0
                    // gives false. Each field commits in its own unit of work, so an exception
                    // partway leaves earlier fields already saved.
                    UpdateProductionQuotas(archiveId, supplierId, fieldId, profileId, results.Any(v => v.FieldId == fieldId && v.LearningFieldId > 0 && v.ValidAfterMerge));
                }
            }
            catch (Exception e)
            {
                _log.Error(e);
                throw;
            }
        }
        

        /// <summary>
        /// Quotas are averaged without weighting. Values of 0.5 and 1.0 give 0.75. With no quotas
        /// the loop adds nothing, and the guard below returns 0 instead of dividing by zero.
        /// </summary>
        public double CalculateProductionQuotaForSupplier(int supplierId, int profileId)
        {
            if (supplierId <= 0)
                throw new ArgumentNullException("supplierId");
            
            try
            {
                double result = 0;
                using (IUnitOfWork uow = CreateUnitOfWork(UnitOfWorkType.TestSet, null))
                {
                    ITestsetRepository testsetRepository = RepositoryFactory.Get<ITestsetRepository>(uow);

                    List<ProductionQuota> prodQuotas = testsetRepository.GetProductionQuotas(supplierId, profileId);
                    foreach (ProductionQuota prodQuota in prodQuotas)
                    {
                        prodQuota.Quota = CalculateProductionQuota(prodQuota);
                        result += prodQuota.Quota;
                    }

                    if (prodQuotas.Count > 0)
                    {
                        result /= prodQuotas.Count;
                    }

                    uow.Commit();
                }
                return result;
            }
            catch (Exception e)
            {
                _log.Error(e);
                throw;
            }
        }

        /// <summary>
        /// A non-positive id is rejected before any unit of work is opened.
        /// </summary>
        public ProductionQuota GetProductionQuota(int quotaId)
        {
            if (quotaId <= 0)
                throw new ArgumentNullException("quotaId");

            try
            {
                using (IUnitOfWork uow = CreateUnitOfWork(UnitOfWorkType.TestSet, null))
                {
                    ITestsetRepository testsetRepository = RepositoryFactory.Get<ITestsetRepository>(uow);
                    ProductionQuota productionQuota = testsetRepository.GetProductionQuota(quotaId);

                    uow.Commit();

                    return productionQuota;
                }
            }
            catch (Exception e)
            {
                _log.Error(e);
                throw;
            }
        }

        /// <summary>
        /// The quota is the found/to-find ratio for this quota's id: 3 found out of 4 gives 0.75. A
        /// null quota or a to-find count of 0 gives 0.
        /// </summary>
        public double CalculateProductionQuota(ProductionQuota prodQuota)
        {
            if (prodQuota == null)
                return 0;

            try
            {
                int toFindCount = 0;
                int foundCount = 0;

                using (IUnitOfWork uow = CreateUnitOfWork(UnitOfWorkType.TestSet, null))
                {
                    ITestsetRepository testsetRepository = RepositoryFactory.Get<ITestsetRepository>(uow);
                    testsetRepository.GetValuesToFindAndFound(prodQuota.Id, out toFindCount, out foundCount);

                    double result = 0d;
                    if (toFindCount > 0)
                    {
                        result = (double)foundCount / (double)toFindCount;
                    }

                    uow.Commit();

                    return result;
                }
            }
            catch (Exception e)
            {
                _log.Error(e);
                throw;
            }
        }

        public void UpdateProductionQuotas(string archiveId, int supplierId, int fieldId, int profileId, bool found)
        {
            if (string.IsNullOrEmpty(archiveId))
                throw new ArgumentNullException("archiveId");

            if (supplierId <= 0)
                throw new ArgumentNullException("supplierId");

            if (fieldId <= 0)
                throw new ArgumentNullException("fieldId");

            try
            {
                using (IUnitOfWork uow = CreateUnitOfWork(UnitOfWorkType.TestSet, null))
                {
                    ITestsetRepository testsetRepository = RepositoryFactory.Get<ITestsetRepository>(uow);
                    ProductionQuota prodQuota = testsetRepository.GetProductionQuota(supplierId, fieldId, profileId);

                    // Nothing changes when no quota exists for the supplier, field and profile, or
                    // when this archive id has already been counted for it. A document therefore
                    // raises DocsDone at most once per quota.
                    if (prodQuota != null)
                    {
                        if (!testsetRepository.DocumentDone(archiveId, prodQuota.Id))
                        {
                            prodQuota.DocsDone ++;
                            // Once DocsDone reaches ProductionQuota.MinDocs,
                            // DeleteFileFromProdQuota is called with the current archive id before
                            // the file entry is added and the quota saved.
                            if (prodQuota.DocsDone >= ProductionQuota.MinDocs)
                            {
                                testsetRepository.DeleteFileFromProdQuota(prodQuota.Id, archiveId);
                            }

                            testsetRepository.AddFileToProdQuota(archiveId, prodQuota.Id, found);
                            testsetRepository.UpdateProductionQuota(prodQuota);
                        }
                    }

                    uow.Commit();
                }
            }
            catch (Exception e)
            {
                _log.Error(e);
                throw;
            }
        }

        public double GetSupplierPercent(string customerSupplierNumber, int profileId)
        {
            if (string.IsNullOrEmpty(customerSupplierNumber))
                throw new ArgumentNullException("customerSupplierNumber");
            if (profileId<= 0)
                throw new ArgumentNullException("profileId");

            try
            {
                using (IUnitOfWork uow = CreateUnitOfWork(UnitOfWorkType.TestSet, null))
                {
                    double result = 0;
                    ITestsetRepository testsetRepository = RepositoryFactory.Get<ITestsetRepository>(uow);

                    uow.Commit();
                    return result;
                }
            }
            catch (Exception e)
            {
                _log.Error(e);
                throw;
            }
        }
        
        /// <summary>
        /// Marked obsolete with error set to true, so any compiled call to these two methods fails
        /// to build. They only forward to DocumentDoneForQuotas and CalculateProductionQuota.
        /// </summary>
        [Obsolete("Aufgerufene Service-Methoden direkt verwenden", true)]
        public bool ProductionQutotaDocumentAlreadryDone(ProductionQuota productionQuota, string archiveId)
        {
            return DocumentDoneForQuotas(archiveId, productionQuota.Id);
        }

        [Obsolete("Aufgerufene Service-Methoden direkt verwenden", true)]
        public double CalculateQuota(ProductionQuota productionQuota)
        {
            // The calculated value is also stored on the passed quota object before being
            // returned.
            productionQuota.Quota = CalculateProductionQuota(productionQuota);
            return productionQuota.Quota;
        }
    }
}

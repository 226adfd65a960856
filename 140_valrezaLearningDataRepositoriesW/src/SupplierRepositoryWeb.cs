/*
 * Swaps supplier reads and writes in SupplierRepository for calls to the static Proxy from
 * WebConnection, and adds a lookup of a customer supplier number by archive id and profile.
 * Members that are not overridden here keep SupplierRepository's behaviour.
 */
using System.Collections.Generic;
using valreza.AF.Common.Logging;
using valreza.AF.Data.UnitOfWork;
using valreza.Learning.Data.IRepositories;
using valreza.Learning.Domain.Entities.Suppliers;
using static valreza.Learning.Data.IRepositories.WebConnection;

namespace valreza.Learning.Data.Repositories.Web
{
    /// <summary>
    /// The constructor only hands the unit of work to SupplierRepository. None of the Proxy calls
    /// below pass it along.
    /// </summary>
    public class SupplierRepositoryWeb : SupplierRepository, ISupplierRepository
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(SupplierRepositoryWeb));

        public SupplierRepositoryWeb(IUnitOfWork unitOfWork)
            : base(unitOfWork)
        {
        }

        #region Methods

        public override void UpdateSupplier(Supplier supplier)
        {
            Proxy.UpdateSupplier(supplier);
        }

        public override Supplier GetSupplier(int supplierId, bool onlyNonDeleted = true)
        {
            return Proxy.GetSupplier(supplierId);
        }

        public override List<Supplier> GetAllSuppliers(bool onlyNotDeleted = true)
        {
            return Proxy.GetAllSuppliers();
        }

        public string GetCustomerSupplierNumberForArchiveId(string archiveId, int profileId)
        {
            return Proxy.GetCustomerSupplierNumberForArchiveId(archiveId, profileId);
        }

        public override SupplierOcrType GetSupplierOcrType(Supplier supplier)
        {
            return Proxy.GetSupplierOcrType(supplier);
        }

        public override void EnableAllSupplierWarnings()
        {
            Proxy.EnableAllSupplierWarnings();
        }

        #endregion
    }
}

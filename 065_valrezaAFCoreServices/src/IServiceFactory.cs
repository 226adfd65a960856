using valreza.AF.Data.UnitOfWork;

namespace valreza.AF.Core.Services
{
    public interface IServiceFactory
    {
        // ------------------------------------------------------------
        // Generic method for getting any registeret service implemetation at easy way. Sample:
        // -------------------------
        // var service = Get<ILogService>(); 
        // -------------------------
        T Get<T>() where T : class, IService;

        /// <summary>
        /// Like Get&lt;T&gt;(), but the returned service reuses unitOfWork; a disposed one throws
        /// ArgumentException.
        /// </summary>
        T Get<T>(IUnitOfWork unitOfWork) where T : class, IService;
    }
}

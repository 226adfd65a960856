using valreza.AF.Common.Logging;
using valreza.Learning.Data.IRepositories;
using valreza.Learning.Domain.Entities.Licensing;
using valreza.Learning.Domain.Exceptions;

namespace valreza.Learning.Data.Repositories.Web
{
    public partial class ClientCounterRegistryRepositoryWeb : IClientCounterRepository
    {
        /// <summary>
        /// Logger shared by all instances of this partial class.
        /// </summary>
        private static readonly ILog _log = LogManager.GetLogger(typeof(ClientCounterRegistryRepositoryWeb));
    }
}

/*
 * Health-monitor repository for the web data layer that inherits every operation from
 * HealthMonitorRepository and adds only a constructor and a static logger, so its behaviour is
 * exactly that of the base class.
 */
using valreza.AF.Common.Logging;
using valreza.AF.Data.UnitOfWork;
using valreza.Learning.Data.IRepositories.HealthMonitor;
using valreza.Learning.Data.Repositories.HealthMonitor;

namespace valreza.Learning.Data.Repositories.Web.HealthMonitor {
    public class HealthMonitorRepositoryWeb : HealthMonitorRepository, IHealthMonitorRepository {

        private static readonly ILog _log = LogManager.GetLogger(typeof(HealthMonitorRepositoryWeb));

        #region constructor

        /// <summary>
        /// Passes the unit of work on to HealthMonitorRepository, which handles all of the data
        /// access.
        /// </summary>
        public HealthMonitorRepositoryWeb(IUnitOfWork unitOfWork)
            : base(unitOfWork) {
        }

        #endregion

    }
}

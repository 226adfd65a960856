/*
 * Records login, logout and activity events for an application user, a Windows user and a machine
 * name through the login log repository, each in its own unit of work. LogActivity is throttled by
 * the instance field _lastLog, so repeated calls within five seconds write nothing. Login and
 * logout are never throttled; afterwards they count the active users in a second unit of work and
 * write that count to the system log. Two cleanup methods delete old or all entries, and the
 * repository decides what counts as old.
 */
using System;

using valreza.AF.Common.Tools;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.ServiceBase;
using valreza.Learning.Data.IRepositories;
using valreza.Learning.Domain.Entities.Login;
using valreza.CaptureThis.Common.Tools;
using valreza.AF.Common;
using valreza.AF.Data.UnitOfWork;
using valreza.Learning.Core.IServices.Log;

using Ninject;

namespace valreza.Learning.Core.Services
{
    public class LoginLogService : ServiceBase.ServiceBase , ILoginLogService
    {
        /// <summary>
        /// Kept per instance and in local time; MinValue makes the first call always log, and
        /// separate instances do not share the throttle.
        /// </summary>
        private DateTime _lastLog = DateTime.MinValue;
        public void LogActivity()
        {
            var user = CurrentUserHelper.GetCurrentUser();
            if (user != null)
            {
                // The current user's name is paired with the environment's Windows user and
                // machine name; with no current user nothing is recorded.
                LogActivity(user.Name, valreza.AF.Common.Tools.EnvironmentTools.FullUserName, valreza.AF.Common.Tools.EnvironmentTools.MachineName);
            }
            else
            {
                DebugCTTools.BreakIfDebuggerIsAttached("Aktuell kein aktiver Benutzer!");
            }
        }

        public void LogActivity(string ctuser, string winuser, string pcname)
        {
            // With the last write at 10:00:00, a call at 10:00:04 is skipped because 10:00:05 is
            // later, while a call at 10:00:05 is recorded.
            if(_lastLog.AddSeconds(5) > DateTime.Now)
            {//vermeidung von mehrfach Logs
                return;
            }

            DebugCTTools.WriteLine4Debug("LogActivity for " + ctuser +" on "+pcname +" by "+winuser);
            using (var unitOfWork = CreateUnitOfWork(UnitOfWorkType.Default))
            {
                var repo = this.RepositoryFactory.Get<ILoginLogRepository>(unitOfWork);
                repo.LogActivity(ctuser, winuser, pcname);
                // The time is set after the repository call but before Commit, so a failing commit
                // still starts the five second wait.
                _lastLog = DateTime.Now;
                unitOfWork.Commit();
            }
        }

        public void LogLogout(string ctuser, string winuser, string pcname)
        {
            DebugCTTools.WriteLine4Debug("LogLogout for " + ctuser +" on "+pcname +" by "+winuser);
            using (var unitOfWork = CreateUnitOfWork(UnitOfWorkType.Default))
            {
                var repo = this.RepositoryFactory.Get<ILoginLogRepository>(unitOfWork);
                repo.LogLogout(ctuser, winuser, pcname);
                unitOfWork.Commit();
            }
            // Runs after the logout unit of work is disposed, so the count is read in a separate
            // unit of work.
            LogCurrentUsers();
        }

        public void LogLogin(string ctuser, string winuser, string pcname)
        {
            DebugCTTools.WriteLine4Debug(String.Format("LogLogin for {0} on {1} by {2} with Version {3}", ctuser, pcname, winuser,CurrentVersion.GetAssemblyFileVersion(typeof(LoginLogService))));
            using (var unitOfWork = CreateUnitOfWork(UnitOfWorkType.Default))
            {
                var repo = this.RepositoryFactory.Get<ILoginLogRepository>(unitOfWork);
                repo.LogLogin(ctuser, winuser, pcname);
                unitOfWork.Commit();
            }
            LogCurrentUsers();
        }

        public void DeleteOldEntries()
        {
            using (var unitOfWork = CreateUnitOfWork(UnitOfWorkType.Default))
            {
                var repo = this.RepositoryFactory.Get<ILoginLogRepository>(unitOfWork);
                repo.DeleteOldEntries();
                unitOfWork.Commit();
            }
        }

        public void DeleteAllEntries()
        {
            using (var unitOfWork = CreateUnitOfWork(UnitOfWorkType.Default))
            {
                var repo = this.RepositoryFactory.Get<ILoginLogRepository>(unitOfWork);
                repo.DeleteAllEntries();
                unitOfWork.Commit();
            }
        }

        private void LogCurrentUsers()
        {
            var currentActiveUsers=GetActiveUserCounter();

            ISystemLogService sysLogService = IoC_Kernel.Kernel.Instance.Get<ISystemLogService>();
            // The count is written to the system log under the category "Debug".
            sysLogService.Insert(string.Format("Active Users: {0}", currentActiveUsers),"Debug");

        }

        private int GetActiveUserCounter()
        {
            var result = 0;
            using (var unitOfWork = CreateUnitOfWork(UnitOfWorkType.Default))
            {
                var repo = this.RepositoryFactory.Get<ILoginLogRepository>(unitOfWork);
                result = repo.GetActiveUserCounter();
                unitOfWork.Commit();
            }
            return result;
        }

     
    }
}

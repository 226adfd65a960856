/*
 * Tracks user sessions in a LoginLog table, one row per combination of application user, Windows
 * user and computer name. Each public logging call first makes sure a row exists for that
 * combination, inserting one with login, logout and activity all set to now, then updates the
 * relevant timestamps. The existence check and the insert are separate commands.
 * GetActiveUserCounter counts sessions from these timestamps, and the two delete methods prune or
 * empty the table. Lookup, insert and update failures are logged and rethrown; the delete methods
 * only log theirs.
 */
using valreza.AF.Common.Logging;
using System;
using System.Data;
using System.Data.Common;
using valreza.AF.Data.UnitOfWork;
using valreza.Data;
using valreza.Learning.Data.IRepositories;

namespace valreza.Learning.Data.Repositories
{
    public class LoginLogRepository : RepositoryBase, ILoginLogRepository
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(LoginLogRepository));

        public LoginLogRepository(IUnitOfWork unitOfWork) : base(unitOfWork)
        {
        }

        /// <summary>
        /// Moves LastActivity forward for this user, Windows user and computer. That keeps an open
        /// session inside the active-user count's 24-hour window.
        /// </summary>
        public void LogActivity(string ctuser, string winuser, string pcname)
        {
            CreateEntryIfNotExists(ctuser, winuser, pcname);
            UpdatePushActivity(ctuser, winuser, pcname);
        }


        /// <summary>
        /// Sets LastLogout and LastActivity to the same instant. LastLogout &lt; LastActivity then
        /// no longer holds, so the session leaves the active count until later activity.
        /// </summary>
        public void LogLogout(string ctuser, string winuser, string pcname)
        {
            CreateEntryIfNotExists(ctuser, winuser, pcname);
            UpdatePushLogout(ctuser, winuser, pcname);
        }

        /// <summary>
        /// A new row gets all three timestamps equal; the update then writes a fresh DateTime.Now
        /// to LastLogin and LastActivity. Once that time is later than the stored LastLogout, the
        /// session counts as active.
        /// </summary>
        public void LogLogin(string ctuser, string winuser, string pcname)
        {
            CreateEntryIfNotExists(ctuser, winuser, pcname);
            UpdatePushLogin(ctuser, winuser, pcname);
        }

        /// <summary>
        /// Deletes all entries that are older than 6 moths.
        /// </summary>
        public void DeleteOldEntries()
        {
            // Removes rows whose LastActivity is more than six months before the application's
            // local clock. LastLogin and LastLogout play no part.
            string delCmd = "DELETE [dbo].[LoginLog] WHERE LastActivity < @time;";
            delCmd = Database.AdjustSqlCommandForOracle(delCmd, DBConnection.Connection);
            try
            {
                using (IDbCommand selCmd = Statics.GetCommand(delCmd, DBConnection))
                {
                    DbParameter param = Database.GetDbParameter("time", DateTime.Now.AddMonths(-6), DBConnection.Connection);
                    selCmd.Parameters.Add(param);
                    selCmd.ExecuteNonQueryWithRetry();
                }
            }
            catch (Exception ex)
            {
                // Failures are logged and swallowed, so callers get no exception from this method.
                _log.Error(ex);
            }
        }


        public void DeleteAllEntries()
        {
            // With no WHERE clause every row is removed; as in DeleteOldEntries, errors are only
            // logged.
            string delCmd = "DELETE [dbo].[LoginLog]";
            delCmd = Database.AdjustSqlCommandForOracle(delCmd, DBConnection.Connection);
            try
            {
                using (IDbCommand selCmd = Statics.GetCommand(delCmd, DBConnection))
                {
                    selCmd.ExecuteNonQueryWithRetry();
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
            }
        }

        public int GetActiveUserCounter()
        {
            // A row counts when the user has not logged out since the last activity, or never
            // logged out, and that activity is within 24 hours of the database server's clock. For
            // example, a logout at 10:00 sets both columns to 10:00 and the row is not counted.
            // Activity at 10:05 then makes it count until 10:05 the next day.
            string activeUserSql = "SELECT COUNT(*) FROM LoginLog WHERE (LastLogout < LastActivity OR LastLogout IS NULL) AND LastActivity >=  DATEADD(DAY,-1, GETDATE())";
            activeUserSql = Database.AdjustSqlCommandForOracle(activeUserSql, DBConnection.Connection);
            try
            {
                using (IDbCommand selCmd = Statics.GetCommand(activeUserSql, DBConnection))
                using (IDataReader reader = selCmd.ExecuteReaderWithRetry())
                {
                    // The loop returns on the first row, so it runs at most once; with no row the
                    // method falls through to 0.
                    while (reader.Read())
                    {
                        // COUNT(*) is converted to int, since providers differ in the numeric
                        // type they return for the count.
                        int result = Convert.ToInt32(reader[0]);
                        return result;
                    }
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }

            return 0;
        }


        private void CreateEntryIfNotExists(string ctuser, string winuser, string pcname)
        {
            // When the Windows user equals this literal, it is logged at error level and
            // WaitForDebugger(true) is called before the row check continues.
            if (winuser == "test.user")
            {
                _log.ErrorFormat("WinUser = Computername {0}", winuser);
                CaptureThis.Common.Tools.DebugCTTools.WaitForDebugger(true);
            }

            // Matching is exact on all three values, so a change in any one of them, such as a new
            // computer name, creates a separate row.
            if (!Exists(ctuser, winuser, pcname))
            {
                CreateEntry(ctuser, winuser, pcname);
            }
        }


        private void UpdatePushLogout(string ctuser, string winuser, string pcname)
        {
            // One @time parameter feeds both columns, so after this update LastLogout equals
            // LastActivity exactly.
            string setLoggedIn =
                "UPDATE [dbo].[LoginLog] SET LastLogout=@time, LastActivity=@time WHERE CTUser=@ctuser AND WindowsUser=@winuser AND ComputerName=@pcname;";
            setLoggedIn = Database.AdjustSqlCommandForOracle(setLoggedIn, DBConnection.Connection);
            try
            {
                using (IDbCommand selCmd = Statics.GetCommand(setLoggedIn, DBConnection))
                {
                    DbParameter param = Database.GetDbParameter("ctuser", ctuser, DBConnection.Connection);
                    selCmd.Parameters.Add(param);
                    param = Database.GetDbParameter("winuser", winuser, DBConnection.Connection);
                    selCmd.Parameters.Add(param);
                    param = Database.GetDbParameter("pcname", pcname, DBConnection.Connection);
                    selCmd.Parameters.Add(param);
                    param = Database.GetDbParameter("time", DateTime.Now, DBConnection.Connection);
                    selCmd.Parameters.Add(param);

                    selCmd.ExecuteNonQueryWithRetry();
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }

        private void UpdatePushActivity(string ctuser, string winuser, string pcname)
        {
            // Only LastActivity changes. A missing row would match nothing and fail silently,
            // which is why the public methods create the row first.
            string setLoggedIn =
                "UPDATE [dbo].[LoginLog] SET LastActivity=@time WHERE CTUser=@ctuser AND WindowsUser=@winuser AND ComputerName=@pcname;";
            setLoggedIn = Database.AdjustSqlCommandForOracle(setLoggedIn, DBConnection.Connection);
            try
            {
                using (IDbCommand selCmd = Statics.GetCommand(setLoggedIn, DBConnection))
                {
                    DbParameter param = Database.GetDbParameter("ctuser", ctuser, DBConnection.Connection);
                    selCmd.Parameters.Add(param);
                    param = Database.GetDbParameter("winuser", winuser, DBConnection.Connection);
                    selCmd.Parameters.Add(param);
                    param = Database.GetDbParameter("pcname", pcname, DBConnection.Connection);
                    selCmd.Parameters.Add(param);
                    param = Database.GetDbParameter("time", DateTime.Now, DBConnection.Connection);
                    selCmd.Parameters.Add(param);

                    selCmd.ExecuteNonQueryWithRetry();
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }

        private void UpdatePushLogin(string ctuser, string winuser, string pcname)
        {
            // LastLogin and LastActivity share one timestamp and LastLogout keeps its older value.
            // That difference lets the active count include the row.
            string setLoggedIn =
                "UPDATE [dbo].[LoginLog] SET LastLogin=@time, LastActivity=@time WHERE CTUser=@ctuser AND WindowsUser=@winuser AND ComputerName=@pcname;";
            setLoggedIn = Database.AdjustSqlCommandForOracle(setLoggedIn, DBConnection.Connection);
            try
            {
                using (IDbCommand selCmd = Statics.GetCommand(setLoggedIn, DBConnection))
                {
                    DbParameter param = Database.GetDbParameter("ctuser", ctuser, DBConnection.Connection);
                    selCmd.Parameters.Add(param);
                    param = Database.GetDbParameter("winuser", winuser, DBConnection.Connection);
                    selCmd.Parameters.Add(param);
                    param = Database.GetDbParameter("pcname", pcname, DBConnection.Connection);
                    selCmd.Parameters.Add(param);
                    param = Database.GetDbParameter("time", DateTime.Now, DBConnection.Connection);
                    selCmd.Parameters.Add(param);

                    selCmd.ExecuteNonQueryWithRetry();
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }

        private void CreateEntry(string ctuser, string winuser, string pcname)
        {
            // All three timestamps start equal, so a new row is not counted as active until a
            // later update moves LastActivity past LastLogout.
            string addEntry =
                "INSERT INTO LoginLog (CTUser,WindowsUser,ComputerName,LastLogin,LastLogout,LastActivity) VALUES (@ctuser,@winuser,@pcname,@time,@time,@time)";
            addEntry = Database.AdjustSqlCommandForOracle(addEntry, DBConnection.Connection);
            try
            {
                using (IDbCommand selCmd = Statics.GetCommand(addEntry, DBConnection))
                {
                    DbParameter param = Database.GetDbParameter("ctuser", ctuser, DBConnection.Connection);
                    selCmd.Parameters.Add(param);
                    param = Database.GetDbParameter("winuser", winuser, DBConnection.Connection);
                    selCmd.Parameters.Add(param);
                    param = Database.GetDbParameter("pcname", pcname, DBConnection.Connection);
                    selCmd.Parameters.Add(param);
                    param = Database.GetDbParameter("time", DateTime.Now, DBConnection.Connection);
                    selCmd.Parameters.Add(param);

                    selCmd.ExecuteNonQueryWithRetry();
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }

        private bool Exists(string ctuser, string winuser, string pcname)
        {
            string existsSql =
                "SELECT CTUser, WindowsUser, ComputerName FROM LoginLog WHERE CTUser=@ctuser AND WindowsUser=@winuser AND ComputerName=@pcname ";

            existsSql = Database.AdjustSqlCommandForOracle(existsSql, DBConnection.Connection);
            try
            {
                using (IDbCommand selCmd = Statics.GetCommand(existsSql, DBConnection))
                {
                    DbParameter param = Database.GetDbParameter("ctuser", ctuser, DBConnection.Connection);
                    selCmd.Parameters.Add(param);
                    param = Database.GetDbParameter("winuser", winuser, DBConnection.Connection);
                    selCmd.Parameters.Add(param);
                    param = Database.GetDbParameter("pcname", pcname, DBConnection.Connection);
                    selCmd.Parameters.Add(param);

                    using (IDataReader reader = selCmd.ExecuteReaderWithRetry())
                    {
                        // Only whether a row exists matters: the selected columns are never read,
                        // and the first row returns true.
                        while (reader.Read())
                        {
                            return true;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }

            return false;
        }
    }
}

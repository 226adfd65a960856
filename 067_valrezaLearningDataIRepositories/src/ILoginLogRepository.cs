using valreza.AF.Data.Repositories;

namespace valreza.Learning.Data.IRepositories
{
    /// <summary>
    /// Records login, logout and activity per application user, Windows user and PC name. All three
    /// methods take the same three strings in the same order, so swapped arguments still compile.
    /// </summary>
    public interface ILoginLogRepository : IRepository
    {
        /// <summary>
        /// Logs user activity.
        /// </summary>
        /// <param name="ctuser">The name of the CaptureThis user</param>
        /// <param name="winuser">The name of the Windows user.</param>
        /// <param name="pcname">The name of the PC.</param>
        void LogActivity(string ctuser, string winuser, string pcname);

        /// <summary>
        /// Logs user logout.
        /// </summary>
        /// <param name="ctuser">The name of the CaptureThis user</param>
        /// <param name="winuser">The name of the Windows user.</param>
        /// <param name="pcname">The name of the PC.</param>
        void LogLogout(string ctuser, string winuser, string pcname);

        /// <summary>
        /// Logs user login.
        /// </summary>
        /// <param name="ctuser">The name of the CaptureThis user</param>
        /// <param name="winuser">The name of the Windows user.</param>
        /// <param name="pcname">The name of the PC.</param>
        void LogLogin(string ctuser, string winuser, string pcname);

        /// <summary>
        /// Deletes all entries in the log file that are up to one day old.
        /// </summary>
        void DeleteOldEntries();

        /// <summary>
        /// Deletes all entries in the log file.
        /// </summary>
        void DeleteAllEntries();

        /// <summary>
        /// Gets the number of entries for the limited number of users that are allowed to work with the tools - or zero if not limited.
        /// </summary>
        /// <returns></returns>
        int GetActiveUserCounter();
    }
}

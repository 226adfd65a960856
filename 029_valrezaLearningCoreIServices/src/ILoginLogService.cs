/*
 * Declares logging of logins, logouts and activity per user and machine name, plus deleting old or
 * all entries.
 */
namespace valreza.Learning.Core.IServices
{
    public interface ILoginLogService
    {
        void LogActivity();
        void LogActivity(string ctuser, string winuser, string pcname);
        void LogLogout(string ctuser, string winuser, string pcname);
        void LogLogin(string ctuser, string winuser, string pcname);


        void DeleteOldEntries();

        void DeleteAllEntries();
    }


}

/*
 * Finds the logged-in user through the IUserSession resolved from the shared Ninject kernel and
 * derives the user name and role checks from it. Nothing is cached: every call and property
 * resolves the session again, so results follow the current login.
 */
using valreza.AF.Common;
using valreza.AF.Common.Logging;
using valreza.AF.Common.Tools;
using valreza.CaptureThis.Common.Tools;
using Ninject;

namespace valreza.Learning.Domain.Entities.Login
{
    public static class CurrentUserHelper
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(CurrentUserHelper));

        /// <summary>
        /// Returns the session user's name. With no user it returns EnvironmentTools.UserName, or
        /// string.Empty when fallbackToEnvironment is false.
        /// </summary>
        public static string GetCurrentUserName(bool fallbackToEnvironment = true)
        {
            var user = GetCurrentUser();

            string userName;
            if (user != null)
                userName = user.Name;
            else if (fallbackToEnvironment)
                userName = EnvironmentTools.UserName;
            else
                // fallbackToEnvironment: false and user == null
                userName = string.Empty;

            return userName;
        }

        public static User GetCurrentUser()
        {
            User user = null;

            // TryGet returns null instead of throwing when the kernel cannot resolve IUserSession,
            // so a missing session simply yields a null user.
            var userSession = IoC_Kernel.Kernel.Instance.TryGet<IUserSession>();

            if (userSession != null)
            {
                if (userSession.Login != null)
                {
                    user = userSession.Login.User;

                    if (user == null)
                    {
                        // A null user in a present login is warned about only when
                        // ApplicationExecutableHelper.IsCompletionOrTraining is true; otherwise
                        // null comes back silently.
                        if (ApplicationExecutableHelper.IsCompletionOrTraining)
                        {
                            if (_log.IsWarnEnabled)
                            {
                                _log.Warn("CurrentUser is NULL in UserSession");
                            }
                        }
                    }
                }
            }

            return user;
        }

        public static bool IsCurrentUserRoot
        {
            get
            {
                var user = GetCurrentUser();
                return user != null && user.IsRoot;
            }
        }

        public static bool IsCurrentUserValreza
        {
            get
            {
                var user = GetCurrentUser();
                return user != null && user.IsValreza;
            }
        }

        public static bool IsCurrentUserAdminAccount
        {
            get
            {
              
                var user = GetCurrentUser();
                return user != null && user.IsAdminAccount;
            }
        }

        public static bool IsCurrentUserRootOrAdminAccount
        {
            get
            {
                // Short-circuits, so a root user costs one session lookup; otherwise
                // GetCurrentUser runs a second time for the admin check.
                return ((IsCurrentUserRoot) || (IsCurrentUserAdminAccount));
            }
        }
    }
}

using System.Collections.Generic;
using valreza.AF.Common.IoC_Kernel;
using valreza.CaptureThis.Common;
using valreza.Learning.Core.IServices.Login;
using Ninject;

namespace valreza.LearningTool
{
    /// <summary>
    /// The user filter of the learning tool: whose assigned documents the user works on. At login it is the user's own
    /// documents (unassigned ones always count); the user filter form of the training list widens it.
    /// </summary>
    public static class CurrentUserFilterHelper
    {
        public static void SetUserFilter(ILearningToolSession session)
        {
            if (session.UserFilter != null && session.UserFilter.Count > 0) return;

            var user = Kernel.Instance.Get<IUserLoginService>().GetUser(session.UserId);
            session.UserFilter = user != null ? new List<string> { user.Name } : new List<string>();
        }
    }
}

/*
 * Offers all user names from the login service as a checked selection, seeded with the session's
 * UserFilter. TakeOver then writes the ticked names back as the session's new filter.
 */
using valreza.CaptureThis.Common;
using valreza.Learning.Core.IServices.Login;
using valreza.AF.Common.IoC_Kernel;
using Ninject;

namespace valreza.LearningTool.UI
{
    /// <summary>
    /// Benutzerfilter: the user names that the session's user filter holds.
    /// </summary>
    public class UserFilterForm : CheckedSelectionForm
    {
        private readonly ILearningToolSession _session;

        public UserFilterForm(ILearningToolSession session)
        {
            _session = session;
            Text = "Benutzerfilter";
            // The login service is resolved from the Ninject kernel at construction time.
            Fill(Kernel.Instance.Get<IUserLoginService>().GetAllUserNames(), session.UserFilter);
        }

        protected override void TakeOver()
        {
            // Replaces the filter as a whole rather than merging with it.
            _session.UserFilter = CheckedItems<string>();
        }
    }
}

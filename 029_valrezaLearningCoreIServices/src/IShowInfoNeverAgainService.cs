/*
 * Suppresses informational messages per user, keyed by a message identifier together with a user
 * name.
 */
using valreza.AF.Core.Services;

namespace valreza.Learning.Core.IServices
{
    public interface IShowInfoNeverAgainService : IService
    {
        bool MustShowMessage(string identifier, string userName);
        void ShowNeverAgain(string identifier, string userName);
    }
}

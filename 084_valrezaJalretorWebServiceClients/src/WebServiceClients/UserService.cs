/*
 * Loads user records for a session by calling the service's LoadTab inside RetryLogic.Run, then
 * prints and returns them.
 */
using valreza.Jalretor.WebServiceClients.JalretorUser;
using valreza.Jalretor.WebServiceClients.Tools;
using System.Web.Services;
using valreza.Translation;


namespace valreza.Jalretor.WebServiceClients.WebServiceClients
{
    public class UserService
    {

        public static User[] GetAll(string session)
        {
            return RetryLogic<User[]>.Run(() =>
            {
                // The client is created and disposed inside the lambda, so each run of it gets a
                // fresh instance.
                using (JalretorUser.UserService s = UrlCorrector.CorrectURL(new JalretorUser.UserService()))
                {
                    JalretorUser.Message[] messages;
                    SearchParameters search = new SearchParameters();
                    UserUsedFields fields = null;
                    User contract = new JalretorUser.User();
                    // The messages output is never read.
                    var result = s.LoadTab(session, contract, 0, fields, search, out messages);

                    ObjectPrinter.Print(result);
                    return result;
                }
            });
        }
    }
}

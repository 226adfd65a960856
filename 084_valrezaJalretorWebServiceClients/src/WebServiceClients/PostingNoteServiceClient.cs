/*
 * Provides GetAll, which runs a delegate through RetryLogic and returns the PostingNote array that
 * delegate builds, whatever session is passed.
 */
using valreza.Jalretor.WebServiceClients.JalretorIIBTransactionService;
using valreza.Jalretor.WebServiceClients.Tools;

namespace valreza.Jalretor.WebServiceClients.WebServiceClients
{
    public class PostingNoteServiceClient
    {
        public static PostingNote[] GetAll(string session)
        {
            return RetryLogic<PostingNote[]>.Run(
                delegate
                {
                    Message[] message;

                    var sp = new SearchParameters();

                    var filter = new PostingNote();
                    // A zero-length array, so callers see no items instead of null.
                    PostingNote[] vals = new PostingNote[0];

                    return vals;
                });
        }
    }
}

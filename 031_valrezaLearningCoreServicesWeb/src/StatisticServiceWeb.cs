/*
 * Updates the sender number stored for an archive id by forwarding both strings to the proxy's
 * UpdateSenderNumberFromCompletion.
 */
using valreza.AF.Data.UnitOfWork;
using valreza.Learning.Data.IRepositories;

namespace valreza.Learning.Core.Services.Web
{
    public class StatisticServiceWeb : StatisticService
    {
        public override void UpdateSenderNumber(IUnitOfWork uow, string archiveId, string senderNumber)
        {
            WebConnection.Proxy.UpdateSenderNumberFromCompletion(archiveId, senderNumber);
        }
    }
}

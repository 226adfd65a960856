/*
 * Loads the general master data record for one client number through the general master data
 * service, with the call wrapped in a delegate run by Tools.RetryLogic.Run.
 */
using System;

namespace valreza.Jalretor.WebServiceClients.WebServiceClients
{
    public class GeneralMasterDataService
    {
        public static JalretorGeneralMasterDataService.GeneralMasterData GetGeneralMasterDataForCompanyByKey(string session, string clientNumber)
        {
            JalretorGeneralMasterDataService.GeneralMasterDataUsedFields fieldsToLoad = null;
            Func<JalretorGeneralMasterDataService.GeneralMasterData> function = () =>
            {
                using (var service = Tools.UrlCorrector.CorrectURL(new JalretorGeneralMasterDataService.GeneralMasterDataService()))
                {
                    // A null field set is passed, the out message is ignored and the single loaded
                    // record is returned.
                    var result = service.Load(session, clientNumber, 0, fieldsToLoad, out var msg);
                    return result;
                }
            };
            return Tools.RetryLogic<JalretorGeneralMasterDataService.GeneralMasterData>.Run(function);
        }
    }
}

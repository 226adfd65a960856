/*
 * Declares master data synchronization runs, each returning a CommonDataExchangeReport.
 */
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.ValueObjects.CommonDataExchange;

namespace valreza.Learning.Core.IServices.Programmability
{
    public interface ISyncMasterData
    {
        #region methods

        CommonDataExchangeReport Run(int profileId);
        /// <summary>
        /// importMasterDataConfig defaults to null when omitted.
        /// </summary>
        CommonDataExchangeReport Run(Profile profile, ImportMasterDataConfig importMasterDataConfig = null);

        #endregion
    }
}

/*
 * Copies a general status from profile settings onto an IIB transaction. The setting is looked up
 * with the document's external client number and defaults to an empty string. A blank setting
 * leaves the transaction unchanged. A value that parses as a GeneralStatus is logged and stored as
 * its integer. A value that does not parse is only logged as an error.
 */
namespace valreza.Jalretor.WebServiceClients.TransactionExchange
{
    using System;
    using valreza.CaptureThis.Common.Profiles;
    using valreza.Jalretor.WebServiceClients.Domain;
    using valreza.Jalretor.WebServiceClients.JalretorIIBTransactionService;
    using valreza.Jalretor.WebServiceClients.WebServiceClients;
    using valreza.Learning.Domain.Entities.Log;
    using valreza.Learning.Domain.Entities.Profiles;

    public static class IIBTransactionByProfileUpdater
	{
        public static void SetGeneralStatusByProfile(JalretorTransactionContainer doc, Profile profile, IIBTransaction iibTransactionToSave, WriteLog writeLog)
        {
            string generalStatusSetting = profile.GetCustomSettingValueForClientOrGlobal<string>(ProfileCustomSettingConstants.JALRETOR_EXPORT_GENERAL_STATUS, string.Empty, doc.ExternalClientNumber);
            if (!string.IsNullOrWhiteSpace(generalStatusSetting))
            {
                GeneralStatus generalStatus;
                // Enum.TryParse is case-sensitive here and also accepts numeric strings, so "7"
                // parses even if no GeneralStatus member has that value.
                if (Enum.TryParse(generalStatusSetting, out generalStatus))
                {
                    writeLog($"GeneralStatus '{generalStatus}' wurde aus Profileinstellungen gesetzt", "Debug"); 
                    iibTransactionToSave.GeneralStatus = (int)generalStatus;
                    // The Specified flag is set together with the value so the status is not left
                    // marked as unspecified.
                    iibTransactionToSave.GeneralStatusSpecified = true;
                }
                else
                {
                    writeLog($"GeneralStatus '{generalStatusSetting}' konnte nicht geparst werden", "Error"); 
                }

            }

        }

    }
}

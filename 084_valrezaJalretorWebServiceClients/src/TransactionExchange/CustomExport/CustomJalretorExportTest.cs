/*
 * Export hook that copies the container's Belegnummer into AdditionalField1 of the first OIData
 * entry of each account assignment. It then returns the same transaction object it changed.
 */
using valreza.CaptureThis.Common.Assemblies;
using valreza.Jalretor.WebServiceClients.JalretorIIBTransactionService;
using valreza.Jalretor.WebServiceClients.Domain;
using valreza.Learning.Domain.Entities.Profiles;

namespace valreza.Jalretor.WebServiceClients.TransactionExchange.CustomExport
{
    /// <summary>
    /// Registered under this name so it can be picked as an ICustomJalretorExport.
    /// </summary>
    [Programmability("CustomJalretorExportTest", 999999)]
    public class CustomJalretorExportTest : ICustomJalretorExport
    {
        public IIBTransaction Run(IIBTransaction transaction, JalretorTransactionContainer doc, Profile profile)
        {
            foreach(AccountAssignment account in transaction.AccountAssignmentTab)
            {
                // Assignments with a null or empty OIDataTab are skipped; only index 0 is written,
                // and a null entry there is skipped too.
                if (account.OIDataTab != null && account.OIDataTab.Length > 0)
                {
                    OIData oiData = account.OIDataTab[0];
                    if (oiData != null)
                        oiData.AdditionalField1 = doc.Belegnummer;
                }
            }

            return transaction;
        }
    }

}

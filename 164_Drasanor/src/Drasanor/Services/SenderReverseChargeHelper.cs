/*
 * Checks whether a sender's exemption certificate is still valid: the sender number is looked up
 * for one client in the value lists of the SenderReverseChargeDetails field, and the row's
 * DateOfExpiration decides the German message and the success flag of the returned CheckResult.
 */
using System;
using Ninject;
using valreza.AF.Common.IoC_Kernel;
using valreza.CaptureThis.Common.Recognition;
using valreza.Learning.Core.IServices;
using valreza.Learning.Domain.ValueObjects.Addresses;

namespace Drasanor.Services
{
    public class SenderReverseChargeHelper
    {
        /// <summary>
        /// Throws for a null sender number or a client id of zero or less before any lookup.
        /// Outcomes in order: no row or no date means not checkable, a date at or before now means
        /// expired, a date within daysToWarnBeforeExpiration days is a warning, and only a later
        /// date succeeds; all others set Successful to false.
        /// </summary>
        public CheckResult Check(int clientId, string senderNumber, int daysToWarnBeforeExpiration = 10)
        {
            if (senderNumber == null) throw new ArgumentNullException("senderNumber");
            if (clientId <= 0) throw new ArgumentOutOfRangeException("clientId");

            var result = new CheckResult(senderNumber);

            var fieldService = Kernel.Instance.Get<IFieldService>();
            var field = fieldService.GetFieldByInternalName("SenderReverseChargeDetails");
            var valueListService = Kernel.Instance.Get<IValueListService>();
            // A search cache is built over the field's value lists on every call, then queried by
            // sender number and client.
            var cacheList = valueListService.CreateDatabaseSearchCache(field.ValueLists, false);
            var row = cacheList.GetEntryByKey(senderNumber, clientId, null);

            if (row != null)
            {
                DateTime? expirationData = row.TryGetRowData<DateTime>("DateOfExpiration");
                result.DateOfExpiration = expirationData;

                if (!expirationData.HasValue)
                {
                    result.Message = string.Format("Freistellungsbescheinigung für {0} konnte nicht geprüft werden (Keine Daten vorhanden)!", senderNumber);
                    result.Successful = false;
                    return result;
                }

                // A null date would make this comparison false, so it is handled above.
                if (expirationData <= DateTime.Now)
                {
                    result.Message = string.Format("Freistellungsbescheinigung ist am {0} abgelaufen!", expirationData.Value.ToShortDateString());
                    result.Successful = false;
                    return result;
                }

                // With the default of 10 days, a certificate expiring in 5 days is after now but
                // before now plus 10, so it returns the warning with Successful false; one
                // expiring in 30 days succeeds.
                var expirationWarning = (DateTime)expirationData <= DateTime.Now.AddDays(daysToWarnBeforeExpiration);
                if (expirationWarning)
                {
                    result.Message = string.Format("Freistellungsbescheinigung ist nur bis zum {0} gültig!", expirationData.Value.ToShortDateString());
                    result.Successful = false;
                    return result;
                }

                result.Message = string.Format("Freistellungsbescheinigung ist noch bis zum {0} gültig!", expirationData.Value.ToShortDateString());
                result.Successful = true;
                return result;
            }

            result.Message = string.Format("Freistellungsbescheinigung für {0} konnte nicht geprüft werden (Keine Daten vorhanden)!", senderNumber);
            result.Successful = false;
            return result;
        }

        /// <summary>
        /// DateOfExpiration stays null when no row or no date was found.
        /// </summary>
        public class CheckResult
        {
            public CheckResult(string senderNo)
            {
                this.SenderNo = senderNo;
            }

            public string SenderNo { get; set; }
            public bool Successful { get; set; }
            public string Message { get; set; }
            public DateTime? DateOfExpiration { get; set; }
        }
    }
}

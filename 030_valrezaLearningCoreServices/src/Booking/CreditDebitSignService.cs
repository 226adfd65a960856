/*
 * Chooses the "H" or "S" debit/credit sign string for a document: invoices start from "H" and
 * credit notes from "S". The start value is then flipped once when the input type is
 * CreditNoteWithCreditValues and once more when the profile enables the counteraccount setting, so
 * both together cancel out.
 */
using valreza.CaptureThis.Common.Doctypes;
using valreza.CaptureThis.Common.Extensions;
using valreza.CaptureThis.Common.Profiles;
using valreza.Learning.Core.IServices.Booking;
using valreza.Learning.Domain.Entities.Doctypes;
using valreza.Learning.Domain.Entities.Profiles;

namespace valreza.Learning.Core.Services.Booking
{
    public class CreditDebitSignService : ICreditDebitSignService
    {
        public string GetCreditDebitSignForDoctype(Doctype doctype, DocumentInputType documentInputType, Profile profile)
        {
            // A null doctype is treated as an invoice.
            if (doctype?.StandardDoctype.IsCreditNote() == true)
            {
                return GetCreditDebitSignForCreditNote(documentInputType, profile);
            }
            else
                return GetCreditDebitSignForInvoice(documentInputType, profile);
        }

        public string GetCreditDebitSignForInvoice(DocumentInputType documentInputType, Profile profile)
        {
            string sign = "H";
            return GetCreditDebitSign(profile, documentInputType, sign);
        }

        public string GetCreditDebitSignForCreditNote(DocumentInputType documentInputType, Profile profile)
        {
            string sign = "S";
            return GetCreditDebitSign(profile, documentInputType, sign);
        }

        /// <summary>
        /// Example: a credit note ("S") with CreditNoteWithCreditValues and the counteraccount
        /// setting flips to "H" and back to "S"; a null profile skips the second check.
        /// </summary>
        private static string GetCreditDebitSign(Profile profile, DocumentInputType documentInputType, string sign)
        {
            if (documentInputType == DocumentInputType.CreditNoteWithCreditValues)
            {
                sign = SwitchDebitCreditSign(sign);
            }

            if (profile != null && profile.GetCustomSettingValue<bool>(ProfileCustomSettingConstants.ACCOUNTING_USE_COUNTERACCOUNT, false))
            {
                sign = SwitchDebitCreditSign(sign);
            }

            return sign;
        }

        /// <summary>
        /// Any value other than "H", including null, becomes "H".
        /// </summary>
        private static string SwitchDebitCreditSign(string sign)
        {
            return sign == "H" ? "S" : "H";
        }
    }
}

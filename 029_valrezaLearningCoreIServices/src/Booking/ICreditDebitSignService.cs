using valreza.CaptureThis.Common.Doctypes;
using valreza.Learning.Domain.Entities.Doctypes;
using valreza.Learning.Domain.Entities.Profiles;

namespace valreza.Learning.Core.IServices.Booking
{
    /// <summary>
    /// Provides services around the CreditDebitSign.
    /// Why here and not in the domain? Domain classes are supposed to be database independent!
    /// If we need the connection of the profile to determine the result, we can't add it there.
    /// </summary>
    public interface ICreditDebitSignService
    {
        /// <summary>
        /// Returns the value for a given DoctypeBookingTable
        /// </summary>
        /// <param name="doctype">Doctype</param>
        /// <param name="documentInputType">DocumentInputType</param>
        /// <param name="profile">Profile</param>
        /// <returns>Value of Credit Debit sign</returns>
        string GetCreditDebitSignForDoctype(Doctype doctype, DocumentInputType documentInputType, Profile profile);

        /// <summary>
        /// Returns the credit/debit sign used for invoices, for the given input type and profile.
        /// </summary>
        string GetCreditDebitSignForInvoice(DocumentInputType documentInputType, Profile profile);

        /// <summary>
        /// Returns the credit/debit sign used for credit notes, for the given input type and
        /// profile.
        /// </summary>
        string GetCreditDebitSignForCreditNote(DocumentInputType documentInputType, Profile profile);
    }
}

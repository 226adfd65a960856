using valreza.AF.Core.Services;
using valreza.Learning.Domain.ValueObjects.Recognition;
using System.Collections.Generic;

namespace valreza.Learning.Core.IServices
{
    /// <summary>
    /// The caller supplies the IFieldService on each call; the service does not hold it as a
    /// dependency. Only the number string is returned.
    /// </summary>
    public interface IEmailSenderService : IService
    {
        /// <summary>
        /// Returns a supplier number by email address. Used for multi client and if the email address and supplier number are in a table.
        /// </summary>
        /// <param name="recognitionContainer">documentContainer.</param>
        /// <param name="recognitionAddressTypes">list of address types.</param>
        /// <param name="fieldService">The field service.</param>
        /// <param name="writeNumberBySenderEmailToResults">if true, writes the supplier number found on the recognitionResults object.</param>
        /// <returns>returns a supplier number</returns>
        string GetSenderByEmail(RecognitionContainer recognitionContainer, List<OrganizationvalreZaAddressType> recognitionAddressTypes, IFieldService fieldService, bool writeNumberBySenderEmailToResults);
    }
}

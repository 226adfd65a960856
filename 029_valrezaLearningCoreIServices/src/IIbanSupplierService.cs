/*
 * Declares a lookup that returns a supplier number as a string, found by IBAN from pages read
 * through a MultiPageResultReader.
 */
using System;
using System.Collections.Generic;
using valreza.AF.Core.Services;
using valreza.AF.Common.PageOcr;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.ValueObjects.Recognition;

namespace valreza.Learning.Core.IServices
{
    public interface IIbanSupplierService : IService
    {
        /// <summary>
        /// writeNumberToResults, checkCreationDateOfAddress and minCreationDateOfAddress are all
        /// required, since no defaults are declared.
        /// </summary>
        string GetSupplierNoByIBAN(MultiPageResultReader reader, Profile profile,
          RecognitionDocument document, List<OrganizationvalreZaAddressType> recognitionAddressTypes,
          int clientId, bool writeNumberToResults, bool checkCreationDateOfAddress, DateTime minCreationDateOfAddress);
    }
}

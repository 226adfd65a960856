/*
 * Returns a supplier number found through the zip code in a multi-page OCR result, given a
 * profile, document, address types and client; a flag asks for writing it to results.
 */
using System.Collections.Generic;
using valreza.AF.Core.Services;
using valreza.AF.Common.PageOcr;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.ValueObjects.Recognition;

namespace valreza.Learning.Core.IServices;

public interface IZipSupplierService : IService
{
    string GetSupplierNoByZip(MultiPageResultReader reader, Profile profile, RecognitionDocument document, List<OrganizationvalreZaAddressType> recognitionAddressTypes, int clientId, bool writeNumberToResults);
}

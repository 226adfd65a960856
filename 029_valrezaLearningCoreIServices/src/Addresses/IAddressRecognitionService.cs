/*
 * Recognizes addresses in a RecognitionContainer, restricted to the given address types, and
 * returns them in an AddressResultContainer.
 */
using valreza.AF.Core.Services;
using valreza.CaptureThis.Common.Addresses;
using valreza.Learning.Domain.Entities.Addresses.AddressConnections;
using valreza.Learning.Domain.ValueObjects.Recognition;
using System.Collections.Generic;

namespace valreza.Learning.Core.IServices.Addresses;

public interface IAddressRecognitionService : IService
{
    AddressResultContainer Recognize(RecognitionContainer recognitionContainer, List<OrganizationvalreZaAddressType> recognitionAddressTypes);
}

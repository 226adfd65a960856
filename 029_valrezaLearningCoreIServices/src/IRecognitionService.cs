/*
 * Declares the delegate shape for recognizing one queued statistic document. Client, archive,
 * profile and supplier identifiers, an archive connection and an address type go in, and a
 * RecognitionDocument comes out.
 */
using JetBrains.Annotations;
using valreza.CaptureThis.Common.Lookup;
using valreza.Learning.Core.IServices.Programmability;
using valreza.Learning.Domain.Entities.Addresses;
using AddressConnections = valreza.Learning.Domain.Entities.Addresses.AddressConnections;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.Domain.Entities.Statistic;
using valreza.Learning.Domain.Entities.Suppliers;
using valreza.Learning.Domain.ValueObjects.Files;
using valreza.Learning.Domain.ValueObjects.Recognition;

namespace valreza.Learning.Core.IServices
{
    /// <summary>
    /// NotNull is a JetBrains analysis hint rather than a runtime check, so a null
    /// archiveConnection is flagged only by tooling. AddressType is written through the alias so it
    /// names the AddressConnections type.
    /// </summary>
    public delegate RecognitionDocument Recognize(int clientId,
                                                  string archiveId,
                                                  int profileId,
                                                  string supplierNumber,
                                                  [NotNull] IArchiveConnection archiveConnection,
                                                  AddressConnections.AddressType addressType,
                                                  StatisticServiceQueueDocument document);
}

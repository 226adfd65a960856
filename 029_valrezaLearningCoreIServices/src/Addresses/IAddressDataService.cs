/*
 * Looks up AddressData for a document input type, from either a company number and personal
 * account given as strings or as value rows.
 */
using valreza.CaptureThis.Common.Doctypes;
using valreza.CaptureThis.Common.Recognition;
using valreza.Learning.Domain.Entities.Addresses.AddressConnections;

namespace valreza.Learning.Core.IServices.Addresses;

public interface IAddressDataService
{
    AddressData GetAddressData(DocumentInputType documentInputType, string companyNo, string personalAccount);
    AddressData GetAddressData(DocumentInputType documentInputType, IValueRow companyValueRow, IValueRow personalAccountValueRow);
}

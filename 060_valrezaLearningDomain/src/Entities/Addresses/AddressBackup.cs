/*
 * AddressBase record that also carries an integer AddressMappingId.
 */
using valreza.CaptureThis.Common.CaptureIntelligence;

namespace valreza.Learning.Domain.Entities.Addresses
{
    public class AddressBackup: AddressBase
    {
        public int AddressMappingId { get; set; }

    }
}

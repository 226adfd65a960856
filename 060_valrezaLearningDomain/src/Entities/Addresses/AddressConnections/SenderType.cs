using valreza.Learning.Domain.ValueObjects.Recognition;

namespace valreza.Learning.Domain.Entities.Addresses.AddressConnections
{
    /// <summary>
    /// Strips the address-type prefix (K, D, M, F, G) that a sender number carries on the document,
    /// as <see cref="OrganizationvalreZaAddressType.TrimSenderAdressType"/> does.
    /// </summary>
    public static class SenderType
    {
        public static string TrimSenderType(this string senderNumber, params string[] prefixesToTrim)
        {
            return OrganizationvalreZaAddressType.TrimSenderAdressType(senderNumber, prefixesToTrim);
        }
    }
}

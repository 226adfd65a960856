using valreza.Learning.Core.IServices;
using valreza.Learning.Domain.Entities.Addresses.AddressConnections;
using valreza.Learning.Domain.Entities.Addresses.Clients;
using valreza.Learning.Domain.Entities.Suppliers;
using Ninject;

namespace valreza.Recognition.LearningSolution
{
    public partial class RecognitionManager
    {
        /// <summary>
        /// The sender of the given number under the client (none: NonClientId) and profile, as the
        /// recognition looks it up for a document; a sender group by its number alone. Null when
        /// no number is given or no such sender exists.
        /// </summary>
        public Supplier NewGetSupplierBySupplierNoAndClient(string supplierNo, Client client, AddressType type, int profileId)
        {
            if (string.IsNullOrWhiteSpace(supplierNo))
                return null;

            var supplierService = IoC_Kernel.Kernel.Instance.Get<ISupplierService>();
            if (type == AddressType.SenderGroup)
                return supplierService.GetSenderGroupSupplierByNumber(supplierNo);

            int clientId = client?.Id ?? Client.NonClientId;
            return supplierService.SupplierExists(supplierNo, profileId, clientId, type)
                ? supplierService.GetSupplier(supplierNo, profileId, clientId, type)
                : null;
        }
    }
}

/*
 * Pairs a supplier entity with the recognized value row of the receiver; ToString prints both
 * through their own ToString, and a null member shows as empty text.
 */
using valreza.CaptureThis.Common.Recognition;
using valreza.Learning.Domain.Entities.Suppliers;

namespace valreza.Learning.Core.IServices.Addresses
{
    public class AddressData
    {
        public valreza.Learning.Domain.Entities.Suppliers.Supplier Supplier { get; set; }

        public valreza.CaptureThis.Common.Recognition.IValueRow Receiver { get; set; }

        public override string ToString()
        {
            return $"{nameof(Supplier)}: {Supplier}, {nameof(Receiver)}: {Receiver}";
        }
    }
}

using System;

namespace valreza.Data
{
    /// <summary>
    /// Client data handed to MasterdataSqlCe.AddSupplierWithNumber together with a TopSupplierDataContainerInternal.
    /// </summary>
    [Serializable]
    public class ClientDataContainerInternal
    {
        public string ClientId { get; set; }
        public string Name { get; set; }
        public string Street { get; set; }
        public string Zip { get; set; }
        public string City { get; set; }
        public string Country { get; set; }
    }
}

using System;

namespace valreza.Learning.Domain.Entities.Addresses.AddressConnections
{
    /// <summary>
    /// Kind of source an address configuration reads its addresses from.
    /// </summary>
    [Serializable]
    public enum AddressConfigurationType
    {
        /// <summary>
        /// Unknown is -1, so a default(AddressConfigurationType) is Database, not Unknown.
        /// </summary>
        Unknown = -1,
        Database = 0,
        CsvImportExport = 1,
        Custom = 2,
        // used by the learning services (030)
        None = 3,
        ValrezaADRESS = 4,
        // used by the completion services (124)
        Global = 5
    }
}

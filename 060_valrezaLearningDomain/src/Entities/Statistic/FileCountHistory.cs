using System;
using valreza.Learning.Domain.Entities.Addresses.AddressConnections;

namespace valreza.Learning.Domain.Entities.Statistic
{
    /// <summary>
    /// How many files of a sender (external number) a profile and client have seen.
    /// </summary>
    [Serializable]
    public class FileCountHistory
    {
        public string ExternalNumber { get; set; }
        public int FileCount { get; set; }
        public int ProfileId { get; set; }
        public int ClientId { get; set; }
        public AddressType AddressType { get; set; }
    }
}

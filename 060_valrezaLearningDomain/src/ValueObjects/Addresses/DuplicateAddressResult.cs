using System;
using System.Collections.Generic;

namespace valreza.Learning.Domain.ValueObjects.Addresses
{
    /// <summary>
    /// The external numbers of addresses that are duplicates of another one.
    /// </summary>
    [Serializable]
    public class DuplicateAddressResult
    {
        public List<string> Dublicates { get; set; } = new List<string>();
    }
}

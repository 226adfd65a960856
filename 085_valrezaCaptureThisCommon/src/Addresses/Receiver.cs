using System;

namespace valreza.CaptureThis.Common.Addresses
{
    /// <summary>
    /// The receiver of a document: name and address.
    /// </summary>
    [Serializable]
    public class Receiver
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public string Street { get; set; }
        public string Zip { get; set; }
        public string City { get; set; }
        public string Country { get; set; }
    }
}

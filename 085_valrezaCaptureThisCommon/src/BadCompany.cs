using System;

namespace valreza.CaptureThis.Common
{
    /// <summary>
    /// A company whose address must not be taken as the sender.
    /// </summary>
    [Serializable]
    public class BadCompany
    {
        public string Name { get; set; }
        public string Street { get; set; }
        public string HouseNum { get; set; }
        public string Zip { get; set; }
        public string City { get; set; }
    }
}

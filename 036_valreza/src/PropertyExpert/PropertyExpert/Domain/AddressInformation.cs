using valreza.Learning.Domain.Entities;

namespace valreza.PropertyExpert.PropertyExpert.Domain
{
    /// <summary>
    /// The Gewerk (BranchenId) chosen for one address.
    /// </summary>
    public class AddressInformation : EntityBase
    {
        public int AddressId { get; set; }

        public int BranchenId { get; set; }
    }
}

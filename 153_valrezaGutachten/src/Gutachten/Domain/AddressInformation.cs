/*
 * Entity linking an address id to an SVSContainer of rate data; the container starts as a new
 * instance, so SvsContainer is non-null unless a caller sets it null.
 */
using valreza.Learning.Domain.Entities;

namespace valreza.Gutachten.Gutachten.Domain
{
    public class AddressInformation : EntityBase
    {
        int _addressId;

        public int AddressId
        {
            get { return _addressId; }
            set { _addressId = value; }
        }
        private SVSContainer _svsContainer = new SVSContainer();
        public SVSContainer SvsContainer
        {
            get { return _svsContainer; }
            set { _svsContainer = value; }
        }

    }
}

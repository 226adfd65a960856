/*
 * Groups the recognition fields for one address (company, city, zip, street and country), each a
 * Field reference that stays null until assigned.
 */
using valreza.Learning.Domain.Entities.Recognition;

namespace valreza.Learning.Core.IServices.Addresses
{
    public class AddressDataFields
    {
        public Field Company { get; set; }
        public Field City { get; set; }
        public Field Zip { get; set; }
        public Field Street { get; set; }
        public Field Country { get; set; }
    }
}

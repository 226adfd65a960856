using valreza.Learning.Domain.Entities;

namespace valreza.PropertyExpert.PropertyExpert.Domain
{
    /// <summary>
    /// A trade that an address can be assigned to; the drop-down of the contact form shows its name.
    /// </summary>
    public class Gewerk : EntityBase
    {
        public string Name { get; set; }

        public override string ToString()
        {
            return Name;
        }
    }
}

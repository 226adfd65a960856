using System;

namespace valreza.Learning.Domain.Entities.ValueListNormalizedValues
{
    /// <summary>
    /// The receiver's organisational units 2 to 7 of the value-list row that a normalized value
    /// belongs to.
    /// </summary>
    [Serializable]
    public class OrgnisationalUnitCollection
    {
        public string OrgansiationalUnit2 { get; set; }
        public string OrgansiationalUnit3 { get; set; }
        public string OrgansiationalUnit4 { get; set; }
        public string OrgansiationalUnit5 { get; set; }
        public string OrgansiationalUnit6 { get; set; }
        public string OrgansiationalUnit7 { get; set; }
    }
}

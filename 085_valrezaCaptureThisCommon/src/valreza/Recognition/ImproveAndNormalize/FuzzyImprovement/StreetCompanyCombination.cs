using System;

namespace valreza.Recognition.ImproveAndNormalize.FuzzyImprovement
{
    /// <summary>
    /// Eine Kombination aus Straße, Firma, Telefon und Fax eines Datenbank-Lieferanten, normalisiert für den schnellen Vergleich.
    /// Zwei Kombinationen sind gleich, wenn alle normalisierten Werte gleich sind.
    /// </summary>
    public class StreetCompanyCombination : IEquatable<StreetCompanyCombination>
    {
        public string Street { get; set; } = "";
        public string Company { get; set; } = "";
        public string OriginalCompany { get; set; } = "";
        public string Phone { get; set; } = "";
        public string Fax { get; set; } = "";

        public bool Equals(StreetCompanyCombination other)
        {
            return other != null && Street == other.Street && Company == other.Company && Phone == other.Phone && Fax == other.Fax;
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as StreetCompanyCombination);
        }

        public override int GetHashCode()
        {
            return (Street + "|" + Company + "|" + Phone + "|" + Fax).GetHashCode();
        }
    }
}

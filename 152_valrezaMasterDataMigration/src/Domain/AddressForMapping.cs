/*
 * Holds one sender row from a CSV file for matching a new record to an old one. Every field is a
 * string, and ToString joins all of them into one line for log messages.
 */
namespace valreza.MasterDataMigration.Domain
{
    public class AddressForMapping
    {
        public string Nummer { get; set; }
        public string AlteNummer { get; set; }
        public string Nummer2 { get; set; }
        public string Name { get; set; }
        public string Straße { get; set; }
        public string PLZ { get; set; }
        public string Ort { get; set; }
        public string UmsatzsteuerId { get; set; }
        public string Steuernummer { get; set; }
        public string IBAN { get; set; }
        /// <summary>
        /// Starts empty rather than null, so a record that never sets it groups under the empty
        /// client.
        /// </summary>
        public string Mandant { get; set; } = string.Empty;

        public override string ToString()
        {
            return $"Nummer: {Nummer}, AlteNummer: {AlteNummer}, Nummer2: {Nummer2}, Name: {Name}, Straße: {Straße}, PLZ: {PLZ}, Ort: {Ort}, UmsatzsteuerId: {UmsatzsteuerId}, Steuernummer: {Steuernummer}, IBAN: {IBAN}, Mandant: {Mandant}";
        }
    }
}
